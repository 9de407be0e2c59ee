using System;
using System.Collections.Generic;

namespace Modbus.Garlavia.NBL.ModemDiagnostics
{
    /// <summary>
    /// Defines the manufacturer of the modem.
    /// </summary>
    public enum ModemManufacturerType
    {
        /// <summary>
        /// Type is Unknown.
        /// </summary>
        Unknown,

        /// <summary>
        /// Type is WaveCom.
        /// </summary>
        WaveCom,

        /// <summary>
        /// Type is Conexant.
        /// </summary>
        Conexant,

        /// <summary>
        /// Type is NotDetected.
        /// </summary>
        NotDetected
    }

    /// <summary>
    /// Defines the Modem Operating Frequency.
    /// </summary>
    public enum ModemOperatingFrequencyType
    {
        /// <summary>
        /// Unknown Type.
        /// </summary>
        Unknown,

        /// <summary>
        /// Type is 850 or 1900 Mhz.
        /// </summary>
        Mhz_850_1900,

        /// <summary>
        /// Type is 900 or 1800 Mhz.
        /// </summary>
        Mhz_900_1800,

        /// <summary>
        /// Type is 900 or 1900 Mhz.
        /// </summary>
        Mhz_900_1900,

        /// <summary>
        /// Type is 800 or 1900 Mhz.
        /// </summary>
        Mhz_800_1900,

        /// <summary>
        /// Type is NotDetected.
        /// </summary>
        NotDetected
    }

    /// <summary>
    /// Defines the allowed modem operating frequencies
    /// </summary>
    public enum ModemOperatingFrequencyTypeGprs
    {
        /// <summary>
        /// Values are explicit, from 0 to 6. Unlike the other frequency enums there is no Unknown
        /// member, so default(ModemOperatingFrequencyTypeGprs) is MonoBand850MHz.
        /// </summary>
        MonoBand850MHz     =	0,
        MonoBand900MHz     =	1,
        MonoBand1800MHz    =	2,
        MonoBand1900MHz    =	3,
        /// <summary>
        /// Dual-band members continue from the mono-band ones at 4, so any new mono-band value must
        /// take a number above 6 to keep the existing numbers.
        /// </summary>
        DualBand850_1900MHz=	4,
        DualBand900_1800MHz=	5,
        DualBand900_1900MHz=	6,
    }

    /// <summary>
    /// Defines the allowed modem operating frequencies
    /// </summary>
    public enum ModemOperatingFrequencyTypeH5Gprs
    {
        #region Constants.
        
        /// <summary>
        /// Type is unknown 
        /// </summary>
        Unknown = 0, 

        /// <summary>
        /// Type is GSM 900Mhz and DCS 1800Mhz 
        /// </summary>
        GSM_900MHz_DCS_1800MHz = 1, 

        /// <summary>
        /// Type is GSM 900Mhz and PCS 1900Mhz 
        /// </summary>
        GSM_900MHz_PCS_1900MHz = 2,

        /// <summary>
        /// Type is GSM 850MHz and DCS 1800Mhz
        /// </summary>
        GSM_850_MHz_DCS_1800_MHz = 3,

        /// <summary>
        /// Type is GSM 850Mhz and PCS 1900Mhz
        /// </summary>
        GSM_850_MHz_DCS_1900_MHz = 4,

        /// <summary>
        /// Type is NotDetected.
        /// </summary>
        NotDetected = 5

        #endregion
    }

    /// <summary>
    /// Defines the Modem Operating Frequency.
    /// </summary>
    public enum ModemOperatingFrequencyTypeLat3AttGsm
    {
        #region Constants.
        
        /// <summary>
        /// Type is GSM 900Mhz and DCS 1800Mhz 
        /// </summary>
        GSM_900MHz_DCS_1800MHz = 0,

        /// <summary>
        /// Type is GSM 900Mhz and PCS 1900Mhz 
        /// </summary>
        GSM_900MHz_PCS_1900MHz = 1,
       
        /// <summary>
        /// Type is GSM 850MHz and DCS 1800Mhz .
        /// </summary>
        GSM_850_MHz_DCS_1800_MHz = 2,
        
