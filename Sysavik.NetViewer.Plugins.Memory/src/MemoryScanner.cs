/*
 * Reads free and total physical memory from WMI and turns them into the one figure the options
 * select. GetDetails replaces the values list with that figure and returns a Free/Used/Total
 * summary in KB.
 */
using Sysavik.NetViewer.Plugins.API;
using Sysavik.NetViewer.Plugins.WMI;
using System;
using System.Collections.Generic;
using System.Text;

namespace Sysavik.NetViewer.Plugins.Memory
{
    public class MemoryScanner : AbstractWmiScanner
    {
        public MemoryScanner(
            string address,
            Login login,
            MemoryOptions options,
            ScanCompletedCallback? callback,
            object? userObject
        ) : base(
            address,
            login,
            null,
            options,
            callback,
            userObject
        ) { }

        protected override string Namespace => "root\\cimv2";

        /// <summary>
        /// Win32_OperatingSystem reports both properties in kilobytes. GetDetails reads them by
        /// position, so free must stay first and total second.
        /// </summary>
        protected override string Query => "SELECT FreePhysicalMemory, TotalVisibleMemorySize FROM Win32_OperatingSystem";

        protected override string GetDetails(List<string> props, List<object> values)
        {
            StringBuilder sb = new();

            long freePhysicalMemory = Convert.ToInt64(values[0]);
            long totalPhysicalMemory = Convert.ToInt64(values[1]);
            // Used is derived as total minus free; for example, 8,000,000 − 2,000,000 = 6,000,000
            // KB.
            long usedPhysicalMemory = totalPhysicalMemory - freePhysicalMemory;

            // The caller's list is emptied and then holds only the single chosen value.
            values.Clear();
            switch(((MemoryOptions) Options).MemoryMeasure)
            {
                case MemoryMeasure.Used:
                    values.Add(usedPhysicalMemory);
                    break;
                case MemoryMeasure.FreeInPercentage:
                    // Integer division truncates, so 2,000,000 free of 8,000,000 gives 25. A zero
                    // total yields 0 instead of dividing by zero.
                    long freePercent = totalPhysicalMemory > 0 ? (100 * freePhysicalMemory) / totalPhysicalMemory : 0;
                    values.Add(freePercent);
                    break;
                case MemoryMeasure.UsedInPercentage:
                    // A zero total reports 100 here, so memory reads as fully used.
                    long usedPercent = totalPhysicalMemory > 0 ? (100 * usedPhysicalMemory) / totalPhysicalMemory : 100;
                    values.Add(usedPercent);
                    break;
                default:
                    values.Add(freePhysicalMemory);
                    break;
            }

            if (sb.Length > 0)
            {
                sb.Append('\n');
            }
            // The summary lists all three raw KB figures whatever measure was chosen.
            sb.Append("Free: ");
            sb.Append(freePhysicalMemory);
            sb.Append(" KB.\n");
            sb.Append("Used: ");
            sb.Append(usedPhysicalMemory);
            sb.Append(" KB.\n");
            sb.Append("Total: ");
            sb.Append(totalPhysicalMemory);
            sb.Append(" KB.");

            return sb.ToString();
        }
    }  
}
