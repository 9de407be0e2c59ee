/*
 * Holds three string constants, each with a value equal to its own field name.
 */
using System;

namespace BrariDex.Infrastructure
{
    #region Regions
    public class RegionNames
    {
        public const String MenuRegion = "MenuRegion";
        public const String MainRegion = "MainRegion";
        public const String CommRegion = "CommRegion";
    }
    #endregion
}
