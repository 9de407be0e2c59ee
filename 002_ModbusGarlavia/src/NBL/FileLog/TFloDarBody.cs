/*
 * Holds one record body of instrument readings (firmware versions, serial number, calibration
 * date, distance, level, velocity, flow and a list of 16-bit FFT words) and converts it between a
 * fixed binary layout, XML and text. LoadBody lets the base class decode the optional 12-byte
 * header, then reads the format version word at the start of the body and hands version 1 to
 * LoadBody_V1. GetBytes dispatches on BodyFormatVersion the same way to GetBytesV1, which always
 * produces a body without the header. Binary failures come back as false or null rather than as
 * exceptions; XML parse errors are not caught. Clear resets only the body fields and the FFT list,
 * so the header values kept by the base class survive it.
 */
namespace Modbus.Garlavia.NBL.FileLog
{
	using System;
	using System.Collections.Generic;
	using System.Text;
	using System.Xml;
	using System.Xml.Schema;
	using System.Xml.Serialization;
	using System.Globalization;

	public class TFloDarBody : TFileBody, IFloDarBody, IXmlSerializable
	{
		#region Private Member Declarations
		private const int ATSHEADERSIZE = 12;
		/// <summary>
		/// 72 bytes of fixed fields plus 1026 two-byte FFT words, 2124 bytes in all; LoadBody_V1
		/// accepts only this exact length, or 2136 with the header.
		/// </summary>
		private const int BODYSIZE_V1   = 72 + (2 * 1026);

		/// <summary>
		/// Kept readonly, so Clear empties this list instead of replacing it, and the FFT views
		/// hand out wrappers over this same list.
		/// </summary>
		private readonly List<UInt16> m_FFT;
		#endregion

