using System.Collections.Generic;
using Sysavik.NetViewer.Plugins.API;
using Xunit;

namespace Sysavik.NetViewer.Tests
{
    public class ScannerRuleTests
    {
        /// <summary>
        /// Hands given content or values to the Scanner's own OnCompleted.
        /// </summary>
        private sealed class ValueScanner : Scanner
        {
            private readonly object content;
            public ValueScanner(object content, ScannerOptions options, ScanCompletedCallback callback)
                : base("h", options, callback, null)
            {
                this.content = content;
            }

            public override void BeginScan()
            {
                if (content is string s)
                    OnCompleted(s, "d");
                else
                    OnCompleted((List<object>)content, "d");
            }
        }

        private static ScanResult Complete(object content, params string[] settings)
        {
            var store = new SettingsStore();
            foreach (var pair in settings)
                store.Values[pair.Substring(0, pair.IndexOf('='))] = pair.Substring(pair.IndexOf('=') + 1);
            ScanResult result = null;
            new ValueScanner(content, new ResponseTimeOptions(store), (s, r, u) => result = r).BeginScan();
            return result;
        }

        [Fact]
        public void ValueIsReadAfterThePrefixAndMultiplied()
        {
            Assert.Equal(42, Complete("cpu: 10 load: 42 x", "ValuePrefix=load:").LongValue);
            // With no ValuePrefix the first number in the text is read, sign included.
            Assert.Equal(-7, Complete("temp -7 C").LongValue);
            // 36.6 × 10 gives 366, so the multiplier applies before the value becomes a long.
            Assert.Equal(366, Complete("t=36.6", "ValuePrefix=t=", "Multiplier=10").LongValue);
            Assert.Equal(27, Complete("no number here", "ValuePrefix=load:").ErrorCode);
        }

        [Fact]
        public void OneValueIsChosenByOperation()
        {
            // A mix of long, numeric string, null and int; the null is skipped. Sum 4 + 9 + 2 =
            // 15, average 15 / 3 = 5, first 4, last 2.
            var values = new List<object> { 4L, "9", null, 2 };
            Assert.Equal(4, Complete(values).LongValue);
            Assert.Equal(2, Complete(values, "Operation=Last").LongValue);
            Assert.Equal(2, Complete(values, "Operation=Minimum").LongValue);
            Assert.Equal(9, Complete(values, "Operation=Maximum").LongValue);
            Assert.Equal(15, Complete(values, "Operation=Summary").LongValue);
            Assert.Equal(5, Complete(values, "Operation=Average").LongValue);
            // A single non-numeric value comes back as StringValue instead of an error.
            Assert.Equal("Running", Complete(new List<object> { "Running" }).StringValue);
            Assert.Equal(27, Complete(new List<object>()).ErrorCode);
        }

        [Fact]
        public void TheCallbackIsCalledOncePerScan()
        {
            int calls = 0;
            var scanner = new ValueScanner("1", new ResponseTimeOptions(new SettingsStore()), (s, r, u) => calls++);
            scanner.BeginScan();
            // A second BeginScan on the same scanner must not report again; only the first
            // completion reaches the callback.
            scanner.BeginScan();
            Assert.Equal(1, calls);
        }
    }
}