        /// <summary>
        /// Type is GSM 850Mhz and PCS 1900Mhz.
        /// </summary>
        GSM_850_MHz_DCS_1900_MHz = 3,
        
        /// <summary>
        /// Unknown Type.
        /// </summary>
        Unknown = 4

        #endregion
    }

    /// <summary>
    /// Defines the Modem Operating Frequency.
    /// </summary>
    public enum ModemOperatingFrequencyTypeLat3AttUmts
    {
        #region Constants.
        
        /// <summary>
        /// Type is UMTS 1900Mhz and 2100Mhz.
        /// </summary>
        UMTS_1900_2100_MHz = 0,
       
        /// <summary>
        /// Type is UMTS 1900Mhz .
        /// </summary>
        UMTS_1900_MHz = 1,
        
        /// <summary>
        /// Type is UMTS 850Mhz.
        /// </summary>
        UMTS_850_MHz = 2,
        
        /// <summary>
        /// Type is UMTS 2100Mhz, 1900Mhz and 850Mhz.
        /// </summary>
        UMTS_2100_1900_850_MHz = 3,
        
        /// <summary>
        /// Type is UMTS 1900Mhz and 850Mhz.
        /// </summary>
        UMTS_1900_850_MHz = 4,
        
        /// <summary>
        /// Type is UMTS 900 Mhz.
        /// </summary>
        UMTS_900_MHz = 5,
        
        /// <summary>
        /// Type is UMTS 2100Mhz and 900 Mhz.
        /// </summary>
        UMTS_2100_900_MHz = 6,
        
        /// <summary>
        /// Type is UMTS 1700Mhz and 2100Mhz.
        /// </summary>
        UMTS_1700_2100_MHz = 7

        #endregion
    }

    /// <summary>
    /// Defines the Modem Operating Frequency.
    /// </summary>
    public enum ModemOperatingFrequencyTypeLvw3VerizonGsm
    {
        #region Constants.
        
        /// <summary>
        /// Type is GSM 900Mhz and DCS 1800Mhz 
        /// </summary>
        GSM_900MHz_DCS_1800MHz = 0,

        /// <summary>
        /// Type is GSM 900Mhz and PCS 1900Mhz 
        /// </summary>
        GSM_900MHz_PCS_1900MHz = 1,
       
        /// <summary>
        /// Type is GSM 850MHz and DCS 1800Mhz .
        /// </summary>
        GSM_850_MHz_DCS_1800_MHz = 2,
        
        /// <summary>
        /// Type is GSM 850Mhz and PCS 1900Mhz.
        /// </summary>
        GSM_850_MHz_DCS_1900_MHz = 3,
        
        /// <summary>
        /// Unknown Type.
        /// </summary>
        Unknown = 4

        #endregion
    }

    /// <summary>
    /// Defines the Modem Operating Frequency.
    /// </summary>
    public enum ModemOperatingFrequencyTypeLvw3VerizonUmts
    {
        #region Constants.
        
        /// <summary>
        /// Type is UMTS 1900Mhz and 2100Mhz.
        /// </summary>
        UMTS_1900_2100_MHz = 0,
       
        /// <summary>
        /// Type is UMTS 1900Mhz .
        /// </summary>
        UMTS_1900_MHz = 1,
        
        /// <summary>
        /// Type is UMTS 850Mhz.
        /// </summary>
        UMTS_850_MHz = 2,
        
        /// <summary>
        /// Type is UMTS 2100Mhz, 1900Mhz and 850Mhz.
        /// </summary>
        UMTS_2100_1900_850_MHz = 3,
        
        /// <summary>
        /// Type is UMTS 1900Mhz and 850Mhz.
        /// </summary>
        UMTS_1900_850_MHz = 4,
        
        /// <summary>
        /// Type is UMTS 900 Mhz.
        /// </summary>
        UMTS_900_MHz = 5,
        
        /// <summary>
        /// Type is UMTS 2100Mhz and 900 Mhz.
        /// </summary>
        UMTS_2100_900_MHz = 6,
        
        /// <summary>
        /// Type is UMTS 1700Mhz and 2100Mhz.
        /// </summary>
        UMTS_1700_2100_MHz = 7

        #endregion
    }

