/*
 * Queries CurrentTemperature from the root\WMI thermal zone class and turns the returned values
 * into one text line per sensor. DecodeValue extends the base decoder to convert each raw reading
 * into the unit chosen in TemperatureOptions, and GetDetails calls it for each value.
 */
using System.Collections.Generic;
using System.Text;
using Sysavik.NetViewer.Plugins.API;

namespace Sysavik.NetViewer.Plugins.WMI {

    public class TemperatureScanner : AbstractWmiScanner {

        public TemperatureScanner(string address, Login login, TemperatureOptions options, ScanCompletedCallback callback, object userObject) : base(address, login, null, options, callback, userObject) {
        }

        protected override string Namespace {
            get { return @"root\WMI"; }
        }

        protected override string Query {
            get { return "SELECT CurrentTemperature FROM MSAcpi_ThermalZoneTemperature"; }
        }

        protected override string GetDetails(List<string> props, List<object> values) {
            StringBuilder sb = new StringBuilder();

            // Sensors are numbered by position, so a value that fails to decode leaves a gap, such
            // as Sensor1 followed by Sensor3; props is not used.
            for (int i = 0, n = values.Count; i < n; ++i) {
                long temperature;
                string dummy;
                var value = values[i];

                if (DecodeValue(value, out temperature, out dummy)) {
                    if (sb.Length > 0) {
                        sb.Append('\n');
                    }

                    sb.Append("Sensor");
                    sb.Append(i + 1);
                    sb.Append(": ");
                    sb.Append(temperature);
                    // Appends the degree sign (U+00B0) with no unit letter after it.
                    sb.Append((char)0xb0);
                }
            }

            return sb.ToString();
        }

        protected override bool DecodeValue(object propValue, out long longValue, out string stringValue) {
            if (!base.DecodeValue(propValue, out longValue, out stringValue)) {
                return false;
            }

            // The raw reading is in tenths of a kelvin. For example, 3032 is 303.2 K, which is
            // 30.05 °C rounded to 30 or 86.09 °F rounded to 86.
            switch (((TemperatureOptions)Options).Unit) {
                case MeasurementUnit.Celsius:
                    longValue = (long)System.Math.Round((longValue / 10.0) - 273.15);
                    break;
                case MeasurementUnit.Fahrenheit:
                    longValue = (long)System.Math.Round(((longValue / 10.0) - 273.15) * 9 / 5 + 32);
                    break;
                default:
                    // Any other unit keeps whole kelvins, cut down by integer division, so 3032
                    // becomes 303.
                    longValue /= 10;
                    break;
            }

            return true;
        }
    }
}
