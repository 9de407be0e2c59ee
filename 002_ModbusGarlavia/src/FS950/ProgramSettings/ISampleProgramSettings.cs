using Modbus.Garlavia.FS950.Enumerations;
using System;

namespace Modbus.Garlavia.FS950.ProgramSettings
{
    /// <summary>
    /// Provides a get and set interface for a sample program.
    /// </summary>
    /// <remarks>
    /// Various client use this interface to add additional connectivity to their use and is also a way to abstract use from the actual actual protocol.
    /// </remarks>
    public interface ISampleProgramSettings
    {

        /// <summary>
        /// A read-only property that represents the current record index associated with this object.
        /// </summary>
        byte SampleProgramIndex { get; }

        /// <summary>
        /// A property that represents the number carousels that the bottles will be distributed onto.
        /// </summary>
        byte BottleAllocation { get; set; }

        /// <summary>
        /// A property that represents if the Variable Sample Volume mode is enabled.
        /// </summary>
        bool IsVariableSampleVolumeModeEnabled { get; set; }

        /// <summary>
        /// A property that represents the Variable Sample Volume Flow Source is being used to determine what sample volume to collect.
        /// </summary>
        FlowSourceType VariableVolumeFlowSource { get; set; }

        /// <summary>
        /// A property that represents the Variable Sample Volume unit measurement type.
        /// </summary>
        UnitType VariableVolumeFlowUnit { get; set; }

        /// <summary>
        /// A property that represents how many pulses the Variable Sample Volume Flow Source is sending to the sampler.
        /// </summary>
        ushort VariableVolumePerFlowPulse { get; set; }

        /// <summary>
        /// A property that represents the Variable Sample Volume low flow rate preset value.
        /// </summary>
        float VariableVolumeLowFlowRate { get; set; }

        /// <summary>
        /// A property that represents the Variable Sample Volume high flow rate preset value.
        /// </summary>
        float VariableVolumeHighFlowRate { get; set; }

        /// <summary>
        /// A property that represents the Variable Sample Volume low flow rate volume preset value.
        /// </summary>
        ushort VariableVolumeLowFlowSampleVolume { get; set; }

        /// <summary>
        /// A property that represents the Variable Sample Volume high flow rate volume preset value.
        /// </summary>
        ushort VariableVolumeHighFlowSampleVolume { get; set; }

        /// <summary>
        /// A property that represents the volume being sample when the full Variable Sample Volume is disabled.
        /// </summary>
        ushort SampleVolume { get; set; }

        /// <summary>
        /// A property that represents the selected sample pacing mode.
        /// </summary>
        SamplePacingModeType SamplePacingMode { get; set; }

        /// <summary>
        /// A property that represents the selected flow pace source.
        /// </summary>
        FlowSourceType FlowPaceSource { get; set; }

        /// <summary>
        /// A property that represents the flow unit type used within this sample program.
        /// </summary>
        UnitType FlowPaceUnit { get; set; }

        /// <summary>
        /// A property that represents is this sample will override the next sample if sampling for it has not started.
        /// Instead of skipping the next sample when time runs out the sample program schedule will advance by second amount.
        /// </summary>
        bool IsFlowPaceOverrideEnabled { get; set; }

        /// <summary>
        /// A property that represents the amount of time the sampler should wait before feeding the next bottle.  
        /// This is used within the sample pacing modes that are not based upon an event.
        /// </summary>
        ushort FlowPaceOverrideTime { get; set; }

        /// <summary>
        /// A property that provides the number of intervals for this sample pacing mode.  This number must be less than the maximum number of intervals.
        /// </summary>
        byte NumberOfPacingIntervals { get; set; }

        /// <summary>
        /// A property that represents the selected Event Pacing Type used when active.
        /// </summary>
        SamplerEventPaceType EventPaceType { get; set; }

        /// <summary>
        /// A property that represents the selected  Event Alarm Logic used when Event Pacing is active.
        /// </summary>
        SamplerAlarmLogicType EventPaceAlarmLogic { get; set; }

        /// <summary>
        /// A property that represents the selected Program Start Mode.
        /// </summary>
        ProgramStartModeType ProgramStartModeType { get; set; }

        /// <summary>
        /// A property that represents the selected Delay Mode Type.
        /// </summary>
        DelayModeType DelayMode { get; set; }

        /// <summary>
        /// A property that represents a program's delay duration used when Preset Delay is selected.
        /// </summary>
        float DelayDuration { get; set; }

        /// <summary>
        /// A property that represents the selected Delay Flow Source amount.
        /// </summary>
        FlowSourceType DelayFlowSource { get; set; }

        /// <summary>
        /// A property that represents the selected Delay Flow Units amount.
        /// </summary>
        UnitType DelayFlowUnit { get; set; }

        /// <summary>
        /// A property that represents the number of Start/Stop intervals to use.
        /// </summary>
        byte NumberOfStartStopIntervals { get; set; }

