namespace Modbus.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Modbus.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string Modbus_Garlavia_AS950_DataChannelType_AnalogInputA_Abbreviation {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_DataChannelType_AnalogInputA_Abbreviation", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_DataChannelType_AnalogInputA_FullName {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_DataChannelType_AnalogInputA_FullName", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_DataChannelType_AnalogInputB_Abbreviation {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_DataChannelType_AnalogInputB_Abbreviation", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_DataChannelType_AnalogInputB_FullName {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_DataChannelType_AnalogInputB_FullName", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_DataChannelType_BestScale_Abbreviation {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_DataChannelType_BestScale_Abbreviation", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_DataChannelType_BestScale_FullName {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_DataChannelType_BestScale_FullName", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_DataChannelType_Bins_Abbreviation {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_DataChannelType_Bins_Abbreviation", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_DataChannelType_Bins_FullName {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_DataChannelType_Bins_FullName", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_DataChannelType_CabinetTemperature_Abbreviation {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_DataChannelType_CabinetTemperature_Abbreviation", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_DataChannelType_CabinetTemperature_FullName {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_DataChannelType_CabinetTemperature_FullName", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_DataChannelType_Conductivity_Abbreviation {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_DataChannelType_Conductivity_Abbreviation", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_DataChannelType_Conductivity_FullName {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_DataChannelType_Conductivity_FullName", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_DataChannelType_Distance_Abbreviation {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_DataChannelType_Distance_Abbreviation", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_DataChannelType_Distance_FullName {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_DataChannelType_Distance_FullName", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_DataChannelType_DistanceReadingsCount_Abbreviation {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_DataChannelType_DistanceReadingsCount_Abbreviation", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_DataChannelType_DistanceReadingsCount_FullName {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_DataChannelType_DistanceReadingsCount_FullName", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_DataChannelType_Flow_Abbreviation {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_DataChannelType_Flow_Abbreviation", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_DataChannelType_Flow_FullName {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_DataChannelType_Flow_FullName", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_DataChannelType_Gain_Abbreviation {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_DataChannelType_Gain_Abbreviation", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_DataChannelType_Gain_FullName {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_DataChannelType_Gain_FullName", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_DataChannelType_Level_Abbreviation {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_DataChannelType_Level_Abbreviation", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_DataChannelType_Level_FullName {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_DataChannelType_Level_FullName", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_DataChannelType_MaximumDistance_Abbreviation {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_DataChannelType_MaximumDistance_Abbreviation", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_DataChannelType_MaximumDistance_FullName {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_DataChannelType_MaximumDistance_FullName", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_DataChannelType_MeasurementFlag_Abbreviation {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_DataChannelType_MeasurementFlag_Abbreviation", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_DataChannelType_MeasurementFlag_FullName {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_DataChannelType_MeasurementFlag_FullName", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_DataChannelType_MinimumDistance_Abbreviation {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_DataChannelType_MinimumDistance_Abbreviation", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_DataChannelType_MinimumDistance_FullName {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_DataChannelType_MinimumDistance_FullName", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_DataChannelType_Nos_Abbreviation {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_DataChannelType_Nos_Abbreviation", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_DataChannelType_Nos_FullName {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_DataChannelType_Nos_FullName", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_DataChannelType_pHOrp_Abbreviation {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_DataChannelType_pHOrp_Abbreviation", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_DataChannelType_pHOrp_FullName {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_DataChannelType_pHOrp_FullName", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_DataChannelType_Pmr_Abbreviation {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_DataChannelType_Pmr_Abbreviation", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_DataChannelType_Pmr_FullName {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_DataChannelType_Pmr_FullName", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_DataChannelType_PowerSupply_Abbreviation {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_DataChannelType_PowerSupply_Abbreviation", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_DataChannelType_PowerSupply_FullName {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_DataChannelType_PowerSupply_FullName", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_DataChannelType_Rain_Abbreviation {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_DataChannelType_Rain_Abbreviation", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_DataChannelType_Rain_FullName {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_DataChannelType_Rain_FullName", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_DataChannelType_RawLevel_Abbreviation {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_DataChannelType_RawLevel_Abbreviation", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_DataChannelType_RawLevel_FullName {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_DataChannelType_RawLevel_FullName", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_DataChannelType_SurchargeLevel_Abbreviation {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_DataChannelType_SurchargeLevel_Abbreviation", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_DataChannelType_SurchargeLevel_FullName {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_DataChannelType_SurchargeLevel_FullName", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_DataChannelType_SurchargeVelocity_Abbreviation {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_DataChannelType_SurchargeVelocity_Abbreviation", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_DataChannelType_SurchargeVelocity_FullName {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_DataChannelType_SurchargeVelocity_FullName", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_DataChannelType_SurfaceVelocity_Abbreviation {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_DataChannelType_SurfaceVelocity_Abbreviation", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_DataChannelType_SurfaceVelocity_FullName {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_DataChannelType_SurfaceVelocity_FullName", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_DataChannelType_Temperature_Abbreviation {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_DataChannelType_Temperature_Abbreviation", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_DataChannelType_Temperature_FullName {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_DataChannelType_Temperature_FullName", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_DataChannelType_Velocity_Abbreviation {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_DataChannelType_Velocity_Abbreviation", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_DataChannelType_Velocity_FullName {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_DataChannelType_Velocity_FullName", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_DataLog_DataLogExporter_InstrumentTime_Abbreviation {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_DataLog_DataLogExporter_InstrumentTime_Abbreviation", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_ExtensionMethods_PHSensorEnumExtensions_pHAcFrequencyType_50 {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_ExtensionMethods_PHSensorEnumExtensions_pHAcFrequencyType_50", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_ExtensionMethods_PHSensorEnumExtensions_pHAcFrequencyType_60 {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_ExtensionMethods_PHSensorEnumExtensions_pHAcFrequencyType_60", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_ExtensionMethods_PHSensorEnumExtensions_pHBufferType_4_7_10 {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_ExtensionMethods_PHSensorEnumExtensions_pHBufferType_4_7_10", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_ExtensionMethods_PHSensorEnumExtensions_pHBufferType_DIN {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_ExtensionMethods_PHSensorEnumExtensions_pHBufferType_DIN", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_ExtensionMethods_PHSensorEnumExtensions_pHElectrodeStateType_Bad {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_ExtensionMethods_PHSensorEnumExtensions_pHElectrodeStateType_Bad", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_ExtensionMethods_PHSensorEnumExtensions_pHElectrodeStateType_Good {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_ExtensionMethods_PHSensorEnumExtensions_pHElectrodeStateType_Good", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_ExtensionMethods_PHSensorEnumExtensions_pHImpedanceStatusType_Off {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_ExtensionMethods_PHSensorEnumExtensions_pHImpedanceStatusType_Off", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_ExtensionMethods_PHSensorEnumExtensions_pHImpedanceStatusType_On {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_ExtensionMethods_PHSensorEnumExtensions_pHImpedanceStatusType_On", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_ExtensionMethods_PHSensorEnumExtensions_phMeasurementType_ORP {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_ExtensionMethods_PHSensorEnumExtensions_phMeasurementType_ORP", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_ExtensionMethods_PHSensorEnumExtensions_phMeasurementType_pH {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_ExtensionMethods_PHSensorEnumExtensions_phMeasurementType_pH", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_Units_Unit_AcreFeet_Abbreviation {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_Units_Unit_AcreFeet_Abbreviation", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_Units_Unit_AcreFeet_FullName {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_Units_Unit_AcreFeet_FullName", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_Units_Unit_AcreFeetPerDay_Abbreviation {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_Units_Unit_AcreFeetPerDay_Abbreviation", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_Units_Unit_AcreFeetPerDay_FullName {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_Units_Unit_AcreFeetPerDay_FullName", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_Units_Unit_AcreFeetPerHour_Abbreviation {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_Units_Unit_AcreFeetPerHour_Abbreviation", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_Units_Unit_AcreFeetPerHour_FullName {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_Units_Unit_AcreFeetPerHour_FullName", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_Units_Unit_Celsius_Abbreviation {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_Units_Unit_Celsius_Abbreviation", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_Units_Unit_Celsius_FullName {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_Units_Unit_Celsius_FullName", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_Units_Unit_Centimeters_Abbreviation {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_Units_Unit_Centimeters_Abbreviation", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_Units_Unit_Centimeters_FullName {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_Units_Unit_Centimeters_FullName", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_Units_Unit_CubicFeet_Abbreviation {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_Units_Unit_CubicFeet_Abbreviation", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_Units_Unit_CubicFeet_FullName {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_Units_Unit_CubicFeet_FullName", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_Units_Unit_CubicFeetPerDay_Abbreviation {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_Units_Unit_CubicFeetPerDay_Abbreviation", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_Units_Unit_CubicFeetPerDay_FullName {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_Units_Unit_CubicFeetPerDay_FullName", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_Units_Unit_CubicFeetPerHour_Abbreviation {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_Units_Unit_CubicFeetPerHour_Abbreviation", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_Units_Unit_CubicFeetPerHour_FullName {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_Units_Unit_CubicFeetPerHour_FullName", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_Units_Unit_CubicFeetPerMinute_Abbreviation {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_Units_Unit_CubicFeetPerMinute_Abbreviation", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_Units_Unit_CubicFeetPerMinute_FullName {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_Units_Unit_CubicFeetPerMinute_FullName", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_Units_Unit_CubicFeetPerSecond_Abbreviation {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_Units_Unit_CubicFeetPerSecond_Abbreviation", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_Units_Unit_CubicFeetPerSecond_FullName {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_Units_Unit_CubicFeetPerSecond_FullName", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_Units_Unit_CubicMeters_Abbreviation {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_Units_Unit_CubicMeters_Abbreviation", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_Units_Unit_CubicMeters_FullName {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_Units_Unit_CubicMeters_FullName", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_Units_Unit_CubicMetersPerDay_Abbreviation {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_Units_Unit_CubicMetersPerDay_Abbreviation", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_Units_Unit_CubicMetersPerDay_FullName {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_Units_Unit_CubicMetersPerDay_FullName", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_Units_Unit_CubicMetersPerHour_Abbreviation {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_Units_Unit_CubicMetersPerHour_Abbreviation", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_Units_Unit_CubicMetersPerHour_FullName {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_Units_Unit_CubicMetersPerHour_FullName", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_Units_Unit_CubicMetersPerMinute_Abbreviation {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_Units_Unit_CubicMetersPerMinute_Abbreviation", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_Units_Unit_CubicMetersPerMinute_FullName {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_Units_Unit_CubicMetersPerMinute_FullName", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_Units_Unit_CubicMetersPerSecond_Abbreviation {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_Units_Unit_CubicMetersPerSecond_Abbreviation", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_Units_Unit_CubicMetersPerSecond_FullName {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_Units_Unit_CubicMetersPerSecond_FullName", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_Units_Unit_DegreesAnglePhase_Abbreviation {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_Units_Unit_DegreesAnglePhase_Abbreviation", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_Units_Unit_DegreesAnglePhase_FullName {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_Units_Unit_DegreesAnglePhase_FullName", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_Units_Unit_Empty_Abbreviation {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_Units_Unit_Empty_Abbreviation", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_Units_Unit_Empty_FullName {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_Units_Unit_Empty_FullName", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_Units_Unit_Fahrenhei_FullName {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_Units_Unit_Fahrenhei_FullName", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_Units_Unit_Fahrenheit_Abbreviation {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_Units_Unit_Fahrenheit_Abbreviation", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_Units_Unit_Feet_Abbreviation {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_Units_Unit_Feet_Abbreviation", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_Units_Unit_Feet_FullName {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_Units_Unit_Feet_FullName", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_Units_Unit_FeetPerSecond_Abbreviation {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_Units_Unit_FeetPerSecond_Abbreviation", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_Units_Unit_FeetPerSecond_FullName {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_Units_Unit_FeetPerSecond_FullName", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_Units_Unit_Gallons_Abbreviation {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_Units_Unit_Gallons_Abbreviation", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_Units_Unit_Gallons_FullName {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_Units_Unit_Gallons_FullName", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_Units_Unit_GallonsPerDay_Abbreviation {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_Units_Unit_GallonsPerDay_Abbreviation", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_Units_Unit_GallonsPerDay_FullName {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_Units_Unit_GallonsPerDay_FullName", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_Units_Unit_GallonsPerHour_Abbreviation {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_Units_Unit_GallonsPerHour_Abbreviation", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_Units_Unit_GallonsPerHour_FullName {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_Units_Unit_GallonsPerHour_FullName", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_Units_Unit_GallonsPerMinute_Abbreviation {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_Units_Unit_GallonsPerMinute_Abbreviation", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_Units_Unit_GallonsPerMinute_FullName {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_Units_Unit_GallonsPerMinute_FullName", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_Units_Unit_GallonsPerSecond_Abbreviation {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_Units_Unit_GallonsPerSecond_Abbreviation", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_Units_Unit_GallonsPerSecond_FullName {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_Units_Unit_GallonsPerSecond_FullName", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_Units_Unit_Inches_Abbreviation {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_Units_Unit_Inches_Abbreviation", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_Units_Unit_Inches_FullName {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_Units_Unit_Inches_FullName", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_Units_Unit_Liters_Abbreviation {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_Units_Unit_Liters_Abbreviation", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_Units_Unit_Liters_FullName {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_Units_Unit_Liters_FullName", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_Units_Unit_LitersPerDay_Abbreviation {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_Units_Unit_LitersPerDay_Abbreviation", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_Units_Unit_LitersPerDay_FullName {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_Units_Unit_LitersPerDay_FullName", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_Units_Unit_LitersPerHour_Abbreviation {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_Units_Unit_LitersPerHour_Abbreviation", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_Units_Unit_LitersPerHour_FullName {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_Units_Unit_LitersPerHour_FullName", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_Units_Unit_LitersPerMinute_Abbreviation {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_Units_Unit_LitersPerMinute_Abbreviation", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_Units_Unit_LitersPerMinute_FullName {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_Units_Unit_LitersPerMinute_FullName", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_Units_Unit_LitersPerSecond_Abbreviation {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_Units_Unit_LitersPerSecond_Abbreviation", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_Units_Unit_LitersPerSecond_FullName {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_Units_Unit_LitersPerSecond_FullName", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_Units_Unit_Meters_Abbreviation {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_Units_Unit_Meters_Abbreviation", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_Units_Unit_Meters_FullName {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_Units_Unit_Meters_FullName", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_Units_Unit_MetersPerSecond_Abbreviation {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_Units_Unit_MetersPerSecond_Abbreviation", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_Units_Unit_MetersPerSecond_FullName {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_Units_Unit_MetersPerSecond_FullName", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_Units_Unit_Milliamps_Abbreviation {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_Units_Unit_Milliamps_Abbreviation", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_Units_Unit_Milliamps_FullName {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_Units_Unit_Milliamps_FullName", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_Units_Unit_Milliliters_Abbreviation {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_Units_Unit_Milliliters_Abbreviation", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_Units_Unit_Milliliters_FullName {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_Units_Unit_Milliliters_FullName", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_Units_Unit_Millimeters_Abbreviation {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_Units_Unit_Millimeters_Abbreviation", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_Units_Unit_Millimeters_FullName {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_Units_Unit_Millimeters_FullName", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_Units_Unit_MillionGallonsPerDay_Abbreviation {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_Units_Unit_MillionGallonsPerDay_Abbreviation", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_Units_Unit_MillionGallonsPerDay_FullName {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_Units_Unit_MillionGallonsPerDay_FullName", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_Units_Unit_Psig_Abbreviation {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_Units_Unit_Psig_Abbreviation", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_Units_Unit_Psig_FullName_FullName {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_Units_Unit_Psig_FullName_FullName", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_Units_Unit_Radians_Abbreviation {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_Units_Unit_Radians_Abbreviation", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_Units_Unit_Radians_FullName {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_Units_Unit_Radians_FullName", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_Units_Unit_SquareCentimeters_Abbreviation {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_Units_Unit_SquareCentimeters_Abbreviation", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_Units_Unit_SquareCentimeters_FullName {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_Units_Unit_SquareCentimeters_FullName", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_Units_Unit_SquareFeet_Abbreviation {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_Units_Unit_SquareFeet_Abbreviation", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_Units_Unit_SquareFeet_FullName {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_Units_Unit_SquareFeet_FullName", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_Units_Unit_SquareInches_Abbreviation {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_Units_Unit_SquareInches_Abbreviation", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_Units_Unit_SquareInches_FullName {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_Units_Unit_SquareInches_FullName", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_Units_Unit_SquareMeters_Abbreviation {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_Units_Unit_SquareMeters_Abbreviation", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_Units_Unit_SquareMeters_FullName {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_Units_Unit_SquareMeters_FullName", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_Units_Unit_Unknown_Abbreviation {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_Units_Unit_Unknown_Abbreviation", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_Units_Unit_Unknown_FullName {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_Units_Unit_Unknown_FullName", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_Units_Unit_Volts_Abbreviation {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_Units_Unit_Volts_Abbreviation", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_AS950_Units_Unit_Volts_FullName {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_AS950_Units_Unit_Volts_FullName", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_FS950_DataLog_DataLogExporter_InstrumentTime_Abbreviation {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_FS950_DataLog_DataLogExporter_InstrumentTime_Abbreviation", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_FS950_ExtensionMethods_PHSensorEnumExtensions_pHAcFrequencyType_50 {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_FS950_ExtensionMethods_PHSensorEnumExtensions_pHAcFrequencyType_50", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_FS950_ExtensionMethods_PHSensorEnumExtensions_pHAcFrequencyType_60 {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_FS950_ExtensionMethods_PHSensorEnumExtensions_pHAcFrequencyType_60", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_FS950_ExtensionMethods_PHSensorEnumExtensions_pHBufferType_4_7_10 {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_FS950_ExtensionMethods_PHSensorEnumExtensions_pHBufferType_4_7_10", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_FS950_ExtensionMethods_PHSensorEnumExtensions_pHBufferType_DIN {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_FS950_ExtensionMethods_PHSensorEnumExtensions_pHBufferType_DIN", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_FS950_ExtensionMethods_PHSensorEnumExtensions_pHElectrodeStateType_Bad {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_FS950_ExtensionMethods_PHSensorEnumExtensions_pHElectrodeStateType_Bad", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_FS950_ExtensionMethods_PHSensorEnumExtensions_pHElectrodeStateType_Good {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_FS950_ExtensionMethods_PHSensorEnumExtensions_pHElectrodeStateType_Good", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_FS950_ExtensionMethods_PHSensorEnumExtensions_pHImpedanceStatusType_Off {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_FS950_ExtensionMethods_PHSensorEnumExtensions_pHImpedanceStatusType_Off", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_FS950_ExtensionMethods_PHSensorEnumExtensions_pHImpedanceStatusType_On {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_FS950_ExtensionMethods_PHSensorEnumExtensions_pHImpedanceStatusType_On", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_FS950_ExtensionMethods_PHSensorEnumExtensions_phMeasurementType_ORP {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_FS950_ExtensionMethods_PHSensorEnumExtensions_phMeasurementType_ORP", resourceCulture);
            }
        }
        
        internal static string Modbus_Garlavia_FS950_ExtensionMethods_PHSensorEnumExtensions_phMeasurementType_pH {
            get {
                return ResourceManager.GetString("Modbus_Garlavia_FS950_ExtensionMethods_PHSensorEnumExtensions_phMeasurementType_pH", resourceCulture);
            }
        }
    }
}
