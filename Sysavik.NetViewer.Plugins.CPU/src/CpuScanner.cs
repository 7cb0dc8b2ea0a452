/*
 * Queries processor load over WMI in root\cimv2 and turns the returned values into a per-processor
 * text summary. The base AbstractWmiScanner runs the scan using Namespace and Query, then hands
 * the values to GetDetails for formatting.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Sysavik.NetViewer.Plugins.API;
using Sysavik.NetViewer.Plugins.WMI;

namespace Sysavik.NetViewer.Plugins.CPU
{
    public class CpuScanner : AbstractWmiScanner
    {
        public CpuScanner(string address, Login login, CpuOptions options,
            ScanCompletedCallback callback, object userObject)
            : base (address, login, null /*attributes*/, options, callback, userObject)
        {
        }

        protected override string Namespace
        {
            get { return "root\\cimv2"; }
        }

        protected override string Query
        {
            get
            {
                // The Period option picks the queried class: PerSecond reads Win32_Processor,
                // PerMinute reads CIM_Processor.
                if (((CpuOptions)Options).Period == CpuPeriod.PerSecond)
                {
                    return "select LoadPercentage from Win32_Processor";
                }
                return "select LoadPercentage from CIM_Processor";
            }
        }

        protected override string GetDetails(List<string> props, List<object> values)
        {
            StringBuilder sb = new StringBuilder();

            int n = values.Count;
            for (int i = 0; i < n; ++i)
            {
                object value = values[i];

                long v;
                string s;
                // Values that fail to decode are skipped, but the label keeps the position, so if
                // only the second of two decodes the text is CPU2 alone.
                if (DecodeValue(value, out v, out s))
                {
                    // Newlines go only between entries, so values 12 and 40 give CPU1: 12% and
                    // CPU2: 40% on two lines with no trailing newline.
                    if (sb.Length > 0)
                        sb.Append('\n');
                    sb.Append("CPU");
                    sb.Append(i + 1);
                    sb.Append(": ");
                    sb.Append(v);
                    sb.Append('%');
                }
            }
            return sb.ToString();
        }
    }
}
