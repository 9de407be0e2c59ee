/*
 * Holds the settings of one sampler program (index 0 or 1) in private fields and exposes each
 * through a property or an indexed get/set pair that raises the internal OnDataChanged event
 * naming what changed. It also converts the whole set to and from a fixed byte layout. Clear puts
 * every field back to its default, and the constructor, Clear() and LoadFromBytes all run it
 * first, so a load starts from defaults and any field a layout version does not carry keeps its
 * default. LoadFromBytes and SaveToBytes dispatch on a layout version number from 1 to 3. Version
 * 1 spans 531 bytes; version 2 adds the first bottle position at offset 530 (532 bytes); version 3
 * drops the per-pulse volume and adds the end duration, moving most earlier offsets down by two.
 * Bulk changes raise a single event with an empty name rather than one event per field.
 */
using System;
using Modbus.Garlavia.AS950.Enumerations;

namespace Modbus.Garlavia.AS950.ProgramSettings
{
    /// <summary>
    /// Public setters and Set methods write their field and then raise OnDataChanged. Clear and the
    /// versioned loaders write fields directly, so a whole batch of changes produces at most one
    /// event.
    /// </summary>
    public class SampleProgramSettings : ISampleProgramSettings
    {
        /// <summary>
        /// Backing fields are written only by the setters below, Clear and the LoadFromBytesVersion
        /// methods. Each field's serialized width follows its type: byte and enum fields take one
        /// byte, ushort two, float four.
        /// </summary>
        private byte _bottleAllocation;
        private bool _isVariableSampleVolumeModeEnabled;
        private FlowSourceType _variableVolumeFlowSource;
        private UnitType _variableVolumeFlowUnit;
        private ushort _variableVolumePerFlowPulse;
        private float _variableVolumeLowFlowRate;
        private ushort _variableVolumeLowFlowSampleVolume;
        private float _variableVolumeHighFlowRate;
        private ushort _variableVolumeHighFlowSampleVolume;
        private ushort _sampleVolume;
        private SamplePacingModeType _samplePacingMode;
        private FlowSourceType _flowPaceSource;
        private UnitType _flowPaceUnit;
        private bool _isFlowPaceOverrideEnabled;
        private ushort _flowPaceOverrideTime;
        /// <summary>
        /// Fixed at 100 slots, the bound that GetPacingInterval and SetPacingInterval check. Every
        /// layout version serializes all 100 as consecutive 4-byte floats (400 bytes), whatever
        /// NumberOfPacingIntervals says.
        /// </summary>
        private readonly float[] _pacingIntervals = new float[100];
        /// <summary>
        /// Stored and serialized as a single byte, separate from how many of the 100 interval slots
        /// hold values.
        /// </summary>
        private byte _numberOfPacingIntervals;
        private SamplerEventPaceType _eventPaceType;
        /// <summary>
        /// Bit mask with one bit per alarm index 0 to 15. Bit n set means alarm n counts for event
        /// pacing.
        /// </summary>
        private ushort _eventPaceAlarmSourceFlags;
        private SamplerAlarmLogicType _eventPaceAlarmLogic;
        private ProgramStartModeType _programStartModeType;
        private DelayModeType _delayMode;
        private float _delayDuration;
        private FlowSourceType _delayFlowSource;
        private UnitType _delayFlowUnit;
        private byte _numberOfStartStopIntervals;
        /// <summary>
        /// Twelve slots, each serialized as three bytes (hour, minute, day of week), so the start
        /// block is 36 bytes in every layout.
        /// </summary>
        private readonly StartStopIntervalTime[] _startIntervals = new StartStopIntervalTime[12];
        /// <summary>
        /// Same shape as the start array. In each layout the stop block begins immediately after
        /// the 36-byte start block.
        /// </summary>
        private readonly StartStopIntervalTime[] _stopIntervals = new StartStopIntervalTime[12];
        private SamplerSetpointType _setpointType;
        private SamplerSetpointControlType _setpointControl;
        /// <summary>
        /// Bit mask for setpoint alarms, laid out like the event pace mask: bit n stands for alarm
        /// index n, 0 to 15.
        /// </summary>
        private ushort _setpointAlarmSourceFlags;
        private SamplerAlarmLogicType _setpointAlarmLogic;
        private SamplerProgramEndModeType _programEndMode;
        private ushort _programEndRunSamples;
        /// <summary>
        /// Serialized as a 4-byte unsigned seconds value through Y2KTime, not as a .NET DateTime.
        /// </summary>
        private DateTime _programEndDateTime;
        private ushort _programEndDuration;
        private DistributionModeType _distributionMode;
        private ushort _distributionSamplesPerBottle;
        private byte _distributionBottlesPerSample;
        private ushort _distributionTimeDuration;
        private byte _distribrutionFirstBottlePosition;
        private FirstSampleStartType _firstSampleType;
        #region General
        /// <summary>
        /// Constructor for invoking SampleProgramSettings
        /// </summary>
        /// <param name="sampleProgramIndex">Value of sample program that is 0, based on 950 format</param>
        public SampleProgramSettings(byte sampleProgramIndex)
        {
            // The parameter is a byte, so negative values cannot occur; only 0 and 1 get past this
            // check.
            if (sampleProgramIndex > 1)
                throw new ArgumentOutOfRangeException("sampleProgramIndex");
            // The setter is private, and nothing else in this class assigns it, so the index stays
            // fixed for the object's lifetime.
            SampleProgramIndex = sampleProgramIndex;
            int i;
            // Fills every slot of both interval arrays so that no slot is null before Clear runs.
            for (i = 0; i < _startIntervals.Length; i++)
                _startIntervals[i] = new StartStopIntervalTime();
            for (i = 0; i < _stopIntervals.Length; i++)
                _stopIntervals[i] = new StartStopIntervalTime();
            // Passes false so that building the object sets the defaults without raising
            // OnDataChanged.
            Clear(false);
        }
        /// <summary>
        /// Gets the index of the sample program that the object is configured for
        /// </summary>
        public byte SampleProgramIndex { get; private set; }
        #endregion
        #region Program (Workflow) Settings

        /// <summary>
        /// Gets or sets the bottle allocation. Default is 1.
        /// </summary>
        public byte BottleAllocation
        {
            get { return _bottleAllocation; }
            // Each setter in this region stores the value and then raises OnDataChanged with the
            // property name. It raises the event even when the new value equals the old one.
            set { _bottleAllocation = value; DoDataChanged("BottleAllocation"); }
        }
        /// <summary>
        /// Gets or sets that defines if an Aux input is used to determine if the variable volume sampling mode is enabled. Default is false.
        /// </summary>
        public bool IsVariableSampleVolumeModeEnabled
        {
            get { return _isVariableSampleVolumeModeEnabled; }
            set { _isVariableSampleVolumeModeEnabled = value; DoDataChanged("IsVariableSampleVolumeModeEnabled"); }
        }
        /// <summary>
        /// Gets or sets that defines the Aux input flow source (if any) to use for variable volume selection.
        /// </summary>
        public FlowSourceType VariableVolumeFlowSource
        {
            get { return _variableVolumeFlowSource; }
            set { _variableVolumeFlowSource = value; DoDataChanged("VariableVolumeFlowSource"); }
        }
        /// <summary>
        /// Gets or sets that defines the engineering unit the program is using for variable volume sampling.
        /// </summary>
        public UnitType VariableVolumeFlowUnit
        {
            get { return _variableVolumeFlowUnit; }
            set { _variableVolumeFlowUnit = value; DoDataChanged("VariableVolumeFlowUnit"); }
        }

