/*
 * Describes one logging channel and copies it to or from a fixed six-byte record at a given offset
 * in a larger buffer. LoadFromBytes and SaveToBytes use the same byte order, one byte per field.
 * Both return false without touching the buffer when the record would not fit. The constructor
 * calls Clear, so a new channel starts with an invalid data source and 60-minute intervals.
 */
namespace Modbus.Garlavia.NBL.RPTemplate
{
	using System;
	using System.Text;

	public class TLogChannel
	{
		/// <summary>
		/// Record length; both byte methods require dataPos plus this to fit in the buffer.
		/// </summary>
		public const ushort ByteSize = 6; // bytes

		public TLogChannel()
		{
			this.Clear();
		}

		public TNBLDataSource.eDataSourceID DataSource { get; set;}

		public TNBLSensorTypes.eSensorTypeID SensorType { get; set;}

		public TNBLDataParamTypes.eDataParamID ParameterType { get; set;}

		public TNBLUnits.eNBLUnitID Unit { get; set;}

		public eLoggingInterval PrimaryInterval { get; set;}

		public eLoggingInterval SecondaryInterval { get; set;}

		public void Clear()
		{
			this.DataSource = TNBLDataSource.eDataSourceID.Invalid;
			this.SensorType = TNBLSensorTypes.eSensorTypeID.NotDetected;
			this.ParameterType = TNBLDataParamTypes.eDataParamID.PowerSupply;
			this.Unit = TNBLUnits.eNBLUnitID.Volts;
			this.PrimaryInterval = eLoggingInterval.Minutes_60;
			this.SecondaryInterval = eLoggingInterval.Minutes_60;
		}

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendFormat("Data Source: {0}" + "\r\n" + "Sensor Type: {1}" + "\r\n" + "Parameter Type: {2}", this.DataSource, this.SensorType, this.ParameterType);
			sb.AppendFormat("\r\n" + "Unit: {0}" + "\r\n" + "Primary Interval: {1}" + "\r\n" + "Secondary Interval: {2}", this.Unit, this.PrimaryInterval, this.SecondaryInterval);
			return sb.ToString();
		}

		internal bool LoadFromBytes(byte[] data, ushort dataPos)
		{
			// The sum is computed as an int, so a large dataPos does not wrap; with dataPos 10 the
			// buffer needs at least 16 bytes.
			if (data.Length < dataPos + ByteSize)
				return false;
			try // Just to avoid exceptions here
			{
				// Offsets 0 to 5 hold data source, sensor type, parameter, unit, primary interval
				// and secondary interval; casting a byte to an enum does not check that the value
				// is defined.
				this.DataSource = (TNBLDataSource.eDataSourceID)data[dataPos];
				this.SensorType = (TNBLSensorTypes.eSensorTypeID)data[dataPos + 1];
				this.ParameterType = (TNBLDataParamTypes.eDataParamID)data[dataPos + 2];
				this.Unit = (TNBLUnits.eNBLUnitID)data[dataPos + 3];
				this.PrimaryInterval = (eLoggingInterval)data[dataPos + 4];
				this.SecondaryInterval = (eLoggingInterval)data[dataPos + 5];
				return true;
			}
			catch
			{
				return false;
			}
		}

		internal bool SaveToBytes(byte[] data, ushort dataPos)
		{
			if (data.Length < dataPos + ByteSize)
				return false;
			try // Just to avoid exceptions here
			{
				// Each enum is narrowed to one byte, so only its low eight bits are stored.
				data[dataPos] = (byte)this.DataSource;
				data[dataPos + 1] = (byte)this.SensorType;
				data[dataPos + 2] = (byte)this.ParameterType;
				data[dataPos + 3] = (byte)this.Unit;
				data[dataPos + 4] = (byte)this.PrimaryInterval;
				data[dataPos + 5] = (byte)this.SecondaryInterval;
				return true;
			}
			catch
			{
				return false;
			}
		}
	}
}
