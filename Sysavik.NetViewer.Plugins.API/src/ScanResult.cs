/*
 * Holds one immutable scan outcome built through the static factories, pairing a ResultState with
 * a single numeric slot that means a value when the state is not Inactive and an error code when
 * it is. Each accessor checks the state to pick the meaning and returns 0 or null for the other.
 */
namespace Sysavik.NetViewer.Plugins.API {
    //=======================================================================
    public class ScanResult {
        //-------------------------------------------------------------------
        private readonly ResultState state;
        /// <summary>
        /// Shared slot: the success value for Active results, the error code for Inactive ones, 0
        /// for Unknown.
        /// </summary>
        private readonly long valueOrCode;
        private readonly string stringValue;
        private readonly string details;

        //-------------------------------------------------------------------
        private ScanResult(ResultState state, long valueOrCode, string stringValue, string details) {
            this.state = state;
            this.valueOrCode = valueOrCode;
            // Normalizing here means Details never returns null.
            this.details = details ?? "";
            this.stringValue = stringValue;
        }

        //-------------------------------------------------------------------
        public ResultState State {
            get { return state; }
        }

        //-------------------------------------------------------------------
        public long LongValue {
            get {
                // Inactive marks an error, so a stored error code is never reported as a value.
                if (state == ResultState.Inactive) return 0L;
                return valueOrCode;
            }
        }

        //-------------------------------------------------------------------
        public string StringValue {
            get {
                if (state == ResultState.Inactive) return null;
                return stringValue;
            }
        }

        //-------------------------------------------------------------------
        public int ErrorCode {
            get {
                // Example: Error(5, "x").ErrorCode gives 5, while Succeeded(5L, "x").ErrorCode
                // gives 0.
                if (state != ResultState.Inactive) return 0;
                // The cast loses nothing, because Inactive results only come from Error, which
                // stored an int.
                return (int)valueOrCode;
            }
        }

        //-------------------------------------------------------------------
        public string Details {
            get { return details; }
        }

        //-------------------------------------------------------------------
        public static ScanResult Succeeded(long value, string details) {
            return new ScanResult(ResultState.Active, value, null, details);
        }

        //-------------------------------------------------------------------
        public static ScanResult Succeeded(string value, string details) {
            if (value != null) {
                // Example: a 300-character value keeps its first 252 characters plus "...", giving
                // exactly 255.
                if (value.Length > 255) {
                    value = value.Substring(0, 252) + "...";
                }
            }
            // String results leave the numeric slot at 0, so LongValue reads 0 for them.
            return new ScanResult(ResultState.Active, 0L, value, details);
        }

        //-------------------------------------------------------------------
        public static ScanResult Error(int errorCode, string details) {
            return new ScanResult(ResultState.Inactive, errorCode, null, details);
        }
        //-------------------------------------------------------------------
        public static ScanResult Unknown = new ScanResult(ResultState.Unknown, 0L, null, "");
    }
}
