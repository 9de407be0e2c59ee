/*
 * Holds one record body of instrument readings (firmware and hardware versions, serial number,
 * calibration date, point velocity, raw level, conductivity, temperature, level, velocity and
 * flow) and converts it between a fixed 52-byte layout, XML and text. LoadBody lets the base class
 * decode the optional 12-byte header, then reads the format version word at the start of the body
 * and hands version 1 to LoadBody_V1. GetBytes dispatches on BodyFormatVersion to GetBytes_V1,
 * which writes the body without the header. Binary failures come back as false or null rather than
 * as exceptions. Clear resets only the body fields, leaving the header values held by the base
 * class.
 */
namespace Modbus.Garlavia.NBL.FileLog
{
	using System;
	using System.Text;
	using System.Xml;
	using System.Xml.Schema;
	using System.Xml.Serialization;
	using System.Globalization;

	public class TFloToteBody : TFileBody, IFloToteBody, IXmlSerializable
	{
		#region Private Member Declarations
		private const Int32 ATSHEADERSIZE = 12;
		/// <summary>
		/// 2 bytes of version, 4 of firmware, 12 of serial number, 2 of hardware version, 4 of
		/// calibration date and seven 4-byte readings: 2 + 4 + 12 + 2 + 4 + 28 = 52.
		/// </summary>
		private const Int32 BODYSIZE_V1   = 4 + ATSHEADERSIZE + 36;
		#endregion

		/// <summary>
		/// Constructor
		/// </summary>
		public TFloToteBody()
		{
			Clear();
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public TFloToteBody( DateTime timeStamp, TFileLog.eRecordType recordType, TNBLDataSource.eDataSourceID dataSource )
		{
			// The base parameterless constructor has already set defaults; these assignments
			// overwrite them, and Clear below leaves them alone.
			this.m_TimeStamp  = timeStamp;
			this.m_RecordType = recordType;
			this.m_DataSource = dataSource;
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
			this.FirmwareVersion = 0;
			this.SerialNumber = String.Empty;
			this.HardwareVersion = 0;
			this.CalibrationDate = DateTime.MinValue;
			this.PointVelocity = 0.0f;
			this.RawLevel = 0.0f;
			this.Conductivity = 0.0f;
			this.Temperature = 0.0f;
			this.Level = 0.0f;
			this.Velocity = 0.0f;
			this.Flow = 0.0f;
		}

		/// <summary>
		/// Ovewrite the default method
		/// </summary>
		public override string ToString()
		{
			StringBuilder strBld = new StringBuilder( base.ToString() );

			strBld.Append( "\r\nBodyFormatVersion: " );
			strBld.Append( this.BodyFormatVersion );
			strBld.Append( "\r\nFirmwareVersion: " );
			strBld.Append( this.FirmwareVersion );
			strBld.Append( "\r\nSerialNumber: " );
			strBld.Append( this.SerialNumber );
			strBld.Append( "\r\nHardwareVersion: " );
			strBld.Append( this.HardwareVersion );
			strBld.Append( "\r\nCalibrationDate: " );
			strBld.Append( this.CalibrationDate );
			strBld.Append( "\r\nPointVelocity: " );
			strBld.Append( this.PointVelocity );
			strBld.Append( "\r\nRawLevel: " );
			strBld.Append( this.RawLevel );
			strBld.Append( "\r\nConductivity: " );
			strBld.Append( this.Conductivity );
			strBld.Append( "\r\nTemperature: " );
			strBld.Append( this.Temperature );
			strBld.Append( "\r\nLevel: " );
			strBld.Append( this.Level );
			strBld.Append( "\r\nVelocity: " );
			strBld.Append( this.Velocity );
			strBld.Append( "\r\nFlow: " );
			strBld.Append( this.Flow );

			return ( strBld.ToString() );
		}

		private bool LoadBody_V1( byte[] bytes, bool includesATS )
		{
			// Field offsets below are relative to the body start, which moves by 12 when the
			// header is present.
			int headerOffset = 0;
			int bodySize     = BODYSIZE_V1;
            int i;
            StringBuilder tmpSerialNumber = new StringBuilder();

			if ( includesATS == true )
			{
				bodySize += ( ATSHEADERSIZE );
				headerOffset += ( ATSHEADERSIZE );
			}

			// Only 52 bytes, or 64 with the header, are accepted; a wrong length changes no field.
			if ( bytes.Length != bodySize )
			{
				return ( false );
			}

			// Offsets 0 and 1 hold the format version already read by LoadBody; BitConverter uses
			// the machine's byte order.
			FirmwareVersion = BitConverter.ToSingle( bytes, 2+headerOffset );

            // The serial number takes the 12 bytes at offsets 6 to 17; reading stops at the first
            // zero byte, so shorter serials are zero padded.
            for ( i = 0; i < ATSHEADERSIZE; ++i )
			{
                if ( bytes[6 + headerOffset + i] == 0 )
				{
                    break;
				}
                tmpSerialNumber.Append( Convert.ToChar( bytes[6 + headerOffset + i] ) );
            }
			// Built in a separate buffer and assigned once, so the previous serial number is
			// replaced, not extended.
			SerialNumber = tmpSerialNumber.ToString();

            HardwareVersion = BitConverter.ToUInt16( bytes, 18 + headerOffset );
            // Stored as unsigned whole seconds counted from TFileLog.Y2K.
            CalibrationDate = TFileLog.Y2K.AddSeconds( BitConverter.ToUInt32( bytes, 20 + headerOffset ) );
            PointVelocity   = BitConverter.ToSingle( bytes, 24 + headerOffset );
            RawLevel        = BitConverter.ToSingle( bytes, 28 + headerOffset );
            Conductivity    = BitConverter.ToSingle( bytes, 32 + headerOffset );
            Temperature     = BitConverter.ToSingle( bytes, 36 + headerOffset );
            Level           = BitConverter.ToSingle( bytes, 40 + headerOffset );
            Velocity        = BitConverter.ToSingle( bytes, 44 + headerOffset );
            Flow            = BitConverter.ToSingle( bytes, 48 + headerOffset );

			return ( true );
		}

		public override bool LoadBody( byte[] bytes, bool includesAts )
		{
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
				bodyStart = ATSHEADERSIZE;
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
					return ( false );
				}
			}
			catch
			{
				// A null array, an index past the end or any other exception becomes false.
				return ( false );
			}
		}

