/*
 * Holds the fields of one NBL instrument descriptor frame and converts them to and from six
 * fixed-length byte layouts, numbered 1 to 6 by the byte at offset 3. A frame comes in as a byte
 * array through ApplyResult, or from a stream or file through LoadFromStream and LoadFromFile.
 * Both paths call Clear, read offset 3 and pass the bytes to the matching LoadVersionN, which
 * checks the trailing CRC before copying any fields. SaveToStream goes the other way through
 * SaveVersionN: each one fills a new array, appends the CRC and writes the frame in one call,
 * using version 6 by default. The properties between them pack or scale stored values: sensor
 * types take one byte per port in a 32-bit table, flags and small enumerations share a 16-bit
 * status word, and percentage and voltage are kept as scaled integers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Linq;
using Garlavia.Melmedor.PrimaryDevice;

namespace Modbus.Garlavia.NBL
{
    /// <summary>
    /// Public fields can be set directly. The serial number, site ID, verification code,
    /// timestamps, sensor table and status bits sit behind properties or methods because their
    /// stored form differs from what callers see.
    /// </summary>
    public class NBLCustomSlaveID
    {
        /// <summary>
        /// Passed to TrimEnd so the SerialNumber and SiteID setters drop trailing NUL characters
        /// before parsing.
        /// </summary>
        private char[] NullTrimParam = new char[] { '\0' };
        // Y2K = January 1st, 2000, 00:00:00
        private DateTime Y2K = new DateTime(2000, 1, 1);

        #region Version 1 Variables
        //Descriptor version 1 variables
        private const byte CurrentVersion = 6; // max version supported
        /// <summary>
        /// Total frame lengths in bytes for each layout version, CRC included. LoadFromStream reads
        /// exactly this many bytes, and the count byte at offset 2 is always the size minus 5. The
        /// layout 1 and 2 methods also use ByteSize_V1, V3, V4 and V5 as plain offsets 133, 131,
        /// 132 and 134, and SaveVersion6 uses ByteSize_V3 as its count byte. Changing any of these
        /// values therefore moves bytes in other layouts too.
        /// </summary>
        private const int ByteSize_V1 = 133;
        private const int ByteSize_V2 = 135;
        private const int ByteSize_V3 = 131;
        private const int ByteSize_V4 = 132;
        private const int ByteSize_V5 = 134;
        private const int ByteSize_V6 = 136;
        public  uint ByteSize;
        public byte BroadcastSlaveAddress;
        public byte FunctionCode;
        /// <summary>
        /// Layout number taken from byte 3 of a frame. ApplyResult sets it before dispatch and each
        /// loader sets it again; ToString and ProgramTemplateCRCSupported read it to decide which
        /// fields apply.
        /// </summary>
        public byte ResponseFormatVersion;
        public byte ManufactureID;                   // 06 means Garlavia
        public ushort InstrumentID;                  // 38=NBL
        /// <summary>
        /// Kept as a float here but carried on the wire as a 16-bit count of hundredths. Loaders
        /// divide by 100 and savers multiply back; BootFirmwareVersion works the same way.
        /// </summary>
        public float AppFirmwareVersion;
        public float BootFirmwareVersion;
        public byte ProgramTemplateVersion;         // Version of the source code template used to create the user's program
        public ushort DeviceBufferSize;              // Size in bytes of the circular event logger
        public ushort DeviceMaxResponseTime;         // In milliseconds. How long it takes the PLC to respond when it is directly connected
        /// <summary>
        /// Six bytes kept in display order, where index 0 is the first two hex digits of
        /// SerialNumber. Every layout stores them reversed at offsets 16–21, so index 0 sits at
        /// byte 21.
        /// </summary>
        private byte[] m_SerialNumber;               // Sequential number created by Garlavia
        /// <summary>
        /// Sixteen bytes, NUL-padded. The SiteID getter stops at the first NUL, so a full
        /// 16-character ID has no terminator.
        /// </summary>
        private byte[] m_SiteID;                     // 15 chars: Text string that identifies the installation
        public byte SlaveAddress;                    // Active Modbus slave address
        /// <summary>
        /// Eight bytes, NUL-padded. Layouts 1–4 carry only the first six (offsets 39–44), while
        /// layouts 5 and 6 carry all eight (39–46). Compared with layouts 3 and 4, this shifts
        /// every later field by two bytes.
        /// </summary>
        private byte[] m_ServerVerificationCode;     // 6 alphanumeric chars: Required before writing to the instrument programming variables if PLC requires it
        public uint TransactionField;               // Unique number for each request;echoed by response;set by client
        public uint AlarmSetStatusRegister;         // Register of all alarm status that are set - bits correspond to Alarm.x system variables
        public uint AlarmClearStatusRegister;       // Register of all alarm status(es) that can be cleared - bits correspond to Alarm.x system variables
        public byte TimeZoneID;
        /// <summary>
        /// Signed. Loaders cast the raw byte, so 0xC4 reads as -60, and savers cast it back to the
        /// same byte.
        /// </summary>
        public sbyte NetworkSignalStrength;
        public byte NetworkSignalQuality;
        /// <summary>
        /// Sixteen raw second counts measured from the Y2K field. Each takes four bytes, lowest
        /// byte first, which makes a 64-byte block in every layout.
        /// </summary>
        private uint[] m_RealtimeDataTimes;  // Array of number of seconds since Y2K (16 total)
        /// <summary>
        /// Packed sensor types, one byte per port: port 1 in bits 0–7 up to port 4 in bits 24–31.
        /// GetSensorType and SetSensorType shift by 8 × (port − 1). Every layout stores the table
        /// lowest byte first.
        /// </summary>
        private uint m_SensorTypeTable;          // Byte[0]: port1 sensor type (shows 0 if not detected)
        public eModemType ModemType;                // 0 means modem wasn't detected
        /// <summary>
        /// Raw 16-bit status word. Bit 0 is the sensor configuration error, bit 1 is rain
        /// supported, bits 2–4 are the model type and bits 5–6 are the power-supply status. Layouts
        /// 1–3 store it high byte first; layouts 4–6 store it low byte first.
        /// </summary>
        private ushort m_StatusField;

        // Status flag locations for StatusField, from left to right bit 15 to bit 0
        const byte StatusFlag_SensorCfgError = 0;
        const byte StatusFlag_RainSupported  = 1;
        /// <summary>
        /// ModelType runs from this bit up to the bit before StatusFlag_PowerSupplyStatus, so its
        /// width is 5 − 2 = 3 bits. Moving either constant changes that width.
        /// </summary>
        const byte StatusFlag_ModelType      = 2;
        /// <summary>
        /// PowerSupplyStatus is two bits wide starting here (bits 5 and 6). The width 2 is written
        /// directly into its getter and setter rather than derived from these constants.
        /// </summary>
        const byte StatusFlag_PowerSupplyStatus = 5;
        #endregion

        #region Version 2 Variables
        //Descriptor version 2 variables
        private ushort m_PctDataLogUsed;
        /// <summary>
        /// Present only in layout 6, at offsets 132–133 with the low byte first. After loading any
        /// older layout it stays 0 from Clear, and ProgramTemplateCRCSupported tells the two cases
        /// apart.
        /// </summary>
        public ushort ProgramTemplateCRC;
        #endregion

        #region Version 4 Variables
        //Descriptor version 4 variables
        private byte m_PowerSupplyVoltage;
        #endregion

        #region Constants/Enumerators
        /// <summary>
        /// Number of timestamp slots. The fixed offsets that follow the timestamp block in each
        /// layout (124, 120 or 122) assume 16 × 4 = 64 bytes.
        /// </summary>
        public const byte RealtimeDataTimeCount = 16;  // 16 time stamps of realtime data changes (1 for each port and alarm changes)
        /// <summary>
        /// Valid port numbers are 1 through 4, one for each byte of the 32-bit sensor table.
        /// </summary>
        public const byte PortCount = 4;               // 2 RealtimeData.PortRecord[] array

        /// <summary>
        /// Six bytes give the twelve hex digits that SerialNumber reads and writes.
        /// </summary>
        private const byte SerialNumberLength = 6;
        private const byte SiteIDLength = 16;
        /// <summary>
        /// Capacity of the verification-code buffer. The setter rejects longer strings and pads
        /// shorter ones with NULs.
        /// </summary>
        private const byte ServerVerificationCodeMaxLength = 8;
        #endregion

        #region Constructor and Clear
        /// <summary>
        /// Allocates the four fixed-size arrays once. Clear and every loader write into them in
        /// place and never replace them.
        /// </summary>
        public NBLCustomSlaveID()
        {
            m_SerialNumber = new byte[SerialNumberLength];
            m_SiteID = new byte[SiteIDLength];
            m_ServerVerificationCode = new byte[ServerVerificationCodeMaxLength];
            m_RealtimeDataTimes = new uint[RealtimeDataTimeCount];
            // Clear must run after the allocations above, because it clears the arrays and would
            // throw on null references.
            Clear();
        }

        /// <summary>
        /// Resets every descriptor field to its empty state; InstrumentID becomes 38 and ModemType
        /// becomes NotDetected rather than zero. ApplyResult and LoadFromStream call it first. A
        /// failed load therefore leaves these defaults plus whatever fields the loader had copied
        /// before it stopped.
        /// </summary>
        public void Clear()
        {
            ByteSize = 0;
            // Arrays are zeroed in place, so any instance made by CopyTo that shares these arrays
            // sees the reset too.
            Array.Clear(m_SerialNumber, 0, SerialNumberLength);
            Array.Clear(m_SiteID, 0, SiteIDLength);
            Array.Clear(m_ServerVerificationCode, 0, ServerVerificationCodeMaxLength);
            Array.Clear(m_RealtimeDataTimes, 0, RealtimeDataTimeCount);

            BroadcastSlaveAddress = 0;
            FunctionCode = 0;
            ResponseFormatVersion = 0;
            ManufactureID = 0;
            InstrumentID = 38; // 38 is for the NBL
            AppFirmwareVersion = (float)0.0;
            BootFirmwareVersion = (float)0.0;
            ProgramTemplateVersion = 0;
            DeviceBufferSize = 0;
            DeviceMaxResponseTime = 0;
            SlaveAddress = 0;
            TransactionField = 0;
            AlarmSetStatusRegister = 0;
            AlarmClearStatusRegister = 0;
            TimeZoneID = 0;
            NetworkSignalStrength = 0;
            NetworkSignalQuality = 0;
            m_SensorTypeTable = 0;
            ModemType = eModemType.NotDetected;

            m_StatusField = 0;

            m_PctDataLogUsed = 0;

            m_PowerSupplyVoltage = 0;

            ProgramTemplateCRC = 0;
        }
        #endregion

        #region Save/Load/Clone/ApplyResults
        /// <summary>
        /// Builds a CRLF-separated dump of every field for display. Derived values go through the
        /// same accessors that callers use.
        /// </summary>
        public override string ToString()
        {
            StringBuilder display = new StringBuilder();
            display.AppendFormat("BroadcastSlaveAddress: {0}", BroadcastSlaveAddress);
            display.AppendFormat("\r\nFunctionCode: {0}", FunctionCode);
            display.AppendFormat("\r\nResponseFormatVersion: {0}", ResponseFormatVersion);
            display.AppendFormat("\r\nManufactureID: {0}", ManufactureID);
            display.AppendFormat("\r\nInstrumentID: {0}", InstrumentID);
            display.AppendFormat("\r\nAppFirmwareVersion: {0}", AppFirmwareVersion);
            display.AppendFormat("\r\nBootFirmwareVersion: {0}", BootFirmwareVersion);
            display.AppendFormat("\r\nProgramTemplateVersion: {0}", ProgramTemplateVersion);
            display.AppendFormat("\r\nDeviceBufferSize: {0}", DeviceBufferSize);
            display.AppendFormat("\r\nDeviceMaxResponseTime: {0}", DeviceMaxResponseTime);
            display.AppendFormat("\r\nSerialNumber: {0}", SerialNumber);
            display.AppendFormat("\r\nSiteID: {0}", SiteID);
            display.AppendFormat("\r\nSlaveAddress: {0}", SlaveAddress);
            display.AppendFormat("\r\nServerVerificationCode: {0}", ServerVerificationCode);
            display.AppendFormat("\r\nTransactionField: {0}", TransactionField);
            display.AppendFormat("\r\nAlarmSetStatusRegister: {0}", AlarmSetStatusRegister);
            // Layouts 3 and later have no alarm-clear register, and their loaders leave it at
            // Clear's 0, so it is shown only for layouts 1 and 2.
            if (ResponseFormatVersion < (byte)3)
            {
                display.AppendFormat("\r\nAlarmClearStatusRegister: {0}", AlarmClearStatusRegister);
            }
            display.AppendFormat("\r\nTimeZoneID: {0}", TimeZoneID);
            display.AppendFormat("\r\nNetworkSignalStrength: {0}", NetworkSignalStrength);
            display.AppendFormat("\r\nNetworkSignalQuality: {0}", NetworkSignalQuality);

            display.Append("\r\nRealtime Timestamps");
            for (int i = 0; i < RealtimeDataTimeCount; i++)
            {
                // Each line shows the converted time next to the raw second count. For example, a
                // raw 3600 prints as one hour after Y2K alongside "sec: 3600".
                display.AppendFormat("\r\n\t{0}: {1} (sec: {2})", i, GetRealtimeDataTime(i), GetRealtimeTimestamp(i));
            }

            display.Append("\r\nSensor Types");
            for (int i = 0; i < PortCount; i++)
            {
                // Port numbers are 1-based here because GetSensorType returns NotDetected for 0.
                display.AppendFormat("\r\n\tSensor on Port {0}: {1}", i + 1, GetSensorType((byte)(i + 1)));
            }

            display.AppendFormat("\r\nModemType: {0}", ModemType);
            display.AppendFormat("\r\nPctDataLogUsed: {0}", PctDataLogUsed);
            display.AppendFormat("\r\nPowerSupplyVoltage: {0}", PowerSupplyVoltage);

            // Status Flags
            display.AppendFormat("\r\nStatusField: {0}", StatusField);
            display.AppendFormat("\r\nSensorConfigurationError: {0}", SensorConfigurationError);
            display.AppendFormat("\r\nRainSupported: {0}", RainSupported);
            // The raw numbers are cast to their enumerations only for display; the stored bits do
            // not change.
            display.AppendFormat("\r\nModelType: {0}", (eModelType)ModelType);
            display.AppendFormat("\r\nPowerSupplyStatus: {0}", (ePowerSupplyStatus)PowerSupplyStatus);

            // Printed as four uppercase hex digits, such as 0x1A2B. Layouts older than 6 show
            // 0x0000.
            display.AppendFormat("\r\nProgramTemplateCRC: 0x{0:X4}", ProgramTemplateCRC);
            return display.ToString();
        }

        /// <summary>
        /// True only for layout 6 and later, the first layout that carries ProgramTemplateCRC.
        /// </summary>
        public bool ProgramTemplateCRCSupported
        {
            get { return (ResponseFormatVersion >= 6); }
        }

        /// <summary>
        /// Replaces the caller's reference with a shallow copy made by MemberwiseClone. Value
        /// fields are copied, but the serial number, site ID, verification code and timestamp
        /// arrays are the same objects in both instances. Writing through SiteID, loading, or
        /// clearing either instance therefore changes the other. Whatever the argument referenced
        /// before the call is discarded.
        /// </summary>
        public void CopyTo(ref NBLCustomSlaveID source)
        {
            source = (NBLCustomSlaveID)MemberwiseClone();
        }
        #endregion

        #region NBL-specific

        /// <summary>
        /// Read-only view of the same packed value that SensorTypeTable exposes.
        /// </summary>
        public uint SensorTypeTbl { get { return m_SensorTypeTable; } }

        /// <summary>
        /// Extracts one port's byte from the packed table. For example, the table 0x00030201 gives
        /// 0x01 for port 1, 0x02 for port 2, 0x03 for port 3 and 0 for port 4.
        /// </summary>
        public TNBLSensorTypes.eSensorTypeID GetSensorType(byte portNumber)
        {
            // Ports outside 1–4, including 0, return NotDetected instead of throwing.
            if ((portNumber < 1) || (portNumber > PortCount))
                return TNBLSensorTypes.eSensorTypeID.NotDetected;
            // Casting to byte after the shift drops the bytes of the higher ports.
            return (TNBLSensorTypes.eSensorTypeID)((byte)(m_SensorTypeTable >> (8 * (portNumber - 1))));

        }

        /// <summary>
        /// Replaces one port's byte and leaves the other three untouched. Ports outside 1–4 return
        /// false and change nothing.
        /// </summary>
        public bool SetSensorType(byte portNumber, TNBLSensorTypes.eSensorTypeID type)
        {
            if ((portNumber < 1) || (portNumber > PortCount))
                return false;

            // clear out current port type
            uint mask = ((uint)0xFF << (8 * (portNumber - 1)));
            // For port 2 the mask is 0x0000FF00. With the table at 0x00030201 this leaves
            // 0x00030001, and writing type 5 then gives 0x00030501.
            uint maskedVal = (uint)(m_SensorTypeTable & ~mask);

            //add the new ID
            SensorTypeTable = (uint)(maskedVal | ((uint)type << (8 * (portNumber - 1))));

            return true;
        }

        /// <summary>
        /// Exposes the six serial bytes as twelve uppercase hex digits, first byte first.
        /// </summary>
        public String SerialNumber
        {
            get
            {
                StringBuilder data = new StringBuilder();
                // For example, the bytes 0A 1B 2C 3D 4E 5F read back as "0A1B2C3D4E5F".
                for (int n = 0; n < SerialNumberLength; n++) data.Append( m_SerialNumber[n].ToString("X2") );

                return data.ToString();
            }

            set
            {
                // Trailing NULs are dropped first. The string must then have at least twelve hex
                // characters: Substring throws for shorter input, and Convert.ToUInt16 with base
                // 16 throws on non-hex digits. Characters after the twelfth are ignored.
                value = value.TrimEnd(NullTrimParam);
                ushort[] result = new ushort[(int)Registers.SerialNumberRegisterCount];
                // Each pair of hex digits forms one word, with the first pair in the high byte.
                // "0A1B..." gives result[0] = 0x0A1B, which the lines below split back into 0x0A
                // and 0x1B.
                result[0] = (ushort)((Convert.ToUInt16(value.Substring(2, 2), 16) | (Convert.ToUInt16(value.Substring(0, 2), 16) << 8)));
                result[1] = (ushort)((Convert.ToUInt16(value.Substring(6, 2), 16) | (Convert.ToUInt16(value.Substring(4, 2), 16) << 8)));
                result[2] = (ushort)((Convert.ToUInt16(value.Substring(10, 2), 16) | (Convert.ToUInt16(value.Substring(8, 2), 16) << 8)));

                // Words are split high byte first, so m_SerialNumber ends up in the same order as
                // the hex string.
                m_SerialNumber[0] = (byte)(result[0] >> 8);
                m_SerialNumber[1] = (byte)(result[0] & (byte)255);
                m_SerialNumber[2] = (byte)(result[1] >> 8);
                m_SerialNumber[3] = (byte)(result[1] & (byte)255);
                m_SerialNumber[4] = (byte)(result[2] >> 8);
                m_SerialNumber[5] = (byte)(result[2] & (byte)255);
            }
        }

        /// <summary>
        /// Text view of the 16-byte site buffer.
        /// </summary>
        public string SiteID
        {
            get
            {
                // Decodes all 16 bytes as UTF-8 and cuts at the first NUL. Padding never appears
                // in the result, and an all-NUL buffer yields an empty string.
                string siteID = Encoding.UTF8.GetString(m_SiteID);
                int idx = siteID.IndexOf('\0');
                if (idx >= 0)
                {
                    siteID = siteID.Remove(idx);
                }
                return siteID;
            }

            set
            {
                // Trailing NULs are trimmed before the length check, so a 16-character value
                // padded with NULs is still accepted. More than 16 remaining characters throws.
                value = value.TrimEnd(NullTrimParam);
                if (value.Length > SiteIDLength)
                {
                    throw new Exception("Invalid SiteID length");
                }
                for (int i = 0; i < SiteIDLength; i++)
                {
                    if (i < (value.Length))
                    {
                        // Each char is narrowed to its low 8 bits, one byte per character, so only
                        // ASCII characters come back unchanged through the UTF-8 getter.
                        m_SiteID[i] = (byte)value[i];
                    }
                    else
                    {
                        m_SiteID[i] = 0x00;  // Clear out the existing site id string
                    }
                }
            }
        }


        /// <summary>
        /// Text view of the 8-byte verification-code buffer, read like SiteID.
        /// </summary>
        public String ServerVerificationCode
        {
            get
            {
                // Cuts at the first NUL after UTF-8 decoding, so a shorter code reads back without
                // its padding.
                string serverVerificationCode = Encoding.UTF8.GetString(m_ServerVerificationCode);
                int idx = serverVerificationCode.IndexOf('\0');
                if (idx >= 0)
                {
                    serverVerificationCode = serverVerificationCode.Remove(idx);
                }
                return serverVerificationCode;
            }

            set
            {
                // Unlike the SiteID setter, this one trims no trailing NULs, so the raw length
                // counts. More than 8 characters throws.
                if (value.Length > ServerVerificationCodeMaxLength)
                {
                    throw new Exception("Invalid SVC length");
                }
                for (int i = 0; i < ServerVerificationCodeMaxLength; i++)
                {
                    if (i < (value.Length))
                    {
                        // Only the first six bytes go on the wire in layouts 1–4, so a seven- or
                        // eight-character code survives a save only in layouts 5 and 6.
                        m_ServerVerificationCode[i] = (byte)value[i];
                    }
                    else
                    {
                        m_ServerVerificationCode[i] = 0x00;  // must be padded to 8 bytes
                    }
                }
            }
        }

        /// <summary>
        /// Converts one stored second count to a DateTime by adding it to Y2K. Indexes outside 0–15
        /// return DateTime.MinValue.
        /// </summary>
        public DateTime GetRealtimeDataTime(int index)
        {
            if ((index < 0) || (index >= RealtimeDataTimeCount))
                return DateTime.MinValue;

            // For example, a stored 86400 gives Y2K plus one day.
            return Y2K.AddSeconds(m_RealtimeDataTimes[index]);
        }

        /// <summary>
        /// Raw counterpart of GetRealtimeDataTime. Out-of-range indexes return 0, which is also the
        /// value of a cleared slot.
        /// </summary>
        public UInt32 GetRealtimeTimestamp(int index)
        {
            if ((index < 0) || (index >= RealtimeDataTimeCount))
                return 0;
            return m_RealtimeDataTimes[index];
        }

        /// <summary>
        /// Read-only raw word; individual bits are changed through the flag properties below.
        /// </summary>
        public ushort StatusField
        {
            get { return m_StatusField; }
        }

        public bool SensorConfigurationError
        {
            // Tests bit 0 of the status word.
            get { return 0 != (m_StatusField & (1 << StatusFlag_SensorCfgError)); }
            set
            {
                // Builds a one-bit mask and sets or clears only that bit. The ushort casts are
                // needed because the bit operators produce int.
                ushort mask = (ushort)(1 << StatusFlag_SensorCfgError);
                if (value) m_StatusField |= mask;
                else m_StatusField &= (ushort)~mask;
            }
        }

        /// <summary>
        /// Same pattern as SensorConfigurationError, applied to bit 1.
        /// </summary>
        public bool RainSupported
        {
            get { return 0 != (m_StatusField & (1 << StatusFlag_RainSupported)); }
            set
            {
                ushort mask = (ushort)(1 << StatusFlag_RainSupported);
                if (value) m_StatusField |= mask;
                else m_StatusField &= (ushort)~mask;
            }
        }

        /// <summary>
        /// Three-bit value held in bits 2–4, with range 0–7.
        /// </summary>
        public ushort ModelType
        {
            get
            {
                // The mask is (1 << 5) − (1 << 2) = 32 − 4 = 28 = 0b11100. For the status word
                // 0x0014 (bits 2 and 4 set), the result is 0x14 >> 2 = 5.
                return (ushort)((m_StatusField & ((1 << StatusFlag_PowerSupplyStatus) - (1 << StatusFlag_ModelType))) >> StatusFlag_ModelType);
            }
            set
            {
                // Copies the three low bits of value one at a time. Higher bits of value are
                // ignored, so 9 is stored as 1.
                for (int i = 0; i < (StatusFlag_PowerSupplyStatus - StatusFlag_ModelType); i++)
                {
                    if (0 == (value & (1 << i)))
                    {
                        // In 1 << StatusFlag_ModelType + i the addition binds first, so this is 1
                        // << (2 + i).
                        m_StatusField &= (ushort) ~(1 << StatusFlag_ModelType + i);
                    }
                    else
                    {
                        m_StatusField |= (ushort)(1 << StatusFlag_ModelType + i);
                    }
                }
            }
        }

        /// <summary>
        /// Two-bit value held in bits 5–6, with range 0–3.
        /// </summary>
        public ushort PowerSupplyStatus
        {
            get
            {
                // The mask (1 << 7) − (1 << 5) = 128 − 32 = 96 selects bits 5 and 6. The status
                // word 0x0040 yields 0x40 >> 5 = 2.
                return (ushort)((m_StatusField & ((1 << (StatusFlag_PowerSupplyStatus + 2)) - (1 << StatusFlag_PowerSupplyStatus))) >> StatusFlag_PowerSupplyStatus);
            }
            set
            {
                // Writes the two low bits of value into bits 5 and 6, clearing each bit whose
                // source bit is zero. Higher bits of value are ignored.
                for (int i = 0; i < 2; i++)
                {
                    if (0 == (value & (1 << i)))
                    {
                        m_StatusField &= (ushort) ~(1 << StatusFlag_PowerSupplyStatus + i);
                    }
                    else
                    {
                        m_StatusField |= (ushort)(1 << StatusFlag_PowerSupplyStatus + i);
                    }
                }
            }
        }

        /// <summary>
        /// Stored as hundredths of a percent in a ushort, so 37.25 is held as 3725.
        /// </summary>
        public float PctDataLogUsed
        {
            get { return ((float)m_PctDataLogUsed / 100.0f); }
            // Convert.ToUInt16 rounds to the nearest integer. It throws OverflowException when
            // value × 100 falls outside 0–65535, that is, for values outside 0–655.35.
            set { m_PctDataLogUsed = Convert.ToUInt16(value * 100); }
        }

        /// <summary>
        /// Stored as tenths in one byte, so 12.6 is held as 126 and the range is 0–25.5.
        /// </summary>
        public float PowerSupplyVoltage
        {
            get { return ((float)m_PowerSupplyVoltage / 10.0f); }
            // Convert.ToByte rounds, and throws OverflowException when value × 10 falls outside
            // 0–255.
            set { m_PowerSupplyVoltage = Convert.ToByte(value * 10); }
        }
        #endregion

        #region Dynamic methods
        /// <summary>
        /// Parses a descriptor frame already held in memory. ResponseData must have at least four
        /// bytes, because byte 3 is read before any length check; each loader then checks the
        /// length its own layout needs. Returns false for versions other than 1–6 or when the
        /// loader rejects the frame.
        /// </summary>
        public bool ApplyResult(byte[] ResponseData)
        {
            // Clearing first means fields absent from the chosen layout, such as
            // ProgramTemplateCRC below version 6, end up at their defaults instead of keeping
            // values from an earlier frame.
            Clear();
            // Byte 3 holds the layout version in every layout.
            ResponseFormatVersion = ResponseData[3];

            switch (ResponseFormatVersion)
            {
                case 1:
                    return LoadVersion1(ResponseData);
                case 2:
                    return LoadVersion2(ResponseData);
                case 3:
                    return LoadVersion3(ResponseData);
                case 4:
                    return LoadVersion4(ResponseData);
                case 5:
                    return LoadVersion5(ResponseData);
                case 6:
                    return LoadVersion6(ResponseData);
                // An unknown version leaves the object cleared, except that ResponseFormatVersion
                // still holds the rejected number.
                default:
                    return false;
            }
        }

        /// <summary>
        /// Opens the file for reading and closes it when parsing ends. Errors while opening, such
        /// as a missing file, are thrown to the caller. Errors while reading become false inside
        /// LoadFromStream.
        /// </summary>
        public bool LoadFromFile(string Filename)
        {
            using (FileStream fs = new FileStream(Filename, FileMode.Open, FileAccess.Read))
            {
                return LoadFromStream(fs);
            }
        }

        /// <summary>
        /// Reads one descriptor starting at the stream's current position. It peeks at byte 3 for
        /// the version, seeks back, then reads exactly that version's size and parses it. The
        /// stream must be readable and seekable; on a non-seekable stream the Position assignment
        /// throws, and the catch turns that into false.
        /// </summary>
        public bool LoadFromStream(Stream stream)
        {
            Clear();

            try
            {
                // A non-readable stream returns false before the position moves.
                if (false == stream.CanRead) return false;
                byte[] buffer = null;

                // start marks the beginning of the frame, so a descriptor can be read from the
                // middle of a larger stream.
                long start = stream.Position;
                stream.Position = start + 3;
                // At end of stream ReadByte returns -1, which the byte cast turns into 255, and
                // the switch rejects that value.
                byte version = (byte)stream.ReadByte();
                // The position must be restored so the whole frame, header included, is read into
                // the buffer. If Seek does not return to start, the load is abandoned.
                if (start != stream.Seek(start, SeekOrigin.Begin)) return false;

                switch (version)
                {
                    case 1:
                        buffer = new byte[ByteSize_V1];
                        // Each case allocates a buffer of exactly its layout's size. The buffer is
                        // parsed only if TStreamHelper.ReadIntoBuffer reports success; otherwise
                        // the break falls through to false.
                        if (TStreamHelper.ReadIntoBuffer(stream, buffer, 0, ByteSize_V1)) return LoadVersion1(buffer);
                        break;

                    case 2:
                        buffer = new byte[ByteSize_V2];
                        if (TStreamHelper.ReadIntoBuffer(stream, buffer, 0, ByteSize_V2)) return LoadVersion2(buffer);
                        break;

                    case 3:
                        buffer = new byte[ByteSize_V3];
                        if (TStreamHelper.ReadIntoBuffer(stream, buffer, 0, ByteSize_V3)) return LoadVersion3(buffer);
                        break;

                    case 4:
                        buffer = new byte[ByteSize_V4];
                        if (TStreamHelper.ReadIntoBuffer(stream, buffer, 0, ByteSize_V4)) return LoadVersion4(buffer);
                        break;

                    case 5:
                        buffer = new byte[ByteSize_V5];
                        if (TStreamHelper.ReadIntoBuffer(stream, buffer, 0, ByteSize_V5)) return LoadVersion5(buffer);
                        break;

                    case 6:
                        buffer = new byte[ByteSize_V6];
                        if (TStreamHelper.ReadIntoBuffer(stream, buffer, 0, ByteSize_V6)) return LoadVersion6(buffer);
                        break;
                }
                return false;   // no matching version found
            }
            catch
            {
                // Any exception during peeking, reading or parsing is reported as false, and
                // fields already cleared stay cleared.
                return false;
            }
        }

        /// <summary>
        /// Writes the newest layout, CurrentVersion 6.
        /// </summary>
        public bool SaveToStream(Stream stream)
        {
            return SaveToStream(stream, CurrentVersion);
        }

        /// <summary>
        /// Writes one frame in the requested layout. Version numbers outside 1–6 return false
        /// without touching the stream.
        /// </summary>
        public bool SaveToStream(Stream stream, byte version)
        {
            switch (version)
            {
                case 1:
                    return SaveVersion1(stream);
                case 2:
                    return SaveVersion2(stream);
                case 3:
                    return SaveVersion3(stream);
                case 4:
                    return SaveVersion4(stream);
                case 5:
                    return SaveVersion5(stream);
                case 6:
                    return SaveVersion6(stream);
                default:
                    return false;
            }
        }
        #endregion

        #region Version specific load/save methods
        /// <summary>
        /// Layout 1 is 133 bytes. Bytes 0–15 hold the big-endian header words, 16–21 the reversed
        /// serial number, 22–37 the site ID, 38 the slave address and 39–44 six code bytes. Then
        /// come the little-endian transaction, alarm-set and alarm-clear registers at 45, 49 and
        /// 53, and the signal bytes at 57–59. After those: timestamps at 60–123, the sensor table
        /// at 124–127, the modem byte at 128, the big-endian status word at 129–130 and the CRC at
        /// 131–132. This loader does not check the version byte.
        /// </summary>
        private bool LoadVersion1(byte[] data)
        {
            // A shorter array returns false before any index can go out of range. Longer arrays
            // are accepted, and bytes past 133 are ignored.
            if (data.Length < ByteSize_V1) return false;   //ensure we have the number of bytes required

            try
            {
                // ByteSize_V3 and ByteSize_V4 serve only as offsets 131 and 132 here, the last two
                // bytes of the frame. The argument order mirrors SaveVersion1, which writes the
                // CRC low byte first.
                ushort crc = Utility.MakeWord(data[ByteSize_V3], data[ByteSize_V4]);
                int n;

                // The CRC covers bytes 0–130, everything before the CRC itself. A mismatch returns
                // false before any field is copied.
                ushort Computed_Crc = ModbusChecksum.CalculateCrc( data, (uint)ByteSize_V3 );
                if( crc != Computed_Crc ) return false;

                BroadcastSlaveAddress = data[0];
                FunctionCode = data[1];
                ResponseFormatVersion = data[3];
                ManufactureID = data[4];
                // Header words are big-endian: SaveVersion1 puts the high byte at 5 and the low
                // byte at 6. The arguments here are passed low byte first to match.
                InstrumentID = Utility.MakeWord(data[6], data[5]);
                // The wire value is in hundredths, so 1234 becomes 12.34.
                AppFirmwareVersion = Utility.MakeWord(data[8], data[7]) / (float)100.0;
                BootFirmwareVersion = Utility.MakeWord(data[10], data[9]) / (float)100.0;
                ProgramTemplateVersion = data[11];
                DeviceBufferSize = Utility.MakeWord(data[13], data[12]);
                DeviceMaxResponseTime = Utility.MakeWord(data[15], data[14]);

                // Reverses the six bytes: data[16] becomes m_SerialNumber[5] and data[21] becomes
                // m_SerialNumber[0], undoing the reversal done by the savers.
                for (n = 0; n < SerialNumberLength; n++) m_SerialNumber[SerialNumberLength - 1 - n] = data[16 + n];
                for (n = 0; n < SiteIDLength; n++) m_SiteID[n] = data[22 + n];

                SlaveAddress = data[38];

                // This layout has only six code bytes, so buffer bytes 6 and 7 stay zero from
                // Clear.
                for (n = 0; n < 6; n++) m_ServerVerificationCode[n] = data[39 + n];

                TransactionField = 0;

                // Assembles a little-endian uint by shifting byte n left by 8n, so the bytes 01 02
                // 03 04 give 0x04030201.
                for (n = 0; n < sizeof(uint); n++)
                {
                    TransactionField |= (uint)data[45 + n] << (n * 8);
                }

                AlarmSetStatusRegister = 0;
                for (n = 0; n < sizeof(uint); n++)
                {
                    AlarmSetStatusRegister |= (uint)data[49 + n] << (n * 8);
                }

                AlarmClearStatusRegister = 0;
                for (n = 0; n < sizeof(uint); n++)
                {
                    AlarmClearStatusRegister |= (uint)data[53 + n] << (n * 8);
                }

                TimeZoneID = data[57];
                NetworkSignalStrength = (sbyte)data[58];
                NetworkSignalQuality = data[59];

                //REALTIME DATA TIMESTAMPS
                int registerIdx = 60;
                // Reads sixteen four-byte counts starting at offset 60, lowest byte first, ending
                // at 123.
                for (n = 0; n < RealtimeDataTimeCount; n++)
                {
                    // Combines two words built from consecutive byte pairs, with the first pair
                    // forming the low word. This is the same byte order SaveVersion1 writes.
                    m_RealtimeDataTimes[n] = Utility.MakeLong(Utility.MakeWord(data[registerIdx], data[registerIdx + 1]), Utility.MakeWord(data[registerIdx + 2], data[registerIdx + 3]));
                    registerIdx += 4; //increment to next uint
                }

                //Upper 4 bytes are reserved
                m_SensorTypeTable = Utility.MakeLong(Utility.MakeWord(data[124], data[125]), Utility.MakeWord(data[126],data[127]));
                // The modem byte is cast straight to the enumeration, so a value with no named
                // member is kept as a bare number.
                ModemType = (eModemType)data[128];

                // The status word is big-endian in this layout, with the high byte at 129 and the
                // low byte at 130.
                m_StatusField = Utility.MakeWord(data[130], data[129]);
                return true;
            }

            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Serializes the current fields into a 133-byte layout 1 frame, appends the CRC and writes
        /// it with one Write call. Returns false for a null or non-writable stream, or on any
        /// exception. Nothing reaches the stream until the final Write.
        /// </summary>
        private bool SaveVersion1(Stream stream)
        {
            if (null == stream) return false;
            try
            {
                if (false == stream.CanWrite) return false;
                byte[] data = new byte[ByteSize_V1];

                data[0] = BroadcastSlaveAddress;
                data[1] = FunctionCode;
                // The byte count is 128 = 133 − 5, which leaves out bytes 0–2 and the two CRC
                // bytes.
                data[2] = 128;
                data[3] = 1; // Response version Version = 1
                data[4] = ManufactureID;  // 06 means Garlavia

                // Big-endian, high byte first, matching LoadVersion1.
                data[5] = (byte)(InstrumentID >> 8);
                data[6] = (byte)(InstrumentID);

                // Rounding to one decimal before the cast absorbs float error: a product such as
                // 122.99998 still stores as 123 instead of being truncated to 122.
                ushort tempVar = (ushort)Math.Round(AppFirmwareVersion * 100, 1);  // Formatted 1234 to mean 12.34
                data[7] = (byte)(tempVar >> 8);
                data[8] = (byte)(tempVar);

                tempVar = (ushort)Math.Round(BootFirmwareVersion * 100, 1); // Formatted 1234 to mean 12.34 decimal
                data[9] = (byte)(tempVar >> 8);
                data[10] = (byte)(tempVar);
                data[11] = ProgramTemplateVersion;

                data[12] = (byte)(DeviceBufferSize >> 8);
                data[13] = (byte)DeviceBufferSize;

                data[14] = (byte)(DeviceMaxResponseTime >> 8);
                data[15] = (byte)DeviceMaxResponseTime;

                ushort regIndex;
                // Writes the serial bytes in reverse: m_SerialNumber[0] goes to byte 21 and
                // m_SerialNumber[5] to byte 16.
                for (regIndex = 0; regIndex < SerialNumberLength; regIndex++)
                {
                    data[21 - regIndex] = m_SerialNumber[regIndex];
                }

                for (regIndex = 0; regIndex < SiteIDLength; regIndex++)
                {
                    data[22 + regIndex] = m_SiteID[regIndex];
                }

                data[38] = SlaveAddress;
                // Only the first six of the eight code bytes fit in this layout.
                for (regIndex = 0; regIndex < 6; regIndex++)
                {
                    data[39 + regIndex] = m_ServerVerificationCode[regIndex];
                }

                // The transaction and alarm registers are written lowest byte first, unlike the
                // big-endian header words.
                data[45] = (byte)TransactionField;
                data[46] = (byte)(TransactionField >> 8);
                data[47] = (byte)(TransactionField >> 16);
                data[48] = (byte)(TransactionField >> 24);

                data[49] = (byte)AlarmSetStatusRegister;
                data[50] = (byte)(AlarmSetStatusRegister >> 8);
                data[51] = (byte)(AlarmSetStatusRegister >> 16);
                data[52] = (byte)(AlarmSetStatusRegister >> 24);

                data[53] = (byte)AlarmClearStatusRegister;
                data[54] = (byte)(AlarmClearStatusRegister >> 8);
                data[55] = (byte)(AlarmClearStatusRegister >> 16);
                data[56] = (byte)(AlarmClearStatusRegister >> 24);

                data[57] = TimeZoneID;
                data[58] = (byte)NetworkSignalStrength;
                data[59] = NetworkSignalQuality;

                //REALTIME DATA TIMESTAMPS
                int registerIdx = 60;
                for (regIndex = 0; regIndex < RealtimeDataTimeCount; regIndex++)
                {
                    // Each timestamp takes four bytes, lowest first; registerIdx advances from 60
                    // to 124 across the sixteen entries.
                    data[registerIdx++] = (byte)m_RealtimeDataTimes[regIndex];
                    data[registerIdx++] = (byte)(m_RealtimeDataTimes[regIndex] >> 8);
                    data[registerIdx++] = (byte)(m_RealtimeDataTimes[regIndex] >> 16);
                    data[registerIdx++] = (byte)(m_RealtimeDataTimes[regIndex] >> 24);
                }

                //NBL SPECIFIC REGISTERS
                //Upper 4 bytes are reserved
                //124-127: Sensor Type Table (SensorConfig.RainGauge, SensorConfig.Port[0-3])
                data[124] = (byte)(m_SensorTypeTable);
                data[125] = (byte)(m_SensorTypeTable >> 8);
                data[126] = (byte)(m_SensorTypeTable >> 16);
                data[127] = (byte)(m_SensorTypeTable >> 24);

                data[128] = (byte)ModemType;

                // In this layout the status word goes high byte first, as LoadVersion1 expects.
                data[129] = (byte)(m_StatusField >> 8);
                data[130] = (byte)m_StatusField;

                /// <summary>
                /// compute Modbus CRC from received message
                ///  - function expects byte count, NOT length of array
                /// </summary>
                uint crcLen = (uint)(ByteSize_V1 - 2);
                // Computes the CRC over the first 131 bytes. It is stored low byte at 131 and high
                // byte at 132 (the ByteSize_V3 and ByteSize_V4 values used as offsets), the order
                // LoadVersion1 reads.
                ushort temp = ModbusChecksum.CalculateCrc(data, crcLen);   //ByteSize_V1 is total length, subtract the number of crc bytes (2)
                data[ByteSize_V3] = (byte)temp;
                data[ByteSize_V4] = (byte)(temp >> 8);

                stream.Write(data, 0, ByteSize_V1);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Layout 2 is 135 bytes. It matches layout 1 through offset 130, adds the data-log
        /// percentage at 131–132 and moves the CRC to 133–134. Like layout 1, the version byte is
        /// not checked.
        /// </summary>
        private bool LoadVersion2(byte[] data)
        {

            //Allow all version 1 fields get loaded; version 2 is only a variation of Version 1
            if (data.Length < ByteSize_V2) return false;   //ensure we have the number of bytes required

            try
            {
                // ByteSize_V1 and ByteSize_V5 act as offsets 133 and 134, the last two bytes of
                // this frame. The CRC covers bytes 0–132.
                ushort crc = Utility.MakeWord(data[ByteSize_V1], data[ByteSize_V5]);
                int n;

                ushort Computed_Crc = ModbusChecksum.CalculateCrc(data, (uint)ByteSize_V1);
                if (crc != Computed_Crc) return false;

                BroadcastSlaveAddress = data[0];
                FunctionCode = data[1];
                ResponseFormatVersion = data[3];
                ManufactureID = data[4];
                InstrumentID = Utility.MakeWord(data[6], data[5]);
                AppFirmwareVersion = Utility.MakeWord(data[8], data[7]) / (float)100.0;
                BootFirmwareVersion = Utility.MakeWord(data[10], data[9]) / (float)100.0;
                ProgramTemplateVersion = data[11];
                DeviceBufferSize = Utility.MakeWord(data[13], data[12]);
                DeviceMaxResponseTime = Utility.MakeWord(data[15], data[14]);

                for (n = 0; n < SerialNumberLength; n++) m_SerialNumber[SerialNumberLength - 1 - n] = data[16 + n];
                for (n = 0; n < SiteIDLength; n++) m_SiteID[n] = data[22 + n];

                SlaveAddress = data[38];
                for (n = 0; n < 6; n++) m_ServerVerificationCode[n] = data[39 + n];

                TransactionField = 0;

                for (n = 0; n < sizeof(uint); n++)
                {
                    TransactionField |= (uint)data[45 + n] << (n * 8);
                }

                AlarmSetStatusRegister = 0;
                for (n = 0; n < sizeof(uint); n++)
                {
                    AlarmSetStatusRegister |= (uint)data[49 + n] << (n * 8);
                }

                AlarmClearStatusRegister = 0;
                for (n = 0; n < sizeof(uint); n++)
                {
                    AlarmClearStatusRegister |= (uint)data[53 + n] << (n * 8);
                }

                TimeZoneID = data[57];
                NetworkSignalStrength = (sbyte)data[58];
                NetworkSignalQuality = data[59];

                //REALTIME DATA TIMESTAMPS
                int registerIdx = 60;
                for (n = 0; n < RealtimeDataTimeCount; n++)
                {
                    m_RealtimeDataTimes[n] = Utility.MakeLong(Utility.MakeWord(data[registerIdx], data[registerIdx + 1]), Utility.MakeWord(data[registerIdx + 2], data[registerIdx + 3]));
                    registerIdx += 4; //increment to next uint
                }

                //Upper 4 bytes are reserved
                m_SensorTypeTable = Utility.MakeLong(Utility.MakeWord(data[124], data[125]), Utility.MakeWord(data[126], data[127]));
                ModemType = (eModemType)data[128];

                // The status word is big-endian as in layout 1. The percentage after it is also
                // big-endian here, with the high byte at 131, which is the reverse of the order
                // layouts 3–6 use.
                m_StatusField = Utility.MakeWord(data[130], data[129]);

                // VERSION 2 SPECIFIC REGISTERS
                m_PctDataLogUsed = Utility.MakeWord(data[ByteSize_V4], data[ByteSize_V3]);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Writes layout 2, which is layout 1's content plus the data-log percentage, in 135 bytes.
        /// </summary>
        private bool SaveVersion2(Stream stream)
        {
            if (null == stream) return false;
            try
            {
                byte[] data = new byte[ByteSize_V2];
                if (false == stream.CanWrite) return false;

                data[0] = BroadcastSlaveAddress;
                data[1] = FunctionCode;
                // The byte count is 130 = 135 − 5.
                data[2] = 130;
                data[3] = 2; // NBL Response Version = 2
                data[4] = ManufactureID;  // 06 means Garlavia

                data[5] = (byte)(InstrumentID >> 8);
                data[6] = (byte)(InstrumentID);

                ushort tempVar = (ushort)Math.Round(AppFirmwareVersion * 100, 1);  // Formatted 1234 to mean 12.34
                data[7] = (byte)(tempVar >> 8);
                data[8] = (byte)(tempVar);

                tempVar = (ushort)Math.Round(BootFirmwareVersion * 100, 1); // Formatted 1234 to mean 12.34 decimal
                data[9] = (byte)(tempVar >> 8);
                data[10] = (byte)(tempVar);
                data[11] = ProgramTemplateVersion;

                data[12] = (byte)(DeviceBufferSize >> 8);
                data[13] = (byte)DeviceBufferSize;

                data[14] = (byte)(DeviceMaxResponseTime >> 8);
                data[15] = (byte)DeviceMaxResponseTime;

                ushort regIndex;
                for (regIndex = 0; regIndex < SerialNumberLength; regIndex++)
                {
                    data[21 - regIndex] = m_SerialNumber[regIndex];
                }

                for (regIndex = 0; regIndex < SiteIDLength; regIndex++)
                {
                    data[22 + regIndex] = m_SiteID[regIndex];
                }

                data[38] = SlaveAddress;
                for (regIndex = 0; regIndex < 6; regIndex++)
                {
                    data[39 + regIndex] = m_ServerVerificationCode[regIndex];
                }

                data[45] = (byte)TransactionField;
                data[46] = (byte)(TransactionField >> 8);
                data[47] = (byte)(TransactionField >> 16);
                data[48] = (byte)(TransactionField >> 24);

                data[49] = (byte)AlarmSetStatusRegister;
                data[50] = (byte)(AlarmSetStatusRegister >> 8);
                data[51] = (byte)(AlarmSetStatusRegister >> 16);
                data[52] = (byte)(AlarmSetStatusRegister >> 24);

                data[53] = (byte)AlarmClearStatusRegister;
                data[54] = (byte)(AlarmClearStatusRegister >> 8);
                data[55] = (byte)(AlarmClearStatusRegister >> 16);
                data[56] = (byte)(AlarmClearStatusRegister >> 24);

                data[57] = TimeZoneID;
                data[58] = (byte)NetworkSignalStrength;
                data[59] = NetworkSignalQuality;

                //REALTIME DATA TIMESTAMPS
                int registerIdx = 60;
                for (regIndex = 0; regIndex < RealtimeDataTimeCount; regIndex++)
                {
                    data[registerIdx++] = (byte)m_RealtimeDataTimes[regIndex];
                    data[registerIdx++] = (byte)(m_RealtimeDataTimes[regIndex] >> 8);
                    data[registerIdx++] = (byte)(m_RealtimeDataTimes[regIndex] >> 16);
                    data[registerIdx++] = (byte)(m_RealtimeDataTimes[regIndex] >> 24);
                }

                //NBL SPECIFIC REGISTERS

                //Upper 4 bytes are reserved
                //124-127: Sensor Type Table (SensorConfig.RainGauge, SensorConfig.Port[0-3])
                data[124] = (byte)(m_SensorTypeTable);
                data[125] = (byte)(m_SensorTypeTable >> 8);
                data[126] = (byte)(m_SensorTypeTable >> 16);
                data[127] = (byte)(m_SensorTypeTable >> 24);

                data[128] = (byte)ModemType;

                data[129] = (byte)(m_StatusField >> 8);
                data[130] = (byte)m_StatusField;

                // VERSION 2 SPECIFIC REGISTERS
                data[ByteSize_V3] = (byte)(m_PctDataLogUsed >> 8);
                // The percentage goes high byte at 131 (ByteSize_V3) and low byte at 132
                // (ByteSize_V4), matching LoadVersion2.
                data[ByteSize_V4] = (byte)m_PctDataLogUsed;

                /// <summary>
                /// compute Modbus CRC from received message
                ///  - function expects byte count, NOT length of array
                /// </summary>
                uint crcLen = (uint)(ByteSize_V2 - 2);
                ushort temp = ModbusChecksum.CalculateCrc(data, crcLen);   //ByteSize_V2 is total length, subtract the number of crc bytes (2)
                // The CRC covers bytes 0–132, with the low byte at 133 (ByteSize_V1) and the high
                // byte at 134 (ByteSize_V5).
                data[ByteSize_V1] = (byte)temp;
                data[ByteSize_V5] = (byte)(temp >> 8);

                stream.Write(data, 0, ByteSize_V2);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Layout 3 is 131 bytes. It drops the alarm-clear register, so everything after the
        /// alarm-set register moves back four bytes. That gives signal bytes at 53–55, timestamps
        /// at 56–119, the sensor table at 120–123 and the modem byte at 124. The big-endian status
        /// word is at 125–126, the little-endian percentage at 127–128 and the CRC at 129–130. The
        /// version byte is not checked.
        /// </summary>
        private bool LoadVersion3(byte[] data)
        {
            if (data.Length < ByteSize_V3) return false;   //ensure we have the number of bytes required

            try
            {
                // From this layout on, the CRC is found from the frame size: it is the last two
                // bytes and covers everything before them.
                ushort crc = Utility.MakeWord(data[ByteSize_V3 - 2], data[ByteSize_V3 - 1]);
                int n;

                ushort Computed_Crc = ModbusChecksum.CalculateCrc(data, (uint)(ByteSize_V3 - 2));
                if (crc != Computed_Crc) return false;

                BroadcastSlaveAddress = data[0];
                FunctionCode = data[1];
                ResponseFormatVersion = data[3];
                ManufactureID = data[4];
                InstrumentID = Utility.MakeWord(data[6], data[5]);
                AppFirmwareVersion = Utility.MakeWord(data[8], data[7]) / (float)100.0;
                BootFirmwareVersion = Utility.MakeWord(data[10], data[9]) / (float)100.0;
                ProgramTemplateVersion = data[11];
                DeviceBufferSize = Utility.MakeWord(data[13], data[12]);
                DeviceMaxResponseTime = Utility.MakeWord(data[15], data[14]);

                for (n = 0; n < SerialNumberLength; n++) m_SerialNumber[SerialNumberLength - 1 - n] = data[16 + n];
                for (n = 0; n < SiteIDLength; n++) m_SiteID[n] = data[22 + n];

                SlaveAddress = data[38];
                for (n = 0; n < 6; n++) m_ServerVerificationCode[n] = data[39 + n];

                TransactionField = 0;

                for (n = 0; n < sizeof(uint); n++)
                {
                    TransactionField |= (uint)data[45 + n] << (n * 8);
                }

                AlarmSetStatusRegister = 0;
                for (n = 0; n < sizeof(uint); n++)
                {
                    AlarmSetStatusRegister |= (uint)data[49 + n] << (n * 8);
                }

                // AlarmClearStatusRegister does not exist in this layout and stays 0 from Clear.
                TimeZoneID = data[53];
                NetworkSignalStrength = (sbyte)data[54];
                NetworkSignalQuality = data[55];

                //REALTIME DATA TIMESTAMPS
                int registerIdx = 56;
                for (n = 0; n < RealtimeDataTimeCount; n++)
                {
                    m_RealtimeDataTimes[n] = Utility.MakeLong(Utility.MakeWord(data[registerIdx], data[registerIdx + 1]), Utility.MakeWord(data[registerIdx + 2], data[registerIdx + 3]));
                    registerIdx += 4; //increment to next uint
                }

                //Upper 4 bytes are reserved
                m_SensorTypeTable = Utility.MakeLong(Utility.MakeWord(data[120], data[121]), Utility.MakeWord(data[122], data[123]));
                ModemType = (eModemType)data[124];

                // The status word is still big-endian here, with the high byte at 125.
                m_StatusField = Utility.MakeWord(data[126], data[125]);

                // VERSION 2 SPECIFIC REGISTERS
                m_PctDataLogUsed = Utility.MakeWord(data[127], data[128]);
                // The percentage word above is read low byte first from 127, the reverse of layout
                // 2.
                return true;
            }

            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Writes the 131-byte layout 3 frame; AlarmClearStatusRegister is not written.
        /// </summary>
        private bool SaveVersion3(Stream stream)
        {
            if (null == stream) return false;
            try
            {
                byte[] data = new byte[ByteSize_V3];
                if (false == stream.CanWrite) return false;

                data[0] = BroadcastSlaveAddress;
                data[1] = FunctionCode;
                // The byte count is 126 = 131 − 5.
                data[2] = 126;
                data[3] = 3; // NBL Response Version = 3
                data[4] = ManufactureID;  // 06 means Garlavia

                data[5] = (byte)(InstrumentID >> 8);
                data[6] = (byte)(InstrumentID);

                ushort tempVar = (ushort)Math.Round(AppFirmwareVersion * 100, 1);  // Formatted 1234 to mean 12.34
                data[7] = (byte)(tempVar >> 8);
                data[8] = (byte)(tempVar);

                tempVar = (ushort)Math.Round(BootFirmwareVersion * 100, 1); // Formatted 1234 to mean 12.34 decimal
                data[9] = (byte)(tempVar >> 8);
                data[10] = (byte)(tempVar);
                data[11] = ProgramTemplateVersion;

                data[12] = (byte)(DeviceBufferSize >> 8);
                data[13] = (byte)DeviceBufferSize;

                data[14] = (byte)(DeviceMaxResponseTime >> 8);
                data[15] = (byte)DeviceMaxResponseTime;

                ushort regIndex;
                for (regIndex = 0; regIndex < SerialNumberLength; regIndex++)
                {
                    data[21 - regIndex] = m_SerialNumber[regIndex];
                }

                for (regIndex = 0; regIndex < SiteIDLength; regIndex++)
                {
                    data[22 + regIndex] = m_SiteID[regIndex];
                }

                data[38] = SlaveAddress;
                for (regIndex = 0; regIndex < 6; regIndex++)
                {
                    data[39 + regIndex] = m_ServerVerificationCode[regIndex];
                }

                data[45] = (byte)TransactionField;
                data[46] = (byte)(TransactionField >> 8);
                data[47] = (byte)(TransactionField >> 16);
                data[48] = (byte)(TransactionField >> 24);

                data[49] = (byte)AlarmSetStatusRegister;
                data[50] = (byte)(AlarmSetStatusRegister >> 8);
                data[51] = (byte)(AlarmSetStatusRegister >> 16);
                data[52] = (byte)(AlarmSetStatusRegister >> 24);

                data[53] = TimeZoneID;
                data[54] = (byte)NetworkSignalStrength;
                data[55] = NetworkSignalQuality;

                //REALTIME DATA TIMESTAMPS
                int registerIdx = 56;
                for (regIndex = 0; regIndex < RealtimeDataTimeCount; regIndex++)
                {
                    data[registerIdx++] = (byte)m_RealtimeDataTimes[regIndex];
                    data[registerIdx++] = (byte)(m_RealtimeDataTimes[regIndex] >> 8);
                    data[registerIdx++] = (byte)(m_RealtimeDataTimes[regIndex] >> 16);
                    data[registerIdx++] = (byte)(m_RealtimeDataTimes[regIndex] >> 24);
                }

                //NBL SPECIFIC REGISTERS
                //Upper 4 bytes are reserved
                //120-123: Sensor Type Table (SensorConfig.RainGauge, SensorConfig.Port[0-3])
                data[120] = (byte)(m_SensorTypeTable);
                data[121] = (byte)(m_SensorTypeTable >> 8);
                data[122] = (byte)(m_SensorTypeTable >> 16);
                data[123] = (byte)(m_SensorTypeTable >> 24);

                data[124] = (byte)ModemType;

                // High byte first, as LoadVersion3 reads it.
                data[125] = (byte)(m_StatusField >> 8);
                data[126] = (byte)m_StatusField;

                // VERSION 2 SPECIFIC REGISTERS
                data[127] = (byte)m_PctDataLogUsed;
                // The percentage goes low byte at 127 and high byte at 128.
                data[128] = (byte)(m_PctDataLogUsed >> 8);

                /// <summary>
                /// compute Modbus CRC from received message
                ///  - function expects byte count, NOT length of array
                /// </summary>
                uint crcLen = (uint)(ByteSize_V3 - 2); //ByteSize_V3 is total length, subtract the number of crc bytes (2)
                ushort temp = ModbusChecksum.CalculateCrc(data, crcLen);
                // The CRC covers bytes 0–128, with the low byte at 129 and the high byte at 130.
                data[ByteSize_V3 - 2] = (byte)temp;
                data[ByteSize_V3 - 1] = (byte)(temp >> 8);

                stream.Write(data, 0, ByteSize_V3);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Layout 4 is 132 bytes. It uses layout 3's offsets, but the status word is little-endian
        /// at 125–126, the power-supply voltage byte follows at 129 and the CRC sits at 130–131.
        /// Unlike layouts 1–3, it rejects a frame whose version byte is not 4.
        /// </summary>
        private bool LoadVersion4(byte[] data)
        {
            if (data.Length < ByteSize_V4) return false;   //ensure we have the number of bytes required

            try
            {
                ushort crc = Utility.MakeWord(data[ByteSize_V4 - 2], data[ByteSize_V4 - 1]);
                int n;

                ushort Computed_Crc = ModbusChecksum.CalculateCrc(data, (uint)(ByteSize_V4 - 2));
                if (crc != Computed_Crc) return false;

                BroadcastSlaveAddress = data[0];
                FunctionCode = data[1];
                ResponseFormatVersion = data[3];

                // This check runs after the CRC check and after bytes 0, 1 and 3 have been copied,
                // so a rejected frame leaves those three fields set on an otherwise cleared
                // object. Callers that route by byte 3, as ApplyResult and LoadFromStream do,
                // always pass it.
                if (ResponseFormatVersion != (byte)4) return false;  //Exit if load() called and ResponseFormat is not the correct version

                ManufactureID = data[4];
                InstrumentID = Utility.MakeWord(data[6], data[5]);
                AppFirmwareVersion = Utility.MakeWord(data[8], data[7]) / (float)100.0;
                BootFirmwareVersion = Utility.MakeWord(data[10], data[9]) / (float)100.0;
                ProgramTemplateVersion = data[11];
                DeviceBufferSize = Utility.MakeWord(data[13], data[12]);
                DeviceMaxResponseTime = Utility.MakeWord(data[15], data[14]);

                for (n = 0; n < SerialNumberLength; n++) m_SerialNumber[SerialNumberLength - 1 - n] = data[16 + n];
                for (n = 0; n < SiteIDLength; n++) m_SiteID[n] = data[22 + n];

                SlaveAddress = data[38];
                for (n = 0; n < 6; n++) m_ServerVerificationCode[n] = data[39 + n];

                TransactionField = 0;

                for (n = 0; n < sizeof(uint); n++)
                {
                    TransactionField |= (uint)data[45 + n] << (n * 8);
                }

                AlarmSetStatusRegister = 0;
                for (n = 0; n < sizeof(uint); n++)
                {
                    AlarmSetStatusRegister |= (uint)data[49 + n] << (n * 8);
                }

                TimeZoneID = data[53];
                NetworkSignalStrength = (sbyte)data[54];
                NetworkSignalQuality = data[55];

                //REALTIME DATA TIMESTAMPS
                int registerIdx = 56;
                for (n = 0; n < RealtimeDataTimeCount; n++)
                {
                    m_RealtimeDataTimes[n] = Utility.MakeLong(Utility.MakeWord(data[registerIdx], data[registerIdx + 1]), Utility.MakeWord(data[registerIdx + 2], data[registerIdx + 3]));
                    registerIdx += 4; //increment to next uint
                }

                //Upper 4 bytes are reserved
                m_SensorTypeTable = Utility.MakeLong(Utility.MakeWord(data[120], data[121]), Utility.MakeWord(data[122], data[123]));
                ModemType = (eModemType)data[124];

                // From this layout on, the status word is low byte first; layout 3 stored it the
                // other way round.
                m_StatusField = Utility.MakeWord(data[125], data[126]);

                // VERSION 4 SPECIFIC REGISTERS
                m_PctDataLogUsed = Utility.MakeWord(data[127], data[128]);
                // The voltage byte is in tenths of a volt, as PowerSupplyVoltage converts it.
                m_PowerSupplyVoltage = data[129];
                return true;
            }

            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Writes the 132-byte layout 4 frame.
        /// </summary>
        private bool SaveVersion4(Stream stream)
        {
            if (null == stream) return false;
            try
            {
                byte[] data = new byte[ByteSize_V4];
                if (false == stream.CanWrite) return false;

                data[0] = BroadcastSlaveAddress;
                data[1] = FunctionCode;
                // 127 = 132 − 5, so the trailing two CRC bytes are not included in this count.
                data[2] = 127;                          //Count of bytes following this byte
                data[3] = 4;                            //ResponseFormat Version
                data[4] = ManufactureID;                // 06 means Garlavia

                data[5] = (byte)(InstrumentID >> 8);
                data[6] = (byte)(InstrumentID);

                ushort tempVar = (ushort)Math.Round(AppFirmwareVersion * 100, 1);  // Formatted 1234 to mean 12.34
                data[7] = (byte)(tempVar >> 8);
                data[8] = (byte)(tempVar);

                tempVar = (ushort)Math.Round(BootFirmwareVersion * 100, 1); // Formatted 1234 to mean 12.34
                data[9] = (byte)(tempVar >> 8);
                data[10] = (byte)(tempVar);
                data[11] = ProgramTemplateVersion;

                data[12] = (byte)(DeviceBufferSize >> 8);
                data[13] = (byte)DeviceBufferSize;

                data[14] = (byte)(DeviceMaxResponseTime >> 8);
                data[15] = (byte)DeviceMaxResponseTime;

                ushort regIndex;
                for (regIndex = 0; regIndex < SerialNumberLength; regIndex++)
                {
                    data[21 - regIndex] = m_SerialNumber[regIndex];
                }

                for (regIndex = 0; regIndex < SiteIDLength; regIndex++)
                {
                    data[22 + regIndex] = m_SiteID[regIndex];
                }

                data[38] = SlaveAddress;
                for (regIndex = 0; regIndex < 6; regIndex++)
                {
                    data[39 + regIndex] = m_ServerVerificationCode[regIndex];
                }

                data[45] = (byte)TransactionField;
                data[46] = (byte)(TransactionField >> 8);
                data[47] = (byte)(TransactionField >> 16);
                data[48] = (byte)(TransactionField >> 24);

                data[49] = (byte)AlarmSetStatusRegister;
                data[50] = (byte)(AlarmSetStatusRegister >> 8);
                data[51] = (byte)(AlarmSetStatusRegister >> 16);
                data[52] = (byte)(AlarmSetStatusRegister >> 24);

                data[53] = TimeZoneID;
                data[54] = (byte)NetworkSignalStrength;
                data[55] = NetworkSignalQuality;

                //REALTIME DATA TIMESTAMPS
                int registerIdx = 56;
                for (regIndex = 0; regIndex < RealtimeDataTimeCount; regIndex++)
                {
                    data[registerIdx++] = (byte)m_RealtimeDataTimes[regIndex];
                    data[registerIdx++] = (byte)(m_RealtimeDataTimes[regIndex] >> 8);
                    data[registerIdx++] = (byte)(m_RealtimeDataTimes[regIndex] >> 16);
                    data[registerIdx++] = (byte)(m_RealtimeDataTimes[regIndex] >> 24);
                }

                //NBL SPECIFIC REGISTERS
                //Upper 4 bytes are reserved
                //120-123: Sensor Type Table (SensorConfig.RainGauge, SensorConfig.Port[0-3])
                data[120] = (byte)(m_SensorTypeTable);
                data[121] = (byte)(m_SensorTypeTable >> 8);
                data[122] = (byte)(m_SensorTypeTable >> 16);
                data[123] = (byte)(m_SensorTypeTable >> 24);

                data[124] = (byte)ModemType;

                // Low byte first, the order LoadVersion4 expects.
                data[125] = (byte)m_StatusField;
                data[126] = (byte)(m_StatusField >> 8);

                // VERSION 4 SPECIFIC REGISTERS
                data[127] = (byte)m_PctDataLogUsed;
                data[128] = (byte)(m_PctDataLogUsed >> 8);

                // Raw voltage byte, in tenths.
                data[129] = m_PowerSupplyVoltage;

                /// <summary>
                /// compute Modbus CRC from received message
                ///  - function expects byte count, NOT length of array
                /// </summary>
                uint crcLen = (uint)(ByteSize_V4 - 2); //ByteSize_V4 is total length, subtract the number of crc bytes (2)
                ushort temp = ModbusChecksum.CalculateCrc(data, crcLen);
                // The CRC covers bytes 0–129, with the low byte at 130 and the high byte at 131.
                data[ByteSize_V4 - 2] = (byte)temp;
                data[ByteSize_V4 - 1] = (byte)(temp >> 8);

                stream.Write(data, 0, ByteSize_V4);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Layout 5 is 134 bytes. The full eight-byte verification code at 39–46 pushes later
        /// fields two bytes past layout 4. That gives the transaction register at 47, alarm set at
        /// 51, signal bytes at 55–57, timestamps at 58–121, the sensor table at 122–125 and the
        /// modem byte at 126. Status is at 127–128, percentage at 129–130, voltage at 131 and the
        /// CRC at 132–133. It rejects frames whose version byte is not 5.
        /// </summary>
        private bool LoadVersion5(byte[] data)
        {
            if (data.Length < ByteSize_V5) return false;   //ensure we have the number of bytes required

            try
            {
                ushort crc = Utility.MakeWord(data[ByteSize_V5 - 2], data[ByteSize_V5 - 1]);
                int n;

                ushort Computed_Crc = ModbusChecksum.CalculateCrc(data, (uint)(ByteSize_V5 - 2));
                if (crc != Computed_Crc) return false;

                BroadcastSlaveAddress = data[0];
                FunctionCode = data[1];
                ResponseFormatVersion = data[3];

                if (ResponseFormatVersion != 5) return false;  //Exit if load() called and ResponseFormat is not the correct version

                ManufactureID = data[4];
                InstrumentID = Utility.MakeWord(data[6], data[5]);
                AppFirmwareVersion = Utility.MakeWord(data[8], data[7]) / (float)100.0;
                BootFirmwareVersion = Utility.MakeWord(data[10], data[9]) / (float)100.0;
                ProgramTemplateVersion = data[11];
                DeviceBufferSize = Utility.MakeWord(data[13], data[12]);
                DeviceMaxResponseTime = Utility.MakeWord(data[15], data[14]);

                for (n = 0; n < SerialNumberLength; n++) m_SerialNumber[SerialNumberLength - 1 - n] = data[16 + n];
                for (n = 0; n < SiteIDLength; n++) m_SiteID[n] = data[22 + n];

                SlaveAddress = data[38];
                // All eight code bytes are read here, so a code that filled the whole buffer
                // survives a round trip through SaveVersion5.
                for (n = 0; n < ServerVerificationCodeMaxLength; n++) m_ServerVerificationCode[n] = data[39 + n];

                TransactionField = 0;
                for (n = 0; n < sizeof(uint); n++)
                {
                    // The transaction register starts at 47 instead of 45 because of the two extra
                    // code bytes.
                    TransactionField |= (uint)data[47 + n] << (n * 8);
                }

                AlarmSetStatusRegister = 0;
                for (n = 0; n < sizeof(uint); n++)
                {
                    AlarmSetStatusRegister |= (uint)data[51 + n] << (n * 8);
                }

                TimeZoneID = data[55];
                NetworkSignalStrength = (sbyte)data[56];
                NetworkSignalQuality = data[57];

                //REALTIME DATA TIMESTAMPS
                int registerIdx = 58;
                for (n = 0; n < RealtimeDataTimeCount; n++)
                {
                    m_RealtimeDataTimes[n] = Utility.MakeLong(Utility.MakeWord(data[registerIdx], data[registerIdx + 1]), Utility.MakeWord(data[registerIdx + 2], data[registerIdx + 3]));
                    registerIdx += 4; //increment to next uint
                }

                //Upper 4 bytes are reserved
                m_SensorTypeTable = Utility.MakeLong(Utility.MakeWord(data[122], data[123]), Utility.MakeWord(data[124], data[125]));
                // The modem byte is at 126, two bytes later than in layouts 3 and 4.
                ModemType = (eModemType)data[126];

                // Status and percentage are low byte first, as in layout 4.
                m_StatusField = Utility.MakeWord(data[127], data[128]);

                // VERSION 4 SPECIFIC REGISTERS
                m_PctDataLogUsed = Utility.MakeWord(data[129], data[130]);
                // The voltage byte is at 131, just before the CRC.
                m_PowerSupplyVoltage = data[131];
                return true;
            }

            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Writes the 134-byte layout 5 frame.
        /// </summary>
        private bool SaveVersion5(Stream stream)
        {
            if (null == stream) return false;
            try
            {
                byte[] data = new byte[ByteSize_V5];
                if (false == stream.CanWrite) return false;

                data[0] = BroadcastSlaveAddress;
                data[1] = FunctionCode;
                // 129 = 134 − 5.
                data[2] = 129;                          //Count of bytes following this byte
                data[3] = 5;                            //ResponseFormat Version
                data[4] = ManufactureID;                // 06 means Garlavia

                data[5] = (byte)(InstrumentID >> 8);
                data[6] = (byte)(InstrumentID);

                ushort tempVar = (ushort)Math.Round(AppFirmwareVersion * 100, 1);  // Formatted 1234 to mean 12.34
                data[7] = (byte)(tempVar >> 8);
                data[8] = (byte)(tempVar);

                tempVar = (ushort)Math.Round(BootFirmwareVersion * 100, 1); // Formatted 1234 to mean 12.34
                data[9] = (byte)(tempVar >> 8);
                data[10] = (byte)(tempVar);
                data[11] = ProgramTemplateVersion;

                data[12] = (byte)(DeviceBufferSize >> 8);
                data[13] = (byte)DeviceBufferSize;

                data[14] = (byte)(DeviceMaxResponseTime >> 8);
                data[15] = (byte)DeviceMaxResponseTime;

                ushort regIndex;
                for (regIndex = 0; regIndex < SerialNumberLength; regIndex++)
                {
                    data[21 - regIndex] = m_SerialNumber[regIndex];
                }

                for (regIndex = 0; regIndex < SiteIDLength; regIndex++)
                {
                    data[22 + regIndex] = m_SiteID[regIndex];
                }

                data[38] = SlaveAddress;
                // Writes all eight code bytes to offsets 39–46.
                for (regIndex = 0; regIndex < ServerVerificationCodeMaxLength; regIndex++)
                {
                    data[39 + regIndex] = m_ServerVerificationCode[regIndex];
                }

                // The little-endian transaction register goes at 47–50, then the alarm-set
                // register at 51–54.
                data[47] = (byte)TransactionField;
                data[48] = (byte)(TransactionField >> 8);
                data[49] = (byte)(TransactionField >> 16);
                data[50] = (byte)(TransactionField >> 24);

                data[51] = (byte)AlarmSetStatusRegister;
                data[52] = (byte)(AlarmSetStatusRegister >> 8);
                data[53] = (byte)(AlarmSetStatusRegister >> 16);
                data[54] = (byte)(AlarmSetStatusRegister >> 24);

                data[55] = TimeZoneID;
                data[56] = (byte)NetworkSignalStrength;

                data[57] = NetworkSignalQuality;

                //REALTIME DATA TIMESTAMPS
                int registerIdx = 58;
                for (regIndex = 0; regIndex < RealtimeDataTimeCount; regIndex++)
                {
                    data[registerIdx++] = (byte)m_RealtimeDataTimes[regIndex];
                    data[registerIdx++] = (byte)(m_RealtimeDataTimes[regIndex] >> 8);
                    data[registerIdx++] = (byte)(m_RealtimeDataTimes[regIndex] >> 16);
                    data[registerIdx++] = (byte)(m_RealtimeDataTimes[regIndex] >> 24);
                }

                //VERSION 5 SPECIFIC REGISTERS

                //Upper 4 bytes are reserved
                //122-125: Sensor Type Table
                //(DiscreetInputs.RainGaugeInstalled, SensorConfig.Port[0-3])
                data[122] = (byte)(m_SensorTypeTable);
                data[123] = (byte)(m_SensorTypeTable >> 8);
                data[124] = (byte)(m_SensorTypeTable >> 16);
                data[125] = (byte)(m_SensorTypeTable >> 24);

                data[126] = (byte)ModemType;

                // The status word goes low byte first at 127.
                data[127] = (byte)m_StatusField;
                data[128] = (byte)(m_StatusField >> 8);

                // VERSION 5 SPECIFIC REGISTERS
                data[129] = (byte)m_PctDataLogUsed;
                data[130] = (byte)(m_PctDataLogUsed >> 8);
                // This is the last data byte before the CRC.
                data[131] = m_PowerSupplyVoltage;

                /// <summary>
                /// compute Modbus CRC from received message
                ///  - function expects byte count, NOT length of array
                /// </summary>
                uint crcLen = (uint)(ByteSize_V5 - 2); //ByteSize_V5 is total length, subtract the number of crc bytes (2)
                ushort temp = ModbusChecksum.CalculateCrc(data, crcLen);
                // The CRC covers bytes 0–131, with the low byte at 132 and the high byte at 133.
                data[ByteSize_V5 - 2] = (byte)temp;
                data[ByteSize_V5 - 1] = (byte)(temp >> 8);

                stream.Write(data, 0, ByteSize_V5);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Layout 6 is 136 bytes: layout 5 plus ProgramTemplateCRC, little-endian at 132–133, with
        /// the frame CRC moved to 134–135. It rejects frames whose version byte is not 6.
        /// </summary>
        private bool LoadVersion6(byte[] data)
        {
            if (data.Length < ByteSize_V6) return false;   //ensure we have the number of bytes required

            try
            {
                ushort crc = Utility.MakeWord(data[ByteSize_V6 - 2], data[ByteSize_V6 - 1]);
                int n;

                ushort Computed_Crc = ModbusChecksum.CalculateCrc(data, (uint)(ByteSize_V6 - 2));
                if (crc != Computed_Crc) return false;

                BroadcastSlaveAddress = data[0];
                FunctionCode = data[1];
                ResponseFormatVersion = data[3];

                // Same post-CRC version check as layouts 4 and 5.
                if (ResponseFormatVersion != (byte)6) return false;  //Exit if load() called and ResponseFormat is not the correct version

                ManufactureID = data[4];
                InstrumentID = Utility.MakeWord(data[6], data[5]);
                AppFirmwareVersion = Utility.MakeWord(data[8], data[7]) / (float)100.0;
                BootFirmwareVersion = Utility.MakeWord(data[10], data[9]) / (float)100.0;
                ProgramTemplateVersion = data[11];
                DeviceBufferSize = Utility.MakeWord(data[13], data[12]);
                DeviceMaxResponseTime = Utility.MakeWord(data[15], data[14]);

                for (n = 0; n < SerialNumberLength; n++) m_SerialNumber[SerialNumberLength - 1 - n] = data[16 + n];
                for (n = 0; n < SiteIDLength; n++) m_SiteID[n] = data[22 + n];

                SlaveAddress = data[38];
                for (n = 0; n < ServerVerificationCodeMaxLength; n++) m_ServerVerificationCode[n] = data[39 + n];

                TransactionField = 0;

                for (n = 0; n < sizeof(uint); n++)
                {
                    TransactionField |= (uint)data[47 + n] << (n * 8);
                }

                AlarmSetStatusRegister = 0;
                for (n = 0; n < sizeof(uint); n++)
                {
                    AlarmSetStatusRegister |= (uint)data[51 + n] << (n * 8);
                }

                TimeZoneID = data[55];
                NetworkSignalStrength = (sbyte)data[56];
                NetworkSignalQuality = data[57];

                //REALTIME DATA TIMESTAMPS
                int registerIdx = 58;
                for (n = 0; n < RealtimeDataTimeCount; n++)
                {
                    m_RealtimeDataTimes[n] = Utility.MakeLong(Utility.MakeWord(data[registerIdx], data[registerIdx + 1]), Utility.MakeWord(data[registerIdx + 2], data[registerIdx + 3]));
                    registerIdx += 4; //increment to next uint
                }

                //Upper 4 bytes are reserved
                m_SensorTypeTable = Utility.MakeLong(Utility.MakeWord(data[122], data[123]), Utility.MakeWord(data[124], data[125]));
                ModemType = (eModemType)data[126];

                m_StatusField = Utility.MakeWord(data[127], data[128]);

                // VERSION 4 SPECIFIC REGISTERS
                m_PctDataLogUsed = Utility.MakeWord(data[129], data[130]);
                // Everything up to and including this byte is identical to layout 5.
                m_PowerSupplyVoltage = data[131];

                // VERSION 6 SPECIFIC REGISTERS
                ProgramTemplateCRC = Utility.MakeWord(data[132], data[133]);
                // ProgramTemplateCRC, read just above with its low byte at 132, is the only field
                // layouts 1–5 lack.
                return true;
            }

            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Writes the 136-byte layout 6 frame, the default used by SaveToStream(Stream).
        /// </summary>
        private bool SaveVersion6(Stream stream)
        {
            if (null == stream) return false;
            try
            {
                byte[] data = new byte[ByteSize_V6];
                if (false == stream.CanWrite) return false;

                data[0] = BroadcastSlaveAddress;
                data[1] = FunctionCode;
                // ByteSize_V3 is used here only for its value, 131 = 136 − 5, not as a size of
                // layout 3.
                data[2] = ByteSize_V3;                  //Count of bytes following this byte
                data[3] = 6;                            //ResponseFormat Version
                data[4] = ManufactureID;                // 06 means Garlavia

                data[5] = (byte)(InstrumentID >> 8);
                data[6] = (byte)(InstrumentID);

                ushort tempVar = (ushort)Math.Round(AppFirmwareVersion * 100, 1);  // Formatted 1234 to mean 12.34
                data[7] = (byte)(tempVar >> 8);
                data[8] = (byte)(tempVar);

                tempVar = (ushort)Math.Round(BootFirmwareVersion * 100, 1); // Formatted 1234 to mean 12.34
                data[9] = (byte)(tempVar >> 8);
                data[10] = (byte)(tempVar);
                data[11] = ProgramTemplateVersion;

                data[12] = (byte)(DeviceBufferSize >> 8);
                data[13] = (byte)DeviceBufferSize;

                data[14] = (byte)(DeviceMaxResponseTime >> 8);
                data[15] = (byte)DeviceMaxResponseTime;

                ushort regIndex;
                for (regIndex = 0; regIndex < SerialNumberLength; regIndex++)
                {
                    data[21 - regIndex] = m_SerialNumber[regIndex];
                }

                for (regIndex = 0; regIndex < SiteIDLength; regIndex++)
                {
                    data[22 + regIndex] = m_SiteID[regIndex];
                }

                data[38] = SlaveAddress;
                // Writes eight code bytes, as in layout 5.
                for (regIndex = 0; regIndex < ServerVerificationCodeMaxLength; regIndex++)
                {
                    data[39 + regIndex] = m_ServerVerificationCode[regIndex];
                }

                data[47] = (byte)TransactionField;
                data[48] = (byte)(TransactionField >> 8);
                data[49] = (byte)(TransactionField >> 16);
                data[50] = (byte)(TransactionField >> 24);

                data[51] = (byte)AlarmSetStatusRegister;
                data[52] = (byte)(AlarmSetStatusRegister >> 8);
                data[53] = (byte)(AlarmSetStatusRegister >> 16);
                data[54] = (byte)(AlarmSetStatusRegister >> 24);

                data[55] = TimeZoneID;
                data[56] = (byte)NetworkSignalStrength;

                data[57] = NetworkSignalQuality;

                //REALTIME DATA TIMESTAMPS
                int registerIdx = 58;
                for (regIndex = 0; regIndex < RealtimeDataTimeCount; regIndex++)
                {
                    data[registerIdx++] = (byte)m_RealtimeDataTimes[regIndex];
                    data[registerIdx++] = (byte)(m_RealtimeDataTimes[regIndex] >> 8);
                    data[registerIdx++] = (byte)(m_RealtimeDataTimes[regIndex] >> 16);
                    data[registerIdx++] = (byte)(m_RealtimeDataTimes[regIndex] >> 24);
                }

                //VERSION 6 SPECIFIC REGISTERS

                //Upper 4 bytes are reserved
                //122-125: Sensor Type Table
                //(DiscreetInputs.RainGaugeInstalled, SensorConfig.Port[0-3])
                data[122] = (byte)(m_SensorTypeTable);
                data[123] = (byte)(m_SensorTypeTable >> 8);
                data[124] = (byte)(m_SensorTypeTable >> 16);
                data[125] = (byte)(m_SensorTypeTable >> 24);

                data[126] = (byte)ModemType;

                data[127] = (byte)m_StatusField;
                data[128] = (byte)(m_StatusField >> 8);

                // VERSION 4 SPECIFIC REGISTERS
                data[129] = (byte)m_PctDataLogUsed;
                data[130] = (byte)(m_PctDataLogUsed >> 8);
                data[131] = m_PowerSupplyVoltage;

                // VERSION 6 SPECIFIC REGISTERS
                data[132] = (byte)ProgramTemplateCRC;
                // ProgramTemplateCRC goes low byte at 132 and high byte at 133.
                data[133] = (byte)(ProgramTemplateCRC >> 8);


                /// <summary>
                /// compute Modbus CRC from received message
                ///  - function expects byte count, NOT length of array
                /// </summary>
                uint crcLen = (uint)(ByteSize_V6 - 2); //ByteSize_V6 is total length, subtract the number of crc bytes (2)
                ushort temp = ModbusChecksum.CalculateCrc(data, crcLen);
                // The frame CRC covers bytes 0–133, with the low byte at 134 and the high byte at
                // 135. ProgramTemplateCRC is just one of the data bytes it covers.
                data[ByteSize_V6 - 2] = (byte)temp;
                data[ByteSize_V6 - 1] = (byte)(temp >> 8);

                stream.Write(data, 0, ByteSize_V6);
                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion

        /// <summary>
        /// Maps a layout number to its total frame length in bytes, CRC included. Any other number
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        public ushort GetInstrumentDescriptorSize(byte currentVersion)
        {
            switch (currentVersion)
            {
                case 1: return ByteSize_V1;
                case 2: return ByteSize_V2;
                case 3: return ByteSize_V3;
                case 4: return ByteSize_V4;
                case 5: return ByteSize_V5;
                case 6: return ByteSize_V6;
                default:
                    throw new ArgumentOutOfRangeException("currentVersion");
            }
        }

        /// <summary>
        /// Returns the size of the layout SaveToStream(Stream) writes, 136 bytes.
        /// </summary>
        public ushort GetInstrumentDescriptorSize()
        {
            return this.GetInstrumentDescriptorSize(CurrentVersion);
        }

        #region Auto-generation code to see Version# in datafile
        /// <summary>
        /// Read-write access to the packed sensor table. SetSensorType writes through this setter,
        /// and assigning here replaces all four ports at once.
        /// </summary>
        public uint SensorTypeTable
        {
            get { return m_SensorTypeTable; }
            set { m_SensorTypeTable = value; }
        }
        #endregion
    }
}
