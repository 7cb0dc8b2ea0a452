using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;

namespace Sysavik.NetViewer.Plugins.API {
    //=======================================================================
    /// <summary>
    /// One scan of one address. BeginScan starts it, the host calls Tick now and then, and the
    /// callback is called once with the result.
    /// </summary>
    public abstract class Scanner {
        private readonly string address;
        private readonly string host;
        private readonly Login login;
        private readonly Dictionary<string, string> attributes;
        private readonly ScannerOptions options;
        private readonly ScanCompletedCallback callback;
        private readonly object userObject;
        private int completed;

        protected Scanner(string address, ScannerOptions options, ScanCompletedCallback callback, object userObject)
            : this(address, null, null, options, callback, userObject) {
        }

        protected Scanner(string address, Login login, Dictionary<string, string> attributes, ScannerOptions options, ScanCompletedCallback callback, object userObject) {
            // A null address becomes "", and so does its host.
            this.address = address ?? "";
            this.host = ScannerUtils.GetHostFromAddress(this.address);
            // A null login becomes Login.Empty, so Login is never null; Attributes may be.
            this.login = login ?? Login.Empty;
            this.attributes = attributes;
            this.options = options;
            this.callback = callback;
            this.userObject = userObject;
        }

        public string Address { get { return address; } }
        /// <summary>
        /// The host part of the address: without a scheme, path or port.
        /// </summary>
        public string Host { get { return host; } }
        public Login Login { get { return login; } }
        public Dictionary<string, string> Attributes { get { return attributes; } }
        public ScannerOptions Options { get { return options; } }
        public object UserObject { get { return userObject; } }

        public abstract void BeginScan();

        /// <summary>
        /// Does nothing unless a scanner overrides it.
        /// </summary>
        public virtual void Tick() {
        }

        //-------------------------------------------------------------------
        protected void OnSucceeded(long value, string details) {
            Complete(ScanResult.Succeeded(value, details));
        }

        protected void OnSucceeded(string value, string details) {
            Complete(ScanResult.Succeeded(value, details));
        }

        protected void OnError(int errorCode, string details) {
            Complete(ScanResult.Error(errorCode, details));
        }

        protected void OnError(int errorCode, Exception exception) {
            // A null exception gives empty details.
            Complete(ScanResult.Error(errorCode, exception == null ? "" : exception.Message));
        }

        protected void OnError(ScanErrors error) {
            Complete(ScanResult.Error((int)error, ""));
        }

        protected void OnError(ScanErrors error, Exception exception) {
            OnError((int)error, exception);
        }

        // Only the first result of a scan reaches the callback.
        private void Complete(ScanResult result) {
            // The flag is set even without a callback, and any later OnSucceeded or OnError is
            // dropped, also when it comes from another thread.
            if (Interlocked.Exchange(ref completed, 1) == 0 && callback != null)
                callback(this, result, userObject);
        }

        //-------------------------------------------------------------------
        /// <summary>
        /// Reads the number that follows ValuePrefix in the content (the first number when the
        /// prefix is empty) and reports it times the Multiplier.
        /// </summary>
        protected void OnCompleted(string content, string details) {
            decimal number;
            // Content "Load: 21.65 %", prefix "Load:" and Multiplier 10 give 216.5, rounded to
            // even 216. A product beyond the long range makes the cast throw.
            if (TryReadNumber(content, options.ValuePrefix, out number))
                OnSucceeded((long)Math.Round(number * options.Multiplier), details);
            else
                OnError((int)ScanErrors.ValueNotFound, details);
        }

