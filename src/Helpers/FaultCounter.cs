namespace DynDNSService.Library.Helpers {
    using PiSoLib.Windows;
    using System.Collections.Generic;

    /// <summary>
    /// Counts consecutive non-success statuses so that a notification goes out only after tolerance
    /// failures in a row, or on recovery.
    /// </summary>
    public sealed class FaultCounter<TStatus> {
        private int? faultcounter;
        private List<TStatus> success;
        private List<TStatus> locked;

        public FaultCounter(List<TStatus> success, List<TStatus> locked) {
            this.success = success;
            this.locked = locked;
        }

        /// <summary>
        /// For example, with tolerance 3 and the count at 3, the third failure takes it to 0 and
        /// returns true. The next success sees 0 or less, resets the count to 3 and returns true.
        /// A new counter starts at tolerance.
        /// </summary>
        public bool HasToNotify(int tolerance, TStatus status) {
            try {
                if (this.faultcounter == null)
                    this.faultcounter = tolerance;
                if (this.success.Contains(status)) {
                    if (this.faultcounter <= 0) {
                        this.faultcounter = tolerance;
                        return true;
                    } else {
                        this.faultcounter = tolerance;
                    }
                } else if (--this.faultcounter == 0) {
                    if (!this.locked.Contains(status))
                        return true;
                    else
                        this.faultcounter++;
                }
            } catch (System.Exception exc) {
                ServiceLog.Error(exc);
            }
            return false;
        }
    }
}
