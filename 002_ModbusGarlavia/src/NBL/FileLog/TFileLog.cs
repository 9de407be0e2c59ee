using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Modbus.Garlavia.NBL.FileLog
{
    /// <summary>
    /// Class to represent an a Garlavia NBL Flo-Dar Log File
    /// </summary>
    public class TFileLog
    {
        /// <summary>
        /// Marker word that opens every body record; the scanner looks for it to find record
        /// starts.
        /// </summary>
        private const UInt16 IDAT = 0xAAAA;
        /// <summary>
        /// The version-1 file header is 16 bytes: format byte, inclusion byte, serial, device and
        /// manufacturer IDs, a reserved word and the CRC.
        /// </summary>
        private const Byte FILEHEADERSIZE_V1 = 16;
        private const Byte BODYHEADERSIZE_V1 = 12;
        private Byte m_FileFormatNumber;		// Only support format 1
        private Byte m_HeaderInclusion;		// Only support ATS Header
        private String m_SerialNumber;
        private UInt16 m_DeviceID;
        private UInt16 m_ManufacturerID;
        private UInt16 m_Reserved;
        private List<IFileBody> m_FileBodyList = null;

        /// <summary>
        /// Create a blank instance of a Flo-Dar File Log
        /// </summary>
        public TFileLog()
        {
            m_FileBodyList = new List<IFileBody>();
            Clear(); 
        }
        
        /// <summary>
        /// Set the File Log to Empty
        /// </summary>
        public void Clear()
        {
            m_FileFormatNumber = 0;
            m_HeaderInclusion = 0;
            m_SerialNumber = string.Empty;
            m_DeviceID = 0;
            m_ManufacturerID = 0;
            m_Reserved = 0;
            m_FileBodyList.Clear();
        }

        public override string ToString()
        {
            StringBuilder s = new StringBuilder();

            s.AppendFormat("FileFormatNumber: {0}\r\nHeaderInclusion: {1}\r\nSerialNumber: {2}", FileFormatNumber, HeaderInclusion, SerialNumber);
            s.AppendFormat("\r\nDeviceID: {0}\r\nManufacturerID: {1}\r\nReserved: {2}", DeviceID, ManufacturerID, Reserved);

            for (int i = 0; i < m_FileBodyList.Count; i++)
            {
                s.AppendFormat("\r\n\r\nFileBody ({0}):\r\n", i);
                s.Append(m_FileBodyList[i]);
            }

            return s.ToString();
        }

        /// <summary>
        /// Read the version 1 file header
        /// </summary>
        private void ReadFileHeader_V1(BinaryReader reader)
        {
            Byte[] bytes = reader.ReadBytes(FILEHEADERSIZE_V1);
            // The CRC in bytes 14..15 covers bytes 2..13 only, so the format and inclusion bytes
            // are not checked.
            UInt16 CRC_FROM_FILE = Utility.MakeWord(bytes[14], bytes[15]);
            UInt16 CRC_CALCED = ModbusChecksum.CalculateCrc(bytes, 2, 12);
            Byte[] serialNumber = new Byte[6];

            if (CRC_FROM_FILE != CRC_CALCED) throw new Exception("Invalid Header CRC");

            m_HeaderInclusion = bytes[1];
            StringBuilder s = new StringBuilder();
            // The three serial words are stored in reverse order; bytes 6-7, 4-5 and 2-3 are taken
            // in that order to form the serial.
            serialNumber[0] = bytes[6];
            serialNumber[1] = bytes[7];
            serialNumber[2] = bytes[4];
            serialNumber[3] = bytes[5];
            serialNumber[4] = bytes[2];
            serialNumber[5] = bytes[3];
            for (byte i = 0; i < 6; i++)
                s.Append(serialNumber[i].ToString("X2"));	// Convert byte to HEX string

            m_SerialNumber = s.ToString();
            m_DeviceID = Utility.MakeWord(bytes[8], bytes[9]);
            m_ManufacturerID = Utility.MakeWord(bytes[10], bytes[11]);
            m_Reserved = Utility.MakeWord(bytes[12], bytes[13]);
        }

        /// <summary>
        /// Scan through the remaining file to find and generate body sections
        /// </summary>
        private void ReadBodyRecords_V1(BinaryReader reader)
        {
            while (reader.BaseStream.Position < reader.BaseStream.Length)
            {
                long bodyStart = -1;
                try
                {
                    // First Scan the BodySection.  
                    bodyStart = -1;
                    ushort j = 0;
                    ushort idat = 0;
                    // Scans at most 4096 positions for the marker, one byte at a time since a
                    // failed read steps back one byte; a record may start on an odd offset.
                    while (((++j) <= 4096) && (idat != IDAT))
                    {
                        bodyStart = reader.BaseStream.Position;
                        idat = reader.ReadUInt16();
                        if (idat != IDAT)
                            reader.BaseStream.Seek(-1, System.IO.SeekOrigin.Current);
                    }
                    if(idat != IDAT)
                    {
                        // No marker within the window leaves the stream further along, so the
                        // outer loop resumes from there until the stream ends.
                        continue;
                    }

                    // Get the bodySize and the type of the body.
                    ushort bytesCRC = reader.ReadUInt16();
                    //Byte swap the Uint16 that is stored in Big Endian format.
                    bytesCRC = (ushort)(((bytesCRC >> 8) & 0xFF) | ((bytesCRC << 8) & 0xFF00));
                    reader.BaseStream.Seek(4, System.IO.SeekOrigin.Current);
                    Byte bodyType = reader.ReadByte();
                    reader.BaseStream.Seek(1, System.IO.SeekOrigin.Current);
                    ushort bodySize = reader.ReadUInt16();

                    // Return to the start of the body
                    if (reader.BaseStream.Seek(bodyStart, SeekOrigin.Begin) != bodyStart)
                        continue;

                    // Create a byte array to contain the body AND the ATS (12 bytes)
                    byte[] tempBytes = reader.ReadBytes(BODYHEADERSIZE_V1 + bodySize);

                    // Verify the CRC
                    ushort CRC_CALCED = ModbusChecksum.CalculateCrc(tempBytes, 4, Convert.ToUInt16(BODYHEADERSIZE_V1 + bodySize - 4));	// Calc CRC from BODYHEADERVERSION to body end.
                    if (bytesCRC == CRC_CALCED)
                    {
                        // Attempt to load the body
                        switch (bodyType)
                        {
                            case (byte)TFileLog.eRecordType.FloDar:
                                TFloDarBody aFloDarBody = new TFloDarBody();
                                if (aFloDarBody.LoadBody(tempBytes, true))
                                {
                                    m_FileBodyList.Add(aFloDarBody);
                                    continue; // Read the next body from the stream
                                }
                                break;

                            case (byte)TFileLog.eRecordType.FloTote:
                                TFloToteBody aFloToteBody = new TFloToteBody();
                                if (aFloToteBody.LoadBody(tempBytes, true))
                                {
                                    m_FileBodyList.Add(aFloToteBody);
                                    continue; // Read the next body from the stream
                                }
                                break;

                            case (byte)TFileLog.eRecordType.AV9000:
                                TAV9000Body aAV9000Body = new TAV9000Body();
                                if (aAV9000Body.LoadBody(tempBytes, true))
                                {
                                    m_FileBodyList.Add(aAV9000Body);
                                    continue; // Read the next body from the stream
                                }
                                break;

                            case (byte)TFileLog.eRecordType.IM9001:
                                TIM9001Body aIM9001Body = new TIM9001Body();
                                if (aIM9001Body.LoadBody(tempBytes, true))
                                {
                                    m_FileBodyList.Add(aIM9001Body);
                                    continue; // Read the next body from the stream
                                }
                                break;

                            case (byte)TFileLog.eRecordType.US9000:
                                US9000Body aUS9000Body = new US9000Body();
                                if (aUS9000Body.LoadBody(tempBytes, true))
                                {
                                    m_FileBodyList.Add(aUS9000Body);
                                    continue; // Read the next body from the stream
                                }
                                break;
                        }
                    }

                   // If the CRC or load body fails move one byte in and do it again.
                   reader.BaseStream.Seek(bodyStart + 1, SeekOrigin.Begin);
                   continue;
                }
                catch
                {
                    // Move one byte past the record start and scan again until IDAT is found.
                    reader.BaseStream.Seek(bodyStart + 1, SeekOrigin.Begin);
                    continue;
                }
            }
        }
        /// <summary>
        /// Populate the File Log from a stream (like a file stream).
        /// </summary>
        public void LoadFromStream(System.IO.Stream stream)
        {
            // Clear out this object first
            Clear();

            // Populate the Object
            BinaryReader BR = new BinaryReader(stream, System.Text.Encoding.UTF8);
            m_FileFormatNumber = BR.ReadByte();
            // The format byte is only peeked; the header reader re-reads it as part of the 16-byte
            // header.
            BR.BaseStream.Seek(-1, System.IO.SeekOrigin.Current);
            switch (m_FileFormatNumber)
            {
                case 1:
                    ReadFileHeader_V1(BR);
                    ReadBodyRecords_V1(BR);
                    break;
    
                default:	// Bad FileFormat
                    throw new Exception("Invalid FileFormatNumber in file");
            }
        }

        /// <summary>
        /// Populate the File Log from a Garlavia FlobDar Ver 1 Log file.
        /// </summary>
        /// <param name="filename"></param>
        public void LoadFromFile(String filename)
        {
            FileStream fs = null;
            try
            {
                fs = new FileStream(filename, FileMode.Open, FileAccess.Read);
                LoadFromStream(fs);
            }
            finally
            {
                if (fs != null) fs.Close();
            }
        }

        public static IFileBody GetFileBody(Stream stream)
        {
            TFileLog fLog = new TFileLog();
            // Disposing the reader closes the caller's stream as well.
            using (BinaryReader BR = new BinaryReader(stream, System.Text.Encoding.UTF8))
            {
                // The stream is scanned for records directly, with no file header; only the first
                // record found is returned.
                fLog.ReadBodyRecords_V1(BR);
            }
            if (fLog.FileBodyCount > 0)
                return fLog.FileBodyList[0];
            else
                throw new ArgumentException("Could not read file body.", "stream");
        }

        /// <summary>
        /// Save the FileLog to a stream.
        /// </summary>
        public void SaveToStream(System.IO.Stream stream)
        {
            throw new Exception("TFileLog.SaveToStream() not implemented");
        }

        #region Properties
        public Byte FileFormatNumber
        {
            get { return m_FileFormatNumber; }
        }

        public Byte HeaderInclusion
        {
            get { return m_HeaderInclusion; }
        }

        public string SerialNumber
        {
            get { return m_SerialNumber; }
        }

        public ushort DeviceID
        {
            get { return m_DeviceID; }
        }

        public ushort ManufacturerID
        {
            get { return m_ManufacturerID; }
        }

        public ushort Reserved
        {
            get { return m_Reserved; }
        }

        public int FileBodyCount
        {
            get { return m_FileBodyList.Count; }
        }

        public IList<IFileBody> FileBodyList
        {
            get { return m_FileBodyList.AsReadOnly(); }
        }
        #endregion

        #region Statics
        public static DateTime Y2K = new DateTime(2000, 1, 1);
        #endregion

        #region Subclasses
        /// <summary>
        /// Enumeration Record Type Values
        /// </summary>
        public enum eRecordType : int
        {
            FloDar   = 0x00,
            FloTote  = 0x01,
            AV9000   = 0x02,
            IM9001   = 0x03,
            US9000   = 0x04,
            Unknown  = 0xFF
        }
        #endregion
    }
}
