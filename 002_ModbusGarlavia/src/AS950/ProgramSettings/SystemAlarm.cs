using System;

namespace Modbus.Garlavia.AS950.ProgramSettings
{
	/// <summary>
	/// One system alarm entry, stored as two consecutive bytes in program memory: source, then
	/// action.
	/// </summary>
	public class SystemAlarm : ISystemAlarm
	{
		private Enumerations.SystemAlarmSourceType _alarmSource;
		private Enumerations.AlarmActionType _alarmAction;

		/// <summary>
		/// Sets defaults without raising OnDataChanged, since no handler can be attached yet.
		/// </summary>
		public SystemAlarm()
		{
			Clear(false);
		}

		public Enumerations.SystemAlarmSourceType AlarmSource
		{
			get { return this._alarmSource; }
			set { this._alarmSource = value; DoDataChanged("AlarmSource"); }
		}

		public Enumerations.AlarmActionType AlarmAction
		{
			get { return this._alarmAction; }
			set { this._alarmAction = value; DoDataChanged("AlarmAction"); }
		}

		internal event EventHandler<DataChangedEventArgs> OnDataChanged;

		protected virtual void DoDataChanged(string dataName)
		{
			if (OnDataChanged != null)
				OnDataChanged(this, new DataChangedEventArgs(dataName));
		}

		/// <summary>
		/// Resets to NotAssigned and LogOnly, then raises one change event with an empty name to
		/// mean all fields changed.
		/// </summary>
		public void Clear()
		{
			Clear(true);
		}

		private void Clear(bool callDataChangedEvent)
		{
			this._alarmSource = Enumerations.SystemAlarmSourceType.NotAssigned;
			this._alarmAction = Enumerations.AlarmActionType.LogOnly;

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
			// Reset first so the object never keeps values from before the load if the version is
			// rejected.
			Clear(false);

			// Template versions 1 to 3 share the same two-byte layout. Any other version throws
			// before the fields are read.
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

			// A single event with an empty name is raised after loading, so per-field events are
			// not fired during it.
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
			// The whole program block must be at least 2505 bytes. dataPos itself is not checked,
			// so an offset past the end throws from the array index.
			if (data.Length < 2505)
				throw new ArgumentException("Size incorrect.", "data");

			this._alarmSource = (Enumerations.SystemAlarmSourceType)data[dataPos];
			this._alarmAction = (Enumerations.AlarmActionType)data[dataPos + 1];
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

			data[dataPos] = (byte)this._alarmSource;
			data[dataPos + 1] = (byte)this._alarmAction; 
		}
	} //END: SystemAlarm
} //END: Modbus.Garlavia.AS950.ProgramSettings
