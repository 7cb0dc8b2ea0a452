namespace Sysavik.NetViewer.Plugins.Ext;

using System;
using System.IO;

public static class ExternalPluginUtils
{
    /// <summary>
    /// Only strings that contain '%' are expanded; null and empty come back unchanged.
    /// </summary>
    public static string ExpandEnvironmentVariables(string s)
    {
        if (!string.IsNullOrEmpty(s) && s.IndexOf('%') >= 0)
            return Environment.ExpandEnvironmentVariables(s);

        return s;
    }

    /// <summary>
    /// Path.Combine returns file as is when file is already rooted, so absolute paths pass through.
    /// </summary>
    public static string GetFullFileName(string baseDir, string file)
    {
        baseDir = ExpandEnvironmentVariables(baseDir);
        file = ExpandEnvironmentVariables(file);

        if (!string.IsNullOrEmpty(baseDir))
            return System.IO.Path.Combine(baseDir, file);

        return file;
    }

    /// <summary>
    /// Example: base "C:\App" and file "C:\App\tools\x.exe" give "tools\x.exe"; a file outside the
    /// base comes back whole.
    /// </summary>
    public static string GetRelationFileName(string baseDir, string file)
    {
        if (!string.IsNullOrEmpty(baseDir))
        {
            if (!baseDir.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
                baseDir += System.IO.Path.DirectorySeparatorChar;

            if (file.StartsWith(baseDir, StringComparison.CurrentCultureIgnoreCase))
                return file.Substring(baseDir.Length);
        }

        return file;
    }
}