        /// <summary>
        /// Gets or sets that defines the flow of each pulse if the user has chosen to use a pulse input as the flow sourse
        /// </summary>
        public ushort VariableVolumePerFlowPulse
        {
            // Only layout versions 1 and 2 carry this value. After a version 3 load it keeps the
            // Clear default of 200.
            get { return _variableVolumePerFlowPulse; }
            set { _variableVolumePerFlowPulse = value; DoDataChanged("VariableVolumePerFlowPulse"); }
        }
        /// <summary>
        /// Gets or sets the lower bound of the adjustable flow
        /// </summary>
        public float VariableVolumeLowFlowRate
        {
            get { return _variableVolumeLowFlowRate; }
            set { _variableVolumeLowFlowRate = value; DoDataChanged("VariableVolumeLowFlowRate"); }
        }
        /// <summary>
        /// Gets or sets the volume of samples that are taken at the lowest permited flow
        /// </summary>
        public ushort VariableVolumeLowFlowSampleVolume
        {
            get { return _variableVolumeLowFlowSampleVolume; }
            set { _variableVolumeLowFlowSampleVolume = value; DoDataChanged("VariableVolumeLowFlowSampleVolume"); }
        }
        /// <summary>
        /// Gets or sets the higher bound of the adjustable flow selection
        /// </summary>
        public float VariableVolumeHighFlowRate
        {
            get { return _variableVolumeHighFlowRate; }
            set { _variableVolumeHighFlowRate = value; DoDataChanged("VariableVolumeHighFlowRate"); }
        }
        /// <summary>
        /// Gets or sets the volume of samples that are taken at the highest flow rate
        /// </summary>
        public ushort VariableVolumeHighFlowSampleVolume
        {
            get { return _variableVolumeHighFlowSampleVolume; }
            set { _variableVolumeHighFlowSampleVolume = value; DoDataChanged("VariableVolumeHighFlowSampleVolume"); }
        }
        /// <summary>
        /// Gets or sets the fixed sample volume for when variable volume mode is disabled
        /// </summary>
        public ushort SampleVolume
        {
            get { return _sampleVolume; }
            set { _sampleVolume = value; DoDataChanged("SampleVolume"); }
        }
        /// <summary>
        /// Gets or sets that defines the sample pacing mode used by the sample program.
        /// </summary>
        public SamplePacingModeType SamplePacingMode
        {
            get { return _samplePacingMode; }
            set { _samplePacingMode = value; DoDataChanged("SamplePacingMode"); }
        }
        /// <summary>
        /// Gets or sets that defines the Aux input flow source (if any) used for paced sampling.
        /// </summary>
        public FlowSourceType FlowPaceSource
        {
            get { return _flowPaceSource; }
            set { _flowPaceSource = value; DoDataChanged("FlowPaceSource"); }
        }
        /// <summary>
        /// Gets or sets that defines the engineering unit the program is using for paced sampling.
        /// </summary>
        public UnitType FlowPaceUnit
        {
            get { return _flowPaceUnit; }
            set { _flowPaceUnit = value; DoDataChanged("FlowPaceUnit"); }
        }

        /// <summary>
        /// Gets or sets that defines if the program is to use a pace override.
        /// </summary>
        public bool IsFlowPaceOverrideEnabled
        {
            get { return _isFlowPaceOverrideEnabled; }
            set { _isFlowPaceOverrideEnabled = value; DoDataChanged("IsFlowPaceOverrideEnabled"); }
        }
        /// <summary>
        /// Gets or sets that defines the flow pace override timeout in minutes.
        /// </summary>
        public ushort FlowPaceOverrideTime
        {
            get { return _flowPaceOverrideTime; }
            set { _flowPaceOverrideTime = value; DoDataChanged("FlowPaceOverrideTime"); }
        }
        /// <summary>
        /// Gets the Pacing Interval at index 0 based on the recordIndex. This is the interval that will be used during the first n bottles/fills.
        /// </summary>
        public float GetPacingInterval(int recordIndex)
        {
            // Valid indexes are 0 to 99. Index 100 or any negative index throws, with the
            // parameter name passed as the exception message.
            if (recordIndex < 0 || recordIndex >= _pacingIntervals.Length)
                throw new IndexOutOfRangeException("recordIndex");
            return _pacingIntervals[recordIndex];
        }
        /// <summary>
        /// Sets the Pacing Interval at index 0 based on the recordIndex.  This is the interval that will be used during the first n bottles/fills.
        /// </summary>
        public void SetPacingInterval(int recordIndex, float value)
        {
            if (recordIndex < 0 || recordIndex >= _pacingIntervals.Length)
                throw new IndexOutOfRangeException("recordIndex");
            // The event name carries the index: setting slot 7 raises "PacingIntervals[7]", so a
            // listener can tell which slot changed.
            _pacingIntervals[recordIndex] = value;
            DoDataChanged(String.Format("PacingIntervals[{0}]", recordIndex));
        }
        /// <summary>
        /// Gets or sets how many Pacing Intervals to use during the first n bottles/fills.
        /// </summary>
        public byte NumberOfPacingIntervals
        {
            get { return _numberOfPacingIntervals; }
            set { _numberOfPacingIntervals = value; DoDataChanged("NumberOfPacingIntervals"); }
        }
        /// <summary>
        /// Gets or sets that defines the sampler event pace type.
        /// </summary>
        public SamplerEventPaceType EventPaceType
        {
            get { return _eventPaceType; }
            set { _eventPaceType = value; DoDataChanged("EventPaceType"); }
        }
        /// <summary>
        /// Gets or sets that determines if an alarm is to be considered (if the alarm bit is true) for event pacing.
        /// Alarm index ranges from 0 to 15. Not that this only applies if the event pacing mode is alarm based.
        /// </summary>
        public bool GetAlarmConsideredForEventPacing(int alarmIndex)
        {
            // The range 0 to 15 matches the 16 bits of the ushort mask, so every legal index maps
            // to a bit that exists.
            if (alarmIndex < 0 || alarmIndex > 15)
                throw new IndexOutOfRangeException("alarmIndex");
            // Tests a single bit. Example: flags 0x0009 and index 3 give mask 8, and 9 & 8 = 8,
            // which is nonzero, so the result is true. Index 1 gives mask 2, and 9 & 2 = 0, so the
            // result is false.
            return ((_eventPaceAlarmSourceFlags & (1 << alarmIndex)) != 0);
        }
        /// <summary>
        /// Sets or clears one bit of the event pace alarm mask, leaving the other 15 bits as they
        /// were, then raises an event named with the index.
        /// </summary>
        public void SetAlarmConsideredForEventPacing(int alarmIndex, bool value)
        {
            if (alarmIndex < 0 || alarmIndex > 15)
                throw new IndexOutOfRangeException("alarmIndex");
            // Setting ORs in the bit: flags 0x0001 with index 3 becomes 0x0009. Clearing ANDs with
            // the complement: ~8 cast to ushort is 0xFFF7, so 0x0009 becomes 0x0001.
            if (value)
                _eventPaceAlarmSourceFlags |= (ushort)(1 << alarmIndex);
            else
                _eventPaceAlarmSourceFlags &= (ushort)(~(1 << alarmIndex));
            // Raised in both the set and the clear case, even if the bit already held the
            // requested state.
            DoDataChanged(String.Format("AlarmConsideredForEventPacing[{0}]", alarmIndex));
        }
        /// <summary>
        /// Gets or sets that defines if any or all of the alarms identified (via SetAlarmConsideredForEventPacing) as considered for pacing must be active to trigger an event pace sample.
        /// </summary>
        public SamplerAlarmLogicType EventPaceAlarmLogic
        {
            get { return _eventPaceAlarmLogic; }
            set { _eventPaceAlarmLogic = value; DoDataChanged("EventPaceAlarmLogic"); }
        }
        /// <summary>
        /// Gets or sets what mode this sample program is to use for starting.
        /// </summary>
        public ProgramStartModeType ProgramStartModeType
        {
            get { return _programStartModeType; }
            set { _programStartModeType = value; DoDataChanged("ProgramStartModeType"); }
        }
        /// <summary>
        /// Gets or sets the mode of the program delay-start timer.
        /// </summary>
        public DelayModeType DelayMode
        {
            get { return _delayMode; }
            set { _delayMode = value; DoDataChanged("DelayMode"); }
        }
        /// <summary>
        /// Gets or sets the duration of the delay in minutes or gallons.
        /// </summary>
        public float DelayDuration
        {
            get { return _delayDuration; }
            set { _delayDuration = value; DoDataChanged("DelayDuration"); }
        }
        /// <summary>
        /// Gets or sets that defines the Aux input flow source (if any) to use as the flow source for a quantity-based delay.
        /// </summary>
        public FlowSourceType DelayFlowSource
        {
            get { return _delayFlowSource; }
            set { _delayFlowSource = value; DoDataChanged("DelayFlowSource"); }
        }
        /// <summary>
        /// Gets or sets that defines the engineering unit the program is to use for delay volume.
        /// </summary>
        public UnitType DelayFlowUnit
        {
            get { return _delayFlowUnit; }
            set { _delayFlowUnit = value; DoDataChanged("DelayFlowUnit"); }
        }

