/*
 * Keeps the measurement settings for one sensor port and announces each change through
 * OnDataChanged. It converts the settings to and from a fixed 29-byte block (offsets 0 to 28 from
 * dataPos) inside a program buffer of at least 2505 bytes. Each property setter stores its value
 * and raises the event with the property's name. Clear and LoadFromBytes instead assign many
 * fields directly and then raise a single event with an empty name. Template versions 1, 2 and 3
 * all share one block layout; any other version is rejected.
 */
using System;

namespace Modbus.Garlavia.AS950.ProgramSettings
{
	public class Us9000Settings : IUs9000Settings
	{
		private Enumerations.Us9000SensorType _sensorType;
		private float _sedimentHeight;
		private float _levelOffset;
		private Enumerations.MedianFilterSizeType _levelMedianFilter;
		private byte _inputRejectionFilterSize;
		private byte _inputRejectionFilterUpper;
		private byte _inputRejectionFilterLower;
		private byte _numberOfHolds;
		private float _zeroLevelDistance;
		private byte _sampleRate;
		private float _minimumDistance;
		private float _maximumDistance;
		private Enumerations.Us9000GainProfileType _gainProfile;
		private byte _transmitPower;

		public Us9000Settings(Enumerations.ChannelSourceType channelSource)
		{
			// Only the two sensor ports are accepted; any other source throws before any field is
			// set.
			if (channelSource != Enumerations.ChannelSourceType.SensorPort1 &&
				channelSource != Enumerations.ChannelSourceType.SensorPort2)
				throw new ArgumentOutOfRangeException("channelSource");

			this.ChannelSource = channelSource;
			// Loads the defaults without raising the event; nothing can have subscribed before
			// construction finishes.
			Clear(false);
		}

		/// <summary>
		/// Fixed at construction. It is not part of the byte block and is not reset by Clear.
		/// </summary>
		public Enumerations.ChannelSourceType ChannelSource { get; private set; }

		/// <summary>
		/// Each setter stores the value without a range check and raises the event even when the
		/// value is unchanged.
		/// </summary>
		public Enumerations.Us9000SensorType SensorType
		{
			get { return this._sensorType; }
			set { this._sensorType = value; DoDataChanged("SensorType"); }
		}

		public float SedimentHeight
		{
			get { return this._sedimentHeight; }
			set { this._sedimentHeight = value; DoDataChanged("SedimentHeight"); }
		}

		public float LevelOffset
		{
			get { return this._levelOffset; }
			set { this._levelOffset = value; DoDataChanged("LevelOffset"); }
		}

		public Enumerations.MedianFilterSizeType LevelMedianFilter
		{
			get { return this._levelMedianFilter; }
			set { this._levelMedianFilter = value; DoDataChanged("LevelMedianFilter"); }
		}

		public byte InputRejectionFilterSize
		{
			get { return this._inputRejectionFilterSize; }
			set { this._inputRejectionFilterSize = value; DoDataChanged("InputRejectionFilterSize"); }
		}

		public byte InputRejectionFilterUpper
		{
			get { return this._inputRejectionFilterUpper; }
			set { this._inputRejectionFilterUpper = value; DoDataChanged("InputRejectionFilterUpper"); }
		}

		public byte InputRejectionFilterLower
		{
			get { return this._inputRejectionFilterLower; }
			set { this._inputRejectionFilterLower = value; DoDataChanged("InputRejectionFilterLower"); }
		}

		public byte NumberOfHolds
		{
			get { return this._numberOfHolds; }
			set { this._numberOfHolds = value; DoDataChanged("NumberOfHolds"); }
		}

		public float ZeroLevelDistance
		{
			get { return this._zeroLevelDistance; }
			set { this._zeroLevelDistance = value; DoDataChanged("ZeroLevelDistance"); }
		}

		public byte SampleRate
		{
			get { return this._sampleRate; }
			set { this._sampleRate = value; DoDataChanged("SampleRate"); }
		}

		public float MinimumDistance
		{
			get { return this._minimumDistance; }
			set { this._minimumDistance = value; DoDataChanged("MinimumDistance"); }
		}

		public float MaximumDistance
		{
			get { return this._maximumDistance; }
			set { this._maximumDistance = value; DoDataChanged("MaximumDistance"); }
		}

		public Enumerations.Us9000GainProfileType GainProfile
		{
			get { return this._gainProfile; }
			set { this._gainProfile = value; DoDataChanged("GainProfile"); }
		}

		public byte TransmitPower
		{
			get { return this._transmitPower; }
			set { this._transmitPower = value; DoDataChanged("TransmitPower"); }
		}

		/// <summary>
		/// Only code in the same assembly can subscribe. An empty data name means several fields
		/// may have changed at once.
		/// </summary>
		internal event EventHandler<DataChangedEventArgs> OnDataChanged;

		protected virtual void DoDataChanged(string dataName)
		{
			// With no subscribers the change is simply not reported.
			if (OnDataChanged != null)
				OnDataChanged(this, new DataChangedEventArgs(dataName));
		}

		/// <summary>
		/// Restores every default and then raises one change event with an empty name.
		/// </summary>
		public void Clear()
		{
			Clear(true);
		}

		private void Clear(bool callDataChangedEvent)
		{
			// Every field gets a default here, so an object is never half-initialised. A version-1
			// load then overwrites all of these fields.
			this._sensorType = Enumerations.Us9000SensorType.Downlooking;
			this._sedimentHeight = 0F;
			this._levelOffset = 0F;
			this._levelMedianFilter = Enumerations.MedianFilterSizeType.None;
			this._inputRejectionFilterSize = 16;
			this._inputRejectionFilterUpper = 4;
			this._inputRejectionFilterLower = 4;
			this._numberOfHolds = 5;
			this._zeroLevelDistance = 12.0F;
			this._sampleRate = 4;
			this._minimumDistance = 5.25F;
			this._maximumDistance = 156.0F;
			this._gainProfile = Enumerations.Us9000GainProfileType.FreeAirMid;
			this._transmitPower = 10;

			//Raise the data changed event if specified
			if (callDataChangedEvent)
				DoDataChanged("");
		}




