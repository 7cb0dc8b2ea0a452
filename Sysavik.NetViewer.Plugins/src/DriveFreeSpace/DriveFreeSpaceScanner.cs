/*
 * Queries Win32_Volume through WMI in root\cimv2 for free space, capacity and drive letter. Each
 * volume becomes a sorted text line for the details. The numeric values are reported in the unit
 * chosen in the options. The class plugs into AbstractWmiScanner by overriding the namespace, the
 * query text, the details builder and value decoding. The query reads the Drives option, while
 * GetDetails and DecodeValue read the unit option.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Sysavik.NetViewer.Plugins.API;
using Sysavik.NetViewer.Plugins.WMI;

namespace Sysavik.NetViewer.Plugins.DriveFreeSpace
{
    /// <summary>
    /// Drive free space scanner.
    /// </summary>
    public class DriveFreeSpaceScanner : AbstractWmiScanner
    {
        readonly DriveFreeSpaceOptions options;

        public DriveFreeSpaceScanner(string address, Login login, DriveFreeSpaceOptions options, ScanCompletedCallback callback, object userObject)
            : base(address, login, null, options, callback, userObject)
        {
            this.options = options;
        }

        protected override string Namespace => @"root\cimv2";

        protected override string Query
        {
            get
            {
                // Drives is lowercased and only a to z are kept, so separators and other
                // characters are dropped and repeats collapse in the set.
                HashSet<char> selectedDrives = new HashSet<char>();
                string driveLetters = options.Drives.ToLowerInvariant();
                for (int i = 0; i < driveLetters.Length; i++)
                {
                    char c = driveLetters[i];
                    if (c >= 'a' && c <= 'z')
                    {
                        selectedDrives.Add(c);
                    }
                }

                // With no valid letters, the query takes every volume of drive type 3 that has a
                // drive letter.
                if (selectedDrives.Count == 0)
                {
                    return "SELECT FreeSpace, Capacity, DriveLetter FROM Win32_Volume WHERE DriveType=3 and DriveLetter IS NOT NULL";
                }
                else
                {
                    // Letters are sorted so the query text is stable. For example, "D, c;d" gives
                    // WHERE DriveLetter='c:' or DriveLetter='d:'.
                    List<char> orderedDrives = new List<char>(selectedDrives);
                    orderedDrives.Sort();
                    StringBuilder query = new StringBuilder();
                    foreach (char l in orderedDrives)
                    {
                        if (query.Length == 0)
                        {
                            query.Append("SELECT FreeSpace, Capacity, DriveLetter FROM Win32_Volume WHERE ");
                        }
                        else
                        {
                            query.Append(" or ");
                        }
                        query.Append("DriveLetter='");
                        query.Append(l);
                        query.Append(":'");
                    }
                    return query.ToString();
                }
            }
        }

        protected override string GetDetails(List<string> props, List<object> values)
        {
            // The index constants take each volume's values in the order Capacity, DriveLetter,
            // FreeSpace, starting at i.
            const int CapacityIndex = 0, DriveLetterIndex = 1, FreeSpaceIndex = 2; // Win32_Volume
            List<string> fields = new List<string>(values.Count / 3);
            for (int i=0; i < values.Count; i++)
            {
                long freeSpace = Convert.ToInt64(values[i + FreeSpaceIndex]);
                string driveLetter = Convert.ToString(values[i + DriveLetterIndex]);
                long capacity = Convert.ToInt64(values[i + CapacityIndex]);

                // Bytes are shown as rounded gigabytes and as a rounded percent of capacity. For
                // example, 53687091200 free of 107374182400 gives "50 Gb (50%)". A capacity of
                // zero shows 0%.
                long freeSpaceGb = (long)Math.Round(freeSpace / (1024.0 * 1024.0 * 1024.0));
                long freeSpacePercent = capacity > 0 ? (long)Math.Round(100.0 * freeSpace / capacity) : 0;
                fields.Add($"{driveLetter} {freeSpaceGb} Gb ({freeSpacePercent}%)");
                
                // The higher index is removed first so the lower index still points at the same
                // entry. After both removals, FreeSpace sits at i.
                props.RemoveAt(i + DriveLetterIndex);
                props.RemoveAt(i + CapacityIndex);

                values.RemoveAt(i + DriveLetterIndex);
                values.RemoveAt(i + CapacityIndex);

                // In Percent mode the free-space value is replaced by the percentage. Other units
                // keep the raw bytes here for DecodeValue.
                if (options.Unit == MeasurementUnit.Percent)
                {
                    values[i] = freeSpacePercent;
                }
            }

            // Lines are sorted so drives appear in letter order, one per line.
            fields.Sort();
            StringBuilder sb = new StringBuilder();
            foreach (string field in fields)
            {
                sb.AppendLine(field);
            }
            return sb.ToString();
        }

        protected override bool DecodeValue(object propValue, out long longValue, out string stringValue)
        {
            if (!base.DecodeValue(propValue, out longValue, out stringValue))
            {
                return false;
            }

            // Only megabytes are converted here, with rounding. For example, 5368709120 bytes
            // becomes 5120. Every other unit keeps the base-decoded value.
            if (options.Unit == MeasurementUnit.MBytes)
            {
                longValue = (long)Math.Round(longValue / (1024.0 * 1024.0));
            }
            return true;
        }
    }

}
