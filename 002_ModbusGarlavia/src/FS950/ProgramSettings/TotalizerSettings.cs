/*
 * Holds totalizer settings for four ports, an internal analog input, two IO9000 analog inputs and
 * a mechanical totalizer, and copies them to and from a flat byte buffer. Every property setter
 * stores its value and then raises OnDataChanged with the property's name. Clear and LoadFromBytes
 * instead write the private fields directly and raise a single event with an empty name.
 * LoadFromBytes and SaveToBytes accept template versions 1 through 3, and all of them use the same
 * 32-byte version-1 layout starting at dataPos.
 */
using System;
using Modbus.Garlavia.FS950.Enumerations;

namespace Modbus.Garlavia.FS950.ProgramSettings
{
    public class TotalizerSettings : ITotalizerSettings
    {
        /// <summary>
        /// Raised with the changed property's name after each setter runs, and with an empty name
        /// after Clear() or a load replaces every value at once; the constructor and SaveToBytes
        /// never raise it.
        /// </summary>
        public event EventHandler<DataChangedEventArgs> OnDataChanged;

        #region PrivateFields

        /// <summary>
        /// Each source uses the same three-field group of enable flag, display unit and scaling
        /// factor; the group's index times three gives its first byte offset in the version-1
        /// record, e.g. port 3 is group 2 at offsets 6, 7 and 8.
        /// </summary>
        private bool _isPort1Enable;
        private UnitType _port1DisplayUnit;
        private TotalizerScalingFactorType _port1ScalingFactor;
        private bool _isPort2Enable;
        private UnitType _port2DisplayUnit;
        private TotalizerScalingFactorType _port2ScalingFactor;
        private bool _isPort3Enable;
        private UnitType _port3DisplayUnit;
        private TotalizerScalingFactorType _port3ScalingFactor;
        private bool _isPort4Enable;
        private UnitType _port4DisplayUnit;
        private TotalizerScalingFactorType _port4ScalingFactor;
        private bool _isInternalAIEnable;
        private UnitType _internalAIDisplayUnit;
        private TotalizerScalingFactorType _internalAIScalingFactor;
        private bool _isIO9000AI1Enable;
        private UnitType _iO9000AI1DisplayUnit;
        private TotalizerScalingFactorType _iO9000AI1ScalingFactor;
        private bool _isIO9000AI2Enable;
        private UnitType _iO9000AI2DisplayUnit;
        private TotalizerScalingFactorType _iO9000AI2ScalingFactor;
        /// <summary>
        /// The mechanical totalizer fields break the three-byte pattern and occupy offsets 21 to 31
        /// of the record, including one 4-byte float and two 2-byte counts.
        /// </summary>
        private bool _isMechanicalTotalizerEnable;
        private UnitType _mechanicalTotalizerUnit;
        private float _mechanicalTotalizerVolumePerPulse;
        private MechanicalTotalizerFlowSourceType _mechanicalTotalizerFlowSource;
        private int _mechanicalTotalizerPulseWidth;
        private int _mechanicalTotalizerDelayBetweenPulses;

        #endregion PrivateFields

        /// <summary>
        /// Uses the silent Clear so the new instance starts at defaults without calling
        /// DoDataChanged; no handler can be attached before the constructor finishes in any case.
        /// </summary>
        public TotalizerSettings()
        {
            Clear(false);
        }

        #region ITotalizerSettings properties

        /// <summary>
        /// Like every setter below, this one does no range checking and raises OnDataChanged on
        /// each assignment, even when the new value equals the old one.
        /// </summary>
        public bool IsPort1Enable
        {
            get { return _isPort1Enable; }
            set
            {
                _isPort1Enable = value;
                DoDataChanged("IsPort1Enable");
            }
        }

        public UnitType Port1DisplayUnit
        {
            get { return _port1DisplayUnit; }
            set
            {
                _port1DisplayUnit = value;
                DoDataChanged("Port1DisplayUnit");
            }
        }

        public TotalizerScalingFactorType Port1ScalingFactor
        {
            get { return _port1ScalingFactor; }
            set
            {
                _port1ScalingFactor = value;
                DoDataChanged("Port1ScalingFactor");
            }
        }

