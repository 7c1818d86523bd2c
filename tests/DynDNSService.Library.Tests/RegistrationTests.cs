/*
 * Checks RegManager on a machine with no licence and no install data. It covers the trial figures,
 * the username and the expiry flags. It also checks that a key which does not resolve throws
 * RegException 1040 and leaves no application key under HKLM.
 */
using System;
using DynDNSService.Library.Helpers;
using DynDNSService.Library.Registration;
using Microsoft.Win32;
using PiSoLib.Security;
using Xunit;

namespace DynDNSService.Library.Tests {
    public class RegistrationTests {
        [Fact]
        public void WithNoLicenceAndNoInstallTheTrialIsOver() {
            RegManager manager = RegManager.Instance;
            // With no install recorded, InstallDate is expected to fall before the cutoff the test
            // names, which leaves Days at zero or below.
            Assert.True(manager.InstallDate < new DateTime(2013, 1, 1));
            Assert.True(manager.Days <= 0);
            Assert.Equal("Unregistered copy", manager.Username);
            Assert.True(RegManager.IsTrialExpired);
            Assert.False(RegManager.IsTrialWarned);
        }

        [Fact]
        public void AKeyThatDoesNotResolveEndsInRegException1040() {
            RegManager manager = RegManager.Instance;
            // Saving null is expected not to throw, unlike the unresolvable key below.
            manager.SaveSingleKey(null);
            RegException ex = Assert.Throws<RegException>(() => manager.SaveSingleKey(new SecureString { String = "ABC" }));
            Assert.Equal(1040, ex.ErrorCode);
            Assert.Equal("Invalid setup, please restart the service. error code '1040'", ex.Message);
            // The failed save must not have created the application's registry home.
            Assert.Null(Registry.LocalMachine.OpenSubKey(Constants.RegAppHome));
        }
    }
}
