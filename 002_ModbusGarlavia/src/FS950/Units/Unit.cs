/*
 * Builds one Unit for each UnitType enum value once, in the static constructor, and indexes them
 * by key (the enum name) and by type. Abbreviation and FullName look up resource strings named
 * from a shared prefix, the key and a suffix in the shared CultureInfo, while DecimalPlaces
 * depends only on the unit type.
 */
using System.Collections.Generic;
using System.Globalization;

namespace Modbus.Garlavia.FS950.Units
{
	public class Unit
	{
		#region Constants

		private const string ResourcePrefix = "Modbus_Garlavia_AS950_Units_Unit_";

		#endregion

		#region Constructors

		/// <summary>
		/// The culture is set first, and AllUnits must exist before the dictionaries are filled
		/// from it.
		/// </summary>
		static Unit()
		{
            CultureInfo = new CultureInfo("en");
			BuildAllUnits();
			BuildUnitsDictionary();
		}

		#endregion

		#region Properties

        public static List<Unit> AllUnits { get; private set; }

        /// <summary>
        /// Changing this affects the text lookups of every unit from then on.
        /// </summary>
        public static CultureInfo CultureInfo { get; set; }

        public static Dictionary<string, Unit> UnitsByKey { get; set; }

        public static Dictionary<Enumerations.UnitType, Unit> UnitsByType { get; set; }

        public string Abbreviation
		{
			get
			{
				// For example, Counts looks up
				// "Modbus_Garlavia_AS950_Units_Unit_Counts_Abbreviation". The result is null if
				// the resource is missing.
				string resourceKey = ResourcePrefix + Key + "_Abbreviation";
				return Properties.Resources.ResourceManager.GetString(resourceKey, CultureInfo);
			}
		}

		public string FullName
		{
			get
			{
				string resourceKey = ResourcePrefix + Key + "_FullName";
				return Properties.Resources.ResourceManager.GetString(resourceKey, CultureInfo);
			}
		}

        /// <summary>
        /// Types not listed here get 2 decimal places.
        /// </summary>
        public byte DecimalPlaces
        {
            get
            {
                switch (UnitType)
                {
                    case Enumerations.UnitType.Millimeters:
                    case Enumerations.UnitType.Counts:
                        return 0;
                    case Enumerations.UnitType.Centimeters:
                    case Enumerations.UnitType.Radians:
                        return 1;
                    case Enumerations.UnitType.MillionGallonsPerDay:
                        return 4;
                    default:
                        return 2;
                }
            }
        }

		public string Key { get; private set; }

        public Enumerations.UnitType UnitType { get; private set; }

		#endregion

		#region Methods

		private static void BuildAllUnits()
		{
            AllUnits = new List<Unit>();

            foreach (Enumerations.UnitType u in System.Enum.GetValues(typeof(Enumerations.UnitType)))
			{
				AllUnits.Add(new Unit { UnitType = u, Key = u.ToString() });
			}
		}

		/// <summary>
		/// Dictionary.Add throws on a repeated key, so two enum names sharing one value would make
		/// the type initializer fail.
		/// </summary>
		private static void BuildUnitsDictionary()
		{
			UnitsByKey = new Dictionary<string, Unit>();
            UnitsByType = new Dictionary<Enumerations.UnitType, Unit>();
			foreach (Unit u in AllUnits)
			{
				UnitsByKey.Add(u.Key, u);
				UnitsByType.Add(u.UnitType, u);
			}
		}

		#endregion
	}
}
