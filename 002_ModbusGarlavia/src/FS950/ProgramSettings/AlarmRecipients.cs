/*
 * Holds five email and five mobile alarm recipient strings, and copies them to and from
 * fixed-width, NUL-padded slots in a byte buffer. The constructor fills both lists to their fixed
 * counts, so indexes 0 to 4 exist from the start. The setters keep each entry within its slot
 * width. LoadFromBytes and SaveToBytes dispatch on a layout version, and only version 0 is
 * recognised. In that layout the five 44-byte email slots come first, followed by the five 22-byte
 * mobile slots.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Modbus.Garlavia.FS950.ProgramSettings
{
    public class AlarmRecipients
    {
        #region Public Constants

        /// <summary>
        /// Size of the whole version 0 block: 5 × 44 email bytes + 5 × 22 mobile bytes = 220 + 110
        /// = 330.
        /// </summary>
        public const ushort ByteSize_V0 = 330;
        public const byte MaxEmailRecipientLength = 44;
        public const byte MaxMobileRecipientLength = 22;
        public const byte EmailRecipientCount = 5;
        public const byte MobileRecipientCount = 5;

        #endregion

        #region Private Members

        private readonly List<string> _emailRecipients = new List<string>();
        private readonly List<string> _mobileRecipients = new List<string>();
        /// <summary>
        /// Passed to TrimEnd and Trim so that only NUL padding is stripped; spaces and other
        /// whitespace stay.
        /// </summary>
        private readonly char[] NullTrimParam = new char[] { '\0' };

        #endregion

        #region Construction

        public AlarmRecipients()
        {
            // Entries are added here so that Clear and the setters can assign by index, because
            // indexing into an empty List throws.
            for (int i = 0; i < EmailRecipientCount; i++)
                _emailRecipients.Add(String.Empty);
            for (int i = 0; i < MobileRecipientCount; i++)
                _mobileRecipients.Add(String.Empty);
            Clear();
        }

        #endregion

        #region Public Properties
        /// <summary>
        /// Returns the backing list itself, not a copy.
        /// </summary>
        public IList<string> EmailRecipients { get { return _emailRecipients; } }

        public IList<string> MobileRecipients { get { return _mobileRecipients; } }

        #endregion

        #region Public Functions

        public void Clear()
        {
            for (int i = 0; i < EmailRecipients.Count; i++)
                _emailRecipients[i] = String.Empty;

            for (int i = 0; i < MobileRecipients.Count; i++)
                _mobileRecipients[i] = String.Empty;
        }

        public override string ToString()
        {
            int i;
            StringBuilder sb = new StringBuilder("Email Recipients:");
            for (i = 0; i < EmailRecipientCount; i++)
            {
                sb.AppendFormat("\r\n\t{0}", GetEmailRecipient(i));
            }
            sb.Append("\r\nMobile Recipients:");
            for (i = 0; i < MobileRecipientCount; i++)
            {
                sb.AppendFormat("\r\n\t{0}", GetMobileRecipient(i));
            }
            return sb.ToString();
        }

        public string GetEmailRecipient(int index)
        {
            if (index < 0 || index >= EmailRecipientCount)
                throw new IndexOutOfRangeException();
            return EmailRecipients[index];
        }

        public void SetEmailRecipient(int index, string value)
        {
            if (index < 0 || index >= EmailRecipientCount)
                throw new IndexOutOfRangeException();
            // Trailing NULs are stripped before the length check, so a value read back from a
            // padded slot can be set again. The check counts characters: a 44-character address is
            // accepted and a 45-character one throws. A null value fails at TrimEnd with a
            // NullReferenceException.
            value = value.TrimEnd(NullTrimParam);
            if (value.Length > MaxEmailRecipientLength)
                throw new ArgumentException("Invalid EmailRecipient length");
            _emailRecipients[index] = value;
        }

        public string GetMobileRecipient(int index)
        {
            if (index < 0 || index >= MobileRecipientCount)
                throw new IndexOutOfRangeException();
            return MobileRecipients[index];
        }

        public void SetMobileRecipient(int index, string value)
        {
            if (index < 0 || index >= MobileRecipientCount)
                throw new IndexOutOfRangeException();
            value = value.TrimEnd(NullTrimParam);
            if (value.Length > MaxMobileRecipientLength)
                throw new ArgumentException("Invalid MobileRecipient length");
            _mobileRecipients[index] = value;
        }

        #endregion

        #region Internal Functions

        /// <summary>
        /// Returns false for any version other than 0 and leaves the recipients unchanged.
        /// </summary>
        internal bool LoadFromBytes(byte[] data, ushort dataPos, byte version)
        {
            if (version == 0)
                return LoadFromBytes_V0(data, dataPos);
            return false;
        }

        internal bool SaveToBytes(byte[] data, ushort dataPos, byte version)
        {
            if (version == 0)
                return SaveToBytes_V0(data, dataPos);
            return false;
        }

        #endregion

        #region Private Functions

        private bool LoadFromBytes_V0(byte[] data, ushort dataPos)
        {
            // Clearing first means that a buffer that is too short, or a failed decode, leaves all
            // entries empty rather than partly loaded.
            Clear();
            // Needs 330 bytes starting at dataPos; for example, with dataPos 10 the array must
            // hold at least 340 bytes.
            if (data.Length < dataPos + ByteSize_V0)
                return false;
            // Load from packed array
            try
            {
                Encoding enc = System.Text.Encoding.UTF8;
                int i;
                for (i = 0; i < EmailRecipientCount; i++)
                {
                    // Each slot is decoded as UTF-8 over its full width, and NULs are then trimmed
                    // from both ends, so a slot of all zeros becomes an empty string.
                    _emailRecipients[i] = enc.GetString(data, dataPos, MaxEmailRecipientLength).Trim(NullTrimParam);
                    dataPos += MaxEmailRecipientLength;
                }
                for (i = 0; i < MobileRecipientCount; i++)
                {
                    _mobileRecipients[i] = enc.GetString(data, dataPos, MaxMobileRecipientLength).Trim(NullTrimParam);
                    dataPos += MaxMobileRecipientLength;
                }
                return true;
            }
            catch { return false; }
        }

        /// <summary>
        /// Unlike loading, this leaves the existing entries untouched when the buffer is too short.
        /// </summary>
        private bool SaveToBytes_V0(byte[] data, ushort dataPos)
        {
            if (data.Length < dataPos + ByteSize_V0)
                return false;
            // Save to packed array
            try
            {
                int i, j;
                string value;
                for (i = 0; i < EmailRecipientCount; i++)
                {
                    value = GetEmailRecipient(i);
                    for (j = 0; j < MaxEmailRecipientLength; j++)
                    {
                        // Each character is narrowed to its low byte rather than encoded as UTF-8.
                        // Positions past the end of the string are written as 0, so the whole slot
                        // is always overwritten.
                        if (j < value.Length)
                            data[dataPos] = (byte)value[j];
                        else
                            data[dataPos] = 0;
                        dataPos++;
                    }
                }
                // Mobile slots start right after the email block, at the original dataPos + 220.
                for (i = 0; i < MobileRecipientCount; i++)
                {
                    value = GetMobileRecipient(i);
                    for (j = 0; j < MaxMobileRecipientLength; j++)
                    {
                        if (j < value.Length)
                            data[dataPos] = (byte)value[j];
                        else
                            data[dataPos] = 0;
                        dataPos++;
                    }
                }
                return true;
            }
            catch { return false; }
        }
        #endregion
    }
}