		/// <summary>
		/// Constructor
		/// </summary>
		public TFloDarBody()
		{
			m_FFT = new List<UInt16>();

			// The base parameterless constructor has already set the header defaults; Clear only
			// sets the body fields.
			Clear();
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public TFloDarBody( DateTime timeStamp, TFileLog.eRecordType recordType, TNBLDataSource.eDataSourceID dataSource )
		{
			// The base parameterless constructor runs before this body and sets defaults, which
			// these assignments then overwrite; Clear below does not touch them.
			this.m_TimeStamp  = timeStamp;
			this.m_RecordType = recordType;
			this.m_DataSource = dataSource;

			this.m_FFT = new List<UInt16>();

			Clear();
		}

		/// <summary>
		/// Method to clear all fields of this object
		/// </summary>
		public void Clear()
		{
			// Only this class's fields are reset; Timestamp, RecordType and DataSource keep their
			// values.
			this.BodyFormatVersion = 0;
			this.BootFirmwareVersion = 0.0f;
			this.ApplicationFirmwareVersion = 0.0f;
			this.SerialNumber = String.Empty;
			this.CalibrationDate = DateTime.MinValue;
			this.SurfaceVelocity = 0.0f;
			this.Distance = 0.0f;
			this.MinDistance = 0.0f;
			this.MaxDistance = 0.0f;
			this.DistanceReadingCount = 0;
			this.Temperature = 0.0f;
			this.SurchargeLevel = 0.0f;
			this.PMR = 0.0f;
			this.NOS = 0.0f;
			this.Level = 0.0f;
			this.Velocity   = 0.0f;
			this.Flow = 0.0f;

			this.m_FFT.Clear();
		}

		/// <summary>
		/// Ovewrite the default method
		/// </summary>
		public override string ToString()
		{
			int i;
			StringBuilder strBld = new StringBuilder( base.ToString() );

			strBld.Append( "\r\nBodyFormatVersion: " );
			strBld.Append( this.BodyFormatVersion );
			strBld.Append( "\r\nBootFirmwareVersion: " );
			strBld.Append( this.BootFirmwareVersion );
			strBld.Append( "\r\nApplicationFirmwareVersion: " );
			strBld.Append( this.ApplicationFirmwareVersion );
			strBld.Append( "\r\nSerialNumber: " );
			strBld.Append( this.SerialNumber );
			strBld.Append( "\r\nCalibrationDate: " );
			strBld.Append( this.CalibrationDate );
			strBld.Append( "\r\nSurfaceVelocity: " );
			strBld.Append( this.SurfaceVelocity );
			strBld.Append( "\r\nDistance: " );
			strBld.Append( this.Distance );
			strBld.Append( "\r\nMinDistance: " );
			strBld.Append( this.MinDistance );
			strBld.Append( "\r\nMaxDistance: " );
			strBld.Append( this.MaxDistance );
			strBld.Append( "\r\nDistanceReadingCount: " );
			strBld.Append( this.DistanceReadingCount );
			strBld.Append( "\r\nTemperature: " );
			strBld.Append( this.Temperature );
			strBld.Append( "\r\nSurchargeLevel: " );
			strBld.Append( this.SurchargeLevel );
			strBld.Append( "\r\nPMR: " );
			strBld.Append( this.PMR );
			strBld.Append( "\r\nNOS: " );
			strBld.Append( this.NOS );
			strBld.Append( "\r\nLevel: " );
			strBld.Append( this.Level );
			strBld.Append( "\r\nVelocity: " );
			strBld.Append( this.Velocity );
			strBld.Append( "\r\nFlow: " );
			strBld.Append( this.Flow );
			strBld.Append( "\r\nFFT:\r\n" );

			// Each word is printed as four hex digits followed by a space, e.g. 175 gives "00AF ".
			for ( i = 0; i < m_FFT.Count; i++ )
			{
				strBld.Append( m_FFT[i].ToString( "X4" ) );
				strBld.Append( " " );
			}

			return ( strBld.ToString() );
		}

		private bool LoadBody_V1( byte[] bytes, bool includesATS )
		{
			// All field offsets below are relative to the body start, which moves by 12 when the
			// header is present.
			int headerOffset = 0;
			int bodySize     = BODYSIZE_V1;
			int i;

			if ( includesATS == true )
			{
				bodySize += ATSHEADERSIZE;
				headerOffset += ATSHEADERSIZE;
			}

			// A wrong length is rejected before any field is assigned, so the object is left as it
			// was.
			if ( bytes.Length != bodySize )
			{
				return ( false );
			}

			// Offsets 0 and 1 hold the format version already read by LoadBody; BitConverter uses
			// the machine's byte order.
			BootFirmwareVersion        = BitConverter.ToSingle( bytes, 2 + headerOffset );
			ApplicationFirmwareVersion = BitConverter.ToSingle( bytes, 6 + headerOffset );

			// The serial number takes the 12 bytes at offsets 10 to 21, the loop reusing
			// ATSHEADERSIZE as that length; reading stops at the first zero byte, so shorter
			// serials are zero padded.
			for ( i = 0; i < ATSHEADERSIZE; i++ )
			{
				if ( bytes[ 10 + headerOffset + i ] == 0x0 )
				{
					break;
				}

				SerialNumber += Convert.ToChar( bytes[ 10 + headerOffset + i ] ).ToString();
			}

            // Stored as unsigned whole seconds counted from TFileLog.Y2K.
            CalibrationDate     = TFileLog.Y2K.AddSeconds( BitConverter.ToUInt32( bytes, 22 + headerOffset ) );
            SurfaceVelocity     = BitConverter.ToSingle( bytes, 26 + headerOffset );
            Distance            = BitConverter.ToSingle( bytes, 30 + headerOffset );
            MinDistance         = BitConverter.ToSingle( bytes, 34 + headerOffset );
            MaxDistance         = BitConverter.ToSingle( bytes, 38 + headerOffset );
            DistanceReadingCount = BitConverter.ToUInt16( bytes, 42 + headerOffset );
            Temperature          = BitConverter.ToSingle( bytes, 44 + headerOffset );
            SurchargeLevel       = BitConverter.ToSingle( bytes, 48 + headerOffset );
            PMR                  = BitConverter.ToSingle( bytes, 52 + headerOffset );
            NOS                  = BitConverter.ToSingle( bytes, 56 + headerOffset );
            Level                = BitConverter.ToSingle( bytes, 60 + headerOffset );
            Velocity             = BitConverter.ToSingle( bytes, 64 + headerOffset );
            Flow                 = BitConverter.ToSingle( bytes, 68 + headerOffset );

            // Reads two-byte words from offset 72 to the end of the array; with the length check
            // this gives (2124 - 72) / 2 = 1026 words.
            for (i = 72 + headerOffset; i <= (bytes.Length - 2); i += 2)
            {
                m_FFT.Add( BitConverter.ToUInt16( bytes, i ) );
            }

			return ( true );
		}

		/// <summary>
		/// Method to load binary data into this object
		/// </summary>
		/// <param name="bytes">Array of bytes that respresent this object</param>
		/// <param name="includesAts">Indicates if the byte array includes the ATS Header</param>
		/// <returns>True if the bytes were successfully converted to the object, otherwise false.</returns>
		public override bool LoadBody( byte[] bytes, bool includesAts )
		{
			// The header fields are decoded only when the header is present; without it Timestamp,
			// RecordType and DataSource keep their current values.
			if ( includesAts == true )
			{
				if ( base.LoadBody( bytes, includesAts ) == false )
				{
					return ( false );
				}
			}

			// Index of the first body byte: 0, or 12 when the header precedes the body.
			byte bodyStart = 0;

            if ( includesAts == true )
			{
                bodyStart = (byte)ATSHEADERSIZE;
			}

			try
			{
				// With the header, the version comes from bytes[12] and bytes[13]; an array too
				// short for this throws and is caught below.
				BodyFormatVersion = Utility.MakeWord( bytes[bodyStart], bytes[bodyStart+1] );
				switch ( BodyFormatVersion )
				{
				case 1:
					return ( LoadBody_V1( bytes, includesAts ) );

				default:
					// Any version other than 1 is rejected, leaving the body fields as they were.
					return ( false );
				}
			}
			catch
			{
				// A null array, an index past the end or any other exception becomes false.
				return ( false );
			}
		}

		private byte[] GetBytesV1()
		{
			int idx;
			// The result never includes the header, so its offsets equal those read by LoadBody_V1
			// with headerOffset 0.
			byte[] bytes = new byte[ BODYSIZE_V1 ];

			Buffer.BlockCopy( BitConverter.GetBytes( BodyFormatVersion ), 0, bytes, 0, 2 );
			Buffer.BlockCopy( BitConverter.GetBytes( BootFirmwareVersion ), 0, bytes, 2, 4 );
			Buffer.BlockCopy( BitConverter.GetBytes( ApplicationFirmwareVersion ), 0, bytes, 6, 4 );

            // The first 12 characters are written one byte each and the rest of the slot is zero
            // filled; a character above 255 makes Convert.ToByte throw, so GetBytes returns null.
            char[] serChars = SerialNumber.ToCharArray();
            for ( idx = 0; idx < ATSHEADERSIZE; idx++ )
			{
                if ( idx < serChars.Length )
				{
                    bytes[ 10 + idx ] = Convert.ToByte( serChars[ idx ] );
				} 
				else
				{
                    bytes[ 10 + idx ] = 0x00;
				}
			}

			// Whole seconds since TFileLog.Y2K; any fraction of a second is dropped by the cast.
			Buffer.BlockCopy( BitConverter.GetBytes( (UInt32)( CalibrationDate - TFileLog.Y2K ).TotalSeconds ), 0, bytes, 22, 4 );
			Buffer.BlockCopy( BitConverter.GetBytes( SurfaceVelocity ), 0, bytes, 26, 4 );
			Buffer.BlockCopy( BitConverter.GetBytes( Distance ), 0, bytes, 30, 4 );
			Buffer.BlockCopy( BitConverter.GetBytes( MinDistance ), 0, bytes, 34, 4 );
			Buffer.BlockCopy( BitConverter.GetBytes( MaxDistance ), 0, bytes, 38, 4 );
			Buffer.BlockCopy( BitConverter.GetBytes( DistanceReadingCount ), 0, bytes, 42, 2 );
			Buffer.BlockCopy( BitConverter.GetBytes( Temperature ), 0, bytes, 44, 4 );
			Buffer.BlockCopy( BitConverter.GetBytes( SurchargeLevel ), 0, bytes, 48, 4 );
			Buffer.BlockCopy( BitConverter.GetBytes( PMR ), 0, bytes, 52, 4 );
			Buffer.BlockCopy( BitConverter.GetBytes( NOS ), 0, bytes, 56, 4 );
			Buffer.BlockCopy( BitConverter.GetBytes( Level ), 0, bytes, 60, 4 );
			Buffer.BlockCopy( BitConverter.GetBytes( Velocity ), 0, bytes, 64, 4 );
			Buffer.BlockCopy( BitConverter.GetBytes( Flow ), 0, bytes, 68, 4 );
			// Copies exactly 2052 bytes, which is 1026 words; with fewer entries BlockCopy throws
			// and GetBytes returns null, and entries past the 1026th are not written.
			Buffer.BlockCopy( m_FFT.ToArray(), 0, bytes, 72, 2052 );

			return ( bytes );
		}

		/// <summary>
		/// Method to return the object as binary data.
		/// </summary>
		/// <returns>An array of bytes the represents this object</returns>
		public override byte[] GetBytes()
		{
			try
			{
				// Only version 1 can be encoded; any other BodyFormatVersion, including 0 after
				// Clear, yields null.
				switch ( BodyFormatVersion )
				{
				case 1:
					return ( GetBytesV1() );
				default:
					return ( null );
				}
			}
			catch
			{
				return ( null );
			}
		}

		public UInt16 BodyFormatVersion { get; set; }

		public Single BootFirmwareVersion { get; set; }

        public Single ApplicationFirmwareVersion { get; set; }

		public String SerialNumber { get; set; }

		public DateTime CalibrationDate { get; set; }

		public Single SurfaceVelocity { get; set; }

        public Single Distance { get; set; }

        public Single MinDistance { get; set; }

        public Single MaxDistance { get; set; }

        public UInt16 DistanceReadingCount { get; set; }

        public Single Temperature { get; set; }

        public Single SurchargeLevel { get; set; }

        public Single PMR { get; set; }

        public Single NOS { get; set; }

        public Single Level { get; set; }

        public Single Velocity { get; set; }

        public Single Flow { get; set; }

        /// <summary>
        /// Read-only wrapper over the live list, so later loading or Clear shows through it.
        /// </summary>
        public IList<UInt16> FFT
        {
            get
            {
                return ( m_FFT.AsReadOnly() );
            }
        }

        /// <summary>
        /// The first FFT word, returned only when the list holds more than two words, otherwise 0.
        /// </summary>
        public UInt16 FFTLowIndex
        {
            get
            {
                if ( m_FFT.Count <= 2 )
                {
                    return ( 0 );
                }

                return ( m_FFT[0] );
            }
        }

        /// <summary>
        /// The second FFT word, under the same more-than-two rule as FFTLowIndex.
        /// </summary>
        public UInt16 FFTHighIndex
        {
            get
            {
                if ( m_FFT.Count <= 2 )
                {
                    return ( 0 );
                }

                return ( m_FFT[1] );
            }
        }

        /// <summary>
        /// The words after the first two, e.g. 1024 of 1026; with two or fewer words the whole list
        /// is returned.
        /// </summary>
        public IList<UInt16> FFTDataRecords
        {
            get
            {
                if ( m_FFT.Count <= 2 )
                {
                    return ( m_FFT.AsReadOnly() );
                }

                return ( m_FFT.GetRange( 2, m_FFT.Count-2 ).AsReadOnly() );
            }
        }

        public XmlSchema GetSchema()
        {
                return ( null );
        }

        public void ReadXml( XmlReader reader )
        {
                CultureInfo culture = CultureInfo.GetCultureInfo( "en-US" );

                reader.MoveToContent();
                // Read before ReadStartElement, which moves the reader past the element and loses
                // this flag.
                Boolean isEmptyElement = reader.IsEmptyElement;

                // The enclosing element must be named TFloDarBody or the reader throws.
                reader.ReadStartElement( "TFloDarBody" );

                // An empty element has no end tag, so returning here without ReadEndElement leaves
                // the reader correctly placed and every field unchanged.
                if ( isEmptyElement == true )
                {
                        return;
                }

                // Elements are read by name in a fixed order, and ReadElementString throws when
                // the next element has another name, so this order must match WriteXml; dates keep
                // whole seconds only.
                m_TimeStamp = DateTime.ParseExact( reader.ReadElementString( "Timestamp" ), "MM-dd-yyyy HH:mm:ss", culture );
                m_RecordType = (TFileLog.eRecordType) Int32.Parse( reader.ReadElementString( "RecordType" ), culture );
                m_DataSource = (TNBLDataSource.eDataSourceID) Int32.Parse( reader.ReadElementString( "DataSource" ), culture );
                BodyFormatVersion = UInt16.Parse( reader.ReadElementString( "BodyFormatVersion" ), culture );
                BootFirmwareVersion = Single.Parse( reader.ReadElementString( "BootFirmwareVersion" ), culture );
                ApplicationFirmwareVersion = Single.Parse( reader.ReadElementString( "ApplicationFirmwareVersion" ), culture );
                SerialNumber = reader.ReadElementString( "SerialNumber" );
                CalibrationDate = DateTime.ParseExact( reader.ReadElementString( "CalibrationDate" ), "MM-dd-yyyy HH:mm:ss", culture );
                SurfaceVelocity = Single.Parse( reader.ReadElementString( "SurfaceVelocity" ), culture );
                Distance = Single.Parse( reader.ReadElementString( "Distance" ), culture );
                MinDistance = Single.Parse( reader.ReadElementString( "MinDistance" ), culture );
                MaxDistance = Single.Parse( reader.ReadElementString( "MaxDistance" ), culture );
                DistanceReadingCount = UInt16.Parse( reader.ReadElementString( "DistanceReadingCount" ), culture );
                Temperature = Single.Parse( reader.ReadElementString( "Temperature" ), culture );
                SurchargeLevel = Single.Parse( reader.ReadElementString( "SurchargeLevel" ), culture );
                PMR = Single.Parse( reader.ReadElementString( "PMR" ), culture );
                NOS = Single.Parse( reader.ReadElementString( "NOS" ), culture );
                Level = Single.Parse( reader.ReadElementString( "Level" ), culture );
                Velocity = Single.Parse( reader.ReadElementString( "Velocity" ), culture );
                Flow = Single.Parse( reader.ReadElementString( "Flow" ), culture );

                // Space-separated hex words; empty entries from extra spaces are skipped, each
                // word is parsed in base 16 and appended to the FFT list.
                string[] fftRecords = reader.ReadElementString( "FFTRecords" ).Split( new string[] { " " }, StringSplitOptions.RemoveEmptyEntries );
                foreach( string record in fftRecords )
                {
					m_FFT.Add(Convert.ToUInt16( record, 16 ));
                }

                reader.ReadEndElement();
        }

        public void WriteXml( XmlWriter writer )
        {
                CultureInfo culture = CultureInfo.GetCultureInfo( "en-US" );

                // Writes child elements only; the enclosing element is written by the caller and
                // must be named TFloDarBody for ReadXml to accept it.
                writer.WriteElementString( "Timestamp", this.Timestamp.ToString( "MM-dd-yyyy HH:mm:ss", culture ) ) ;
                writer.WriteElementString( "RecordType", ((int) this.RecordType).ToString( culture ) ) ;
                writer.WriteElementString( "DataSource", ((int) this.DataSource).ToString( culture ) );
                writer.WriteElementString( "BodyFormatVersion", this.BodyFormatVersion.ToString( culture ) );
                writer.WriteElementString( "BootFirmwareVersion", this.BootFirmwareVersion.ToString( culture ) );
                writer.WriteElementString( "ApplicationFirmwareVersion", this.ApplicationFirmwareVersion.ToString( culture ) );
                writer.WriteElementString( "SerialNumber", this.SerialNumber );
                writer.WriteElementString( "CalibrationDate", this.CalibrationDate.ToString( "MM-dd-yyyy HH:mm:ss", culture ) );
                writer.WriteElementString( "SurfaceVelocity", this.SurfaceVelocity.ToString( culture ) );
                writer.WriteElementString( "Distance", this.Distance.ToString( culture ) );
                writer.WriteElementString( "MinDistance", this.MinDistance.ToString( culture ) );
                writer.WriteElementString( "MaxDistance", this.MaxDistance.ToString( culture ) );
                writer.WriteElementString( "DistanceReadingCount", this.DistanceReadingCount.ToString( culture ) );
                writer.WriteElementString( "Temperature", this.Temperature.ToString( culture ) );
                writer.WriteElementString( "SurchargeLevel", this.SurchargeLevel.ToString( culture ) );
                writer.WriteElementString( "PMR", this.PMR.ToString( culture ) );
                writer.WriteElementString( "NOS", this.NOS.ToString( culture ) );
                writer.WriteElementString( "Level", this.Level.ToString( culture ) );
                writer.WriteElementString( "Velocity", this.Velocity.ToString( culture ) );
                writer.WriteElementString( "Flow", this.Flow.ToString( culture ) );

		StringBuilder fftRecords = new StringBuilder();
		for ( int i=0; i<this.FFT.Count; i++ )
		{
			if ( i > 0 )
			{
				fftRecords.Append( " " );
			}
			// Hex without padding, e.g. 175 is written as "AF", which ReadXml parses back to 175.
			fftRecords.AppendFormat( culture, "{0:X}", this.FFT[i] );
		}
                writer.WriteElementString( "FFTRecords", fftRecords.ToString() );
        }
}
}