    /// <summary>
    /// Defines the Modem sim card pin status.
    /// </summary>
    public enum ModemSimCardPinStatusType
    {
        /// <summary>
        /// Unknown Type.
        /// </summary>
        Unknown,
        
        /// <summary>
        /// Type is Disabled.
        /// </summary>
        Disabled,
        
        /// <summary>
        /// Type is Enabled.
        /// </summary>
        Enabled,
        
        /// <summary>
        /// Type is failure.
        /// </summary>
        Failure,
        
        /// <summary>
        /// Type is sim  not present.
        /// </summary>
        SimNotPresent,
        
        /// <summary>
        /// Type is not supported.
        /// </summary>
        NotSupported
    }

    /// <summary>
    /// Defines the Modem roaming status.
    /// </summary>
    public enum RoamingStatusType
    {
        /// <summary>
        /// Unknown Type.
        /// </summary>
        Unknown,

        /// <summary>
        /// Type is NotRegisteredAndNotSearching.
        /// </summary>
        NotRegisteredAndNotSearching,
        
        /// <summary>
        /// Not Roaming.
        /// </summary>
        RegisteredToHome,

        /// <summary>
        /// Type is NotRegisteredAndSearching.
        /// </summary>
        NotRegisteredAndSearching,
        
        /// <summary>
        /// Type is RegistrationDenied.
        /// </summary>
        RegistrationDenied,

        /// <summary>
        /// Type is status unknown
        /// </summary>
        StatusUnknown,
      
        /// <summary>
        /// Type is RegisteredAndRoaming.
        /// </summary>
        RegisteredAndRoaming,
        
        /// <summary>
        /// Type is not supported.
        /// </summary>
        NotSupported
    }

    /// <summary>
    /// Defines the Modem Service Status.
    /// </summary>
    public enum ServiceStatusType
    {
        /// <summary>
        /// Unknown Type.
        /// </summary>
        Unknown,

        /// <summary>
        /// Type is no service.
        /// </summary>
        NoService,

        /// <summary>
        /// Type is Service_2G
        /// </summary>
        Service_2G,

        /// <summary>
        /// Type is service 3G
        /// </summary>
        Service_3G,

        /// <summary>
        /// Type is Undetermined.
        /// </summary>
        Undetermined,
    }

    /// <summary>
    /// Defines the Modem Service Status for LAT3 AT&T and LVW3 Verizon.
    /// </summary>
    public enum ServiceStatusTypeLat3Att
    {
        /// <summary>
        /// Unknown Type.
        /// </summary>
        Unknown,
        
        /// <summary>
        /// Type is no service.
        /// </summary>
        NoService,

        /// <summary>
        /// Type is Service_2G
        /// </summary>
        Service_2G,
        
        /// <summary>
        /// Type is service 3G
        /// </summary>
        Service_3G,
        
        /// <summary>
        /// Type is service 4G
        /// </summary>
        Service_4G,
        
        /// <summary>
        /// Type is Undetermined.
        /// </summary>
        Undetermined,
    }

    /// <summary>
    /// Defines the Modem Service Status for LAT3 AT&T and LVW3 Verizon.
    /// </summary>
    public enum ServiceStatusTypeLvw3Verizon
    {
        /// <summary>
        /// Unknown Type.
        /// </summary>
        Unknown,
        
        /// <summary>
        /// Type is no service.
        /// </summary>
        NoService,

        /// <summary>
        /// Type is Service_2G
        /// </summary>
        Service_2G,
        
        /// <summary>
        /// Type is service 3G
        /// </summary>
        Service_3G,
        
        /// <summary>
        /// Type is service 4G
        /// </summary>
        Service_4G,
        
        /// <summary>
        /// Type is Undetermined.
        /// </summary>
        Undetermined,
    }

    /// <summary>
    /// This interface defines the commom elements shared between all modem diagnostic files.
    /// </summary>
    public interface IModemInfoFile
    {
        /// <summary>
        /// Modem Info Template version.
        /// </summary>
        /// <remarks>
        ///  This function extracts the Modem Template Version.
        /// </remarks>
        int ModemInfoTemplateVersion { get; }

