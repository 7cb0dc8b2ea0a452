/*
 * Loads value-scanner settings from an options loader and writes them back, on top of the base
 * scanner options. The constructor reads each key with a default. Save first lets the base write
 * its keys, then writes only values that differ from those defaults.
 */
using System;

namespace Sysavik.NetViewer.Plugins.API
{
    public class ValueOptions : ScannerOptions
    {
        public ValueOptions(IOptionsLoader loader) : base(loader)
        {
            Regex = loader.GetStringDef("Regex", "");
            
            Multiplier = loader.GetDoubleDef("Multiplier", 1);
            // A recognized Unit name sets Unit and replaces the Multiplier read above. For
            // example, "HundredMkSec" gives MkSec with Multiplier 100. An empty or unlisted name
            // leaves Unit unchanged and keeps the loaded Multiplier.
            var unit = loader.GetStringDef("Unit", "");
            switch (unit)
            {
                case "TenNSec":
                    Unit = MeasurementUnit.NSec;
                    Multiplier = 10;
                    break;
                case "HundredNSec":
                    Unit = MeasurementUnit.NSec;
                    Multiplier = 100;
                    break;
                case "TenMkSec":
                    Unit = MeasurementUnit.MkSec;
                    Multiplier = 10;
                    break;
                case "HundredMkSec":
                    Unit = MeasurementUnit.MkSec;
                    Multiplier = 100;
                    break;
                case "HundredMSec":
                    Unit = MeasurementUnit.MSec;
                    Multiplier = 100;
                    break;
            }
            InactiveByValue = loader.GetBoolDef("InactiveByValue", false);
            InactiveMinValue = loader.GetLongDef("InactiveMinValue", 0);
            InactiveMaxValue = loader.GetLongDef("InactiveMaxValue", 0);
        }

        public override void Save(IOptionsWriter writer)
        {
            base.Save(writer);
            if (!String.IsNullOrEmpty(Regex))
            {
                writer.SetString("Regex", Regex);
            }
            // Multiplier is written only when it differs from the default 1 by more than 1e-10,
            // which absorbs floating-point error. A Multiplier of 100 set by a unit name is
            // therefore written.
            if (Math.Abs(Multiplier - 1) > 0.0000000001)
            {
                writer.SetDouble("Multiplier", Multiplier);                         
            }
            if (InactiveByValue) 
                writer.SetBool("InactiveByValue", InactiveByValue);
            // Zero is the default for both bounds, so a zero bound is left out of the output.
            if (InactiveMinValue!=0)
                writer.SetLong("InactiveMinValue", InactiveMinValue);
            if (InactiveMaxValue != 0)
                writer.SetLong("InactiveMaxValue", InactiveMaxValue);
        }

        public string Regex { get; set; }
        public double Multiplier { get; set; }
        public bool InactiveByValue { get; set; }
        public long InactiveMinValue { get; set; }
        public long InactiveMaxValue { get; set; }
    }
}
