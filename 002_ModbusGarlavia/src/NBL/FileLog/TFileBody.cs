namespace Modbus.Garlavia.NBL.FileLog
{
	using System;
	using System.Text;

	/// <summary>
	/// Base for log bodies. Holds the fields taken from the 12-byte transport header: timestamp,
	/// record type and data source.
	/// </summary>
	public abstract class TFileBody : IFileBody
	{
		#region Private Member Declarations
		protected const byte ATS_HEADER_SIZE   = 12;

		protected DateTime m_TimeStamp;
		protected TFileLog.eRecordType    m_RecordType;
		protected TNBLDataSource.eDataSourceID m_DataSource;
		#endregion

		protected TFileBody()
		{
			m_TimeStamp = DateTime.MinValue;
			m_RecordType = TFileLog.eRecordType.Unknown;
			m_DataSource = TNBLDataSource.eDataSourceID.Invalid;
		}

		/// <summary>
		/// Constructor
		/// </summary>
		protected TFileBody( DateTime timeStamp, TFileLog.eRecordType recordType, TNBLDataSource.eDataSourceID dataSource )
		{
			this.m_TimeStamp  = timeStamp;
			this.m_RecordType = recordType;
			this.m_DataSource = dataSource;
		}

		/// <summary>
		/// Ovewrite the default method
		/// </summary>
		public override string ToString()
		{
			StringBuilder strBld = new StringBuilder();

			strBld.AppendFormat( "Timestamp: {0}\r\nRecordType: {1}\r\nDataSource: {2}", 
				this.Timestamp,
				this.RecordType,
				this.DataSource );

			return ( strBld.ToString() );
		}

		/// <summary>
		/// Method to load binary data into this object
		/// </summary>
		/// <param name="bytes">Array of bytes that respresent this object</param>
		/// <param name="includesAts">Indicates if the byte array includes the ATS Header</param>
		/// <returns>True if the bytes were successfully converted to the object, otherwise false.</returns>
		public virtual bool LoadBody( byte[] bytes, bool includesAts )
		{
			try
			{
				m_TimeStamp = TFileLog.Y2K.AddSeconds( BitConverter.ToUInt32( bytes, 4 ) );
				m_RecordType = (TFileLog.eRecordType) bytes[8];
				m_DataSource = (TNBLDataSource.eDataSourceID) bytes[9];

				return ( true );
			}
			catch
			{
				return ( false );
			}
		}

		/// <summary>
		/// Method to return the object as binary data.
		/// </summary>
		/// <returns>An array of bytes the represents this object</returns>
		public virtual byte[] GetBytes()
		{
			return ( null );
		}

		public DateTime Timestamp
		{
			get
			{
				return ( m_TimeStamp );
			}
		}

		public TFileLog.eRecordType RecordType
		{
			get
			{
				return ( m_RecordType );
			}
		}

		public TNBLDataSource.eDataSourceID DataSource
		{
			get
			{
				return ( m_DataSource );
			}
		}
	}
}
