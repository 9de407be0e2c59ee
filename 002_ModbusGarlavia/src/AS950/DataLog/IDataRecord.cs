using System;

namespace Modbus.Garlavia.AS950.DataLog
{
	/// <summary>
	/// Stored values are explicit, so the numbers must stay as written.
	/// </summary>
	public enum DataType
	{
		Int16 = 0x0,
		Float32 = 0x1,
		Invalid = 0x2,
        Int32 = 0x3,
	};

	/// <summary>
	/// Defines the interface (i.e., the contract) for AS950 Data Log records.
	/// </summary>
	public interface IDataRecord
	{
		// Properties

		uint SecondsSinceY2K
		{
			// SecondsSinceY2K and RecordTime express the same instant in two forms and should be
			// kept in step.
			get;
			set;
		}

		DateTime RecordTime
		{
			get;
			set;
		}

		/// <summary>
		/// Signed, so a negative value can fall outside every channel index.
		/// </summary>
		sbyte LogChannelIndex
		{
			get;
			set;
		}

		DataType RecordDataType
		{
			get;
			set;
		}

		/// <summary>
		/// A float holds every Int16 exactly but not every Int32, since it has a 24-bit mantissa.
		/// </summary>
		float DataValue	// Always a Float32 because it also can hold data of Int16 and Int32 types.
		{
			get;
			set;
		}
	}
}