		private byte[] GetBytes_V1()
		{
			int idx;
			// The result never includes the header; offsets match those read by LoadBody_V1 with
			// headerOffset 0.
			byte[] bytes = new byte[ BODYSIZE_V1 ];
			char[] serChars;

			Buffer.BlockCopy( BitConverter.GetBytes( BodyFormatVersion ), 0, bytes, 0, 2 );
			Buffer.BlockCopy( BitConverter.GetBytes( FirmwareVersion ), 0, bytes, 2, 4 );

			serChars = SerialNumber.ToCharArray();

			// The first 12 characters are written one byte each and the rest of the slot is zero
			// filled; a character above 255 makes Convert.ToByte throw, so GetBytes returns null.
			for ( idx = 0; idx < ATSHEADERSIZE; idx++ )
			{
				if ( idx < serChars.Length )
				{
					bytes[ 6 + idx ] = Convert.ToByte( serChars[ idx ] );
				} 
				else
				{
					bytes[ 6 + idx ] = 0x00;
				}
			}

			Buffer.BlockCopy( BitConverter.GetBytes( HardwareVersion ), 0, bytes, 18, 2 );
			// Whole seconds since TFileLog.Y2K; any fraction of a second is dropped by the cast.
			Buffer.BlockCopy( BitConverter.GetBytes( (UInt32)( CalibrationDate - TFileLog.Y2K ).TotalSeconds ), 0, bytes, 20, 4 );
			Buffer.BlockCopy( BitConverter.GetBytes( PointVelocity ), 0, bytes, 24, 4 );
			Buffer.BlockCopy( BitConverter.GetBytes( RawLevel ), 0, bytes, 28, 4 );
			Buffer.BlockCopy( BitConverter.GetBytes( Conductivity ), 0, bytes, 32, 4 );
			Buffer.BlockCopy( BitConverter.GetBytes( Temperature ), 0, bytes, 36, 4 );
			Buffer.BlockCopy( BitConverter.GetBytes( Level ), 0, bytes, 40, 4 );
			Buffer.BlockCopy( BitConverter.GetBytes( Velocity ), 0, bytes, 44, 4 );
			Buffer.BlockCopy( BitConverter.GetBytes( Flow ), 0, bytes, 48, 4 );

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
					return ( GetBytes_V1() );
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

		public Single FirmwareVersion { get; set; }

		public String SerialNumber { get; set; }

		public UInt16 HardwareVersion { get; set; }

		public DateTime CalibrationDate { get; set; }

		public Single PointVelocity { get; set; }

		public Single RawLevel { get; set; }

		public Single Conductivity { get; set; }

		public Single Temperature { get; set; }

		public Single Level { get; set; }

		public Single Velocity { get; set; }

		public Single Flow { get; set; }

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

				// The enclosing element must be named TFloToteBody or the reader throws.
				reader.ReadStartElement( "TFloToteBody" );

				// An empty element has no end tag, so returning here leaves the reader correctly
				// placed and every field unchanged.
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
				FirmwareVersion = Single.Parse( reader.ReadElementString( "FirmwareVersion" ), culture );
				SerialNumber = reader.ReadElementString( "SerialNumber" );
				HardwareVersion = UInt16.Parse( reader.ReadElementString( "HardwareVersion" ), culture );
				CalibrationDate = DateTime.ParseExact( reader.ReadElementString( "CalibrationDate" ), "MM-dd-yyyy HH:mm:ss", culture );
				PointVelocity = Single.Parse( reader.ReadElementString( "PointVelocity" ), culture );
				RawLevel = Single.Parse( reader.ReadElementString( "RawLevel" ), culture );
				Conductivity = Single.Parse( reader.ReadElementString( "Conductivity" ), culture );
				Temperature = Single.Parse( reader.ReadElementString( "Temperature" ), culture );
				Level = Single.Parse( reader.ReadElementString( "Level" ), culture );
				Velocity = Single.Parse( reader.ReadElementString( "Velocity" ), culture );
				Flow = Single.Parse( reader.ReadElementString( "Flow" ), culture );

				// Consumes the closing tag of the enclosing element so the caller's reader
				// continues after it.
				reader.ReadEndElement();
		}