		/// <summary>
		/// Load this object from the bytes.
		/// </summary>
		/// <param name="data"></param>
		/// <param name="dataPos"></param>
		/// <param name="programTemplateVersion"></param>
		internal void LoadFromBytes(byte[] data, int dataPos, byte programTemplateVersion)
		{
			// Resetting first means a load that throws (bad version or short buffer) leaves the
			// defaults in place. In that case no event is raised, because the throw skips the
			// final notification.
			Clear(false);

			// Versions 1 to 3 share the same byte layout, so one decoder serves all three.
			switch (programTemplateVersion)
			{
			case 0x01:
			case 0x02:
			case 0x03:
				LoadFromBytesVersion1(data, dataPos);
				break;
			default:
				throw new ArgumentOutOfRangeException("programTemplateVersion");
			}

			// One notification is raised after all fields are decoded, because the fields were
			// assigned directly and bypassed the per-property events.
			DoDataChanged("");
		}

		/// <summary>
		/// Save this object to the bytes.
		/// </summary>
		/// <param name="data"></param>
		/// <param name="dataPos"></param>
		/// <param name="programTemplateVersion"></param>
		internal void SaveToBytes(byte[] data, int dataPos, byte programTemplateVersion)
		{
			// An unknown version throws before anything is written, so the buffer is left
			// untouched.
			switch (programTemplateVersion)
			{
				case 0x01:
				case 0x02:
				case 0x03:
					SaveToBytesVersion1(data, dataPos);
					break;
				default:
					throw new ArgumentOutOfRangeException("programTemplateVersion");
			}
		}

		/// <summary>
		/// Load this object's data from the bytes.
		/// </summary>
		/// <param name="data"></param>
		/// <param name="dataPos"></param>
		internal void LoadFromBytesVersion1(byte[] data, int dataPos)
		{
			// The check compares the whole array length with 2505 and does not bound dataPos. The
			// reads cover dataPos through dataPos + 28.
			if (data.Length < 2505)
				throw new ArgumentException("Size incorrect.", "data");

			this._sensorType = (Enumerations.Us9000SensorType)data[dataPos];
			// Each float takes four bytes in the platform's byte order
			// (BitConverter.IsLittleEndian), so this one spans offsets 1 to 4.
			this._sedimentHeight = BitConverter.ToSingle(data, dataPos + 1);
			this._levelOffset = BitConverter.ToSingle(data, dataPos + 5);
			this._levelMedianFilter = (Enumerations.MedianFilterSizeType)data[dataPos + 9];
			this._inputRejectionFilterSize = data[dataPos + 10];
			this._inputRejectionFilterUpper = data[dataPos + 11];
			this._inputRejectionFilterLower = data[dataPos + 12];
			this._numberOfHolds = data[dataPos + 13];
			// Offsets 14 to 17; the single sample-rate byte follows at 18.
			this._zeroLevelDistance = BitConverter.ToSingle(data, dataPos + 14);
			this._sampleRate = data[dataPos + 18];
			this._minimumDistance = BitConverter.ToSingle(data, dataPos + 19);
			this._maximumDistance = BitConverter.ToSingle(data, dataPos + 23);
			this._gainProfile = (Enumerations.Us9000GainProfileType)data[dataPos + 27];
			// The last byte of the block, at offset 28, which gives the 29-byte size.
			this._transmitPower = data[dataPos + 28];
		}

		/// <summary>
		/// Save this object's data to the bytes.
		/// </summary>
		/// <param name="data"></param>
		/// <param name="dataPos"></param>
		internal void SaveToBytesVersion1(byte[] data, int dataPos)
		{
			if (data.Length < 2505)
				throw new ArgumentException("Size incorrect.", "data");

			// Mirrors the load layout exactly. Enum values are cast down to one byte each.
			data[dataPos] = (byte)this._sensorType;
			// GetBytes yields four bytes in platform order, and they are copied to offsets 1 to 4
			// to match ToSingle on load.
			Array.Copy(BitConverter.GetBytes(this._sedimentHeight), 0, data, dataPos + 1, 4);
			Array.Copy(BitConverter.GetBytes(this._levelOffset), 0, data, dataPos + 5, 4);
			data[dataPos + 9] = (byte)this._levelMedianFilter;
			data[dataPos + 10] = this._inputRejectionFilterSize;
			data[dataPos + 11] = this._inputRejectionFilterUpper;
			data[dataPos + 12] = this._inputRejectionFilterLower;
			data[dataPos + 13] = this._numberOfHolds;
			Array.Copy(BitConverter.GetBytes(this._zeroLevelDistance), 0, data, dataPos + 14, 4);
			data[dataPos + 18] = this._sampleRate;
			Array.Copy(BitConverter.GetBytes(this._minimumDistance), 0, data, dataPos + 19, 4);
			Array.Copy(BitConverter.GetBytes(this._maximumDistance), 0, data, dataPos + 23, 4);
			data[dataPos + 27] = (byte)this._gainProfile;
			// Writes offset 28. Bytes outside dataPos through dataPos + 28 are not touched.
			data[dataPos + 28] = this._transmitPower; 
		}
	} //END: Us9000Settings
} //END: Modbus.Garlavia.AS950.ProgramSettings
