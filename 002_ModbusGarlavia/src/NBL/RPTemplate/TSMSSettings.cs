/*
 * Holds the two SMS text settings and converts them to and from a fixed 40-byte block inside a
 * buffer the caller supplies. Callers go through LoadFromBytes or SaveToBytes with a layout
 * version, and only version 0 is handled; any other version returns false without touching the
 * buffer or the properties. In version 0 the service center address fills bytes 0 to 19 of the
 * block and the email gateway fills bytes 20 to 39, each padded with zero bytes.
 */
using System;
using System.Text;

namespace Modbus.Garlavia.NBL.RPTemplate
{
    /// <summary>
    /// TSMSSettings - SMS settings class for NBL devices
    /// </summary>
    public class TSMSSettings
    {
        /// <summary>
        /// Strips the zero padding that SaveToBytes0 writes after a string shorter than its field.
        /// </summary>
        private readonly char[] NullTrimParam = new char[] { '\0' };

        /// <summary>
        /// Sum of the two 20-byte fields; both conversions need data.Length to reach dataPos plus
        /// this, so a dataPos of 10 needs at least 50 bytes.
        /// </summary>
        public const UInt16 ByteSize_V0 = 40;

        public const UInt16 MaxLength_ServiceCenterAddress = 20;

        /// <summary>
        /// No constructor assigns it, so it is null until Clear or a successful load sets it.
        /// </summary>
        public String ServiceCenterAddress { get; set; }

        public const UInt16 MaxLength_EmailGateway = 20;

        public String EmailGateway { get; set; }

        /// <inheritdoc />
        public void Clear()
        {
            ServiceCenterAddress = string.Empty;
            EmailGateway = string.Empty;
        }

        /// <inheritdoc />
        public override String ToString()
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendFormat("Service Center Address: {0}", ServiceCenterAddress);
            builder.AppendFormat("\r\nEmail Gateway: {0}", EmailGateway);
            return builder.ToString();
        }

        /// <inheritdoc />
        internal Boolean LoadFromBytes(byte[] data, UInt16 dataPos, byte version)
        {
            switch (version)
            {
                case 0:
                    return LoadFromBytes0(data, dataPos);
                default:
                    return false;
            }
        }

        /// <inheritdoc />
        internal Boolean SaveToBytes(byte[] data, UInt16 dataPos, byte version)
        {
            switch (version)
            {
                case 0:
                    return SaveToBytes0(data, dataPos);
                default:
                    return false;
            }
        }

        /// <summary>
        /// Load bytes when the version number is 0
        /// </summary>
        /// <returns>True if the data is loaded; otherwise, false</returns>
        private Boolean LoadFromBytes0(byte[] data, UInt16 dataPos)
        {
            if (data.Length < dataPos + ByteSize_V0)
                return false;

            try
            {
                var encodeing = Encoding.UTF8;

                // Trim removes NUL characters from both ends, so a stored "abc" followed by 17
                // zero bytes loads back as "abc".
                ServiceCenterAddress = encodeing.GetString(data, dataPos, MaxLength_ServiceCenterAddress).Trim(NullTrimParam);

                EmailGateway = encodeing.GetString(data, dataPos + MaxLength_ServiceCenterAddress, MaxLength_EmailGateway).Trim(NullTrimParam);

                return true;
            }
            catch
            {
                return false;
            }
        }

        private Boolean SaveToBytes0(byte[] data, UInt16 dataPos)
        {
            if (data.Length < dataPos + ByteSize_V0)
                return false;

            try
            {
                UInt16 tempPos = dataPos;

                // Each character is narrowed to one byte, characters past index 19 are dropped,
                // and shorter strings are padded with 0x00 up to 20 bytes; a null string throws on
                // Length and the catch turns that into false.
                for (Int16 i = 0; i < MaxLength_ServiceCenterAddress; ++i)
                {
                    if (i < this.ServiceCenterAddress.Length)
                        data[tempPos] = (byte)this.ServiceCenterAddress[i];
                    else
                        data[tempPos] = 0x00;

                    ++tempPos;
                }

                tempPos = (UInt16)(dataPos + MaxLength_ServiceCenterAddress);

                for (Int16 i = 0; i < MaxLength_EmailGateway; ++i)
                {
                    if (i < this.EmailGateway.Length)
                        data[tempPos] = (byte)this.EmailGateway[i];
                    else
                        data[tempPos] = 0x00;

                    ++tempPos;
                }

                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
