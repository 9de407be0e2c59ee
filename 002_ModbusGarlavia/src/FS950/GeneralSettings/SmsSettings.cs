/*
 * Holds the SMS service center address and email gateway strings. It packs them to and from a
 * 40-byte version 1 block made of two 20-byte, NUL-padded fields. Both strings are null until
 * Clear or a load sets them. Load and save return false for an unknown version, a short buffer or
 * an error during copying.
 */
using System;
using System.Text;


namespace Modbus.Garlavia.FS950.GeneralSettings
{
    public class SmsSettings
    {
        public const ushort ByteSize_V1 = 40;
        public const ushort MaxLength_ServiceCenterAddress = 20;
        public const ushort MaxLength_EmailGateway = 20;

        public string ServiceCenterAddress { get; set; }
        public string EmailGateway { get; set; }

        public void Clear()
        {
            ServiceCenterAddress = string.Empty;
            EmailGateway = string.Empty;
        }

        public override string ToString()
        {
            StringBuilder text = new StringBuilder();
            text.AppendFormat("Service Center Address: {0}", ServiceCenterAddress);
            text.AppendFormat("\r\nEmail Gateway: {0}", EmailGateway);

            return text.ToString();
        }

        internal bool LoadFromBytes(byte[] data, ushort dataPos, byte version)
        {
            if (version == 1)
                return LoadFromBytes1(data, dataPos);

            return false;
        }

        internal bool SaveToBytes(byte[] data, ushort dataPos, byte version)
        {
            if (version == 1)
                return SaveToBytes1(data, dataPos);

            return false;
        }

        private bool LoadFromBytes1(byte[] data, ushort dataPos)
        {
            if (data.Length < (dataPos + ByteSize_V1))
                return false;

            try
            {
                Encoding enc = Encoding.UTF8;
                // Each 20-byte field is decoded as UTF-8, with NULs trimmed from both ends. The
                // address occupies bytes 0–19 of the block and the gateway bytes 20–39.
                ServiceCenterAddress = enc.GetString(data, dataPos, 20).Trim(NullTrimParam);
                EmailGateway = enc.GetString(data, dataPos + 20, 20).Trim(NullTrimParam);
                return true;
            }
            catch
            {
                return false;
            }
        }

        private bool SaveToBytes1(byte[] data, ushort dataPos)
        {
            if (data.Length < (dataPos + ByteSize_V1))
                return false;

            try
            {
                ushort index = dataPos;
                // Characters beyond 20 are dropped, shorter strings are padded with zeros, and
                // each character keeps only its low 8 bits. A null string throws inside the try,
                // so the method returns false.
                for (short i = 0; i < 20; i++)
                {
                    if (i < ServiceCenterAddress.Length)
                        data[index] = (byte)ServiceCenterAddress[i];
                    else
                        data[index] = 0;
                    index++;
                }

                index = (ushort)(dataPos + 20);
                for (short i = 0; i < 20; i++)
                {
                    if (i < EmailGateway.Length)
                        data[index] = (byte)EmailGateway[i];
                    else
                        data[index] = 0;
                    index++;
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        readonly char[] NullTrimParam = new char[] { '\0' };
    }
}
