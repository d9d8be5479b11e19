/*
 * Declares two internal app enums, preset levels and run modes, each numbered from zero.
 */
using Minotec.BenchmarkUtility;

namespace App.Conversion
{
    enum PresetLevel
    {
        Entry = 0,
        Performance,
        Extreme,
        Custom
    }

    enum RunMode
    {
        Full = 0,
        Benchmark,
        Demo,
        Advanced,   
        ImageQuality 
    }
}