        /// <summary>
        /// Modem Info File Number.
        /// </summary>
        /// <remarks>
        ///  This function extracts the Modem File Number.
        /// </remarks>
        int ModemInfoFileNumber { get; }

        /// <summary>
        /// Modem Manufacturer.
        /// </summary>
        /// <remarks>
        ///  This function extracts the Modem Manufacturer for Wavecom or Conexant.
        /// </remarks>
        ModemManufacturerType ModemManufacturer { get; }

        /// <summary>
        /// Type of Modem.
        /// </summary>
        /// <remarks>
        ///  This function extracts the Modem type.
        /// </remarks>
        eModemType ModemType { get; }

        /// <summary>
        /// Modem Firmware Version.
        /// </summary>
        /// <remarks>
        ///  This function extracts the Modem Firmware versions.
        ///  Over 15 chars are not returned on the Dialup modem.
        /// </remarks>
        string ModemFirmwareVersion { get; }

        /// <summary>
        /// Modem Serial Number.
        /// </summary>
        /// <remarks>
        ///  This function extracts the Modem Serial Number.
        /// </remarks>
        string ModemSerialNumber { get; }

        /// <summary>
        /// Modem Info File checksum.
        /// </summary>
        /// <remarks>
        ///  This function extracts the checksum for verification.
        /// </remarks>
        int? Checksum { get; }
    }

    /// <summary>
    /// This interface defines the commom elements shared between all GPRS modem diagnostic files.
    /// </summary>
    public interface IGprsModemInfoFile
    {
        /// <summary>
        /// Modem Uip Stack Version.
        /// </summary>
        /// <remarks>
        ///  This function extracts the software version of the Multitech's UIP_Stack:
        ///  multi-line string maximum 2048 chars.
        /// </remarks>
        string ModemUipStackVersion { get; }

        /// <summary>
        /// Modem Operating Frequency.
        /// </summary>
        ModemOperatingFrequencyTypeGprs ModemOperatingFrequency { get; }

        /// <summary>
        ///  This function extracts the Modem SIM Card Number or IMSI.
        /// </summary>
        string ModemSimCardNumber { get; }

        /// <summary>
        ///  This function extracts the Modem signal strength.
        /// </summary>
        int SignalStrength { get; }

        /// <summary>
        ///  This function extracts the RSSI.
        /// </summary>
        int SignalStrengthRssi { get; }
        
        /// <summary>
        ///  This function extracts the mif-file gain value.
        /// </summary>
        int SignalStrengthGain { get; }

        /// <summary>
        ///  This function extracts the Modem Signal quality.
        /// </summary>
        int SignalQuality { get; }

        /// <summary>
        ///  This function extracts the Modem Sim card Pin Number.
        /// </summary>
        ModemSimCardPinStatusType ModemSimCardPinStatus { get; }
        
        /// <summary>
        ///  This function extracts the Modem roaming Status.
        /// </summary>
        RoamingStatusType RoamingStatus { get; }
        
        /// <summary>
        ///  This function extracts the current Network Operator code.
        /// </summary>
        string CurrentNetworkOperatorCode { get; }
        
        /// <summary>
        ///  This function extracts the available Network Operator codes.
        ///  multiple strings maximum 2048.
        /// </summary>
        IList<string> AvailableNetworkOperatorCodes { get; }
    }
    
    /// <summary>
    /// This interface defines the commom elements shared between all GPRS H5 modem diagnostic files.
    /// </summary>
    public interface IH5GprsModemInfoFile
    {
        /// <summary>
        /// Modem Uip Stack Version.
        /// </summary>
        /// <remarks>
        ///  This function extracts the software version of the Multitech's UIP_Stack:
        ///  multi-line string maximum 2048 chars.
        /// </remarks>
        string ModemUipStackVersion { get; }

        /// <summary>
        /// Modem Operating Frequency.
        /// </summary>
        ModemOperatingFrequencyTypeH5Gprs ModemOperatingFrequency { get; }

        /// <summary>
        ///  This function extracts the Modem SIM Card Number or IMSI.
        /// </summary>
        string ModemSimCardNumber { get; }

        /// <summary>
        ///  This function extracts the Modem signal strength.
        /// </summary>
        int SignalStrength { get; }