        /// <summary>
        /// Reports one value out of the decoded values, chosen or computed by the Operation.
        /// </summary>
        protected virtual void OnCompleted(List<object> values, string details) {
            // Numbers and text are kept apart; text is reported only when no value decoded to a
            // number.
            var numbers = new List<long>();
            string text = null;
            foreach (var value in values) {
                long l;
                string s;
                if (!DecodeValue(value, out l, out s))
                    continue;
                if (s != null) {
                    // Last keeps the last text, every other Operation the first.
                    if (text == null || options.Operation == ScannerOperation.Last)
                        text = s;
                } else {
                    numbers.Add(l);
                }
            }
            if (numbers.Count == 0) {
                if (text != null)
                    OnSucceeded(text, details);
                else
                    OnError((int)ScanErrors.ValueNotFound, details);
                return;
            }
            // Any other Operation keeps the first number.
            long result = numbers[0];
            switch (options.Operation) {
                case ScannerOperation.Last:
                    result = numbers[numbers.Count - 1];
                    break;
                case ScannerOperation.Minimum:
                    foreach (var n in numbers) result = Math.Min(result, n);
                    break;
                case ScannerOperation.Maximum:
                    foreach (var n in numbers) result = Math.Max(result, n);
                    break;
                case ScannerOperation.Summary:
                case ScannerOperation.Average:
                    result = 0;
                    foreach (var n in numbers) result += n;
                    if (options.Operation == ScannerOperation.Average)
                        result = (long)Math.Round((double)result / numbers.Count);
                    break;
            }
            // Multiplier applies after the Operation: an average of 12 with Multiplier 0.5 reports
            // 6.
            OnSucceeded((long)Math.Round(result * options.Multiplier), details);
        }

        /// <summary>
        /// Numbers, booleans and numeric text give longValue; other text gives stringValue. Null
        /// gives false.
        /// </summary>
        protected virtual bool DecodeValue(object propValue, out long longValue, out string stringValue) {
            longValue = 0;
            stringValue = null;
            if (propValue == null)
                return false;
            if (propValue is bool) {
                longValue = (bool)propValue ? 1 : 0;
                return true;
            }
            if (propValue is string) {
                // Strings are parsed here with the invariant culture, so "42" gives 42 while "4.2"
                // or "n/a" stay text without a thrown exception.
                if (!long.TryParse((string)propValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out longValue))
                    stringValue = (string)propValue;
                return true;
            }
            try {
                // Other types convert when they can, a double 2.5 rounding to even 2; anything
                // else becomes its text.
                longValue = Convert.ToInt64(propValue, CultureInfo.InvariantCulture);
            } catch (Exception) {
                stringValue = Convert.ToString(propValue, CultureInfo.InvariantCulture);
            }
            return true;
        }

        internal static bool TryReadNumber(string content, string prefix, out decimal number) {
            number = 0;
            if (content == null)
                return false;
            int start = 0;
            // With a prefix only its first occurrence counts; whitespace after it is skipped.
            if (!string.IsNullOrEmpty(prefix)) {
                start = content.IndexOf(prefix, StringComparison.Ordinal);
                if (start < 0)
                    return false;
                start += prefix.Length;
                while (start < content.Length && char.IsWhiteSpace(content[start]))
                    ++start;
            } else {
                // Without a prefix the number starts at the first digit or '-', so "x+5" reads 5.
                while (start < content.Length && !char.IsDigit(content[start]) && content[start] != '-')
                    ++start;
            }
            int end = start;
            if (end < content.Length && (content[end] == '-' || content[end] == '+'))
                ++end;
            // Digits and dots only: "1.2.3" fails to parse and gives false, as does a prefix
            // followed by no number.
            while (end < content.Length && (char.IsDigit(content[end]) || content[end] == '.'))
                ++end;
            return decimal.TryParse(content.Substring(start, end - start), NumberStyles.Number, CultureInfo.InvariantCulture, out number);
        }

        //-------------------------------------------------------------------
        protected int GetSocketErrorCode(SocketError error) {
            // Timeouts of any kind share ScanErrors.Timeout; other errors keep their own number.
            return error == SocketError.TimedOut ? (int)ScanErrors.Timeout : (int)error;
        }

        protected int GetIPStatusErrorCode(IPStatus status) {
            return status == IPStatus.TimedOut ? (int)ScanErrors.Timeout : (int)status;
        }

        /// <summary>
        /// A timeout gives ScanErrors.Timeout; any other status gives 1000 plus its number.
        /// </summary>
        public static int GetWebExceptionStatusErrorCode(WebExceptionStatus status) {
            // ConnectFailure (2) gives 1002; the offset keeps these codes apart from the
            // ScanErrors values.
            return status == WebExceptionStatus.Timeout ? (int)ScanErrors.Timeout : 1000 + (int)status;
        }
    }

    //=======================================================================
    public enum ScanErrors {
        /// <summary>
        /// These numbers are what results carry, so changing one changes the reported codes.
        /// </summary>
        Timeout = 20,
        EmptyAddress = 21,
        InvalidAddress = 22,
        ValueNotFound = 27,
    }
}
