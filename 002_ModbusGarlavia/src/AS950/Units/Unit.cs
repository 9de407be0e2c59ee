using System;
using System.Collections.Generic;
using System.Globalization;
using Modbus.Garlavia.AS950.Enumerations;
using Modbus.Properties;

namespace Modbus.Garlavia.AS950.Units
{
    /// <summary>
    /// One Unit exists per UnitType value. Display text is looked up by key in the resource file.
    /// </summary>
    public class Unit
    {
        #region Private Constant Structures

        private const string ResourcePrefix = "Modbus_Garlavia_AS950_Units_Unit_";

        #endregion Private Constant Structures

        #region Attributes

        #region Public Properties

        public static List<Unit> AllUnits { get; private set; }

        /// <summary>
        /// This is a static culture, so changing it affects every Unit at once.
        /// </summary>
        public static CultureInfo CultureInfo { get; set; }

        public static Dictionary<string, Unit> UnitsByKey { get; set; }

        public static Dictionary<UnitType, Unit> UnitsByType { get; set; }

        /// <summary>
        /// Returns the unit abbreviation, translated into the destination language.
        /// Set the <see cref="CultureInfo"/> property to force the destination language;
        /// otherwise, the default language of English will be used.
        /// </summary>
        public string Abbreviation
        {
            get
            {
                // Example: the key "Foo" looks up
                // "Modbus_Garlavia_AS950_Units_Unit_Foo_Abbreviation". If the resource is missing,
                // GetString returns null.
                string resourceKey = ResourcePrefix + Key + "_Abbreviation";
                return Resources.ResourceManager.GetString(resourceKey, CultureInfo);
            }
        }

        /// <summary>
        /// Returns the unit's full name, translated into the destination language.
        /// Set the <see cref="CultureInfo"/> property to force the destination language;
        /// otherwise, the default language of English will be used.
        /// </summary>
        public string FullName
        {
            get
            {
                string resourceKey = ResourcePrefix + Key + "_FullName";
                return Resources.ResourceManager.GetString(resourceKey, CultureInfo);
            }
        }

        public string Key { get; private set; }

        public UnitType UnitType { get; private set; }

        #endregion Public Properties

        #endregion Attributes

        /// <summary>
        /// The culture is set before the lists are built. The dictionaries are built from AllUnits,
        /// so they must come after it.
        /// </summary>
        static Unit()
        {
            CultureInfo = new CultureInfo("en");
            BuildAllUnits();
            BuildUnitsDictionary();
        }

        private static void BuildAllUnits()
        {
            AllUnits = new List<Unit>();

            // One entry per enum member name. The enum member name becomes the resource key.
            foreach (UnitType unitType in Enum.GetValues(typeof(UnitType)))
            {
                AllUnits.Add(new Unit { UnitType = unitType, Key = unitType.ToString() });
            }
        }

        private static void BuildUnitsDictionary()
        {
            UnitsByKey = new Dictionary<string, Unit>();
            UnitsByType = new Dictionary<UnitType, Unit>();

            foreach (Unit unit in AllUnits)
            {
                // Add throws on a duplicate key. Two UnitType members sharing one value would make
                // the type initializer fail.
                UnitsByKey.Add(unit.Key, unit);
                UnitsByType.Add(unit.UnitType, unit);
            }
        }
    }
}
