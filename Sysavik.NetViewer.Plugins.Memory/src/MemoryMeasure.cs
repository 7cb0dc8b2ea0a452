/*
 * Names the four memory figures a check can report.
 */
namespace Sysavik.NetViewer.Plugins.Memory
{
    public enum MemoryMeasure
    { 
        Free,
        Used,
        FreeInPercentage,
        UsedInPercentage
    }
}
