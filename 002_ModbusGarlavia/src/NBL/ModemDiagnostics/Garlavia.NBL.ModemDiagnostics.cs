/*
 * Two classes turn fixed-layout modem information byte arrays, one for each modem kind, into
 * read-only properties. Each constructor resets all state through a private Clear that runs
 * base.Clear first. During loading, the LoadFromBytes override lets the base load run, reads
 * ModemInfoTemplateVersion and sends the data to a reader for that version, which pulls each field
 * from a fixed byte offset. Afterwards it cleans the strings and derives SignalStrengthRssi and
 * SignalStrengthGain from the raw strength byte. GetFileSize gives the byte length expected for a
 * template version, and ToString adds one line per property to the base text.
 */
namespace Modbus.Garlavia.NBL.ModemDiagnostics
{
    using System;
    using System.Text;

    public class H5GprsModemInfoFile : ModemInfoFile, IH5GprsModemInfoFile
    {
        public H5GprsModemInfoFile()
        {
            // Calls this class's private Clear, so every property starts as an empty string, zero
            // or Unknown until a load fills it.
            Clear();
        }

        #region IH5GprsModemInfoFile Property Members

        public string ModemUipStackVersion
        {
            get;
            private set;
        }

        public ModemOperatingFrequencyTypeH5Gprs ModemOperatingFrequency
        {
            get;
            private set;
        }

        public string ModemSimCardNumber
        {
            get;
            private set;
        }

        public int SignalStrength
        {
            get;
            private set;
        }

        public int SignalStrengthRssi
        {
            get;
            private set;
        }

        public int SignalStrengthGain
        {
            get;
            private set;
        }

        public int SignalQuality
        {
            get;
            private set;
        }

        public ModemSimCardPinStatusType ModemSimCardPinStatus
        {
            get;
            private set;
        }

        public RoamingStatusType RoamingStatus
        {
            get;
            private set;
        }

        public ServiceStatusType ServiceStatus
        {
            get;
            private set;
        }

        #endregion

        /// <summary>
        /// Base text comes first, then one "Name: value" line per property; enum values print by
        /// name, or as a number if no member matches.
        /// </summary>
        public override string ToString()
        {
            var builder = new StringBuilder();
            builder.Append(base.ToString());
            builder.AppendLine(string.Format("ModemUipStackVersion: {0}", ModemUipStackVersion));
            builder.AppendLine(string.Format("ModemOperatingFrequency: {0}", ModemOperatingFrequency));
            builder.AppendLine(string.Format("ModemSimCardNumber: {0}", ModemSimCardNumber));
            builder.AppendLine(string.Format("SignalStrength: {0}", SignalStrength));
            builder.AppendLine(string.Format("SignalStrengthRssi: {0}", SignalStrengthRssi));
            builder.AppendLine(string.Format("SignalStrengthGain: {0}", SignalStrengthGain));
            builder.AppendLine(string.Format("SignalQuality: {0}", SignalQuality));
            builder.AppendLine(string.Format("ModemSimCardPinStatus: {0}", ModemSimCardPinStatus));
            builder.AppendLine(string.Format("RoamingStatus: {0}", RoamingStatus));
            builder.AppendLine(string.Format("ServiceStatus: {0}", ServiceStatus));
            return builder.ToString();
        }

        private void Clear()
        {
            base.Clear();
            this.ModemUipStackVersion = string.Empty;
            this.ModemOperatingFrequency = ModemOperatingFrequencyTypeH5Gprs.Unknown;
            this.ModemSimCardNumber = string.Empty;
            this.SignalStrength = 0;
            this.SignalStrengthRssi = 0;
            this.SignalStrengthGain = 0;
            this.SignalQuality = 0;
            this.ModemSimCardPinStatus = ModemSimCardPinStatusType.Unknown;
            this.RoamingStatus = RoamingStatusType.Unknown;
            this.ServiceStatus = ServiceStatusType.Unknown;
        }

        /// <summary>
        /// Only template version 4 is known; its 132 bytes cover offsets 0 to 131, ending with the
        /// two checksum bytes read in LoadDataFromBytes4. Any other version throws
        /// InvalidOperationException.
        /// </summary>
        public static int GetFileSize(int modemInfoTemplateVersion)
        {
            switch (modemInfoTemplateVersion)
            {
                case 4:
                    return 132;
                default:
                    throw new InvalidOperationException(string.Format(
                        "Modem information file version '{0}' not supported.", modemInfoTemplateVersion));
            }
        }

