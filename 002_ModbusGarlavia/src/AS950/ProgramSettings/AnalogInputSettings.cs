namespace Modbus.Garlavia.AS950.ProgramSettings
{
	using System;
	using Modbus.Garlavia.AS950.Enumerations;

	/// <summary>
	/// Analog input settings.
	/// </summary>
	public class AnalogInputSettings : IAnalogInputSettings
	{
		#region Members

		/// <summary>
		/// Is channel enabled.
		/// </summary>
		private bool _isEnabled;

		/// <summary>
		/// Channel type.
		/// </summary>
		private ChannelType _parameterType;

		/// <summary>
		/// Channel loop scale.
		/// </summary>
		private LoopScaleType _loopScale;

		/// <summary>
		/// Analog input low end calibration, ADC Counts.
		/// </summary>
		private ushort _lowEndCalibrationAdcCounts;

		/// <summary>
		/// Analog input high end calibration, ADC Counts.
		/// </summary>
		private ushort _highEndCalibrationAdcCounts;

		/// <summary>
		/// Low process value.
		/// </summary>
		private float _lowProcessValue;

		/// <summary>
		/// High process value.
		/// </summary>
		private float _highProcessValue;

		#endregion

		#region Constructor

		/// <summary>
		/// Analog input settings.
		/// </summary>
		/// <param name="analogInputIndex">Analog input index (0 - AI1, 1 - AI2).</param>
		public AnalogInputSettings(byte analogInputIndex)
		{
			// Only indices 0 and 1 are accepted; any larger value throws before any field is set.
			if (analogInputIndex > 1)
			{
				throw new ArgumentOutOfRangeException("analogInputIndex");
			}

			this.AnalogInputIndex = analogInputIndex;

			// Defaults are applied without raising the change event, since no handler can be
			// attached yet during construction.
			this.Clear(false);
		}

		#endregion

		#region Properties

		/// <summary>
		/// Analog input index (0 - AI1, 1 - AI2).
		/// </summary>
		public byte AnalogInputIndex { get; private set; }

		/// <summary>
		/// Is channel enabled.
		/// </summary>
		public bool IsEnabled
		{
			get { return this._isEnabled; }
			set
			{
				this._isEnabled = value;
				this.DoDataChanged("IsEnabled");
			}
		}

		/// <summary>
		/// Channel type.
		/// </summary>
		public ChannelType ParameterType
		{
			get { return this._parameterType; }
			set
			{
				this._parameterType = value;
				this.DoDataChanged("ParameterType");
			}
		}

		/// <summary>
		/// Channel loop scale.
		/// </summary>
		public LoopScaleType LoopScale
		{
			get { return this._loopScale; }
			set
			{
				this._loopScale = value;
				this.DoDataChanged("LoopScale");
			}
		}

		/// <summary>
		/// Analog input low end calibration, ADC Counts.
		/// </summary>
		public ushort LowEndCalibrationAdcCounts
		{
			get { return this._lowEndCalibrationAdcCounts; }
			set
			{
				this._lowEndCalibrationAdcCounts = value;
				this.DoDataChanged("LowEndCalibrationAdcCounts");
			}
		}

		/// <summary>
		/// Analog input high end calibration, ADC Counts.
		/// </summary>
		public ushort HighEndCalibrationAdcCounts
		{
			get { return this._highEndCalibrationAdcCounts; }
			set
			{
				this._highEndCalibrationAdcCounts = value;
				this.DoDataChanged("HighEndCalibrationAdcCounts");
			}
		}

		/// <summary>
		/// Low process value.
		/// </summary>
		public float LowProcessValue
		{
			get { return this._lowProcessValue; }
			set
			{
				this._lowProcessValue = value;
				this.DoDataChanged("LowProcessValue");
			}
		}

		/// <summary>
		/// High process value.
		/// </summary>
		public float HighProcessValue
		{
			get { return this._highProcessValue; }
			set
			{
				this._highProcessValue = value;
				this.DoDataChanged("HighProcessValue");
			}
		}

		#endregion

		#region DataChanged

		/// <summary>
		/// Data changed event.
		/// </summary>
		internal event EventHandler<DataChangedEventArgs> OnDataChanged;

		/// <summary>
		/// Call data changed event handler.
		/// </summary>
		/// <param name="dataName">Data name.</param>
		protected virtual void DoDataChanged(String dataName)
		{
			// The handler is copied to a local first so a handler removed by another thread
			// between the null check and the call cannot cause a null reference.
			EventHandler<DataChangedEventArgs> handler = this.OnDataChanged;
			if (handler != null)
			{
				handler(this, new DataChangedEventArgs(dataName));
			}
		}

		#endregion

		#region Setup Methods

		/// <summary>
		/// Clear analog input.
		/// </summary>
		public void Clear()
		{
			this.Clear(true);
		}

		/// <summary>
		/// Clear analog input to defaults.
		/// </summary>
		/// <param name="callDataChangedEvent">Call data changed event when properties are changed.</param>
		private void Clear(bool callDataChangedEvent)
		{
			this._isEnabled = false;
			this._parameterType = ChannelType.PowerSupply;
			this._loopScale = LoopScaleType.mA0to20;
			// 0xFFFF marks the calibration as not yet set; it is the largest value a ushort can
			// hold.
			this._lowEndCalibrationAdcCounts = 0xFFFF;   // invalid value
			this._highEndCalibrationAdcCounts = 0xFFFF;  // invalid value
			this._lowProcessValue = 0.0f;       // Default 0
			this._highProcessValue = 100.0f;    // Default 100

			if (callDataChangedEvent)
			{
				// An empty data name reports that every field may have changed, not one property.
				this.DoDataChanged("");
			}
		}

		#endregion

		#region Save/Load To/From Bytes

		/// <summary>
		/// Load from bytes.
		/// </summary>
		/// <param name="data">Data.</param>
		/// <param name="dataPos">Data position.</param>
		/// <param name="programTemplateVersion">Program template version.</param>
		internal void LoadFromBytes(byte[] data, int dataPos, byte programTemplateVersion)
		{
			// Fields are reset silently first, so a failed or partial read leaves defaults rather
			// than stale values, and only one change event is raised at the end.
			this.Clear(false);

			switch (programTemplateVersion)
			{
				case 1: // Legacy Version 1
				case 2: // Legacy Version 2
				// All three template versions share the same byte layout for this block, so they
				// all use the version 1 reader.
				case 3: // Current Version 3
					this.LoadFromBytesVersion1(data, dataPos);
					break;

				default:
					throw new ArgumentOutOfRangeException("programTemplateVersion");
			}

			// This event is raised only after a successful load; an unknown version throws before
			// reaching it.
			this.DoDataChanged("");
		}

		/// <summary>
		/// Save to bytes.
		/// </summary>
		/// <param name="data">Data.</param>
		/// <param name="dataPos">Data position.</param>
		/// <param name="programTemplateVersion">Program template version.</param>
		internal void SaveToBytes(byte[] data, int dataPos, byte programTemplateVersion)
		{
			switch (programTemplateVersion)
			{
				case 1: // Legacy Version 1
				case 2: // Legacy Version 2
				case 3: // Current Version 3
					this.SaveToBytesVersion1(data, dataPos);
					break;

				default:
					throw new ArgumentOutOfRangeException("programTemplateVersion");
			}
		}

		/// <summary>
		/// Load from bytes, version 1.
		/// </summary>
		/// <param name="data">Data.</param>
		/// <param name="dataPos">Data position.</param>
		internal void LoadFromBytesVersion1(byte[] data, int dataPos)
		{
			// The check is against a fixed page size of 2505 bytes, not against dataPos, so a
			// dataPos near the end of the array can still read past its bounds.
			if (data.Length < 2505)
				throw new ArgumentException("Size incorrect.", "data");

			// Any nonzero byte reads as enabled, while saving always writes 1 or 0.
			this._isEnabled = (data[0 + dataPos] != 0);
			// The byte is cast straight to the enum without a range check, so an unknown value is
			// kept as is.
			this._parameterType = (ChannelType)(int)data[1 + dataPos];
			this._loopScale = (LoopScaleType)(int)data[2 + dataPos];
			// The layout is 15 bytes: flag at 0, type at 1, scale at 2, low and high ADC counts as
			// ushorts at 3 and 5, low and high process values as floats at 7 and 11. Numbers use
			// the machine's byte order, little-endian on the usual Windows hosts.
			this._lowEndCalibrationAdcCounts = BitConverter.ToUInt16(data, 3 + dataPos);
			this._highEndCalibrationAdcCounts = BitConverter.ToUInt16(data, 5 + dataPos);
			this._lowProcessValue = BitConverter.ToSingle(data, 7 + dataPos);
			this._highProcessValue = BitConverter.ToSingle(data, 11 + dataPos);
		}

		/// <summary>
		/// Save to bytes, version 1.
		/// </summary>
		/// <param name="data">Data.</param>
		/// <param name="dataPos">Data position.</param>
		internal void SaveToBytesVersion1(byte[] data, int dataPos)
		{
			if (data.Length < 2505)
				throw new ArgumentException("Size incorrect.", "data");

			// The offsets here must match the loader so that a saved block reads back unchanged.
			data[0 + dataPos] = (byte)(this._isEnabled ? 1 : 0);
			data[1 + dataPos] = (byte)(int)this._parameterType;
			data[2 + dataPos] = (byte)this._loopScale;
			Array.Copy(BitConverter.GetBytes(this._lowEndCalibrationAdcCounts), 0, data, 3 + dataPos, 2);
			Array.Copy(BitConverter.GetBytes(this._highEndCalibrationAdcCounts), 0, data, 5 + dataPos, 2);
			Array.Copy(BitConverter.GetBytes(this._lowProcessValue), 0, data, 7 + dataPos, 4);
			Array.Copy(BitConverter.GetBytes(this._highProcessValue), 0, data, 11 + dataPos, 4);
		}

		#endregion
	}
}