        public bool IsPort2Enable
        {
            get { return _isPort2Enable; }
            set
            {
                _isPort2Enable = value;
                DoDataChanged("IsPort2Enable");
            }
        }

        public UnitType Port2DisplayUnit
        {
            get { return _port2DisplayUnit; }
            set
            {
                _port2DisplayUnit = value;
                DoDataChanged("Port2DisplayUnit");
            }
        }

        public TotalizerScalingFactorType Port2ScalingFactor
        {
            get { return _port2ScalingFactor; }
            set
            {
                _port2ScalingFactor = value;
                DoDataChanged("Port2ScalingFactor");
            }
        }

        public bool IsPort3Enable
        {
            get { return _isPort3Enable; }
            set
            {
                _isPort3Enable = value;
                DoDataChanged("IsPort3Enable");
            }
        }

        public UnitType Port3DisplayUnit
        {
            get { return _port3DisplayUnit; }
            set
            {
                _port3DisplayUnit = value;
                DoDataChanged("Port3DisplayUnit");
            }
        }

        public TotalizerScalingFactorType Port3ScalingFactor
        {
            get { return _port3ScalingFactor; }
            set
            {
                _port3ScalingFactor = value;
                DoDataChanged("Port3ScalingFactor");
            }
        }

        public bool IsPort4Enable
        {
            get { return _isPort4Enable; }
            set
            {
                _isPort4Enable = value;
                DoDataChanged("IsPort4Enable");
            }
        }

        public UnitType Port4DisplayUnit
        {
            get { return _port4DisplayUnit; }
            set
            {
                _port4DisplayUnit = value;
                DoDataChanged("Port4DisplayUnit");
            }
        }

        public TotalizerScalingFactorType Port4ScalingFactor
        {
            get { return _port4ScalingFactor; }
            set
            {
                _port4ScalingFactor = value;
                DoDataChanged("Port4ScalingFactor");
            }
        }

        public bool IsInternalAIEnable
        {
            get { return _isInternalAIEnable; }
            set
            {
                _isInternalAIEnable = value;
                DoDataChanged("IsInternalAIEnable");
            }
        }

        public UnitType InternalAIDisplayUnit
        {
            get { return _internalAIDisplayUnit; }
            set
            {
                _internalAIDisplayUnit = value;
                DoDataChanged("InternalAIDisplayUnit");
            }
        }

        public TotalizerScalingFactorType InternalAIScalingFactor
        {
            get { return _internalAIScalingFactor; }
            set
            {
                _internalAIScalingFactor = value;
                DoDataChanged("InternalAIScalingFactor");
            }
        }

        public bool IsIO9000AI1Enable
        {
            get { return _isIO9000AI1Enable; }
            set
            {
                _isIO9000AI1Enable = value;
                DoDataChanged("IsIO9000AI1Enable");
            }
        }

        public UnitType IO9000AI1DisplayUnit
        {
            get { return _iO9000AI1DisplayUnit; }
            set
            {
                _iO9000AI1DisplayUnit = value;
                DoDataChanged("IO9000AI1DisplayUnit");
            }
        }

        public TotalizerScalingFactorType IO9000AI1ScalingFactor
        {
            get { return _iO9000AI1ScalingFactor; }
            set
            {
                _iO9000AI1ScalingFactor = value;
                DoDataChanged("IO9000AI1ScalingFactor");
            }
        }

        public bool IsIO9000AI2Enable
        {
            get { return _isIO9000AI2Enable; }
            set
            {
                _isIO9000AI2Enable = value;
                DoDataChanged("IsIO9000AI2Enable");
            }
        }

        public UnitType IO9000AI2DisplayUnit
        {
            get { return _iO9000AI2DisplayUnit; }
            set
            {
                _iO9000AI2DisplayUnit = value;
                DoDataChanged("IO9000AI2DisplayUnit");
            }
        }

        public TotalizerScalingFactorType IO9000AI2ScalingFactor
        {
            get { return _iO9000AI2ScalingFactor; }
            set
            {
                _iO9000AI2ScalingFactor = value;
                DoDataChanged("IO9000AI2ScalingFactor");
            }
        }

