/*
 * Runs the library's helpers from a console, in the order the service would. It starts the service
 * log, writes one warning twice and prints both results, then sets browser emulation. Each
 * argument after the first goes to a fault counter with a tolerance of 3, and the output shows
 * whether that status calls for a notice. It then prints the registration facts and saves the
 * first argument as the serial key, printing the code and message of any RegException.
 */
using System;
using System.Collections.Generic;
using DynDNSService.Library.Helpers;
using DynDNSService.Library.Registration;
using PiSoLib.Security;

namespace Example {

    /// <summary>
    /// Uses the library as the service would. Arguments: a serial key, then statuses (OK is a
    /// success, LOCKED a locked failure, anything else a failure).
    /// </summary>
    internal static class Program {
        private static void Main(string[] args) {
            ServiceLog.Init();
            ServiceLog.Info("Example started");
            Console.WriteLine("ServiceLog.Info: written");
            // The same text is warned twice in a row, so the output shows whether the immediate
            // repeat was written; LogTests expects the repeat to return false.
            Console.WriteLine("ServiceLog.Warn: " + ServiceLog.Warn("Example warning") + ", its repeat: " + ServiceLog.Warn("Example warning"));

            BrowserEmulation.SetEmulation();
            Console.WriteLine("BrowserEmulation.SetEmulation: done");

            // This is the same setup HelpersTests uses, so its status sequences can be replayed
            // from the command line.
            FaultCounter<string> counter = new FaultCounter<string>(new List<string> { "OK" }, new List<string> { "LOCKED" });
            // The loop starts at 1 because args[0] is the serial key, not a status.
            for (int i = 1; i < args.Length; i++) {
                Console.WriteLine("FaultCounter.HasToNotify(3, " + args[i] + "): " + counter.HasToNotify(3, args[i]));
            }

            RegManager manager = RegManager.Instance;
            Console.WriteLine("Days: " + manager.Days);
            Console.WriteLine("Username: " + manager.Username);
            Console.WriteLine("IsTrialExpired: " + RegManager.IsTrialExpired);

            try {
                // With no arguments, null is saved; RegistrationTests expects that call not to
                // throw.
                manager.SaveSingleKey(args.Length > 0 ? new SecureString { String = args[0] } : null);
                Console.WriteLine("SaveSingleKey: returned");
            } catch (RegException ex) {
                Console.WriteLine("SaveSingleKey: RegException " + ex.ErrorCode + ": " + ex.Message);
            }
        }
    }
}