        protected override void LoadFromBytes(byte[] data)
        {
            // The base load must run first, because the switch below reads
            // ModemInfoTemplateVersion after it.
            base.LoadFromBytes(data);

            switch (this.ModemInfoTemplateVersion)
            {
                case 4:
                    LoadDataFromBytes4(data);
                    break;
                default:
                    throw new InvalidOperationException(string.Format(
                        "Modem information template version '{0}' not supported.", this.ModemInfoTemplateVersion));
            }

            // Post-processing runs after the version reader, so it covers every supported layout.
            this.ModemUipStackVersion = ModemInfoFile.ReplaceChars(this.ModemUipStackVersion);
            this.ModemSimCardNumber = ModemInfoFile.ReplaceChars(this.ModemSimCardNumber);
            // A raw value of 99 becomes 0, and any other value is kept as it is; for example, 20
            // stays 20.
            this.SignalStrengthRssi = (this.SignalStrength == 99) ? 0 : this.SignalStrength;
            // Gain is twice the RSSI minus 113: an RSSI of 20 gives 40 - 113 = -73, and a raw 99
            // (RSSI 0) gives -113.
            this.SignalStrengthGain = (this.SignalStrengthRssi * 2) - 113;

        }

        private void LoadDataFromBytes4(byte[] data)
        {
            // This repeats the version test on the first byte. The reads below assume at least 132
            // bytes, and a shorter array makes them throw.
            if (data[0] != 4)
                throw new ArgumentException("Data is not the version 4.");

            // Bytes 63 to 102 hold the stack version as UTF-8, and trailing NUL padding is trimmed
            // off.
            this.ModemUipStackVersion = Encoding.UTF8.GetString(data, 63, 40).TrimEnd('\0');
            // This single-byte cast has no range check, so values not in the enum keep their
            // number.
            this.ModemOperatingFrequency = (ModemOperatingFrequencyTypeH5Gprs)data[103];
            // The SIM number takes 21 bytes, offsets 104 to 124, with trailing NULs trimmed.
            this.ModemSimCardNumber = Encoding.UTF8.GetString(data, 104, 21).TrimEnd('\0');
            // The raw byte (0 to 255) is stored here; the RSSI and gain are derived from it in
            // LoadFromBytes.
            this.SignalStrength = data[125];
            this.SignalQuality = data[126];
            this.ModemSimCardPinStatus = (ModemSimCardPinStatusType)data[127];
            this.RoamingStatus = (RoamingStatusType)data[128];
            this.ServiceStatus = (ServiceStatusType)data[129];
            // The last two bytes, 130 and 131, are combined into the checksum word.
            this.Checksum = Utility.MakeWord(data[130], data[131]);
        }
    }

    public class Lvw3VerizonModemInfoFile : ModemInfoFile, ILvw3VerizonModemInfoFile
    {
        public Lvw3VerizonModemInfoFile()
        {
            // The private Clear below runs base.Clear and then sets its defaults.
            Clear();
        }

        #region ILvw3VerizonModemInfoFile Property Members

        public ModemOperatingFrequencyTypeLvw3VerizonGsm ModemOperatingFrequencyGsm
        {
            get;
            private set;
        }

        public ModemOperatingFrequencyTypeLvw3VerizonUmts ModemOperatingFrequencyUmts
        {
            get;
            private set;
        }
        
        public uint ModemOperatingFrequencyLte
        {
            get;
            private set;
        }

        /// <summary>
        /// Unlike the other properties, this one has a public setter, so callers can overwrite the
        /// loaded value.
        /// </summary>
        public string SimCardNumber
        {
            get;
            set;
        }

        public int SignalStrength
        {
            get;
            private set;
        }

        public int SignalStrengthRssi
        {
            get;
            private set;
        }

        public int SignalStrengthGain
        {
            get;
            private set;
        }

        public int SignalQuality
        {
            get;
            private set;
        }

        public ModemSimCardPinStatusType SimAndPinStatus
        {
            get;
            private set;
        }

        public RoamingStatusType RoamingStatus
        {
            get;
            private set;
        }

        public ServiceStatusTypeLvw3Verizon ServiceStatus
        {
            get;
            private set;
        }

        #endregion

