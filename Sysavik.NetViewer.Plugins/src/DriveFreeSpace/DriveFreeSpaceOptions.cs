/*
 * Holds the drive free space settings: a string of drive letters loaded from and saved to the
 * options store, on top of the base scanner options, with megabytes and minimum as the defaults.
 */
using Sysavik.NetViewer.Plugins.API;

namespace Sysavik.NetViewer.Plugins.DriveFreeSpace
{
    /// <summary>
    /// Options for the drive free space scanner; defaults to megabytes and the minimum.
    /// </summary>
    public class DriveFreeSpaceOptions : ScannerOptions
    {
        public string Drives;

        public DriveFreeSpaceOptions(IOptionsLoader loader) : base(loader)
        {
            Drives = loader.GetStringDef("Drives", "");
        }

        public override void Save(IOptionsWriter writer)
        {
            base.Save(writer);
            // Drives is written only when non-empty, so an empty value leaves the key out and
            // reloading gives the empty default again.
            if (!string.IsNullOrEmpty(Drives))
            {
                writer.SetString("Drives", Drives);
            }
        }

        protected override MeasurementUnit DefaultUnit => MeasurementUnit.MBytes;

        protected override ScannerOperation DefaultOperation => ScannerOperation.Minimum;
    }
}
