/*
 * Turns pH sensor enum values into display text by looking up resource strings for a given
 * culture. Each GetName overload switches on one enum type and maps each of its two handled values
 * to a fixed resource key. Any other value raises ArgumentOutOfRangeException.
 */
using System;
using System.Globalization;

using Modbus.Garlavia.FS950.Enumerations;

using Modbus.Properties;

namespace Modbus.Garlavia.FS950.ExtensionMethods
{
    /// <summary>
    /// The enum is a plain parameter without this, so these methods are called statically rather
    /// than on an enum value.
    /// </summary>
    public static class PHSensorEnumExtensions
    {
        /// <summary>
        /// ResourceManager.GetString returns null when no fallback culture has the key, and a null
        /// culture means the current UI culture.
        /// </summary>
        public static string GetName(pHMeasurementType enumVal, CultureInfo culture)
        {
            switch (enumVal)
            {
                case pHMeasurementType.pH:
                    return Resources.ResourceManager.GetString("Modbus_Garlavia_FS950_ExtensionMethods_PHSensorEnumExtensions_phMeasurementType_pH", culture);

                case pHMeasurementType.Orp:
                    return Resources.ResourceManager.GetString("Modbus_Garlavia_FS950_ExtensionMethods_PHSensorEnumExtensions_phMeasurementType_ORP", culture);

                default:
                    // Also thrown for undefined numbers cast to the enum; the parameter name given
                    // matches the argument.
                    throw new ArgumentOutOfRangeException("enumVal");
            }
        }

        /// <summary>
        /// Follows the same pattern: two values, each with its own resource key, and anything else
        /// throws.
        /// </summary>
        public static string GetName(pHBufferType enumVal, CultureInfo culture)
        {
            switch (enumVal)
            {
                case pHBufferType.Buffer4_7_10:
                    return Resources.ResourceManager.GetString("Modbus_Garlavia_FS950_ExtensionMethods_PHSensorEnumExtensions_pHBufferType_4_7_10", culture);

                case pHBufferType.BufferDIN:
                    return Resources.ResourceManager.GetString("Modbus_Garlavia_FS950_ExtensionMethods_PHSensorEnumExtensions_pHBufferType_DIN", culture);

                default:
                    throw new ArgumentOutOfRangeException("enumVal");
            }
        }

        public static string GetName(pHElectrodeStateType enumVal, CultureInfo culture)
        {
            switch (enumVal)
            {
                case pHElectrodeStateType.Bad:
                    return Resources.ResourceManager.GetString("Modbus_Garlavia_FS950_ExtensionMethods_PHSensorEnumExtensions_pHElectrodeStateType_Bad", culture);

                case pHElectrodeStateType.Good:
                    return Resources.ResourceManager.GetString("Modbus_Garlavia_FS950_ExtensionMethods_PHSensorEnumExtensions_pHElectrodeStateType_Good", culture);

                default:
                    throw new ArgumentOutOfRangeException("enumVal");
            }
        }

        /// <summary>
        /// The keys end in the frequency, so Hz60 and Hz50 are looked up separately.
        /// </summary>
        public static string GetName(pHAcFrequencyType enumVal, CultureInfo culture)
        {
            switch (enumVal)
            {
                case pHAcFrequencyType.Hz60:
                    return Resources.ResourceManager.GetString("Modbus_Garlavia_FS950_ExtensionMethods_PHSensorEnumExtensions_pHAcFrequencyType_60", culture);

                case pHAcFrequencyType.Hz50:
                    return Resources.ResourceManager.GetString("Modbus_Garlavia_FS950_ExtensionMethods_PHSensorEnumExtensions_pHAcFrequencyType_50", culture);

                default:
                    throw new ArgumentOutOfRangeException("enumVal");
            }
        }

        /// <summary>
        /// Off and On each map to their own key, so the display text can differ by culture.
        /// </summary>
        public static string GetName(pHImpedanceStatusType enumVal, CultureInfo culture)
        {
            switch (enumVal)
            {
                case pHImpedanceStatusType.Off:
                    return Resources.ResourceManager.GetString("Modbus_Garlavia_FS950_ExtensionMethods_PHSensorEnumExtensions_pHImpedanceStatusType_Off", culture);

                case pHImpedanceStatusType.On:
                    return Resources.ResourceManager.GetString("Modbus_Garlavia_FS950_ExtensionMethods_PHSensorEnumExtensions_pHImpedanceStatusType_On", culture);

                default:
                    throw new ArgumentOutOfRangeException("enumVal");
            }
        }
    }
}