        public override string ToString()
        {
            var builder = new StringBuilder();
            builder.Append(base.ToString());
            builder.AppendLine(string.Format("ModemOperatingFrequencyGsm: {0}", ModemOperatingFrequencyGsm));
            builder.AppendLine(string.Format("ModemOperatingFrequencyUmts: {0}", ModemOperatingFrequencyUmts));
            builder.AppendLine(string.Format("ModemOperatingFrequencyLte: {0}", ModemOperatingFrequencyLte));
            builder.AppendLine(string.Format("SimCardNumber: {0}", SimCardNumber));
            builder.AppendLine(string.Format("SignalStrength: {0}", SignalStrength));
            builder.AppendLine(string.Format("SignalStrengthRssi: {0}", SignalStrengthRssi));
            builder.AppendLine(string.Format("SignalStrengthGain: {0}", SignalStrengthGain));
            builder.AppendLine(string.Format("SignalQuality: {0}", SignalQuality));
            builder.AppendLine(string.Format("SimAndPinStatus: {0}", SimAndPinStatus));
            builder.AppendLine(string.Format("RoamingStatus: {0}", RoamingStatus));
            builder.AppendLine(string.Format("ServiceStatus: {0}", ServiceStatus));
            return builder.ToString();
        }

        private void Clear()
        {
            base.Clear();
            this.ModemOperatingFrequencyGsm = ModemOperatingFrequencyTypeLvw3VerizonGsm.Unknown;
            this.ModemOperatingFrequencyUmts = ModemOperatingFrequencyTypeLvw3VerizonUmts.UMTS_1900_2100_MHz;
            this.ModemOperatingFrequencyLte = 0;
            this.SimCardNumber = string.Empty;
            this.SignalStrength = 0;
            this.SignalQuality = 0;
            this.RoamingStatus = RoamingStatusType.Unknown;
            this.ServiceStatus = ServiceStatusTypeLvw3Verizon.Unknown;
        }

        /// <summary>
        /// Only template version 8 is known; its 97 bytes cover offsets 0 to 96, with the checksum
        /// in the last two. Other versions throw.
        /// </summary>
        public static int GetFileSize(int modemInfoTemplateVersion)
        {
            switch (modemInfoTemplateVersion)
            {
                case 8:
                    return 97;
                default:
                    throw new InvalidOperationException(string.Format(
                        "Modem information file version '{0}' not supported.", modemInfoTemplateVersion));
            }
        }

        protected override void LoadFromBytes(byte[] data)
        {
            // The base load sets ModemInfoTemplateVersion, which the switch below depends on.
            base.LoadFromBytes(data);

            switch (this.ModemInfoTemplateVersion)
            {
                case 8:
                    LoadDataFromBytes8(data);
                    break;
                default:
                    throw new InvalidOperationException(string.Format(
                        "Modem information template version '{0}' not supported.", this.ModemInfoTemplateVersion));
            }

            // This uses the same clean-up and signal derivation as the H5 GPRS class: a raw 99
            // gives RSSI 0 and gain -113.
            this.SimCardNumber = ModemInfoFile.ReplaceChars(this.SimCardNumber);
            this.SignalStrengthRssi = (this.SignalStrength == 99) ? 0 : this.SignalStrength;
            this.SignalStrengthGain = (this.SignalStrengthRssi * 2) - 113;
        }

        private void LoadDataFromBytes8(byte[] data)
        {
            // The first byte must be 8. The reads below assume at least 97 bytes.
            if (data[0] != 8)
                throw new ArgumentException("Data is not the version 8.");

            // Offsets 63 and 64 each hold one byte that is cast to an enum without a range check.
            this.ModemOperatingFrequencyGsm = (ModemOperatingFrequencyTypeLvw3VerizonGsm)data[63];
            this.ModemOperatingFrequencyUmts = (ModemOperatingFrequencyTypeLvw3VerizonUmts)data[64];
            // Bytes 65 to 68 become two words, and those two words are joined into the 32-bit LTE
            // value.
            this.ModemOperatingFrequencyLte = Utility.MakeLong(Utility.MakeWord(data[65], data[66]), Utility.MakeWord(data[67], data[68]));
            // The SIM number takes 21 bytes, offsets 69 to 89, with trailing NULs trimmed.
            this.SimCardNumber = Encoding.UTF8.GetString(data, 69, 21).TrimEnd('\0');
            // The raw strength byte sits at offset 90, and the SIM/PIN status, roaming status and
            // service status bytes follow at 92 to 94.
            this.SignalStrength = data[90];
            this.SignalQuality = data[91];
            this.SimAndPinStatus = (ModemSimCardPinStatusType)data[92];
            this.RoamingStatus = (RoamingStatusType)data[93];
            this.ServiceStatus = (ServiceStatusTypeLvw3Verizon)data[94];
            // Bytes 95 and 96, the last two of the 97, form the checksum word.
            this.Checksum = Utility.MakeWord(data[95], data[96]);
        }
    }
}