        public bool IsMechanicalTotalizerEnable
        {
            get { return _isMechanicalTotalizerEnable; }
            set
            {
                _isMechanicalTotalizerEnable = value;
                DoDataChanged("IsMechanicalTotalizerEnable");
            }
        }

        public UnitType MechanicalTotalizerUnit
        {
            get { return _mechanicalTotalizerUnit; }
            set
            {
                _mechanicalTotalizerUnit = value;
                DoDataChanged("MechanicalTotalizerUnit");
            }
        }

        /// <summary>
        /// Serialized as the host's 4-byte float representation at offset 23 of the record.
        /// </summary>
        public float MechanicalTotalizerVolumePerPulse
        {
            get { return _mechanicalTotalizerVolumePerPulse; }
            set
            {
                _mechanicalTotalizerVolumePerPulse = value;
                DoDataChanged("MechanicalTotalizerVolumePerPulse");
            }
        }

        public MechanicalTotalizerFlowSourceType MechanicalTotalizerFlowSource
        {
            get { return _mechanicalTotalizerFlowSource; }
            set
            {
                _mechanicalTotalizerFlowSource = value;
                DoDataChanged("MechanicalTotalizerFlowSource");
            }
        }

        /// <summary>
        /// Held as an int but serialized in only two bytes, so only values 0 through 65535 come
        /// back unchanged after a save and reload; the delay below follows the same rule.
        /// </summary>
        public int MechanicalTotalizerPulseWidth
        {
            get { return _mechanicalTotalizerPulseWidth; }
            set
            {
                _mechanicalTotalizerPulseWidth = value;
                DoDataChanged("MechanicalTotalizerPulseWidth");
            }
        }

        public int MechanicalTotalizerDelayBetweenPulses
        {
            get { return _mechanicalTotalizerDelayBetweenPulses; }
            set
            {
                _mechanicalTotalizerDelayBetweenPulses = value;
                DoDataChanged("MechanicalTotalizerDelayBetweenPulses");
            }
        }

        #endregion ITotalizerSettings properties


        /// <summary>
        /// Invokes handlers only when at least one is attached; because it is protected virtual, a
        /// derived class can override it to intercept every notification, including the ones from
        /// Clear() and LoadFromBytes.
        /// </summary>
        protected virtual void DoDataChanged(string dataName)
        {
            if (OnDataChanged != null)
                OnDataChanged(this, new DataChangedEventArgs(dataName));
        }

        /// <summary>
        /// Public reset: restores all defaults, then raises one OnDataChanged with an empty name
        /// instead of one event per property.
        /// </summary>
        public void Clear()
        {
            Clear(true);
        }

        /// <summary>
        /// Writes fields directly and bypasses the setters, so no per-property events fire; the
        /// flag only decides whether one summary event follows. The defaults are: every source
        /// disabled, unit Gallons, scaling x1, and the mechanical totalizer at flow source INVALID
        /// with zero volume, width and delay.
        /// </summary>
        private void Clear(bool callDataChangedEvent)
        {
            _isPort1Enable = false;
            _port1DisplayUnit = UnitType.Gallons;
            _port1ScalingFactor = TotalizerScalingFactorType.x1;

            _isPort2Enable = false;
            _port2DisplayUnit = UnitType.Gallons;
            _port2ScalingFactor = TotalizerScalingFactorType.x1;

            _isPort3Enable = false;
            _port3DisplayUnit = UnitType.Gallons;
            _port3ScalingFactor = TotalizerScalingFactorType.x1;

            _isPort4Enable = false;
            _port4DisplayUnit = UnitType.Gallons;
            _port4ScalingFactor = TotalizerScalingFactorType.x1;

            _isInternalAIEnable = false;
            _internalAIDisplayUnit = UnitType.Gallons;
            _internalAIScalingFactor = TotalizerScalingFactorType.x1;

            _isIO9000AI1Enable = false;
            _iO9000AI1DisplayUnit = UnitType.Gallons;
            _iO9000AI1ScalingFactor = TotalizerScalingFactorType.x1;

            _isIO9000AI2Enable = false;
            _iO9000AI2DisplayUnit = UnitType.Gallons;
            _iO9000AI2ScalingFactor = TotalizerScalingFactorType.x1;

            _isMechanicalTotalizerEnable = false;
            _mechanicalTotalizerUnit = UnitType.Gallons;
            _mechanicalTotalizerVolumePerPulse = 0f;
            _mechanicalTotalizerFlowSource = MechanicalTotalizerFlowSourceType.INVALID;
            _mechanicalTotalizerPulseWidth = 0;
            _mechanicalTotalizerDelayBetweenPulses = 0;

            if (callDataChangedEvent)
            {
                DoDataChanged("");
            }
        }

