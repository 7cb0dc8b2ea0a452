/*
 * Holds the files scanner settings, reading them from an options loader in the constructor and
 * writing them back in Save. Measure is stored as the string "size" or "speed", and any other or
 * missing value means Count; the measurement unit is set together with it.
 */
using Sysavik.NetViewer.Plugins.API;

namespace Sysavik.NetViewer.Plugins.Files
{
    public class FilesOptions : ScannerOptions
    {
        public FilesMeasureType Measure { get; set; }
        public string Mask { get; set; }
        public int NotOlderDays { get; set; }

        public FilesOptions(IOptionsLoader loader) : base(loader)
        {
            var s = loader.GetStringDef("Measure", "");
            if (s == "size")
            {
                Measure = FilesMeasureType.TotalSize;
                Unit = MeasurementUnit.Bytes;
            }
            else if (s == "speed")
            {
                Measure = FilesMeasureType.ReadSpeed;
                Unit = MeasurementUnit.BytesPerSec;
            }
            else
            {
                Measure = FilesMeasureType.Count;
                Unit = MeasurementUnit.Pieces;
            }
            Mask = loader.GetStringDef("Mask", "");
            NotOlderDays = loader.GetIntDef("NotOlderDays", 0);
        }

        /// <summary>
        /// Only non-default values are written: Count, an empty mask and a non-positive day limit
        /// are left out, and the constructor reads those missing keys back as the same defaults.
        /// </summary>
        public override void Save(IOptionsWriter writer)
        {
            base.Save(writer);
            if (Measure == FilesMeasureType.TotalSize)
                writer.SetString("Measure", "size");
            else if (Measure == FilesMeasureType.ReadSpeed)
                writer.SetString("Measure", "speed");
            if (!string.IsNullOrEmpty(Mask))
                writer.SetString("Mask", Mask);
            if (NotOlderDays > 0)
                writer.SetInt("NotOlderDays", NotOlderDays);
        }
    }
}
