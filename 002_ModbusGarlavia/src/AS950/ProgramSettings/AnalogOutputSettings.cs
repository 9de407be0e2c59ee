namespace Modbus.Garlavia.AS950.ProgramSettings
{
	using System;
	using Modbus.Garlavia.AS950.Enumerations;

	/// <summary>
	/// Analog output settings.
	/// </summary>
	public class AnalogOutputSettings : IAnalogOutputSettings
	{
		#region Members

		/// <summary>
		/// Is channel enabled.
		/// </summary>
		private bool _isEnabled;

		/// <summary>
		/// Log channel source.
		/// </summary>
		private LogChannelSourceType _logChannelSource;

		/// <summary>
		/// Channel loop scale.
		/// </summary>
		private LoopScaleType _loopScale;

		/// <summary>
		/// Channel loop power.
		/// </summary>
		private LoopPowerType _loopPower;

		/// <summary>
		/// Custom low loop value.
		/// </summary>
		private Single _userLowLoopValue;

		/// <summary>
		/// Custom high loop value.
		/// </summary>
		private Single _userHighLoopValue;

		/// <summary>
		/// Low process value.
		/// </summary>
		private float _lowProcessValue;

		/// <summary>
		/// High process value.
		/// </summary>
		private float _highProcessValue;

		/// <summary>
		/// Error loop value.
		/// </summary>
		private float _errorLoopValue;

		#endregion

		#region Constructor

		/// <summary>
		/// Analog output settings.
		/// </summary>
		/// <param name="analogOutputIndex">Analog output index (0 - AO1, 1 - AO2, 2 - AO3).</param>
		public AnalogOutputSettings(byte analogOutputIndex)
		{
			// Only indices 0 to 2 are accepted; any larger value throws before any field is set.
			if (analogOutputIndex > 2)
			{
				throw new ArgumentOutOfRangeException("analogOutputIndex");
			}

			this.AnalogOutputIndex = analogOutputIndex;

			// Defaults are applied without raising the change event, since no handler can be
			// attached yet during construction.
			this.Clear(false);
		}

		#endregion

		#region Properties

		/// <summary>
		/// Analog output index (0 - AO1, 1 - AO2, 2 - AO3).
		/// </summary>
		public byte AnalogOutputIndex { get; private set; }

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
		/// Log channel source.
		/// </summary>
		public LogChannelSourceType LogChannelSource
		{
			get { return this._logChannelSource; }
			set
			{
				this._logChannelSource = value;
				this.DoDataChanged("LogChannelSource");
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
		/// Channel loop power.
		/// </summary>
		public LoopPowerType LoopPower
		{
			get { return this._loopPower; }
			set
			{
				this._loopPower = value;
				this.DoDataChanged("LoopPower");
			}
		}

		/// <summary>
		/// Custom low loop value.
		/// </summary>
		public Single UserLowLoopValue
		{
			get { return this._userLowLoopValue; }
			set
			{
				this._userLowLoopValue = value;
				this.DoDataChanged("UserLowLoopValue");
			}
		}

		/// <summary>
		/// Custom high loop value.
		/// </summary>
		public Single UserHighLoopValue
		{
			get { return this._userHighLoopValue; }
			set
			{
				this._userHighLoopValue = value;
				this.DoDataChanged("UserHighLoopValue");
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

		/// <summary>
		/// Error loop value.
		/// </summary>
		public float ErrorLoopValue
		{
			get { return this._errorLoopValue; }
			set
			{
				this._errorLoopValue = value;
				this.DoDataChanged("ErrorLoopValue");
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
		/// Clear analog output.
		/// </summary>
		public void Clear()
		{
			this.Clear(true);
		}

		/// <summary>
		/// Clear analog output to defaults.
		/// </summary>
		/// <param name="callDataChangedEvent">Call data changed event when properties are changed.</param>
		private void Clear(bool callDataChangedEvent)
		{
			this._isEnabled = false;
			this._logChannelSource = LogChannelSourceType.LogChannel1;
			this._loopScale = LoopScaleType.mA0to20;
			this._loopPower = LoopPowerType.Internal;
			// This marks the custom loop value as not set. It is an ordinary float of that size,
			// not a NaN, so a NaN check will not find it.
			this._userLowLoopValue = 2143289344.0f;    // invalid value
			this._userHighLoopValue = 2143289344.0f;   // invalid value
			this._lowProcessValue = 0.0f;       // Default 0
			this._highProcessValue = 100.0f;    // Default 100
			// The error loop value defaults to 3.0, which lies outside the default 0 to 20 scale.
			this._errorLoopValue = 3.0f;    // Default 3.0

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
			// The enum bytes are cast without a range check, so unknown values are kept as is.
			this._logChannelSource = (LogChannelSourceType)(int)data[1 + dataPos];
			this._loopScale = (LoopScaleType)(int)data[2 + dataPos];
			this._loopPower = (LoopPowerType)(int)data[3 + dataPos];
			// The layout is 24 bytes: four single bytes at offsets 0 to 3, then five floats at 4,
			// 8, 12, 16 and 20. For example, with dataPos 100 the error value sits at bytes 120 to
			// 123.
			this._userLowLoopValue = BitConverter.ToSingle(data, 4 + dataPos);
			this._userHighLoopValue = BitConverter.ToSingle(data, 8 + dataPos);
			this._lowProcessValue = BitConverter.ToSingle(data, 12 + dataPos);
			this._highProcessValue = BitConverter.ToSingle(data, 16 + dataPos);
			this._errorLoopValue = BitConverter.ToSingle(data, 20 + dataPos);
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
			data[1 + dataPos] = (byte)this._logChannelSource;
			data[2 + dataPos] = (byte)this._loopScale;
			data[3 + dataPos] = (byte)this._loopPower;
			// Each float is copied as exactly 4 bytes in the machine's byte order.
			Array.Copy(BitConverter.GetBytes(this._userLowLoopValue), 0, data, 4 + dataPos, 4);
			Array.Copy(BitConverter.GetBytes(this._userHighLoopValue), 0, data, 8 + dataPos, 4);
			Array.Copy(BitConverter.GetBytes(this._lowProcessValue), 0, data, 12 + dataPos, 4);
			Array.Copy(BitConverter.GetBytes(this._highProcessValue), 0, data, 16 + dataPos, 4);
			Array.Copy(BitConverter.GetBytes(this._errorLoopValue), 0, data, 20 + dataPos, 4);
		}

		#endregion
	}
}
