/*
 * Decodes the modem-type-specific body that follows the shared header of a modem information file,
 * with one subclass of ModemInfoFile per modem family. ModemInfoFile.LoadFromStream reads the type
 * byte and calls the matching class's static GetFileSize for the total length to read and
 * CRC-check. It then constructs that class and calls its LoadFromBytes override. Each override
 * first lets the base decode the header, which sets ModemInfoTemplateVersion and ModemType. It
 * then switches on that version to a layout reader, cleans strings with ReplaceChars and derives
 * RSSI and gain from the raw signal byte. Bodies start at offset 60 for versions 1 and 2 and at 63
 * for later versions, matching the base header sizes, and every layout here ends with its two
 * checksum bytes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Modbus.Garlavia.NBL.ModemDiagnostics
{
   #region CdmaModemInfoFile

   /// <summary>
   /// Holds the CDMA body. LoadFromStream picks this class for both MultiTech_Verizon and
   /// MultiTech_Sprint, so the header's ModemType is what tells them apart, and
   /// UpdateSignalStrength relies on it.
   /// </summary>
   public class CdmaModemInfoFile : ModemInfoFile, ICdmaModemInfoFile
   {
      /// <summary>
      /// The base constructor has already run ModemInfoFile.Clear. This calls the private Clear
      /// below, which hides the non-virtual base method rather than overriding it, so only this
      /// call resets the CDMA fields. It runs the base reset a second time on the way.
      /// </summary>
      public CdmaModemInfoFile()
      {
         Clear();
      }

      public string ModemUipStackVersion { get; private set; }

      public ModemOperatingFrequencyType ModemOperatingFrequency { get; private set; }

      public string ModemImsiNumber { get; private set; }

      public string ModemMeidNumber { get; private set; }

      /// <summary>
      /// Raw signal byte exactly as read (0..255). SignalStrengthRssi and SignalStrengthGain are
      /// derived from it after every load and are not read from the file.
      /// </summary>
      public int SignalStrength { get; private set; }

      public int SignalStrengthRssi { get; private set; }

      public int SignalStrengthGain { get; private set; }

      public int SignalQuality { get; private set; }

      public RoamingStatusType RoamingStatus { get; private set; }

      public override string ToString()
      {
         var result = new StringBuilder();
         // The base text ends each line with AppendLine, so the CDMA lines follow on fresh lines
         // after the header fields.
         result.Append(base.ToString());
         result.AppendLine(string.Format("ModemUipStackVersion: {0}", ModemUipStackVersion));
         result.AppendLine(string.Format("ModemOperatingFrequency: {0}", ModemOperatingFrequency));
         result.AppendLine(string.Format("ModemImsiNumber: {0}", ModemImsiNumber));
         result.AppendLine(string.Format("ModemMeidNumber: {0}", ModemMeidNumber));
         result.AppendLine(string.Format("SignalStrength: {0}", SignalStrength));
         result.AppendLine(string.Format("SignalStrengthRssi: {0}", SignalStrengthRssi));
         result.AppendLine(string.Format("SignalStrengthGain: {0}", SignalStrengthGain));
         result.AppendLine(string.Format("SignalQuality: {0}", SignalQuality));
         result.AppendLine(string.Format("RoamingStatus: {0}", RoamingStatus));
         return result.ToString();
      }

      private void Clear()
      {
         base.Clear();
         ModemUipStackVersion = string.Empty;
         ModemOperatingFrequency = ModemOperatingFrequencyType.Unknown;
         ModemImsiNumber = string.Empty;
         ModemMeidNumber = string.Empty;
         SignalStrength = 0;
         SignalStrengthRssi = 0;
         SignalStrengthGain = 0;
         SignalQuality = 0;
         RoamingStatus = RoamingStatusType.Unknown;
      }

      /// <summary>
      /// Returns the whole file length: header, body and the two trailing checksum bytes.
      /// LoadFromStream reads fileSize minus headerSize further bytes, for example 140 - 63 = 77
      /// for version 3. Versions 4, 5, 7 and 8 pass the header check but throw here, so such a
      /// stream fails before its body is read.
      /// </summary>
      public static int GetFileSize(int modemInfoTemplateVersion)
      {
         switch (modemInfoTemplateVersion)
         {
            case 1:
            case 2:
               return 137;

            case 3:
            case 6:
               return 140;

            default:
               throw new InvalidOperationException(string.Format("Modem information file version '{0}' not supported.", modemInfoTemplateVersion));
         }
      }

      protected override void LoadFromBytes(byte[] data)
      {
         // Must run first, because it sets ModemInfoTemplateVersion and ModemType, which the
         // switch below and UpdateSignalStrength both read. It also throws for versions outside
         // 1..8.
         base.LoadFromBytes(data);

         switch (ModemInfoTemplateVersion)
         {
            case 1:
               LoadDataFromBytes1(data);
               break;

            case 2:
               LoadDataFromBytes2(data);
               break;

            case 3:
               LoadDataFromBytes3(data);
               break;

            case 6:
               LoadDataFromBytes6(data);
               break;

            default:
               // LoadFromStream already rejects these versions in GetFileSize, so this throw is
               // reached only when LoadFromBytes gets data some other way.
               throw new InvalidOperationException(string.Format("Modem information template version '{0}' not supported.", ModemInfoTemplateVersion));
         }

         // Set machine specific fields
         ModemUipStackVersion = ReplaceChars(ModemUipStackVersion);
         // The readers trim only trailing NUL padding, so an interior NUL survives and becomes '_'
         // here. For example, the bytes 'AB', NUL, 'C', NUL, NUL come out as "AB_C".
         ModemImsiNumber = ReplaceChars(ModemImsiNumber);
         ModemMeidNumber = ReplaceChars(ModemMeidNumber);
         // Runs after the strings are cleaned and after the version reader has set SignalStrength,
         // which is the input it needs.
         UpdateSignalStrength();
      }

      /// <summary>
      /// Derives RSSI and gain from SignalStrength. By default RSSI equals the raw value and gain =
      /// 2 * RSSI - 113, so raw 20 gives RSSI 20 and gain -73. Version 1 data replaces both with
      /// modem-specific rules.
      /// </summary>
      private void UpdateSignalStrength()
      {
         // Set RSSI from raw value.
         SignalStrengthRssi = SignalStrength;
         // Version 1 rules: raw 99 always maps to RSSI 0. Otherwise Verizon keeps the raw value,
         // while Sprint maps 75..106 to 106 - raw and anything else to 0.
         if (ModemInfoTemplateVersion == 1)
         {
            // CDMA v1; Based on documentation:
            // * ETS-8204_BL1_Users_Guide_v1.doc (14.2 MTSMC-C1 Modem (CDMA, Sprint))
            // * ETS-8204_BL1_Users_Guide_v1.doc (14.3 MTSMC-C1 Modem (CDMA, Verizon))
            if (SignalStrength == 99)
            {
               // Special case 99 => "Not known or not detectable"
               SignalStrengthRssi = 0;
            }
            else if (ModemType == eModemType.MultiTech_Sprint)
            {
               // Value between 75 and 106 after subtracted from 106 gives rssi (in dB).
               if (SignalStrength >= 75
                   && SignalStrength <= 106)
               {
                  // Inverts the Sprint scale. Raw 90 gives RSSI 16, and raw 106 gives 0.
                  SignalStrengthRssi = (106 - SignalStrength);
               }
               else
               {
                  SignalStrengthRssi = 0;
               }
            }
         }

         // Set Gain from RSSI.
         SignalStrengthGain = (SignalStrengthRssi * 2) - 113;
         // For version 1 the generic gain computed above is only a fallback. Each modem type below
         // may overwrite it, and any other type keeps it.
         if (ModemInfoTemplateVersion == 1)
         {
            // CDMA v1; Based on documentation:
            // * ETS-8204_BL1_Users_Guide_v1.doc (14.2 MTSMC-C1 Modem (CDMA, Sprint))
            // * ETS-8204_BL1_Users_Guide_v1.doc (14.3 MTSMC-C1 Modem (CDMA, Verizon))
            switch (ModemType)
            {
               // Uses Math.Round's default round-half-to-even. RSSI 32 gives 35 - 110 = -75. RSSI
               // 16 gives 17.5 - 110 = -92.5, which rounds to -92. Raw 99 gives RSSI 0 and gain
               // -110.
               case eModemType.MultiTech_Verizon:
                  // Gain is not directly associated as it is with Sprint modem.
                  SignalStrengthGain = (int)Math.Round((SignalStrengthRssi * 1.09375d) - 110.0d);
                  break;

               // For an in-range Sprint value the gain is the negated raw byte. Raw 90 gives -90,
               // replacing -81 from the generic formula. Raw 50 is out of range, so it keeps RSSI
               // 0 and gain -113.
               case eModemType.MultiTech_Sprint:
                  // SS equates to -1 * Sprint Gain (dB)
                  // Value between 75 and 106 after subtracted from 106 gives rssi (in dB).
                  if (SignalStrength >= 75
                      && SignalStrength <= 106)
                  {
                     SignalStrengthGain = -SignalStrength;
                  }
                  break;
            }
         }
      }

      /// <summary>
      /// Version 1 layout: stack version at 60..99, frequency at 100, IMSI at 101..116, MEID at
      /// 117..131 (15 bytes), strength at 132, quality at 133, roaming at 134 and checksum at
      /// 135..136. That makes 137 bytes, matching GetFileSize.
      /// </summary>
      private void LoadDataFromBytes1(byte[] data)
      {
         // Validate data
         if (data[0] != 1)
         {
            // Through LoadFromStream this ArgumentException is not an InvalidOperationException,
            // so the generic catch there wraps it as "Could not read file from stream.".
            throw new ArgumentException("Data is not version 1.");
         }

         ModemUipStackVersion = Encoding.UTF8.GetString(data, 60, 40).TrimEnd('\x00');
         ModemOperatingFrequency = (ModemOperatingFrequencyType)data[100];
         ModemImsiNumber = Encoding.UTF8.GetString(data, 101, 16).TrimEnd('\x00');
         ModemMeidNumber = Encoding.UTF8.GetString(data, 117, 15).TrimEnd('\x00');
         SignalStrength = data[132];
         SignalQuality = data[133];
         RoamingStatus = (RoamingStatusType)data[134];
         // Stores the trailing two bytes combined by Utility.MakeWord. LoadFromStream has already
         // compared them with the computed CRC before this runs.
         Checksum = Utility.MakeWord(data[135], data[136]);
      }

      /// <summary>
      /// The version 2 body has exactly the same offsets as version 1. Only the version byte
      /// differs.
      /// </summary>
      private void LoadDataFromBytes2(byte[] data)
      {
         // Validate data
         if (data[0] != 2)
         {
            throw new ArgumentException("Data is not version 2.");
         }

         ModemUipStackVersion = Encoding.UTF8.GetString(data, 60, 40).TrimEnd('\x00');
         ModemOperatingFrequency = (ModemOperatingFrequencyType)data[100];
         ModemImsiNumber = Encoding.UTF8.GetString(data, 101, 16).TrimEnd('\x00');
         ModemMeidNumber = Encoding.UTF8.GetString(data, 117, 15).TrimEnd('\x00');
         SignalStrength = data[132];
         SignalQuality = data[133];
         RoamingStatus = (RoamingStatusType)data[134];
         Checksum = Utility.MakeWord(data[135], data[136]);
      }

      /// <summary>
      /// Same fields as version 1, each shifted by 3 because the version 3 header is 63 bytes
      /// instead of 60. The checksum moves to 138..139 in a 140-byte file.
      /// </summary>
      private void LoadDataFromBytes3(byte[] data)
      {
         // Validate data
         if (data[0] != 3)
         {
            throw new ArgumentException("Data is not the version 3.");
         }

         ModemUipStackVersion = Encoding.UTF8.GetString(data, 63, 40).TrimEnd('\x00');
         ModemOperatingFrequency = (ModemOperatingFrequencyType)data[103];
         ModemImsiNumber = Encoding.UTF8.GetString(data, 104, 16).TrimEnd('\x00');
         ModemMeidNumber = Encoding.UTF8.GetString(data, 120, 15).TrimEnd('\x00');
         SignalStrength = data[135];
         SignalQuality = data[136];
         RoamingStatus = (RoamingStatusType)data[137];
         Checksum = Utility.MakeWord(data[138], data[139]);
      }

      /// <summary>
      /// The version 6 body has the same offsets as version 3.
      /// </summary>
      private void LoadDataFromBytes6(byte[] data)
      {
         // Validate data
         if (data[0] != 6)
         {
            throw new ArgumentException("Data is not the version 6.");
         }

         ModemUipStackVersion = Encoding.UTF8.GetString(data, 63, 40).TrimEnd('\x00');
         ModemOperatingFrequency = (ModemOperatingFrequencyType)data[103];
         ModemImsiNumber = Encoding.UTF8.GetString(data, 104, 16).TrimEnd('\x00');
         ModemMeidNumber = Encoding.UTF8.GetString(data, 120, 15).TrimEnd('\x00');
         SignalStrength = data[135];
         SignalQuality = data[136];
         RoamingStatus = (RoamingStatusType)data[137];
         Checksum = Utility.MakeWord(data[138], data[139]);
      }
   }

   #endregion

   #region DialupModemInfoFile

   /// <summary>
   /// Holds the dial-up body, which is one 40-byte firmware string plus the checksum.
   /// </summary>
   public class DialupModemInfoFile : ModemInfoFile, IDialupModemInfoFile
   {
      public DialupModemInfoFile()
      {
         // Same pattern as the other subclasses: the private Clear hides the base method and calls
         // it before resetting the subclass field.
         Clear();
      }

      public string ModemUipFirmwareVersion { get; private set; }

      public override string ToString()
      {
         var result = new StringBuilder();
         result.Append(base.ToString());
         result.AppendLine(string.Format("ModemUipFirmwareVersion: {0}", ModemUipFirmwareVersion));
         return result.ToString();
      }

      private void Clear()
      {
         base.Clear();
         ModemUipFirmwareVersion = string.Empty;
      }

      /// <summary>
      /// Version 1 and 2 give 60 + 40 + 1 + 2 = 103: header, string, one byte that is not read,
      /// then the checksum. Version 3 gives 63 + 40 + 1 + 2 = 106.
      /// </summary>
      public static int GetFileSize(int modemInfoTemplateVersion)
      {
         switch (modemInfoTemplateVersion)
         {
            case 1:
            case 2:
               return 103;

            case 3:
               return 106;

            default:
               throw new InvalidOperationException(string.Format("Modem information file version '{0}' not supported.", modemInfoTemplateVersion));
         }
      }

      /// <summary>
      /// The base header decode must come first, because it sets the version this switch dispatches
      /// on.
      /// </summary>
      protected override void LoadFromBytes(byte[] data)
      {
         base.LoadFromBytes(data);

         switch (ModemInfoTemplateVersion)
         {
            case 1:
               LoadDataFromBytes1(data);
               break;

            case 2:
               LoadDataFromBytes2(data);
               break;

            case 3:
               LoadDataFromBytes3(data);
               break;

            default:
               throw new InvalidOperationException(string.Format("Modem information template version '{0}' not supported.", ModemInfoTemplateVersion));
         }

         // Set machine specific fields
         ModemUipFirmwareVersion = ReplaceChars(ModemUipFirmwareVersion);
      }

      private void LoadDataFromBytes1(byte[] data)
      {
         // Validate data
         if (data[0] != 1)
         {
            throw new ArgumentException("Data is not version 1.");
         }

         // The string spans 60..99. Byte 100 is skipped, and the checksum sits in the last two
         // bytes, 101..102.
         ModemUipFirmwareVersion = Encoding.UTF8.GetString(data, 60, 40).TrimEnd('\x00');
         Checksum = Utility.MakeWord(data[101], data[102]);
      }

      private void LoadDataFromBytes2(byte[] data)
      {
         // Validate data
         if (data[0] != 2)
         {
            throw new ArgumentException("Data is not version 2.");
         }

         ModemUipFirmwareVersion = Encoding.UTF8.GetString(data, 60, 40).TrimEnd('\x00');
         Checksum = Utility.MakeWord(data[101], data[102]);
      }

      /// <summary>
      /// Version 3 is the version 1 layout shifted by the 3 extra header bytes: string at 63..102,
      /// byte 103 skipped, checksum at 104..105.
      /// </summary>
      private void LoadDataFromBytes3(byte[] data)
      {
         // Validate data
         if (data[0] != 3)
         {
            throw new ArgumentException("Data is not the version 3.");
         }

         ModemUipFirmwareVersion = Encoding.UTF8.GetString(data, 63, 40).TrimEnd('\x00');
         Checksum = Utility.MakeWord(data[104], data[105]);
      }
   }

   #endregion

   #region Lat3AttModemInfoFile

   /// <summary>
   /// Holds the body for the Lat3_ATT type. Only template version 7 is accepted, in both
   /// GetFileSize and LoadFromBytes.
   /// </summary>
   public class Lat3AttModemInfoFile : ModemInfoFile, ILat3AttModemInfoFile
   {
      public Lat3AttModemInfoFile()
      {
         Clear();
      }

      public ModemOperatingFrequencyTypeLat3AttGsm ModemOperatingFrequencyGsm { get; private set; }

      public ModemOperatingFrequencyTypeLat3AttUmts ModemOperatingFrequencyUmts { get; private set; }

      public uint ModemOperatingFrequencyLte { get; private set; }

      public string SimCardNumber { get; set; }

      public int SignalStrength { get; private set; }

      public int SignalStrengthRssi { get; private set; }

      public int SignalStrengthGain { get; private set; }

      public int SignalQuality { get; private set; }

      public ModemSimCardPinStatusType SimAndPinStatus { get; private set; }

      public RoamingStatusType RoamingStatus { get; private set; }

      public ServiceStatusTypeLat3Att ServiceStatus { get; private set; }

      public override string ToString()
      {
         var result = new StringBuilder();
         result.Append(base.ToString());
         result.AppendLine(string.Format("ModemOperatingFrequencyGsm: {0}", ModemOperatingFrequencyGsm));
         result.AppendLine(string.Format("ModemOperatingFrequencyUmts: {0}", ModemOperatingFrequencyUmts));
         result.AppendLine(string.Format("ModemOperatingFrequencyLte: {0}", ModemOperatingFrequencyLte));
         result.AppendLine(string.Format("SimCardNumber: {0}", SimCardNumber));
         result.AppendLine(string.Format("SignalStrength: {0}", SignalStrength));
         result.AppendLine(string.Format("SignalStrengthRssi: {0}", SignalStrengthRssi));
         result.AppendLine(string.Format("SignalStrengthGain: {0}", SignalStrengthGain));
         result.AppendLine(string.Format("SignalQuality: {0}", SignalQuality));
         result.AppendLine(string.Format("SimAndPinStatus: {0}", SimAndPinStatus));
         result.AppendLine(string.Format("RoamingStatus: {0}", RoamingStatus));
         result.AppendLine(string.Format("ServiceStatus: {0}", ServiceStatus));
         return result.ToString();
      }

      private void Clear()
      {
         base.Clear();
         ModemOperatingFrequencyGsm = ModemOperatingFrequencyTypeLat3AttGsm.Unknown;
         ModemOperatingFrequencyUmts = ModemOperatingFrequencyTypeLat3AttUmts.UMTS_1900_2100_MHz;
         ModemOperatingFrequencyLte = 0;
         SimCardNumber = string.Empty;
         SignalStrength = 0;
         SignalQuality = 0;
         RoamingStatus = RoamingStatusType.Unknown;
         ServiceStatus = ServiceStatusTypeLat3Att.Unknown;
      }

      /// <summary>
      /// 97 = 63-byte header + 32-byte body, with the last two bytes being the checksum.
      /// </summary>
      public static int GetFileSize(int modemInfoTemplateVersion)
      {
         switch (modemInfoTemplateVersion)
         {
            case 7:
               return 97;

            default:
               throw new InvalidOperationException(string.Format("Modem information file version '{0}' not supported.", modemInfoTemplateVersion));
         }
      }

      /// <summary>
      /// The base call must come first so that ModemInfoTemplateVersion is set for the switch.
      /// </summary>
      protected override void LoadFromBytes(byte[] data)
      {
         base.LoadFromBytes(data);

         switch (ModemInfoTemplateVersion)
         {
            case 7:
               LoadDataFromBytes7(data);
               break;

            default:
               throw new InvalidOperationException(string.Format("Modem information template version '{0}' not supported.", ModemInfoTemplateVersion));
         }

         // Set machine specific fields
         SimCardNumber = ReplaceChars(SimCardNumber);

         // Set RSSI from raw value.
         SignalStrengthRssi = SignalStrength == 99 ? 0 : SignalStrength;

         // Set Gain from RSSI
         SignalStrengthGain = (SignalStrengthRssi * 2) - 113;
      }

      /// <summary>
      /// Version 7 layout: GSM band at 63, UMTS band at 64, LTE value at 65..68, SIM number at
      /// 69..89 (21 bytes), then single bytes at 90..94 for strength, quality, SIM/PIN status,
      /// roaming and service, and the checksum at 95..96.
      /// </summary>
      private void LoadDataFromBytes7(byte[] data)
      {
         // Validate data
         if (data[0] != 7)
         {
            throw new ArgumentException("Data is not the version 7.");
         }

         ModemOperatingFrequencyGsm = (ModemOperatingFrequencyTypeLat3AttGsm)data[63];
         ModemOperatingFrequencyUmts = (ModemOperatingFrequencyTypeLat3AttUmts)data[64];
         // Builds a 32-bit value from bytes 65..68 by first pairing them into two words. Which
         // byte is most significant follows the argument order of Utility.MakeWord and
         // Utility.MakeLong.
         ModemOperatingFrequencyLte = Utility.MakeLong(Utility.MakeWord(data[65], data[66]), Utility.MakeWord(data[67], data[68]));
         SimCardNumber = Encoding.UTF8.GetString(data, 69, 21).TrimEnd('\x00');
         SignalStrength = data[90];
         SignalQuality = data[91];
         SimAndPinStatus = (ModemSimCardPinStatusType)data[92];
         RoamingStatus = (RoamingStatusType)data[93];
         ServiceStatus = (ServiceStatusTypeLat3Att)data[94];
         Checksum = Utility.MakeWord(data[95], data[96]);
      }
   }

   #endregion

   #region Ev3VerizonModemInfoFile

   /// <summary>
   /// Holds the EV3 Verizon body, which is accepted only for template version 3. Compared with the
   /// CDMA version 3 body, it has a 16-byte MEID and an extra service status byte, which makes the
   /// file 142 bytes instead of 140.
   /// </summary>
   public class Ev3VerizonModemInfoFile : ModemInfoFile, IEv3VerizonModemInfoFile
   {
      public Ev3VerizonModemInfoFile()
      {
         Clear();
      }

      public string ModemUipStackVersion { get; private set; }

      public ModemOperatingFrequencyType ModemOperatingFrequency { get; private set; }

      public string ModemImsiNumber { get; private set; }

      public string ModemMeidNumber { get; private set; }

      public int SignalStrength { get; private set; }

      public int SignalStrengthRssi { get; private set; }

      public int SignalStrengthGain { get; private set; }

      public int SignalQuality { get; private set; }

      public RoamingStatusType RoamingStatus { get; private set; }

      public ServiceStatusType ServiceStatus { get; private set; }

      public override string ToString()
      {
         var result = new StringBuilder();
         result.Append(base.ToString());
         result.AppendLine(string.Format("ModemUipStackVersion: {0}", ModemUipStackVersion));
         result.AppendLine(string.Format("ModemOperatingFrequency: {0}", ModemOperatingFrequency));
         result.AppendLine(string.Format("ModemImsiNumber: {0}", ModemImsiNumber));
         result.AppendLine(string.Format("ModemMeidNumber: {0}", ModemMeidNumber));
         result.AppendLine(string.Format("SignalStrength: {0}", SignalStrength));
         result.AppendLine(string.Format("SignalStrengthRssi: {0}", SignalStrengthRssi));
         result.AppendLine(string.Format("SignalStrengthGain: {0}", SignalStrengthGain));
         result.AppendLine(string.Format("SignalQuality: {0}", SignalQuality));
         result.AppendLine(string.Format("RoamingStatus: {0}", RoamingStatus));
         result.AppendLine(string.Format("ServiceStatus: {0}", ServiceStatus));
         return result.ToString();
      }

      private void Clear()
      {
         base.Clear();
         ModemUipStackVersion = string.Empty;
         ModemOperatingFrequency = ModemOperatingFrequencyType.Unknown;
         ModemImsiNumber = string.Empty;
         ModemMeidNumber = string.Empty;
         SignalStrength = 0;
         SignalStrengthRssi = 0;
         SignalStrengthGain = 0;
         SignalQuality = 0;
         RoamingStatus = RoamingStatusType.Unknown;
      }

      /// <summary>
      /// 142 = 63-byte header + 77-byte body + 2 checksum bytes. Any other version throws, so
      /// LoadFromStream stops before reading the body.
      /// </summary>
      public static int GetFileSize(int modemInfoTemplateVersion)
      {
         switch (modemInfoTemplateVersion)
         {
            case 3:
               return 142;

            default:
               throw new InvalidOperationException(string.Format("Modem information file version '{0}' not supported.", modemInfoTemplateVersion));
         }
      }

      /// <summary>
      /// The base header decode must run first, because the switch and UpdateSignalStrength read
      /// the version and ModemType it sets.
      /// </summary>
      protected override void LoadFromBytes(byte[] data)
      {
         base.LoadFromBytes(data);

         switch (ModemInfoTemplateVersion)
         {
            case 3:
               LoadDataFromBytes3(data);
               break;

            default:
               throw new InvalidOperationException(string.Format("Modem information template version '{0}' not supported.", ModemInfoTemplateVersion));
         }

         // Set machine specific fields
         ModemUipStackVersion = ReplaceChars(ModemUipStackVersion);
         ModemImsiNumber = ReplaceChars(ModemImsiNumber);
         ModemMeidNumber = ReplaceChars(ModemMeidNumber);
         UpdateSignalStrength();
      }

      /// <summary>
      /// Applies the same rules as the CDMA class. By default RSSI is the raw byte and gain = 2 *
      /// RSSI - 113, so raw 25 gives gain -63. The version 1 branches swap in the modem-specific
      /// values.
      /// </summary>
      private void UpdateSignalStrength()
      {
         // Set RSSI from raw value.
         SignalStrengthRssi = SignalStrength;
         if (ModemInfoTemplateVersion == 1)
         {
            // CDMA v1; Based on documentation:
            // * ETS-8204_BL1_Users_Guide_v1.doc (14.2 MTSMC-C1 Modem (CDMA, Sprint))
            // * ETS-8204_BL1_Users_Guide_v1.doc (14.3 MTSMC-C1 Modem (CDMA, Verizon))
            if (SignalStrength == 99)
            {
               // Special case 99 => "Not known or not detectable"
               SignalStrengthRssi = 0;
            }
            else if (ModemType == eModemType.MultiTech_Sprint)
            {
               // Value between 75 and 106 after subtracted from 106 gives rssi (in dB).
               if (SignalStrength >= 75
                   && SignalStrength <= 106)
               {
                  SignalStrengthRssi = (106 - SignalStrength);
               }
               else
               {
                  SignalStrengthRssi = 0;
               }
            }
         }

         // Set Gain from RSSI.
         SignalStrengthGain = (SignalStrengthRssi * 2) - 113;
         if (ModemInfoTemplateVersion == 1)
         {
            // CDMA v1; Based on documentation:
            // * ETS-8204_BL1_Users_Guide_v1.doc (14.2 MTSMC-C1 Modem (CDMA, Sprint))
            // * ETS-8204_BL1_Users_Guide_v1.doc (14.3 MTSMC-C1 Modem (CDMA, Verizon))
            switch (ModemType)
            {
               case eModemType.MultiTech_Verizon:
                  // Gain is not directly associated as it is with Sprint modem.
                  SignalStrengthGain = (int)Math.Round((SignalStrengthRssi * 1.09375d) - 110.0d);
                  break;

               case eModemType.MultiTech_Sprint:
                  // SS equates to -1 * Sprint Gain (dB)
                  // Value between 75 and 106 after subtracted from 106 gives rssi (in dB).
                  if (SignalStrength >= 75
                      && SignalStrength <= 106)
                  {
                     SignalStrengthGain = -SignalStrength;
                  }
                  break;
            }
         }
      }

      /// <summary>
      /// Version 3 layout: stack version at 63..102, frequency at 103, IMSI at 104..119, MEID at
      /// 120..135, strength at 136, quality at 137, roaming at 138, service at 139 and checksum at
      /// 140..141.
      /// </summary>
      private void LoadDataFromBytes3(byte[] data)
      {
         // Validate data
         if (data[0] != 3)
         {
            throw new ArgumentException("Data is not the version 3.");
         }

         ModemUipStackVersion = Encoding.UTF8.GetString(data, 63, 40).TrimEnd('\x00');
         ModemOperatingFrequency = (ModemOperatingFrequencyType)data[103];
         ModemImsiNumber = Encoding.UTF8.GetString(data, 104, 16).TrimEnd('\x00');
         // The MEID is 16 bytes here, one more than in CdmaModemInfoFile, so every later field
         // sits one byte further on.
         ModemMeidNumber = Encoding.UTF8.GetString(data, 120, 16).TrimEnd('\x00');
         SignalStrength = data[136];
         SignalQuality = data[137];
         RoamingStatus = (RoamingStatusType)data[138];
         ServiceStatus = (ServiceStatusType)data[139];
         Checksum = Utility.MakeWord(data[140], data[141]);
      }
   }

   #endregion

   #region GprsModemInfoFile

   /// <summary>
   /// Holds the GPRS body, which adds a current operator code and a list of available operator
   /// codes to the signal and SIM fields.
   /// </summary>
   public class GprsModemInfoFile : ModemInfoFile, IGprsModemInfoFile
   {
      /// <summary>
      /// The reference never changes. Its contents are cleared and refilled on each load and are
      /// exposed only through the read-only wrapper below.
      /// </summary>
      private readonly List<string> _availableNetworkOperatorCodes = new List<string>();

      public GprsModemInfoFile()
      {
         Clear();
      }

      public string ModemUipStackVersion { get; private set; }

      public ModemOperatingFrequencyTypeGprs ModemOperatingFrequency { get; private set; }

      public string ModemSimCardNumber { get; private set; }

      public int SignalStrength { get; private set; }

      public int SignalStrengthRssi { get; private set; }

      public int SignalStrengthGain { get; private set; }

      public int SignalQuality { get; private set; }

      public ModemSimCardPinStatusType ModemSimCardPinStatus { get; private set; }

      public RoamingStatusType RoamingStatus { get; private set; }

      public string CurrentNetworkOperatorCode { get; private set; }

      public IList<string> AvailableNetworkOperatorCodes
      {
         // AsReadOnly returns a new wrapper over the live list on every get. Callers cannot add or
         // remove items (mutating calls throw NotSupportedException), but they do see the contents
         // change if the object is reloaded.
         get { return _availableNetworkOperatorCodes.AsReadOnly(); }
      }

      public override string ToString()
      {
         var result = new StringBuilder();
         result.Append(base.ToString());
         result.AppendLine(string.Format("ModemUipStackVersion: {0}", ModemUipStackVersion));
         result.AppendLine(string.Format("ModemOperatingFrequency: {0}", ModemOperatingFrequency));
         result.AppendLine(string.Format("ModemSimCardNumber: {0}", ModemSimCardNumber));
         result.AppendLine(string.Format("SignalStrength: {0}", SignalStrength));
         result.AppendLine(string.Format("SignalStrengthRssi: {0}", SignalStrengthRssi));
         result.AppendLine(string.Format("SignalStrengthGain: {0}", SignalStrengthGain));
         result.AppendLine(string.Format("SignalQuality: {0}", SignalQuality));
         result.AppendLine(string.Format("ModemSimCardPinStatus: {0}", ModemSimCardPinStatus));
         result.AppendLine(string.Format("RoamingStatus: {0}", RoamingStatus));
         result.AppendLine(string.Format("CurrentNetworkOperatorCode: {0}", CurrentNetworkOperatorCode));
         // Writes one indexed line per available operator code and nothing at all when the list is
         // empty.
         for (int i = 0; i < AvailableNetworkOperatorCodes.Count; i++)
         {
            result.AppendLine(string.Format("AvailableNetworkOperatorCodes[{0}]: {1}", i, AvailableNetworkOperatorCodes[i]));
         }
         return result.ToString();
      }

      private void Clear()
      {
         base.Clear();
         ModemUipStackVersion = string.Empty;
         ModemOperatingFrequency = ModemOperatingFrequencyTypeGprs.DualBand850_1900MHz;
         ModemSimCardNumber = string.Empty;
         SignalStrength = 0;
         SignalStrengthRssi = 0;
         SignalStrengthGain = 0;
         SignalQuality = 0;
         ModemSimCardPinStatus = ModemSimCardPinStatusType.Unknown;
         RoamingStatus = RoamingStatusType.Unknown;
         CurrentNetworkOperatorCode = string.Empty;
         // Empties the list so that a fresh instance starts with no codes.
         _availableNetworkOperatorCodes.Clear();
      }

      /// <summary>
      /// 303 and 306 include a region that no reader here decodes: bytes 175..300 for version 1 and
      /// 2, or 178..303 for version 3 and 5. That region is followed by the two checksum bytes.
      /// </summary>
      public static int GetFileSize(int modemInfoTemplateVersion)
      {
         switch (modemInfoTemplateVersion)
         {
            case 1:
            case 2:
               return 303;

            case 3:
            case 5:
               return 306;

            default:
               throw new InvalidOperationException(string.Format("Modem information file version '{0}' not supported.", modemInfoTemplateVersion));
         }
      }

      /// <summary>
      /// After the version reader runs, RSSI is the raw byte, except that 99 becomes 0. Gain = 2 *
      /// RSSI - 113, so raw 15 gives -83 and raw 99 gives -113.
      /// </summary>
      protected override void LoadFromBytes(byte[] data)
      {
         base.LoadFromBytes(data);

         switch (ModemInfoTemplateVersion)
         {
            case 1:
               LoadDataFromBytes1(data);
               break;

            case 2:
               LoadDataFromBytes2(data);
               break;

            case 3:
               LoadDataFromBytes3(data);
               break;

            case 5:
               LoadDataFromBytes5(data);
               break;

            default:
               throw new InvalidOperationException(string.Format("Modem information template version '{0}' not supported.", ModemInfoTemplateVersion));
         }

         // Set machine specific fields
         ModemUipStackVersion = ReplaceChars(ModemUipStackVersion);
         ModemSimCardNumber = ReplaceChars(ModemSimCardNumber);
         CurrentNetworkOperatorCode = ReplaceChars(CurrentNetworkOperatorCode);

         // Set RSSI from raw value.
         SignalStrengthRssi = SignalStrength == 99 ? 0 : SignalStrength;

         // Set Gain from RSSI
         SignalStrengthGain = (SignalStrengthRssi * 2) - 113;
      }

      /// <summary>
      /// Version 1 layout: stack version at 60..99, frequency at 100, SIM number at 101..121, then
      /// single bytes at 122..125, operator code at 126..132, the available-codes block at 133..174
      /// and the checksum at 301..302.
      /// </summary>
      private void LoadDataFromBytes1(byte[] data)
      {
         // Validate data
         if (data[0] != 1)
         {
            throw new ArgumentException("Data is not version 1.");
         }

         ModemUipStackVersion = Encoding.UTF8.GetString(data, 60, 40).TrimEnd('\x00');
         ModemOperatingFrequency = (ModemOperatingFrequencyTypeGprs)data[100];
         ModemSimCardNumber = Encoding.UTF8.GetString(data, 101, 21).TrimEnd('\x00');
         SignalStrength = data[122];
         SignalQuality = data[123];
         ModemSimCardPinStatus = (ModemSimCardPinStatusType)data[124];
         RoamingStatus = (RoamingStatusType)data[125];
         CurrentNetworkOperatorCode = Encoding.UTF8.GetString(data, 126, 7).TrimEnd('\x00');
         // Clears before adding so that loading into the same object twice cannot leave codes from
         // the previous load.
         _availableNetworkOperatorCodes.Clear();
         // The 42-byte block holds NUL-separated codes with empty entries dropped. A block of
         // "310410", NUL, "310260" followed by NUL padding yields two codes, and an all-NUL block
         // yields none.
         foreach (var available in Encoding.UTF8.GetString(data, 133, 42).Split('\x00').Where(c => c.Length > 0))
         {
            _availableNetworkOperatorCodes.Add(ReplaceChars(available));
         }
         // The checksum sits in the last two bytes of the 303-byte file. The bytes between the
         // codes block and the checksum are not read.
         Checksum = Utility.MakeWord(data[301], data[302]);
      }

      private void LoadDataFromBytes2(byte[] data)
      {
         // Validate data
         if (data[0] != 2)
         {
            throw new ArgumentException("Data is not version 2.");
         }

         ModemUipStackVersion = Encoding.UTF8.GetString(data, 60, 40).TrimEnd('\x00');
         ModemOperatingFrequency = (ModemOperatingFrequencyTypeGprs)data[100];
         ModemSimCardNumber = Encoding.UTF8.GetString(data, 101, 21).TrimEnd('\x00');
         SignalStrength = data[122];
         SignalQuality = data[123];
         ModemSimCardPinStatus = (ModemSimCardPinStatusType)data[124];
         RoamingStatus = (RoamingStatusType)data[125];
         CurrentNetworkOperatorCode = Encoding.UTF8.GetString(data, 126, 7).TrimEnd('\x00');
         _availableNetworkOperatorCodes.Clear();
         foreach (var available in Encoding.UTF8.GetString(data, 133, 42).Split('\x00').Where(c => c.Length > 0))
         {
            _availableNetworkOperatorCodes.Add(ReplaceChars(available));
         }
         Checksum = Utility.MakeWord(data[301], data[302]);
      }

      /// <summary>
      /// Version 3 is the version 1 layout shifted by the 3 extra header bytes. The codes block
      /// moves to 136..177 and the checksum to 304..305.
      /// </summary>
      private void LoadDataFromBytes3(byte[] data)
      {
         // Validate data
         if (data[0] != 3)
         {
            throw new ArgumentException("Data is not the version 3.");
         }

         ModemUipStackVersion = Encoding.UTF8.GetString(data, 63, 40).TrimEnd('\x00');
         ModemOperatingFrequency = (ModemOperatingFrequencyTypeGprs)data[103];
         ModemSimCardNumber = Encoding.UTF8.GetString(data, 104, 21).TrimEnd('\x00');
         SignalStrength = data[125];
         SignalQuality = data[126];
         ModemSimCardPinStatus = (ModemSimCardPinStatusType)data[127];
         RoamingStatus = (RoamingStatusType)data[128];
         CurrentNetworkOperatorCode = Encoding.UTF8.GetString(data, 129, 7).TrimEnd('\x00');
         _availableNetworkOperatorCodes.Clear();
         foreach (var available in Encoding.UTF8.GetString(data, 136, 42).Split('\x00').Where(c => c.Length > 0))
         {
            _availableNetworkOperatorCodes.Add(ReplaceChars(available));
         }
         Checksum = Utility.MakeWord(data[304], data[305]);
      }

      /// <summary>
      /// The version 5 body has the same offsets as version 3.
      /// </summary>
      private void LoadDataFromBytes5(byte[] data)
      {
         // Validate data
         if (data[0] != 5)
         {
            throw new ArgumentException("Data is not the version 5.");
         }

         ModemUipStackVersion = Encoding.UTF8.GetString(data, 63, 40).TrimEnd('\x00');
         ModemOperatingFrequency = (ModemOperatingFrequencyTypeGprs)data[103];
         ModemSimCardNumber = Encoding.UTF8.GetString(data, 104, 21).TrimEnd('\x00');
         SignalStrength = data[125];
         SignalQuality = data[126];
         ModemSimCardPinStatus = (ModemSimCardPinStatusType)data[127];
         RoamingStatus = (RoamingStatusType)data[128];
         CurrentNetworkOperatorCode = Encoding.UTF8.GetString(data, 129, 7).TrimEnd('\x00');
         _availableNetworkOperatorCodes.Clear();
         foreach (var available in Encoding.UTF8.GetString(data, 136, 42).Split('\x00').Where(c => c.Length > 0))
         {
            _availableNetworkOperatorCodes.Add(ReplaceChars(available));
         }
         Checksum = Utility.MakeWord(data[304], data[305]);
      }
   }

   #endregion
}