        /// <summary>
        /// Versions 1, 2 and 3 share one layout. The closing event fires only after a successful
        /// read; if the switch or the read throws, no event is raised.
        /// </summary>
        public void LoadFromBytes(byte[] data, int dataPos, byte programTemplateVersion)
        {
            // Clearing first means a failed load leaves defaults or a partly read record, never a
            // mix with the previous values; an unsupported version leaves the object fully reset.
            Clear(false);
            switch (programTemplateVersion)
            {
                case 3:
                case 2:
                case 1:
                    LoadFromBytesVersion1(data, dataPos);
                    break;
                default:
                    throw new ArgumentOutOfRangeException("programTemplateVersion");
            }
            // One event with an empty name announces that all fields were replaced.
            DoDataChanged("");
        }

        /// <summary>
        /// Only writes into the caller's buffer: it changes no state and raises no event, and an
        /// unsupported version throws before any byte is written.
        /// </summary>
        public void SaveToBytes(byte[] data, int dataPos, byte programTemplateVersion)
        {
            switch (programTemplateVersion)
            {
                case 3:
                case 2:
                case 1:
                    SaveToBytesVersion1(data, dataPos);
                    break;
                default:
                    throw new ArgumentOutOfRangeException("programTemplateVersion");
            }
        }

        /// <summary>
        /// Reads the 32-byte record at dataPos. The size check only requires the whole buffer to
        /// hold at least 2750 bytes, while the record itself spans dataPos through dataPos + 31.
        /// </summary>
        internal void LoadFromBytesVersion1(byte[] data, int dataPos)
        {
            if (data.Length < 2750)
            {
                throw new ArgumentException("Size incorrect.", "data");
            }

            // Any nonzero byte reads as enabled, e.g. 0x05 becomes true, and a later save writes
            // it back as 1.
            _isPort1Enable = (data[0 + dataPos] != 0);
            // Byte-to-enum casts are not validated, so a byte with no matching UnitType or scaling
            // member still loads as that numeric value.
            _port1DisplayUnit = (UnitType) data[1 + dataPos];
            _port1ScalingFactor = (TotalizerScalingFactorType)data[2 + dataPos];

            _isPort2Enable = (data[3 + dataPos] != 0);
            _port2DisplayUnit = (UnitType)data[4 + dataPos];
            _port2ScalingFactor = (TotalizerScalingFactorType)data[5 + dataPos];

            _isPort3Enable = (data[6 + dataPos] != 0);
            _port3DisplayUnit = (UnitType)data[7 + dataPos];
            _port3ScalingFactor = (TotalizerScalingFactorType)data[8 + dataPos];

            _isPort4Enable = (data[9 + dataPos] != 0);
            _port4DisplayUnit = (UnitType)data[10 + dataPos];
            _port4ScalingFactor = (TotalizerScalingFactorType)data[11 + dataPos];

            _isInternalAIEnable = (data[12 + dataPos] != 0);
            _internalAIDisplayUnit = (UnitType)data[13 + dataPos];
            _internalAIScalingFactor = (TotalizerScalingFactorType)data[14 + dataPos];

            _isIO9000AI1Enable = (data[15 + dataPos] != 0);
            _iO9000AI1DisplayUnit = (UnitType)data[16 + dataPos];
            _iO9000AI1ScalingFactor = (TotalizerScalingFactorType)data[17 + dataPos];

            _isIO9000AI2Enable = (data[18 + dataPos] != 0);
            _iO9000AI2DisplayUnit = (UnitType)data[19 + dataPos];
            _iO9000AI2ScalingFactor = (TotalizerScalingFactorType)data[20 + dataPos];

            _isMechanicalTotalizerEnable = (data[21 + dataPos] != 0);
            _mechanicalTotalizerUnit = (UnitType)data[22 + dataPos];
            // BitConverter reads in the host's byte order, which matches what SaveToBytesVersion1
            // writes on the same machine.
            _mechanicalTotalizerVolumePerPulse = BitConverter.ToSingle(data, dataPos + 23);
            _mechanicalTotalizerFlowSource = (MechanicalTotalizerFlowSourceType)data[dataPos + 27];
            // Offsets 28-29 and 30-31 are read as unsigned 16-bit values, so a loaded pulse width
            // or delay always falls between 0 and 65535.
            _mechanicalTotalizerPulseWidth = BitConverter.ToUInt16(data, dataPos + 28);
            _mechanicalTotalizerDelayBetweenPulses = BitConverter.ToUInt16(data, dataPos + 30);
        }

