namespace Sysavik.NetViewer.Plugins.Files
{
    /// <summary>
    /// Types of measurements for files scanner
    /// </summary>
    public enum FilesMeasureType
    {
        /// <summary>Count the files</summary>
        Count,
        /// <summary>Count the total size of the files</summary>
        TotalSize,
        /// <summary>Count the read speed of the files</summary>
        ReadSpeed
    }
}
