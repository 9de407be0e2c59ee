/*
 * Holds five email and five mobile alarm recipient strings and converts them to and from a
 * fixed-size byte block. Both lists are filled to their fixed counts at construction and never
 * change size; Clear and the loader only overwrite entries. The setters strip trailing nulls and
 * check a per-slot length limit before storing. LoadFromBytes and SaveToBytes dispatch by version,
 * and only version 0 is handled: five 44-byte email slots followed by five 22-byte mobile slots,
 * 330 bytes in all, each slot padded with nulls.
 */
using System;
using System.Collections.Generic;
using System.Text;


namespace Modbus.Garlavia.NBL.RPTemplate {
    public class TAlarmRecipients {
        /// <summary>
        /// length for version 0
        /// </summary>
        public const UInt16 ByteSize_V0 = 44 * EmailRecipientCount + 22 * MobileRecipientCount;

        /// <summary>
        /// Slot widths in the version 0 layout and also the longest strings the setters accept, so
        /// a value set through them fits its slot at one byte per character.
        /// </summary>
        public const byte MaxEmailRecipientLength = 44;
        public const byte MaxMobileRecipientLength = 22;
        public const byte EmailRecipientCount = 5;
        public const byte MobileRecipientCount = 5;

        /// <summary>
        /// Trim set holding only the null character, used to strip slot padding.
        /// </summary>
        readonly char[] NullTrimParam = new char[1] { (char)0x00 };   // Nulls

        readonly List<string> _emailRecipients = new List<string>();
        readonly List<string> _mobileRecipients = new List<string>();



        /// <summary>
        /// Each list gets its fixed number of empty entries here; the index checks and the byte
        /// layout rely on these counts.
        /// </summary>
        public TAlarmRecipients() {
            for (int i = 0; i < EmailRecipientCount; i++) {
                _emailRecipients.Add(string.Empty);
            }
            for (int i = 0; i < MobileRecipientCount; i++) {
                _mobileRecipients.Add(string.Empty);
            }

            // set all properties to defaults
            Clear();
        } // construction



        #region " Properties "
        public IList<string> EmailRecipients {
            get {
                return _emailRecipients;
            }
        }
        public IList<string> MobileRecipients {
            get {
                return _mobileRecipients;
            }
        }
        #endregion " Properties "




        #region " Public Functions "
        /// <summary>
        /// Overwrites each entry with an empty string and keeps both list sizes unchanged.
        /// </summary>
        public void Clear() {
            int i;

            for (i = 0; i < EmailRecipients.Count; i++) {
                _emailRecipients[i] = string.Empty;
            }
            for (i = 0; i < MobileRecipients.Count; i++) {
                _mobileRecipients[i] = string.Empty;
            }
        }

        public override string ToString() {
            int i;
            StringBuilder sb = new StringBuilder("Email Recipients:");

            for (i = 0; i < EmailRecipientCount; i++) {
                sb.AppendFormat("\r\n\t{0}", GetEmailRecipient(i));
            }

            sb.Append("\r\nMobile Recipients:");
            for (i = 0; i < MobileRecipientCount; i++) {
                sb.AppendFormat("\r\n\t{0}", GetMobileRecipient(i));
            }

            return sb.ToString();
        }

        public string GetEmailRecipient(int index) {
            if (index < 0 || index >= EmailRecipientCount) {
                throw new IndexOutOfRangeException();
            }

            return EmailRecipients[index];
        }

        /// <summary>
        /// Trailing nulls are removed before the length test, so a 44-character value followed by
        /// padding nulls is accepted. A null value throws NullReferenceException at TrimEnd, and an
        /// index outside 0 to 4 throws IndexOutOfRangeException.
        /// </summary>
        public void SetEmailRecipient(int index, string value) {
            if (index < 0 || index >= EmailRecipientCount) {
                throw new IndexOutOfRangeException();
            }


            value = value.TrimEnd(NullTrimParam);
            if (value.Length > MaxEmailRecipientLength) {
                throw new ArgumentException("Invalid EmailRecipient length");
            }

            _emailRecipients[index] = value;
        }