        /// <summary>
        /// Writes the same 32-byte layout that LoadFromBytesVersion1 reads and touches only offsets
        /// dataPos through dataPos + 31; the 2750-byte minimum is checked before the first write.
        /// </summary>
        internal void SaveToBytesVersion1(byte[] data, int dataPos)
        {
            if (data.Length < 2750)
            {
                throw new ArgumentException("Size incorrect.", "data");
            }

            // Enable flags are always written as exactly 0 or 1.
            data[0 + dataPos] = (byte) (_isPort1Enable ? 1 : 0);
            data[1 + dataPos] = (byte)_port1DisplayUnit;
            data[2 + dataPos] = (byte) _port1ScalingFactor;

            data[3 + dataPos] = (byte)(_isPort2Enable ? 1 : 0);
            data[4 + dataPos] = (byte)_port2DisplayUnit;
            data[5 + dataPos] = (byte)_port2ScalingFactor;

            data[6 + dataPos] = (byte)(_isPort3Enable ? 1 : 0);
            data[7 + dataPos] = (byte)_port3DisplayUnit;
            data[8 + dataPos] = (byte)_port3ScalingFactor;

            data[9 + dataPos] = (byte)(_isPort4Enable ? 1 : 0);
            data[10 + dataPos] = (byte)_port4DisplayUnit;
            data[11 + dataPos] = (byte)_port4ScalingFactor;

            data[12 + dataPos] = (byte)(_isInternalAIEnable ? 1 : 0);
            data[13 + dataPos] = (byte)_internalAIDisplayUnit;
            data[14 + dataPos] = (byte)_internalAIScalingFactor;

            data[15 + dataPos] = (byte)(_isIO9000AI1Enable ? 1 : 0);
            data[16 + dataPos] = (byte)_iO9000AI1DisplayUnit;
            data[17 + dataPos] = (byte)_iO9000AI1ScalingFactor;

            data[18 + dataPos] = (byte)(_isIO9000AI2Enable ? 1 : 0);
            data[19 + dataPos] = (byte)_iO9000AI2DisplayUnit;
            data[20 + dataPos] = (byte)_iO9000AI2ScalingFactor;

            data[21 + dataPos] = (byte)(_isMechanicalTotalizerEnable ? 1 : 0);
            data[22 + dataPos] = (byte)_mechanicalTotalizerUnit;
            // GetBytes on a float yields four bytes, and all of them are copied to offsets 23 to
            // 26.
            Array.Copy(BitConverter.GetBytes(_mechanicalTotalizerVolumePerPulse), 0, data, 23 + dataPos, 4);
            data[27 + dataPos] = (byte)_mechanicalTotalizerFlowSource;
            // GetBytes on an int yields four bytes and only the first two are copied; on a
            // little-endian host those are the low 16 bits, e.g. 300 (0x012C) is written as 2C 01,
            // while 70000 would reload as 4464.
            Array.Copy(BitConverter.GetBytes(_mechanicalTotalizerPulseWidth), 0, data, 28 + dataPos, 2);
            Array.Copy(BitConverter.GetBytes(_mechanicalTotalizerDelayBetweenPulses), 0, data, 30 + dataPos, 2);
        }
    }
}
