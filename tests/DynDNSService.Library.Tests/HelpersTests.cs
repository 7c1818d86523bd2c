/*
 * Fixes the behaviour of FaultCounter.HasToNotify with a tolerance of 3 by running it over status
 * sequences, and pins the values of Constants.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DynDNSService.Library.Helpers;
using Xunit;

namespace DynDNSService.Library.Tests {
    public class HelpersTests {
        /// <summary>
        /// A fresh counter per call means each sequence starts with no history; the result holds
        /// one bool per status, in order.
        /// </summary>
        private static bool[] Notify(params string[] statuses) {
            FaultCounter<string> counter = new FaultCounter<string>(new List<string> { "OK" }, new List<string> { "LOCKED" });
            return statuses.Select(status => counter.HasToNotify(3, status)).ToArray();
        }

        [Fact]
        public void FaultCounterNotifiesAfterToleranceFailuresAndOnRecovery() {
            // Traced: the third FAIL gives the first true, the fourth stays quiet, and the first
            // OK after it is true; the lone FAIL and the OK that follows give false, since they
            // never reached the tolerance.
            Assert.Equal(new[] { false, false, true, false, true, false, false, false },
                Notify("FAIL", "FAIL", "FAIL", "FAIL", "OK", "OK", "FAIL", "OK"));
        }

        [Fact]
        public void FaultCounterHoldsBackALockedStatus() {
            // The two LOCKED statuses give false even though they follow two FAILs, yet the FAIL
            // after them gives true.
            Assert.Equal(new[] { false, false, false, false, false, true },
                Notify("OK", "FAIL", "FAIL", "LOCKED", "LOCKED", "FAIL"));
        }

        [Fact]
        public void ConstantsNameTheProduct() {
            // The user agent carries the full four-part version of the library assembly.
            Assert.Equal("DynDNSService/" + typeof(Constants).Assembly.GetName().Version, Constants.DEFAULT_USERAGENT);
            Assert.Equal(@"SOFTWARE\DynDNSService\", Constants.RegAppHome);
            Assert.Equal(@"SOFTWARE\DynDNSService\Providers\", Constants.RegProvHome);
            Assert.Equal(@"SOFTWARE\DynDNSService\Sources\", Constants.RegSrcHome);
            Assert.Equal(new DateTime(1970, 1, 1), Constants.DATETIME_NULL);
        }
    }
}
