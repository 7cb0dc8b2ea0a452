/*
 * Loads and saves which memory figure a check reports, next to the threshold settings that the
 * base options class handles. The measure is stored by name under the "MemoryMeasure" key. It is
 * read in the constructor and written after the base settings in Save.
 */
using Sysavik.NetViewer.Plugins.API;

namespace Sysavik.NetViewer.Plugins.Memory
{
    /// <summary>
    /// Holds the chosen memory measure on top of the shared threshold options; values are in KB
    /// and the first value counts unless saved otherwise.
    /// </summary>
    public class MemoryOptions : ScannerOptions
    {

        public MemoryMeasure MemoryMeasure
        {
            get;
            set;
        }

        protected override MeasurementUnit DefaultUnit => MeasurementUnit.KBytes;

        protected override ScannerOperation DefaultOperation => ScannerOperation.First;

        public MemoryOptions(IOptionsLoader loader) : base(loader)
        { 
            // A missing key falls back to the empty default, which maps to Free.
            MemoryMeasure = MemoryMeasureFromString( loader.GetStringDef("MemoryMeasure", "") );
        }

        public override void Save(IOptionsWriter writer)
        {
            base.Save(writer);
            writer.SetString("MemoryMeasure", MemoryMeasureToString(MemoryMeasure));
        }

        /// <summary>
        /// Free is written as an empty string rather than its name, and reading that back still
        /// gives Free.
        /// </summary>
        private static string MemoryMeasureToString(MemoryMeasure measure)
        { 
            switch (measure)
            {
                case MemoryMeasure.Used: return "Used";
                case MemoryMeasure.FreeInPercentage: return "FreeInPercentage";
                case MemoryMeasure.UsedInPercentage: return "UsedInPercentage";
                default: return "";
            }
        }

        /// <summary>
        /// Matching is exact and case-sensitive, so "used" or any unknown text loads as Free.
        /// </summary>
        private static MemoryMeasure MemoryMeasureFromString(string s)
        { 
            switch (s)
            {
                case "Used": return MemoryMeasure.Used;
                case "FreeInPercentage": return MemoryMeasure.FreeInPercentage;
                case "UsedInPercentage": return MemoryMeasure.UsedInPercentage;
                default: return MemoryMeasure.Free;
            }
        }
    }
}
