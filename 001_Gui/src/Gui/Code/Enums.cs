/*
 * Declares two internal enums whose members have explicit, consecutive integer values starting at
 * zero.
 */
namespace Gui.Code
{
    internal enum PresetType
    {
        Entry = 0, 
        Performance = 1, 
        Extreme = 2, 
        Custom = 3
    }

    internal enum LaunchType
    {
        Full = 0,
        Benchmark = 1,
        Demo = 2,
        Advanced = 3,
        ImageQuality = 4
    }
}