        public string GetMobileRecipient(int index) {
            if (index < 0 || index >= MobileRecipientCount) {
                throw new IndexOutOfRangeException();
            }

            return MobileRecipients[index];
        }

        public void SetMobileRecipient(int index, string value) {
            if (index < 0 || index >= MobileRecipientCount) {
                throw new IndexOutOfRangeException();
            }


            value = value.TrimEnd(NullTrimParam);
            if (value.Length > MaxMobileRecipientLength) {
                throw new ArgumentException("Invalid MobileRecipient length");
            }

            _mobileRecipients[index] = value;
        }

        #endregion " Public Functions "


        #region " Version Abstractions "

        /// <summary>
        /// Any version other than 0 returns false without touching the recipients.
        /// </summary>
        internal bool LoadFromBytes(byte[] data, UInt16 dataPos, byte version) {
            return version == 0 ? LoadFromBytes_V0(data, dataPos) : false;
        }

        internal bool SaveToBytes(byte[] data, UInt16 dataPos, byte version) {
            return version == 0 ? SaveToBytes_V0(data, dataPos) : false;
        }

        #endregion " Version Abstractions "


        #region " Version 0 "
        /// <summary>
        /// Clear runs before the length check, so a buffer that is too short leaves every entry
        /// empty. Example: with dataPos 10 the data must hold at least 340 bytes; email slot 2
        /// starts at 98 and mobile slot 0 at 230.
        /// </summary>
        bool LoadFromBytes_V0(byte[] data, UInt16 dataPos) {
            Clear();

            if (data.Length < (dataPos + ByteSize_V0)) {
                // invalid length
                return false;
            }

            try {
                int i;
                Encoding enc = Encoding.UTF8;

                for (i = 0; i < EmailRecipientCount; i++) {
                    // Each slot is decoded as UTF-8 and nulls are trimmed from both ends; any
                    // exception while decoding is caught and reported as false.
                    _emailRecipients[i] = enc.GetString(data, dataPos, MaxEmailRecipientLength).Trim(NullTrimParam);
                    dataPos += MaxEmailRecipientLength;
                }
                for (i = 0; i < MobileRecipientCount; i++) {
                    _mobileRecipients[i] = enc.GetString(data, dataPos, MaxMobileRecipientLength).Trim(NullTrimParam);
                    dataPos += MaxMobileRecipientLength;
                }

                return true;
            }
            catch { }

            return false;
        }

        /// <summary>
        /// The length check comes first, so nothing is written into a buffer that is too short.
        /// Unlike loading, the current recipients are left as they are.
        /// </summary>
        bool SaveToBytes_V0(byte[] data, UInt16 dataPos) {
            if (data.Length < (dataPos + ByteSize_V0)) {
                // invalid length
                return false;
            }

            try {
                int i;
                int j;
                string value;

                for (i = 0; i < EmailRecipientCount; i++) {
                    value = GetEmailRecipient(i);

                    // Each character is written as its low byte, and the rest of the slot is
                    // zero-filled; characters past the slot width are not written. Example: email
                    // 0 holding "ab" at dataPos 0 fills bytes 0 and 1, then zeros in bytes 2 to
                    // 43.
                    for (j = 0; j < MaxEmailRecipientLength; j++) {
                        if (j < value.Length) {
                            data[dataPos] = (byte)value[j];
                        }
                        else {
                            data[dataPos] = 0;
                        }

                        dataPos++;
                    }
                }

                for (i = 0; i < MobileRecipientCount; i++) {
                    value = GetMobileRecipient(i);

                    for (j = 0; j < MaxMobileRecipientLength; j++) {
                        if (j < value.Length) {
                            data[dataPos] = (byte)value[j];
                        }
                        else {
                            data[dataPos] = 0;
                        }

                        dataPos++;
                    }
                }

                return true;
            }
            catch { }

            return false;
        }
        #endregion " Version 0 "
    }
}