        /// <summary>
        ///  This function extracts the RSSI.
        /// </summary>
        int SignalStrengthRssi { get; }
        
        /// <summary>
        ///  This function extracts the mif-file gain value.
        /// </summary>
        int SignalStrengthGain { get; }

        /// <summary>
        ///  This function extracts the Modem Signal quality.
        /// </summary>
        int SignalQuality { get; }

        /// <summary>
        ///  This function extracts the Modem Sim card Pin Number.
        /// </summary>
        ModemSimCardPinStatusType ModemSimCardPinStatus { get; }
        
        /// <summary>
        ///  This function extracts the Modem roaming Status.
        /// </summary>
        RoamingStatusType RoamingStatus { get; }
        
        /// <summary>
        ///  This function extracts the Service status.
        /// </summary>
        ServiceStatusType ServiceStatus { get; }
    }

    /// <summary>
    /// This interface defines the commom elements shared with Lat3 AT&T.
    /// </summary>
    public interface ILat3AttModemInfoFile
    {
        /// <summary>
        /// Modem Operating Frequency for Gsm.
        /// </summary>
        ModemOperatingFrequencyTypeLat3AttGsm ModemOperatingFrequencyGsm { get; }

        /// <summary>
        /// Modem Operating Frequency for ModemOperatingFrequencyTypeLat3AttUmts.
        /// </summary>
        ModemOperatingFrequencyTypeLat3AttUmts ModemOperatingFrequencyUmts { get; }

        /// <summary>
        ///  This function extracts the Modem Operating Frequency for Lte.
        /// </summary>
        UInt32 ModemOperatingFrequencyLte { get; }

        /// <summary>
        ///  This function extracts the Modem SIM Card Number .
        /// </summary>
        string SimCardNumber { get; set; }

        /// <summary>
        ///  This function extracts the Modem signal strength.
        /// </summary>
        int SignalStrength { get; }

        /// <summary>
        ///  This function extracts the RSSI.
        /// </summary>
        int SignalStrengthRssi { get; }
        
        /// <summary>
        ///  This function extracts the mif-file gain value.
        /// </summary>
        int SignalStrengthGain { get; }

        /// <summary>
        ///  This function extracts the Modem Signal quality.
        /// </summary>
        int SignalQuality { get; }

        /// <summary>
        ///  This function extracts the Modem Sim card Pin status.
        /// </summary>
        ModemSimCardPinStatusType SimAndPinStatus { get; }
        
        /// <summary>
        ///  This function extracts the Modem roaming Status.
        /// </summary>
        RoamingStatusType RoamingStatus { get; }
        
        /// <summary>
        ///  This function extracts the Service status.
        /// </summary>
        ServiceStatusTypeLat3Att ServiceStatus { get; }
    }
    
    /// <summary>
    /// This interface defines the commom elements shared with Lvw3 Verizon.
    /// </summary>
    public interface ILvw3VerizonModemInfoFile
    {
        /// <summary>
        /// Modem Operating Frequency for Gsm.
        /// </summary>
        ModemOperatingFrequencyTypeLvw3VerizonGsm ModemOperatingFrequencyGsm { get; }

        /// <summary>
        /// Modem Operating Frequency for Umts.
        /// </summary>
        ModemOperatingFrequencyTypeLvw3VerizonUmts ModemOperatingFrequencyUmts { get; }

        /// <summary>
        ///  This function extracts the Modem Operating Frequency for Lte.
        /// </summary>
        UInt32 ModemOperatingFrequencyLte { get; }

        /// <summary>
        ///  This function extracts the Modem SIM Card Number or IMSI.
        /// </summary>
        string SimCardNumber { get; set; }

        /// <summary>
        ///  This function extracts the Modem signal strength.
        /// </summary>
        int SignalStrength { get; }

        /// <summary>
        ///  This function extracts the RSSI.
        /// </summary>
        int SignalStrengthRssi { get; }
        
        /// <summary>
        ///  This function extracts the mif-file gain value.
        /// </summary>
        int SignalStrengthGain { get; }

        /// <summary>
        ///  This function extracts the Modem Signal quality.
        /// </summary>
        int SignalQuality { get; }

