/*
 * Declares one sample program's settings. These include bottle allocation, variable-volume sizing
 * by flow, fixed sample volume, and pacing by flow, time or events. They also cover start delay
 * and start/stop windows, setpoint control with alarm logic, end conditions, bottle distribution
 * and first-sample timing. Indexed collections are reached through get/set method pairs rather
 * than arrays.
 */
using System;
using Modbus.Garlavia.AS950.Enumerations;

namespace Modbus.Garlavia.AS950.ProgramSettings
{
    public interface ISampleProgramSettings
    {
        /// <summary>
        /// Read-only, so a program's index cannot be changed through this interface.
        /// </summary>
        byte SampleProgramIndex { get; }

        byte BottleAllocation { get; set; }

        bool IsVariableSampleVolumeModeEnabled { get; set; }
        FlowSourceType VariableVolumeFlowSource { get; set; }
        UnitType VariableVolumeFlowUnit { get; set; }
        ushort VariableVolumePerFlowPulse { get; set; }
        float VariableVolumeLowFlowRate { get; set; }
        /// <summary>
        /// Low and high flow-rate points are floats while their sample volumes are ushort values.
        /// </summary>
        ushort VariableVolumeLowFlowSampleVolume { get; set; }
        float VariableVolumeHighFlowRate { get; set; }
        ushort VariableVolumeHighFlowSampleVolume { get; set; }

        ushort SampleVolume { get; set; }

        SamplePacingModeType SamplePacingMode { get; set; }

        FlowSourceType FlowPaceSource { get; set; }
        UnitType FlowPaceUnit { get; set; }
        bool IsFlowPaceOverrideEnabled { get; set; }
        ushort FlowPaceOverrideTime { get; set; }
        byte NumberOfPacingIntervals { get; set; }
        /// <summary>
        /// NumberOfPacingIntervals is a byte, but the accessors take an int record index.
        /// </summary>
        float GetPacingInterval(int recordIndex);
        void SetPacingInterval(int recordIndex, float value);

        SamplerEventPaceType EventPaceType { get; set;}
        /// <summary>
        /// Alarms are selected for event pacing one at a time by int index, each a bool.
        /// </summary>
        bool GetAlarmConsideredForEventPacing(int alarmIndex);
        void SetAlarmConsideredForEventPacing(int alarmIndex, bool value);

        SamplerAlarmLogicType EventPaceAlarmLogic { get; set; }

        ProgramStartModeType ProgramStartModeType { get; set; }
        DelayModeType DelayMode { get; set; }
        float DelayDuration { get; set; }
        FlowSourceType DelayFlowSource { get; set; }
        UnitType DelayFlowUnit { get; set; }

        byte NumberOfStartStopIntervals { get; set; }
        /// <summary>
        /// Start and stop times are separate getter/setter pairs sharing one interval index and the
        /// StartStopIntervalTime type.
        /// </summary>
        StartStopIntervalTime GetStartInterval(int intervalIndex);
        void SetStartInterval(int intervalIndex, StartStopIntervalTime value);
        StartStopIntervalTime GetStopInterval(int intervalIndex);
        void SetStopInterval(int intervalIndex, StartStopIntervalTime value);

        SamplerSetpointType SetpointType { get; set; }
        SamplerSetpointControlType SetpointControl { get; set; }
        /// <summary>
        /// Setpoint alarm selection mirrors the event-pacing pair above with its own flags and
        /// logic.
        /// </summary>
        bool GetAlarmConsideredForSetpoint(int alarmIndex);
        void SetAlarmConsideredFoSetpoint(int alarmIndex, bool value);
        SamplerAlarmLogicType SetpointAlarmLogic { get; set; }

        SamplerProgramEndModeType ProgramEndMode { get; set; }
        ushort ProgramEndRunSamples { get; set; }
        /// <summary>
        /// The end date is a DateTime, while the run-sample and duration limits are ushort values.
        /// </summary>
        DateTime ProgramEndDateTime { get; set; }
        ushort ProgramEndDuration { get; set; }

        DistributionModeType DistributionMode { get; set; }
        /// <summary>
        /// Samples per bottle is a ushort but bottles per sample is a byte, 0 to 255.
        /// </summary>
        ushort DistributionSamplesPerBottle { get; set; }
        byte DistributionBottlesPerSample { get; set; }
        ushort DistributionTimeDuration { get; set; }
        byte DistribrutionFirstBottlePosition { get; set; }

        FirstSampleStartType FirstSampleType { get; set; }

        void Clear();
    }
}