        /// <summary>
        /// Gets or sets how many start stop intervals the sample program is to use.
        /// </summary>
        public byte NumberOfStartStopIntervals
        {
            // Serialized as a single byte right before the start interval block. The setter
            // accepts any byte value.
            get { return _numberOfStartStopIntervals; }
            set { _numberOfStartStopIntervals = value; DoDataChanged("NumberOfStartStopIntervals"); }
        }
        /// <summary>
        /// Gets a copy of the Start Inverval time at the intervalIndex.
        /// </summary>
        public StartStopIntervalTime GetStartInterval(int intervalIndex)
        {
            if (intervalIndex < 0 || intervalIndex >= _startIntervals.Length)
                throw new IndexOutOfRangeException("intervalIndex");
            // Builds a new StartStopIntervalTime from the stored one, so the caller gets a
            // separate object, not the array slot's reference.
            return new StartStopIntervalTime(_startIntervals[intervalIndex]);
        }
        /// <summary>
        /// Sets the Start Inverval time at the intervalIndex.
        /// </summary>
        public void SetStartInterval(int intervalIndex, StartStopIntervalTime value)
        {
            // The null check comes before the index check, so a null value with a bad index throws
            // ArgumentNullException.
            if (value == null)
                throw new ArgumentNullException("value");
            if (intervalIndex < 0 || intervalIndex >= _startIntervals.Length)
                throw new IndexOutOfRangeException("intervalIndex");
            // Calls CopyFrom on the instance already in the slot instead of storing the caller's
            // object, so the array keeps its own instance.
            _startIntervals[intervalIndex].CopyFrom(value);
            DoDataChanged(String.Format("StartInterval[{0}]", intervalIndex));
        }
        /// <summary>
        /// Gets a copy of the Stop Inverval time at the intervalIndex.
        /// </summary>
        public StartStopIntervalTime GetStopInterval(int intervalIndex)
        {
            // Same bounds as the start array: indexes 0 to 11.
            if (intervalIndex < 0 || intervalIndex >= _stopIntervals.Length)
                throw new IndexOutOfRangeException("intervalIndex");
            // Like GetStartInterval, returns a new object built from the stored stop interval.
            return new StartStopIntervalTime(_stopIntervals[intervalIndex]);
        }
        /// <summary>
        /// Sets the Stop Inverval time at the intervalIndex.
        /// </summary>
        public void SetStopInterval(int intervalIndex, StartStopIntervalTime value)
        {
            // Argument checks run in the same order as in SetStartInterval: null first, then the
            // index range.
            if (value == null)
                throw new ArgumentNullException("value");
            if (intervalIndex < 0 || intervalIndex >= _stopIntervals.Length)
                throw new IndexOutOfRangeException("intervalIndex");
            // Copies into the existing stop slot through CopyFrom; the slot's object reference
            // does not change.
            _stopIntervals[intervalIndex].CopyFrom(value);
            DoDataChanged(String.Format("StopInterval[{0}]", intervalIndex));
        }
        /// <summary>
        /// Gets or sets the Setpoint that the program will use to control the start and stop of sampling.
        /// </summary>
        public SamplerSetpointType SetpointType
        {
            get { return _setpointType; }
            set { _setpointType = value; DoDataChanged("SetpointType"); }
        }
        /// <summary>
        /// Gets or sets the sample program's setpoint control type like controlling the program's start and/or stop.
        /// </summary>
        public SamplerSetpointControlType SetpointControl
        {
            get { return _setpointControl; }
            set { _setpointControl = value; DoDataChanged("SetpointControl"); }
        }
        /// <summary>
        /// Gets or sets that determines if an alarm is to be considered (if the alarm bit is true) for setpoint control.
        /// Alarm index ranges from 0 to 15.
        /// </summary>
        public bool GetAlarmConsideredForSetpoint(int alarmIndex)
        {
            // The same 0 to 15 range as the event pace mask, covering the 16 bits of the setpoint
            // mask.
            if (alarmIndex < 0 || alarmIndex > 15)
                throw new IndexOutOfRangeException("alarmIndex");
            // Same bit test as the event pacing getter, applied to the setpoint mask. Example:
            // flags 0x8000 and index 15 give true.
            return ((_setpointAlarmSourceFlags & (1 << alarmIndex)) != 0);
        }
        /// <summary>
        /// Sets or clears one bit of the setpoint alarm mask and raises an event named
        /// "AlarmConsideredForSetpoint[n]". The method name is spelled as shown, and callers must
        /// use that exact name.
        /// </summary>
        public void SetAlarmConsideredFoSetpoint(int alarmIndex, bool value)
        {
            if (alarmIndex < 0 || alarmIndex > 15)
                throw new IndexOutOfRangeException("alarmIndex");
            // Example: with flags 0 and index 15, setting gives 0x8000; clearing index 15
            // afterwards ANDs with 0x7FFF and returns the mask to 0.
            if (value)
                _setpointAlarmSourceFlags |= (ushort)(1 << alarmIndex);
            else
                _setpointAlarmSourceFlags &= (ushort)(~(1 << alarmIndex));
            DoDataChanged(String.Format("AlarmConsideredForSetpoint[{0}]", alarmIndex));
        }
        /// <summary>
        /// Gets or sets that defines if any or all of the alarms identified (via SetAlarmConsideredFoSetpoint) as considered for setpoint control must be active to initiate the control stop.
        /// </summary>
        public SamplerAlarmLogicType SetpointAlarmLogic
        {
            get { return _setpointAlarmLogic; }
            set { _setpointAlarmLogic = value; DoDataChanged("SetpointAlarmLogic"); }
        }
        /// <summary>
        /// Gets or sets the sample program's end mode.
        /// </summary>
        public SamplerProgramEndModeType ProgramEndMode
        {
            get { return _programEndMode; }
            set { _programEndMode = value; DoDataChanged("ProgramEndMode"); }
        }
        /// <summary>
        /// Gets or sets the sample program's stop condition volume.
        /// </summary>
        public ushort ProgramEndRunSamples
        {
            // Stored as two bytes, so the range is 0 to 65535.
            get { return _programEndRunSamples; }
            set { _programEndRunSamples = value; DoDataChanged("ProgramEndRunSamples"); }
        }
        /// <summary>
        /// Gets or sets the sample program's stop condition date and time - only valid if the ProgramEndMode is SamplerProgramEndModeType.Date.
        /// </summary>
        public DateTime ProgramEndDateTime
        {
            // Serialization converts this value to and from a 32-bit seconds count through
            // Y2KTime; after a load it comes from Y2KTime.TimeFromSeconds.
            get { return _programEndDateTime; }
            set { _programEndDateTime = value; DoDataChanged("ProgramEndDateTime"); }
        }
        /// <summary>
        /// Gets or sets the program end duration in hours - only valid if the ProgramEndMode is SamplerProgramEndModeType.Duration.
        /// </summary>
        public ushort ProgramEndDuration
        {
            // Only layout version 3 carries this value. After a version 1 or 2 load it keeps the
            // Clear default of 24.
            get { return _programEndDuration; }
            set { _programEndDuration = value; DoDataChanged("ProgramEndDuration"); }
        }
        /// <summary>
        /// Gets or sets the program distribution mode type.
        /// </summary>
        public DistributionModeType DistributionMode
        {
            get { return _distributionMode; }
            set { _distributionMode = value; DoDataChanged("DistributionMode"); }
        }
        /// <summary>
        /// Gets or sets the number of sample program samples per bottle assignement.
        /// </summary>
        public ushort DistributionSamplesPerBottle
        {
            get { return _distributionSamplesPerBottle; }
            set { _distributionSamplesPerBottle = value; DoDataChanged("DistributionSamplesPerBottle"); }
        }
        /// <summary>
        /// Gets or sets the distribution bottles per sample.
        /// </summary>
        public byte DistributionBottlesPerSample
        {
            get { return _distributionBottlesPerSample; }
            set { _distributionBottlesPerSample = value; DoDataChanged("DistributionBottlesPerSample"); }
        }
        /// <summary>
        /// Gets or sets the distribution time duration in minutes.
        /// </summary>
        public ushort DistributionTimeDuration
        {
            get { return _distributionTimeDuration; }
            set { _distributionTimeDuration = value; DoDataChanged("DistributionTimeDuration"); }
        }
        /// <summary>
        /// Gets or sets the distribution first bottle position based on station name to be used at the sample program's 'Start'. This is specifically for time-based distribution programs.
        /// </summary>
        public byte DistribrutionFirstBottlePosition
        {
            // Layout versions 2 and 3 store this at offset 530. Version 1 does not, so after a
            // version 1 load it stays at the Clear default of 1.
            get { return _distribrutionFirstBottlePosition; }
            set { _distribrutionFirstBottlePosition = value; DoDataChanged("DistribrutionFirstBottlePosition"); }
        }
        /// <summary>
        /// Gets or sets the first sample type.
        /// </summary>
        public FirstSampleStartType FirstSampleType
        {
            get { return _firstSampleType; }
            set { _firstSampleType = value; DoDataChanged("FirstSampleType"); }
        }
        #endregion
        #region Public Methods
        /// <summary>
        /// Declared internal, so only code in this assembly can subscribe. An empty name in the
        /// event arguments marks a bulk change.
        /// </summary>
        internal event EventHandler<DataChangedEventArgs> OnDataChanged;
        protected virtual void DoDataChanged(string dataName)
        {
            // With no subscribers the call does nothing, which is also why running Clear(false)
            // during construction raises nothing.
            if (OnDataChanged != null)
                OnDataChanged(this, new DataChangedEventArgs(dataName));
        }
        /// <summary>
        /// Clears all program settings.
        /// </summary>
        public void Clear()
        {
            // The public reset raises one event with an empty name after all fields are back at
            // their defaults.
            Clear(true);
        }
        /// <summary>
        /// The only place defaults are defined, used by the constructor, the public Clear and
        /// LoadFromBytes. Fields are assigned directly rather than through properties so that no
        /// per-field events fire.
        /// </summary>
        private void Clear(bool callDataChangedEvent)
        {
            // Defaults for the variable volume group: mode off, no flow source, a 100 to 1000 flow
            // range mapped to sample volumes of 50 and 400, and a fixed sample volume of 200.
            _bottleAllocation = 1;
            _isVariableSampleVolumeModeEnabled = false;
            _variableVolumeFlowSource = FlowSourceType.None;
            _variableVolumeFlowUnit = UnitType.GallonsPerMinute;
            _variableVolumePerFlowPulse = 200;
            _variableVolumeLowFlowRate = 100;
            _variableVolumeLowFlowSampleVolume = 50;
            _variableVolumeHighFlowRate = 1000;
            _variableVolumeHighFlowSampleVolume = 400;
            _sampleVolume = 200;
            _samplePacingMode = SamplePacingModeType.FixedTime;
            _flowPaceSource = FlowSourceType.None;
            _flowPaceUnit = UnitType.Gallons;
            _isFlowPaceOverrideEnabled = false;
            // Fixed-time pacing with a single interval and a 15-minute override time that is
            // switched off by default.
            _flowPaceOverrideTime = 15;
            _numberOfPacingIntervals = 1;
            _eventPaceType = SamplerEventPaceType.Setpoint;
            // All alarm bits start cleared, so no alarm counts for event pacing until a caller or
            // a load sets bits.
            _eventPaceAlarmSourceFlags = 0;
            _eventPaceAlarmLogic = SamplerAlarmLogicType.AllAlarms;
            _programStartModeType = ProgramStartModeType.Immediate;
            _delayMode = DelayModeType.DateAndTime;
            _delayDuration = 5;
            _delayFlowSource = FlowSourceType.None;
            _delayFlowUnit = UnitType.Gallons;
            _numberOfStartStopIntervals = 1;
            // Each call puts new objects in all 12 start slots. Days run Sunday to Saturday and
            // then wrap around to Sunday to Thursday, all at 8:00.
            _startIntervals[0] = new StartStopIntervalTime(8, 0, DayOfWeekType.Sunday);
            _startIntervals[1] = new StartStopIntervalTime(8, 0, DayOfWeekType.Monday);
            _startIntervals[2] = new StartStopIntervalTime(8, 0, DayOfWeekType.Tuesday);
            _startIntervals[3] = new StartStopIntervalTime(8, 0, DayOfWeekType.Wednesday);
            _startIntervals[4] = new StartStopIntervalTime(8, 0, DayOfWeekType.Thursday);
            _startIntervals[5] = new StartStopIntervalTime(8, 0, DayOfWeekType.Friday);
            _startIntervals[6] = new StartStopIntervalTime(8, 0, DayOfWeekType.Saturday);
            _startIntervals[7] = new StartStopIntervalTime(8, 0, DayOfWeekType.Sunday);
            _startIntervals[8] = new StartStopIntervalTime(8, 0, DayOfWeekType.Monday);
            _startIntervals[9] = new StartStopIntervalTime(8, 0, DayOfWeekType.Tuesday);
            _startIntervals[10] = new StartStopIntervalTime(8, 0, DayOfWeekType.Wednesday);
            _startIntervals[11] = new StartStopIntervalTime(8, 0, DayOfWeekType.Thursday);
            // Stop slots follow the same day cycle as the start slots, all at 17:00.
            _stopIntervals[0] = new StartStopIntervalTime(17, 0, DayOfWeekType.Sunday);
            _stopIntervals[1] = new StartStopIntervalTime(17, 0, DayOfWeekType.Monday);
            _stopIntervals[2] = new StartStopIntervalTime(17, 0, DayOfWeekType.Tuesday);
            _stopIntervals[3] = new StartStopIntervalTime(17, 0, DayOfWeekType.Wednesday);
            _stopIntervals[4] = new StartStopIntervalTime(17, 0, DayOfWeekType.Thursday);
            _stopIntervals[5] = new StartStopIntervalTime(17, 0, DayOfWeekType.Friday);
            _stopIntervals[6] = new StartStopIntervalTime(17, 0, DayOfWeekType.Saturday);
            _stopIntervals[7] = new StartStopIntervalTime(17, 0, DayOfWeekType.Sunday);
            _stopIntervals[8] = new StartStopIntervalTime(17, 0, DayOfWeekType.Monday);
            _stopIntervals[9] = new StartStopIntervalTime(17, 0, DayOfWeekType.Tuesday);
            _stopIntervals[10] = new StartStopIntervalTime(17, 0, DayOfWeekType.Wednesday);
            _stopIntervals[11] = new StartStopIntervalTime(17, 0, DayOfWeekType.Thursday);
            _setpointType = SamplerSetpointType.ExternalAux;
            _setpointControl = SamplerSetpointControlType.StartOnly;
            _setpointAlarmSourceFlags = 0;
            _setpointAlarmLogic = SamplerAlarmLogicType.AllAlarms;
            _programEndMode = SamplerProgramEndModeType.None;
            _programEndRunSamples = 1;
            // The end date default is Y2KTime.Y2K, the same type used to encode this field for
            // serialization.
            _programEndDateTime = Y2KTime.Y2K;
            _programEndDuration = 24;
            _distributionMode = DistributionModeType.SampleBased;
            _distributionSamplesPerBottle = 1;
            _distributionBottlesPerSample = 1;
            _distributionTimeDuration = 60;
            _distribrutionFirstBottlePosition = 1;
            _firstSampleType = FirstSampleStartType.Immediate;
            // All 100 slots get 5, not just the first NumberOfPacingIntervals, so any slot read
            // before being set returns 5.
            for (int i = 0; i < _pacingIntervals.Length; i++)
                _pacingIntervals[i] = 5;
            // The constructor and LoadFromBytes pass false; only the public Clear passes true.
            if (callDataChangedEvent)
                DoDataChanged("");
        }
        #endregion
        #region Methods needed for loading/saving to message pack
        /// <summary>
        /// Reads one program's settings from data starting at dataPos, using the byte layout
        /// selected by programTemplateVersion.
        /// </summary>
        internal void LoadFromBytes(byte[] data, int dataPos, byte programTemplateVersion)
        {
            // Resets to defaults first, without an event. Fields that the chosen layout version
            // lacks keep their defaults instead of any earlier values.
            Clear(false);
            switch (programTemplateVersion)
            {
                case 1:
                    LoadFromBytesVersion1(data, dataPos);
                    break;
                case 2:
                    LoadFromBytesVersion2(data, dataPos);
                    break;
                case 3:
                    LoadFromBytesVersion3(data, dataPos);
                    break;
                default:
                    // By the time this throws, Clear(false) has already reset every field, and no
                    // event has been raised.
                    throw new ArgumentOutOfRangeException("programTemplateVersion");
            }
            // One event with an empty name follows a successful load. The loaders set fields
            // directly, so none of them raise events themselves.
            DoDataChanged("");
        }
        /// <summary>
        /// Writes the current fields into data at dataPos in the layout of the given version. It
        /// neither resets fields nor raises events.
        /// </summary>
        internal void SaveToBytes(byte[] data, int dataPos, byte programTemplateVersion)
        {
            switch (programTemplateVersion)
            {
                case 1:
                    SaveToBytesVersion1(data, dataPos);
                    break;
                case 2:
                    SaveToBytesVersion2(data, dataPos);
                    break;
                case 3:
                    SaveToBytesVersion3(data, dataPos);
                    break;
                default:
                    // An unknown version throws before any byte of data is written.
                    throw new ArgumentOutOfRangeException("programTemplateVersion");
            }
        }
        #endregion