        /// <summary>
        ///  This function extracts the Modem Sim card Pin status.
        /// </summary>
        ModemSimCardPinStatusType SimAndPinStatus { get; }
        
        /// <summary>
        ///  This function extracts the Modem roaming Status.
        /// </summary>
        RoamingStatusType RoamingStatus { get; }
        
        /// <summary>
        ///  This function extracts the Service status.
        /// </summary>
        ServiceStatusTypeLvw3Verizon ServiceStatus { get; }
    }
    
    /// <summary>
    /// This interface defines the commom elements shared between all CDMA modem diagnostic files.
    /// </summary>
    public interface ICdmaModemInfoFile
    {
        /// <summary>
        /// Modem Uip Stack Version.
        /// </summary>
        /// <remarks>
        ///  This function extracts the software version of the Multitech's UIP_Stack:
        ///  multi-line string maximum 2048 chars.
        /// </remarks>
        string ModemUipStackVersion { get; }

        /// <summary>
        /// Modem Operating Frequency.
        /// </summary>
        ModemOperatingFrequencyType ModemOperatingFrequency { get; }

        /// <summary>
        ///  This function extracts the Modem SIM Card Number or IMSI.
        /// </summary>
        string ModemImsiNumber { get; }

        /// <summary>
        ///  This function extracts the Modem MEID number.
        /// </summary>
        string ModemMeidNumber { get; }

        /// <summary>
        ///  This function extracts the Modem signal strength.
        /// </summary>
        int SignalStrength { get; }

        /// <summary>
        ///  This function extracts the RSSI.
        /// </summary>
        int SignalStrengthRssi { get; }
        
        /// <summary>
        ///  This function extracts the mif-file gain value.
        /// </summary>
        int SignalStrengthGain { get; }

        /// <summary>
        ///  This function extracts the Modem Signal quality.
        /// </summary>
        int SignalQuality { get; }
        
        /// <summary>
        ///  This function extracts the Modem roaming Status.
        /// </summary>
        RoamingStatusType RoamingStatus { get; }
    }

    /// <summary>
    /// This interface defines the commom elements shared with Ev3 Verizon.
    /// </summary>
    public interface IEv3VerizonModemInfoFile
    {
        /// <summary>
        /// Modem Uip Stack Version.
        /// </summary>
        /// <remarks>
        ///  This function extracts the software version of the Multitech's UIP_Stack:
        ///  multi-line string maximum 2048 chars.
        /// </remarks>
        string ModemUipStackVersion { get; }

        /// <summary>
        /// Modem Operating Frequency.
        /// </summary>
        ModemOperatingFrequencyType ModemOperatingFrequency { get; }

        /// <summary>
        ///  This function extracts the Modem SIM Card Number or IMSI.
        /// </summary>
        string ModemImsiNumber { get; }

        /// <summary>
        ///  This function extracts the Modem MEID number.
        /// </summary>
        string ModemMeidNumber { get; }

        /// <summary>
        ///  This function extracts the Modem signal strength.
        /// </summary>
        int SignalStrength { get; }

        /// <summary>
        ///  This function extracts the RSSI.
        /// </summary>
        int SignalStrengthRssi { get; }
        
        /// <summary>
        ///  This function extracts the mif-file gain value.
        /// </summary>
        int SignalStrengthGain { get; }

        /// <summary>
        ///  This function extracts the Modem Signal quality.
        /// </summary>
        int SignalQuality { get; }
        
        /// <summary>
        ///  This function extracts the Modem roaming Status.
        /// </summary>
        RoamingStatusType RoamingStatus { get; }
        
        /// <summary>
        ///  This function extracts the Service status.
        /// </summary>
        ServiceStatusType ServiceStatus { get; }
    }
    
    /// <summary>
    /// This interface defines the commom elements shared with Dialup modem.
    /// </summary>
    public interface IDialupModemInfoFile
    {
        #region Methods.
        
        /// <summary>
        /// Modem Firmware Version.
        /// </summary>
        /// <remarks>
        ///  This function extracts the Modem Firmware versions.
        ///  Over 15 chars are not returned on the Dialup modem.
        /// </remarks>
        string ModemUipFirmwareVersion { get; }   

        #endregion
    }
}