        /// <summary>
        /// A property that represents the Setpoint Type that this program is interested in if that mode is enabled.
        /// </summary>
        SamplerSetpointType SetpointType { get; set; }

        /// <summary>
        /// A property that represents the Sampler Setpoint Control Type (mode).
        /// </summary>
        SamplerSetpointControlType SetpointControl { get; set; }

        /// <summary>
        /// A property that represents the Sampler Alarm Logic that is use to determine if the setpoint has been meet.
        /// </summary>
        SamplerAlarmLogicType SetpointAlarmLogic { get; set; }

        /// <summary>
        /// A property that represents the Program End Mode.
        /// </summary>
        SamplerProgramEndModeType ProgramEndMode { get; set; }

        /// <summary>
        /// A property that represents the amount of samples that will be run.
        /// </summary>
        ushort ProgramEndRunSamples { get; set; }

        /// <summary>
        /// A property that represents the ending date and time of year, month, day, hour, and minute fields.
        /// </summary>
        DateTime ProgramEndDateTime { get; set; }

        /// <summary>
        /// A property that represents a duration specified in seconds.
        /// </summary>
        ushort ProgramEndDuration { get; set; }

        /// <summary>
        /// A property that represents the mode the program distributes the sample.
        /// </summary>
        DistributionModeType DistributionMode { get; set; }

        /// <summary>
        /// A property that represents the volume each bottle will receive.
        /// </summary>
        ushort DistributionSamplesPerBottle { get; set; }

        /// <summary>
        /// A property that represents the number of bottles to distribute into.
        /// </summary>
        byte DistributionBottlesPerSample { get; set; }

        /// <summary>
        /// A property that represents the amount of time to split a sample into.
        /// </summary>
        ushort DistributionTimeDuration { get; set; }

        /// <summary>
        /// A property that represents the instantaneously progressed to position within a carousel.
        /// </summary>
        byte DistribrutionFirstBottlePosition { get; set; }

        /// <summary>
        /// A property that represents what type of sample start date the program is using the determine the first sample.
        /// </summary>
        FirstSampleStartType FirstSampleType { get; set; }

        /// <summary>
        /// Resets the current object to its default state.
        /// </summary>
        void Clear();

        /// <summary>
        /// A method that returns the interval rate by the specified record index.
        /// </summary>
        /// <param name="recordIndex">The current index into the Flow Pacing Intervals array.</param>
        /// <returns>Returns the floating point value of the Flow Pacing Interval value for that record index.</returns>
        float GetPacingInterval(int recordIndex);

        /// <summary>
        /// A method that sets the interval rate by the specified record index.
        /// </summary>
        /// <param name="recordIndex">The current index into the Flow Pacing Intervals array.</param>
        /// <param name="value">The floating point value of the Flow Pacing Interval value for that record index.</param>
        void SetPacingInterval(int recordIndex, float value);

        /// <summary>
        /// A method that returns the current state of the particular alarm index.
        /// </summary>
        /// <param name="alarmIndex">The alarm index.</param>
        /// <returns>True if it is considered.</returns>
        bool GetAlarmConsideredForEventPacing(int alarmIndex);

        /// <summary>
        /// A method that sets the state of the particular alarm index.
        /// </summary>
        /// <param name="alarmIndex">The alarm index</param>
        /// <param name="value">True if it is considered.</param>
        void SetAlarmConsideredForEventPacing(int alarmIndex, bool value);

        /// <summary>
        /// A method that returns the interval type for the particular start time index.
        /// </summary>
        /// <param name="intervalIndex">The start time interval index.</param>
        /// <returns>The interval type.</returns>
        StartStopIntervalTime GetStartInterval(int intervalIndex);

        /// <summary>
        /// A method that sets the interval type for the particular start time index.
        /// </summary>
        /// <param name="intervalIndex">The start time interval index.</param>
        /// <param name="value">The interval type used.</param>
        void SetStartInterval(int intervalIndex, StartStopIntervalTime value);

        /// <summary>
        /// A method that returns the interval type for the particular stop time index.
        /// </summary>
        /// <param name="intervalIndex">The stop time interval index.</param>
        StartStopIntervalTime GetStopInterval(int intervalIndex);

        /// <summary>
        /// A method that sets the interval type for the particular stop index.
        /// </summary>
        /// <param name="intervalIndex">The stop time interval index.</param>
        /// <param name="value">The interval type used.</param>
        void SetStopInterval(int intervalIndex, StartStopIntervalTime value);
       
        /// <summary>
        /// A method that returns the current state of the particular alarm index.
        /// </summary>
        /// <param name="alarmIndex">The alarm index to query.</param>
        /// <returns>True if the setpoint alarm is considered.</returns>
        bool GetAlarmConsideredForSetpoint(int alarmIndex);

        /// <summary>
        /// A method that sets the state of the particular alarm index.
        /// </summary>
        /// <param name="alarmIndex">The alarm index.</param>
        /// <param name="value">True morns the alarm will be considered.</param>
        void SetAlarmConsideredFoSetpoint(int alarmIndex, bool value);
    }
}