        #region Methods needed for loading/saving program from message pack
        /// <summary>
        /// Layout version 1: fields packed back to back from dataPos, with the last one at offset
        /// 530, 531 bytes in all.
        /// </summary>
        internal void LoadFromBytesVersion1(byte[] data, int dataPos)
        {
            // Compares only the total array length with 2505; the reads below touch offsets
            // dataPos through dataPos + 530.
            if (data.Length < 2505)
                throw new ArgumentException("Size incorrect.", "data");
            // One-byte fields are copied or cast to their enum straight from the array. A boolean
            // is true for any nonzero byte.
            _bottleAllocation = data[dataPos];
            _isVariableSampleVolumeModeEnabled = (data[1 + dataPos] != 0);
            _variableVolumeFlowSource = (FlowSourceType)data[2 + dataPos];
            _variableVolumeFlowUnit = (UnitType)data[3 + dataPos];
            // BitConverter reads multibyte values in the host's byte order. This ushort occupies
            // offsets 4 and 5, and the float after it occupies 6 to 9.
            _variableVolumePerFlowPulse = BitConverter.ToUInt16(data, 4 + dataPos);
            _variableVolumeLowFlowRate = BitConverter.ToSingle(data, 6 + dataPos);
            _variableVolumeLowFlowSampleVolume = BitConverter.ToUInt16(data, 10 + dataPos);
            _variableVolumeHighFlowRate = BitConverter.ToSingle(data, 12 + dataPos);
            _variableVolumeHighFlowSampleVolume = BitConverter.ToUInt16(data, 16 + dataPos);
            _sampleVolume = BitConverter.ToUInt16(data, 18 + dataPos);
            _samplePacingMode = (SamplePacingModeType)data[20 + dataPos];
            _flowPaceSource = (FlowSourceType)data[21 + dataPos];
            _flowPaceUnit = (UnitType)data[22 + dataPos];
            _isFlowPaceOverrideEnabled = (data[23 + dataPos] != 0);
            _flowPaceOverrideTime = BitConverter.ToUInt16(data, 24 + dataPos);
            // 100 floats of 4 bytes each fill offsets 26 to 425, so the next field sits at 426.
            int dataIndex = 26+dataPos;
            for (byte i = 0; i < _pacingIntervals.Length; i++)
            {
                _pacingIntervals[i] = BitConverter.ToSingle(data, dataIndex);
                dataIndex += 4;
            }
            _numberOfPacingIntervals = data[426 + dataPos];
            _eventPaceType = (SamplerEventPaceType)data[427 + dataPos];
            _eventPaceAlarmSourceFlags = BitConverter.ToUInt16(data, 428 + dataPos);
            _eventPaceAlarmLogic = (SamplerAlarmLogicType)data[430 + dataPos];
            _programStartModeType = (ProgramStartModeType)data[431 + dataPos];
            _delayMode = (DelayModeType)data[432 + dataPos];
            _delayDuration = BitConverter.ToSingle(data, 433 + dataPos);
            _delayFlowSource = (FlowSourceType)data[437 + dataPos];
            _delayFlowUnit = (UnitType)data[438 + dataPos];
            _numberOfStartStopIntervals = data[439 + dataPos];
            // The position is reset to an absolute offset instead of continuing from the loop. 12
            // entries of 3 bytes fill 440 to 475.
            dataIndex = 440 + dataPos;
            for (int i = 0; i < _startIntervals.Length; i++)
            {
                _startIntervals[i].Hour = data[dataIndex];
                _startIntervals[i].Minute = data[1 + dataIndex];
                _startIntervals[i].DayOfWeek = (DayOfWeekType)data[2 + dataIndex];
                dataIndex += 3;
            }
            // The stop block fills 476 to 511, leaving 512 as the next field offset.
            dataIndex = 476 + dataPos;
            for (int i = 0; i < _stopIntervals.Length; i++)
            {
                _stopIntervals[i].Hour = data[dataIndex];
                _stopIntervals[i].Minute = data[1 + dataIndex];
                _stopIntervals[i].DayOfWeek = (DayOfWeekType)data[2 + dataIndex];
                dataIndex += 3;
            }
            _setpointType = (SamplerSetpointType)data[512 + dataPos];
            _setpointControl = (SamplerSetpointControlType)data[513 + dataPos];
            _setpointAlarmSourceFlags = BitConverter.ToUInt16(data, 514 + dataPos);
            _setpointAlarmLogic = (SamplerAlarmLogicType)data[516 + dataPos];
            _programEndMode = (SamplerProgramEndModeType)data[517 + dataPos];
            _programEndRunSamples = BitConverter.ToUInt16(data, 518 + dataPos);
            // A 4-byte unsigned value at offsets 520 to 523, turned into a DateTime by
            // Y2KTime.TimeFromSeconds.
            _programEndDateTime = Y2KTime.TimeFromSeconds(BitConverter.ToUInt32(data, 520 + dataPos));
            _distributionMode = (DistributionModeType)data[524 + dataPos];
            _distributionSamplesPerBottle = BitConverter.ToUInt16(data, 525 + dataPos);
            _distributionBottlesPerSample = data[527 + dataPos];
            _distributionTimeDuration = BitConverter.ToUInt16(data, 528 + dataPos);
            // Offset 530 is the last byte this version reads. The first bottle position and the
            // end duration are not read and keep their Clear defaults.
            _firstSampleType = (FirstSampleStartType)data[530 + dataPos];
        }
        /// <summary>
        /// Mirrors LoadFromBytesVersion1 offset for offset, so a save followed by a load with the
        /// same version restores the same field values.
        /// </summary>
        internal void SaveToBytesVersion1(byte[] data, int dataPos)
        {
            // The same total-length check as the version 1 loader, made before any write.
            if (data.Length < 2505)
                throw new ArgumentException("Size incorrect.", "data");
            data[dataPos] = _bottleAllocation;
            // Booleans are written as 1 or 0. The loader treats any nonzero byte as true, so round
            // trips keep the value.
            data[1 + dataPos] = (byte)(_isVariableSampleVolumeModeEnabled ? 1 : 0);
            data[2 + dataPos] = (byte)_variableVolumeFlowSource;
            data[3 + dataPos] = (byte)_variableVolumeFlowUnit;
            // GetBytes of a ushort returns 2 bytes, and the copy length of 2 takes all of them.
            // Float fields below copy 4 bytes.
            Array.Copy(BitConverter.GetBytes(_variableVolumePerFlowPulse), 0, data, 4 + dataPos, 2);
            Array.Copy(BitConverter.GetBytes(_variableVolumeLowFlowRate), 0, data, 6 + dataPos, 4);
            Array.Copy(BitConverter.GetBytes(_variableVolumeLowFlowSampleVolume), 0, data, 10 + dataPos, 2);
            Array.Copy(BitConverter.GetBytes(_variableVolumeHighFlowRate), 0, data, 12 + dataPos, 4);
            Array.Copy(BitConverter.GetBytes(_variableVolumeHighFlowSampleVolume), 0, data, 16 + dataPos, 2);
            Array.Copy(BitConverter.GetBytes(_sampleVolume), 0, data, 18 + dataPos, 2);
            data[20 + dataPos] = (byte)_samplePacingMode;
            data[21 + dataPos] = (byte)_flowPaceSource;
            data[22 + dataPos] = (byte)_flowPaceUnit;
            data[23 + dataPos] = (byte)(_isFlowPaceOverrideEnabled ? 1 : 0);
            Array.Copy(BitConverter.GetBytes(_flowPaceOverrideTime), 0, data, 24 + dataPos, 2);
            int dataIndex = 26+dataPos;
            for (byte i = 0; i < _pacingIntervals.Length; i++)
            {
                // All 100 slots are written, whatever NumberOfPacingIntervals says.
                Array.Copy(BitConverter.GetBytes(_pacingIntervals[i]), 0, data, dataIndex, 4);
                dataIndex += 4;
            }
            data[426 + dataPos] = _numberOfPacingIntervals;
            data[427 + dataPos] = (byte)_eventPaceType;
            Array.Copy(BitConverter.GetBytes(_eventPaceAlarmSourceFlags), 0, data, 428 + dataPos, 2);
            data[430 + dataPos] = (byte)_eventPaceAlarmLogic;
            data[431 + dataPos] = (byte)_programStartModeType;
            data[432 + dataPos] = (byte)_delayMode;
            Array.Copy(BitConverter.GetBytes(_delayDuration), 0, data, 433 + dataPos, 4);
            data[437 + dataPos] = (byte)_delayFlowSource;
            data[438 + dataPos] = (byte)_delayFlowUnit;
            data[439 + dataPos] = _numberOfStartStopIntervals;
            dataIndex = 440+dataPos;
            for (int i = 0; i < _startIntervals.Length; i++)
            {
                data[dataIndex] = _startIntervals[i].Hour;
                data[1 + dataIndex] = _startIntervals[i].Minute;
                data[2 + dataIndex] = (byte)_startIntervals[i].DayOfWeek;
                dataIndex += 3;
            }
            dataIndex = 476+dataPos;
            for (int i = 0; i < _stopIntervals.Length; i++)
            {
                data[dataIndex] = _stopIntervals[i].Hour;
                data[1 + dataIndex] = _stopIntervals[i].Minute;
                data[2 + dataIndex] = (byte)_stopIntervals[i].DayOfWeek;
                dataIndex += 3;
            }
            data[512 + dataPos] = (byte)_setpointType;
            data[513 + dataPos] = (byte)_setpointControl;
            Array.Copy(BitConverter.GetBytes(_setpointAlarmSourceFlags), 0, data, 514 + dataPos, 2);
            data[516 + dataPos] = (byte)_setpointAlarmLogic;
            data[517 + dataPos] = (byte)_programEndMode;
            Array.Copy(BitConverter.GetBytes(_programEndRunSamples), 0, data, 518 + dataPos, 2);
            // Y2KTime.SecondsFromTime yields the 4-byte value that the loader passes back through
            // TimeFromSeconds.
            Array.Copy(BitConverter.GetBytes(Y2KTime.SecondsFromTime(_programEndDateTime)), 0, data, 520 + dataPos, 4);
            data[524 + dataPos] = (byte)_distributionMode;
            Array.Copy(BitConverter.GetBytes(_distributionSamplesPerBottle), 0, data, 525 + dataPos, 2);
            data[527 + dataPos] = _distributionBottlesPerSample;
            Array.Copy(BitConverter.GetBytes(_distributionTimeDuration), 0, data, 528 + dataPos, 2);
            // Writes end at offset 530. Bytes of data past dataPos + 530 are left as they were.
            data[530 + dataPos] = (byte)_firstSampleType;
        }
        /// <summary>
        /// Layout version 2 is version 1 with the first bottle position inserted at 530 and the
        /// first sample type moved to 531, 532 bytes in all.
        /// </summary>
        internal void LoadFromBytesVersion2(byte[] data, int dataPos)
        {
            // This version checks for at least 2507 bytes in data, the same bound version 3 uses.
            if (data.Length < 2507)
                throw new ArgumentException("Size incorrect.", "data");
            _bottleAllocation = data[dataPos];
            _isVariableSampleVolumeModeEnabled = (data[1 + dataPos] != 0);
            _variableVolumeFlowSource = (FlowSourceType)data[2 + dataPos];
            _variableVolumeFlowUnit = (UnitType)data[3 + dataPos];
            // Up to the distribution time duration at 528, every offset matches version 1,
            // including the per-pulse volume at 4 to 5.
            _variableVolumePerFlowPulse = BitConverter.ToUInt16(data, 4 + dataPos);
            _variableVolumeLowFlowRate = BitConverter.ToSingle(data, 6 + dataPos);
            _variableVolumeLowFlowSampleVolume = BitConverter.ToUInt16(data, 10 + dataPos);
            _variableVolumeHighFlowRate = BitConverter.ToSingle(data, 12 + dataPos);
            _variableVolumeHighFlowSampleVolume = BitConverter.ToUInt16(data, 16 + dataPos);
            _sampleVolume = BitConverter.ToUInt16(data, 18 + dataPos);
            _samplePacingMode = (SamplePacingModeType)data[20 + dataPos];
            _flowPaceSource = (FlowSourceType)data[21 + dataPos];
            _flowPaceUnit = (UnitType)data[22 + dataPos];
            _isFlowPaceOverrideEnabled = (data[23 + dataPos] != 0);
            _flowPaceOverrideTime = BitConverter.ToUInt16(data, 24 + dataPos);
            int dataIndex = 26 + dataPos;
            for (byte i = 0; i < _pacingIntervals.Length; i++)
            {
                _pacingIntervals[i] = BitConverter.ToSingle(data, dataIndex);
                dataIndex += 4;
            }
            _numberOfPacingIntervals = data[426 + dataPos];
            _eventPaceType = (SamplerEventPaceType)data[427 + dataPos];
            _eventPaceAlarmSourceFlags = BitConverter.ToUInt16(data, 428 + dataPos);
            _eventPaceAlarmLogic = (SamplerAlarmLogicType)data[430 + dataPos];
            _programStartModeType = (ProgramStartModeType)data[431 + dataPos];
            _delayMode = (DelayModeType)data[432 + dataPos];
            _delayDuration = BitConverter.ToSingle(data, 433 + dataPos);
            _delayFlowSource = (FlowSourceType)data[437 + dataPos];
            _delayFlowUnit = (UnitType)data[438 + dataPos];
            _numberOfStartStopIntervals = data[439 + dataPos];
            dataIndex = 440 + dataPos;
            for (int i = 0; i < _startIntervals.Length; i++)
            {
                _startIntervals[i].Hour = data[dataIndex];
                _startIntervals[i].Minute = data[1 + dataIndex];
                _startIntervals[i].DayOfWeek = (DayOfWeekType)data[2 + dataIndex];
                dataIndex += 3;
            }
            dataIndex = 476 + dataPos;
            for (int i = 0; i < _stopIntervals.Length; i++)
            {
                _stopIntervals[i].Hour = data[dataIndex];
                _stopIntervals[i].Minute = data[1 + dataIndex];
                _stopIntervals[i].DayOfWeek = (DayOfWeekType)data[2 + dataIndex];
                dataIndex += 3;
            }
            _setpointType = (SamplerSetpointType)data[512 + dataPos];
            _setpointControl = (SamplerSetpointControlType)data[513 + dataPos];
            _setpointAlarmSourceFlags = BitConverter.ToUInt16(data, 514 + dataPos);
            _setpointAlarmLogic = (SamplerAlarmLogicType)data[516 + dataPos];
            _programEndMode = (SamplerProgramEndModeType)data[517 + dataPos];
            _programEndRunSamples = BitConverter.ToUInt16(data, 518 + dataPos);
            _programEndDateTime = Y2KTime.TimeFromSeconds(BitConverter.ToUInt32(data, 520 + dataPos));
            _distributionMode = (DistributionModeType)data[524 + dataPos];
            _distributionSamplesPerBottle = BitConverter.ToUInt16(data, 525 + dataPos);
            _distributionBottlesPerSample = data[527 + dataPos];
            _distributionTimeDuration = BitConverter.ToUInt16(data, 528 + dataPos);
            // New in this version. Version 1 puts the first sample type at this offset instead.
            _distribrutionFirstBottlePosition = data[530 + dataPos];
            // The last byte of the version 2 layout. The end duration is still not read and keeps
            // its Clear default of 24.
            _firstSampleType = (FirstSampleStartType)data[531 + dataPos];
        }
        /// <summary>
        /// Mirrors LoadFromBytesVersion2 offset for offset.
        /// </summary>
        internal void SaveToBytesVersion2(byte[] data, int dataPos)
        {
            // The same bound as the version 2 loader, checked before anything is written.
            if (data.Length < 2507)
                throw new ArgumentException("Size incorrect.", "data");
            data[dataPos] = _bottleAllocation;
            data[1 + dataPos] = (byte)(_isVariableSampleVolumeModeEnabled ? 1 : 0);
            data[2 + dataPos] = (byte)_variableVolumeFlowSource;
            data[3 + dataPos] = (byte)_variableVolumeFlowUnit;
            Array.Copy(BitConverter.GetBytes(_variableVolumePerFlowPulse), 0, data, 4 + dataPos, 2);
            Array.Copy(BitConverter.GetBytes(_variableVolumeLowFlowRate), 0, data, 6 + dataPos, 4);
            Array.Copy(BitConverter.GetBytes(_variableVolumeLowFlowSampleVolume), 0, data, 10 + dataPos, 2);
            Array.Copy(BitConverter.GetBytes(_variableVolumeHighFlowRate), 0, data, 12 + dataPos, 4);
            Array.Copy(BitConverter.GetBytes(_variableVolumeHighFlowSampleVolume), 0, data, 16 + dataPos, 2);
            Array.Copy(BitConverter.GetBytes(_sampleVolume), 0, data, 18 + dataPos, 2);
            data[20 + dataPos] = (byte)_samplePacingMode;
            data[21 + dataPos] = (byte)_flowPaceSource;
            data[22 + dataPos] = (byte)_flowPaceUnit;
            data[23 + dataPos] = (byte)(_isFlowPaceOverrideEnabled ? 1 : 0);
            Array.Copy(BitConverter.GetBytes(_flowPaceOverrideTime), 0, data, 24 + dataPos, 2);
            int dataIndex = 26 + dataPos;
            for (byte i = 0; i < _pacingIntervals.Length; i++)
            {
                Array.Copy(BitConverter.GetBytes(_pacingIntervals[i]), 0, data, dataIndex, 4);
                dataIndex += 4;
            }
            data[426 + dataPos] = _numberOfPacingIntervals;
            data[427 + dataPos] = (byte)_eventPaceType;
            Array.Copy(BitConverter.GetBytes(_eventPaceAlarmSourceFlags), 0, data, 428 + dataPos, 2);
            data[430 + dataPos] = (byte)_eventPaceAlarmLogic;
            data[431 + dataPos] = (byte)_programStartModeType;
            data[432 + dataPos] = (byte)_delayMode;
            Array.Copy(BitConverter.GetBytes(_delayDuration), 0, data, 433 + dataPos, 4);
            data[437 + dataPos] = (byte)_delayFlowSource;
            data[438 + dataPos] = (byte)_delayFlowUnit;
            data[439 + dataPos] = _numberOfStartStopIntervals;
            dataIndex = 440 + dataPos;
            for (int i = 0; i < _startIntervals.Length; i++)
            {
                data[dataIndex] = _startIntervals[i].Hour;
                data[1 + dataIndex] = _startIntervals[i].Minute;
                data[2 + dataIndex] = (byte)_startIntervals[i].DayOfWeek;
                dataIndex += 3;
            }
            dataIndex = 476 + dataPos;
            for (int i = 0; i < _stopIntervals.Length; i++)
            {
                data[dataIndex] = _stopIntervals[i].Hour;
                data[1 + dataIndex] = _stopIntervals[i].Minute;
                data[2 + dataIndex] = (byte)_stopIntervals[i].DayOfWeek;
                dataIndex += 3;
            }
            data[512 + dataPos] = (byte)_setpointType;
            data[513 + dataPos] = (byte)_setpointControl;
            Array.Copy(BitConverter.GetBytes(_setpointAlarmSourceFlags), 0, data, 514 + dataPos, 2);
            data[516 + dataPos] = (byte)_setpointAlarmLogic;
            data[517 + dataPos] = (byte)_programEndMode;
            Array.Copy(BitConverter.GetBytes(_programEndRunSamples), 0, data, 518 + dataPos, 2);
            Array.Copy(BitConverter.GetBytes(Y2KTime.SecondsFromTime(_programEndDateTime)), 0, data, 520 + dataPos, 4);
            data[524 + dataPos] = (byte)_distributionMode;
            Array.Copy(BitConverter.GetBytes(_distributionSamplesPerBottle), 0, data, 525 + dataPos, 2);
            data[527 + dataPos] = _distributionBottlesPerSample;
            Array.Copy(BitConverter.GetBytes(_distributionTimeDuration), 0, data, 528 + dataPos, 2);
            // First bottle position at 530 and first sample type at 531, matching the version 2
            // loader.
            data[530 + dataPos] = _distribrutionFirstBottlePosition;
            data[531 + dataPos] = (byte)_firstSampleType;
        }
        /// <summary>
        /// Layout version 3 drops the per-pulse volume, so everything from the low flow rate to the
        /// end date sits two bytes earlier than in version 2. The end duration then fills 522 to
        /// 523, and offsets from 524 onward match version 2.
        /// </summary>
        internal void LoadFromBytesVersion3(byte[] data, int dataPos)
        {
            // The same length bound as version 2.
            if (data.Length < 2507)
                throw new ArgumentException("Size incorrect.", "data");
            _bottleAllocation = data[dataPos];
            _isVariableSampleVolumeModeEnabled = (data[1 + dataPos] != 0);
            _variableVolumeFlowSource = (FlowSourceType)data[2 + dataPos];
            _variableVolumeFlowUnit = (UnitType)data[3 + dataPos];
            // Offsets 4 to 5 no longer hold the per-pulse volume. _variableVolumePerFlowPulse is
            // not read and keeps its Clear default of 200.
            _variableVolumeLowFlowRate = BitConverter.ToSingle(data, 4 + dataPos);
            _variableVolumeLowFlowSampleVolume = BitConverter.ToUInt16(data, 8 + dataPos);
            _variableVolumeHighFlowRate = BitConverter.ToSingle(data, 10 + dataPos);
            _variableVolumeHighFlowSampleVolume = BitConverter.ToUInt16(data, 14 + dataPos);
            _sampleVolume = BitConverter.ToUInt16(data, 16 + dataPos);
            _samplePacingMode = (SamplePacingModeType)data[18 + dataPos];
            _flowPaceSource = (FlowSourceType)data[19 + dataPos];
            _flowPaceUnit = (UnitType)data[20 + dataPos];
            _isFlowPaceOverrideEnabled = (data[21 + dataPos] != 0);
            _flowPaceOverrideTime = BitConverter.ToUInt16(data, 22 + dataPos);
            // The 400-byte pacing block now spans 24 to 423.
            int dataIndex = 24 + dataPos;
            for (byte i = 0; i < _pacingIntervals.Length; i++)
            {
                _pacingIntervals[i] = BitConverter.ToSingle(data, dataIndex);
                dataIndex += 4;
            }
            // Each field from here to the end date is two bytes before its version 2 offset: 426
            // becomes 424, 427 becomes 425, and so on.
            _numberOfPacingIntervals = data[424 + dataPos];
            _eventPaceType = (SamplerEventPaceType)data[425 + dataPos];
            _eventPaceAlarmSourceFlags = BitConverter.ToUInt16(data, 426 + dataPos);
            _eventPaceAlarmLogic = (SamplerAlarmLogicType)data[428 + dataPos];
            _programStartModeType = (ProgramStartModeType)data[429 + dataPos];
            _delayMode = (DelayModeType)data[430 + dataPos];
            _delayDuration = BitConverter.ToSingle(data, 431 + dataPos);
            _delayFlowSource = (FlowSourceType)data[435 + dataPos];
            _delayFlowUnit = (UnitType)data[436 + dataPos];
            _numberOfStartStopIntervals = data[437 + dataPos];
            // The start block spans 438 to 473 in this layout.
            dataIndex = 438 + dataPos;
            for (int i = 0; i < _startIntervals.Length; i++)
            {
                _startIntervals[i].Hour = data[dataIndex];
                _startIntervals[i].Minute = data[1 + dataIndex];
                _startIntervals[i].DayOfWeek = (DayOfWeekType)data[2 + dataIndex];
                dataIndex += 3;
            }
            // The stop block spans 474 to 509, so the setpoint fields begin at 510.
            dataIndex = 474 + dataPos;
            for (int i = 0; i < _stopIntervals.Length; i++)
            {
                _stopIntervals[i].Hour = data[dataIndex];
                _stopIntervals[i].Minute = data[1 + dataIndex];
                _stopIntervals[i].DayOfWeek = (DayOfWeekType)data[2 + dataIndex];
                dataIndex += 3;
            }
            _setpointType = (SamplerSetpointType)data[510 + dataPos];
            _setpointControl = (SamplerSetpointControlType)data[511 + dataPos];
            _setpointAlarmSourceFlags = BitConverter.ToUInt16(data, 512 + dataPos);
            _setpointAlarmLogic = (SamplerAlarmLogicType)data[514 + dataPos];
            _programEndMode = (SamplerProgramEndModeType)data[515 + dataPos];
            _programEndRunSamples = BitConverter.ToUInt16(data, 516 + dataPos);
            // The end date occupies 518 to 521, leaving 522 free for the duration.
            _programEndDateTime = Y2KTime.TimeFromSeconds(BitConverter.ToUInt32(data, 518 + dataPos));
            // Only this version carries the end duration: a ushort at 522 to 523.
            _programEndDuration = BitConverter.ToUInt16(data, 522 + dataPos);
            // From here on the offsets equal those of version 2.
            _distributionMode = (DistributionModeType)data[524 + dataPos];
            _distributionSamplesPerBottle = BitConverter.ToUInt16(data, 525 + dataPos);
            _distributionBottlesPerSample = data[527 + dataPos];
            _distributionTimeDuration = BitConverter.ToUInt16(data, 528 + dataPos);
            _distribrutionFirstBottlePosition = data[530 + dataPos];
            // The last byte of the version 3 layout, at 531, the same as in version 2.
            _firstSampleType = (FirstSampleStartType)data[531 + dataPos];
        }
        /// <summary>
        /// Mirrors LoadFromBytesVersion3 offset for offset. The per-pulse volume is not written in
        /// this layout.
        /// </summary>
        internal void SaveToBytesVersion3(byte[] data, int dataPos)
        {
            // The same bound as the version 3 loader, checked before any write.
            if (data.Length < 2507)
                throw new ArgumentException("Size incorrect.", "data");
            data[dataPos] = _bottleAllocation;
            data[1 + dataPos] = (byte)(_isVariableSampleVolumeModeEnabled ? 1 : 0);
            data[2 + dataPos] = (byte)_variableVolumeFlowSource;
            data[3 + dataPos] = (byte)_variableVolumeFlowUnit;
            // The low flow rate goes straight to offset 4, where versions 1 and 2 put the
            // per-pulse volume.
            Array.Copy(BitConverter.GetBytes(_variableVolumeLowFlowRate), 0, data, 4 + dataPos, 4);
            Array.Copy(BitConverter.GetBytes(_variableVolumeLowFlowSampleVolume), 0, data, 8 + dataPos, 2);
            Array.Copy(BitConverter.GetBytes(_variableVolumeHighFlowRate), 0, data, 10 + dataPos, 4);
            Array.Copy(BitConverter.GetBytes(_variableVolumeHighFlowSampleVolume), 0, data, 14 + dataPos, 2);
            Array.Copy(BitConverter.GetBytes(_sampleVolume), 0, data, 16 + dataPos, 2);
            data[18 + dataPos] = (byte)_samplePacingMode;
            data[19 + dataPos] = (byte)_flowPaceSource;
            data[20 + dataPos] = (byte)_flowPaceUnit;
            data[21 + dataPos] = (byte)(_isFlowPaceOverrideEnabled ? 1 : 0);
            Array.Copy(BitConverter.GetBytes(_flowPaceOverrideTime), 0, data, 22 + dataPos, 2);
            // The 100 pacing floats fill 24 to 423, as in the version 3 loader.
            int dataIndex = 24 + dataPos;
            for (byte i = 0; i < _pacingIntervals.Length; i++)
            {
                Array.Copy(BitConverter.GetBytes(_pacingIntervals[i]), 0, data, dataIndex, 4);
                dataIndex += 4;
            }
            data[424 + dataPos] = _numberOfPacingIntervals;
            data[425 + dataPos] = (byte)_eventPaceType;
            Array.Copy(BitConverter.GetBytes(_eventPaceAlarmSourceFlags), 0, data, 426 + dataPos, 2);
            data[428 + dataPos] = (byte)_eventPaceAlarmLogic;
            data[429 + dataPos] = (byte)_programStartModeType;
            data[430 + dataPos] = (byte)_delayMode;
            Array.Copy(BitConverter.GetBytes(_delayDuration), 0, data, 431 + dataPos, 4);
            data[435 + dataPos] = (byte)_delayFlowSource;
            data[436 + dataPos] = (byte)_delayFlowUnit;
            data[437 + dataPos] = _numberOfStartStopIntervals;
            dataIndex = 438 + dataPos;
            for (int i = 0; i < _startIntervals.Length; i++)
            {
                data[dataIndex] = _startIntervals[i].Hour;
                data[1 + dataIndex] = _startIntervals[i].Minute;
                data[2 + dataIndex] = (byte)_startIntervals[i].DayOfWeek;
                dataIndex += 3;
            }
            dataIndex = 474 + dataPos;
            for (int i = 0; i < _stopIntervals.Length; i++)
            {
                data[dataIndex] = _stopIntervals[i].Hour;
                data[1 + dataIndex] = _stopIntervals[i].Minute;
                data[2 + dataIndex] = (byte)_stopIntervals[i].DayOfWeek;
                dataIndex += 3;
            }
            data[510 + dataPos] = (byte)_setpointType;
            data[511 + dataPos] = (byte)_setpointControl;
            Array.Copy(BitConverter.GetBytes(_setpointAlarmSourceFlags), 0, data, 512 + dataPos, 2);
            data[514 + dataPos] = (byte)_setpointAlarmLogic;
            data[515 + dataPos] = (byte)_programEndMode;
            Array.Copy(BitConverter.GetBytes(_programEndRunSamples), 0, data, 516 + dataPos, 2);
            // The end date as a 4-byte seconds value at 518 to 521.
            Array.Copy(BitConverter.GetBytes(Y2KTime.SecondsFromTime(_programEndDateTime)), 0, data, 518 + dataPos, 4);
            // The end duration at 522 to 523, written only in this version.
            Array.Copy(BitConverter.GetBytes(_programEndDuration), 0, data, 522 + dataPos, 2);
            data[524 + dataPos] = (byte)_distributionMode;
            Array.Copy(BitConverter.GetBytes(_distributionSamplesPerBottle), 0, data, 525 + dataPos, 2);
            data[527 + dataPos] = _distributionBottlesPerSample;
            Array.Copy(BitConverter.GetBytes(_distributionTimeDuration), 0, data, 528 + dataPos, 2);
            data[530 + dataPos] = _distribrutionFirstBottlePosition;
            // The final write, at 531. Bytes past dataPos + 531 are left untouched.
            data[531 + dataPos] = (byte)_firstSampleType;
        }
        #endregion
    }
}
