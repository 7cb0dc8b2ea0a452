/*
 * Holds the drive filter for the free-space scanner: it is read with an empty default and written
 * back only when non-empty, so an empty filter leaves no saved entry.
 */
using Sysavik.NetViewer.Plugins.API;

namespace Sysavik.NetViewer.Plugins.WMI
{
	public class DriveFreeSpaceOptions : ScannerOptions
	{
		public string Drives;
		
		public override MeasurementUnit DefaultUnit
		{
			get
			{
				return MeasurementUnit.MBytes;
			}
		}

		public DriveFreeSpaceOptions(IOptionsLoader loader)
			: base(loader)
		{
			Drives = loader.GetStringDef("Drives", "");
		}
		
		public override void Save(IOptionsWriter writer)
		{
			base.Save(writer);
			
			if (!string.IsNullOrEmpty(Drives))
				writer.SetString("Drives", Drives);
		}
	}
}
