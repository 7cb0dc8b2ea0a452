/*
 * Holds the CPU plugin's settings: beyond the base options it defaults to percent units averaged,
 * and adds a Period that picks which processor query the scanner runs, read in the constructor and
 * written back by Save.
 */
using Sysavik.NetViewer.Plugins.API;

namespace Sysavik.NetViewer.Plugins.CPU
{
    public enum CpuPeriod
    {
        PerMinute,
        PerSecond
    }

    public class CpuOptions : ScannerOptions
    {
        public CpuPeriod Period { get; set; }

        protected override MeasurementUnit DefaultUnit => MeasurementUnit.Percent;
        protected override ScannerOperation DefaultOperation => ScannerOperation.Average;

        public CpuOptions(IOptionsLoader loader)
            : base(loader)
        {
            Period = CpuPeriodFromString(loader.GetStringDef("Period", ""));
        }

        public override void Save(IOptionsWriter writer)
        {
            base.Save(writer);

            // PerMinute is never written, because on load any absent value already maps back to
            // PerMinute.
            if (Period != CpuPeriod.PerMinute)
                writer.SetString("Period", "PerSecond");
        }

        private static CpuPeriod CpuPeriodFromString(string s)
        {
            // Only the exact, case-sensitive text PerSecond yields PerSecond; anything else falls
            // back to PerMinute.
            return (s == "PerSecond") ? CpuPeriod.PerSecond : CpuPeriod.PerMinute;
        }
    }
}