		public void WriteXml( XmlWriter writer )
		{
				CultureInfo culture = CultureInfo.GetCultureInfo( "en-US" );

				// Writes child elements only; the enclosing element is written by the caller and
				// must be named TFloToteBody for ReadXml to accept it.
				writer.WriteElementString( "Timestamp", this.Timestamp.ToString( "MM-dd-yyyy HH:mm:ss", culture ) ) ;
				writer.WriteElementString( "RecordType", ((int) this.RecordType).ToString( culture ) ) ;
				writer.WriteElementString( "DataSource", ((int) this.DataSource).ToString( culture ) );
				writer.WriteElementString( "BodyFormatVersion", this.BodyFormatVersion.ToString( culture ) );
				writer.WriteElementString( "FirmwareVersion", this.FirmwareVersion.ToString( culture ) );
				writer.WriteElementString( "SerialNumber", this.SerialNumber );
				writer.WriteElementString( "HardwareVersion", this.HardwareVersion.ToString( culture ) );
				writer.WriteElementString( "CalibrationDate", this.CalibrationDate.ToString( "MM-dd-yyyy HH:mm:ss", culture ) );
				writer.WriteElementString( "PointVelocity", this.PointVelocity.ToString( culture ) );
				writer.WriteElementString( "RawLevel", this.RawLevel.ToString( culture ) );
				writer.WriteElementString( "Conductivity", this.Conductivity.ToString( culture ) );
				writer.WriteElementString( "Temperature", this.Temperature.ToString( culture ) );
				writer.WriteElementString( "Level", this.Level.ToString( culture ) );
				writer.WriteElementString( "Velocity", this.Velocity.ToString( culture ) );
				writer.WriteElementString( "Flow", this.Flow.ToString( culture ) );
		}
	}
}
