/*
 * Defines the totalizer settings. Each of seven sources (four ports, the internal analog input and
 * two IO9000 analog inputs) has an enable flag, a display unit and a scaling factor. There is also
 * a mechanical totalizer with its unit, volume per pulse, flow source, pulse width and delay
 * between pulses. Settings are read and written in place inside a byte buffer at a given offset,
 * for a given template version, and edits raise a change event.
 */
using System;
using Modbus.Garlavia.FS950.Enumerations;

namespace Modbus.Garlavia.FS950.ProgramSettings
{
    public interface ITotalizerSettings
    {
        event EventHandler<DataChangedEventArgs> OnDataChanged;

        /// <summary>
        /// Every source repeats the same enable, unit and scaling factor triple, in the same order.
        /// </summary>
        bool IsPort1Enable { get; set; }
        UnitType Port1DisplayUnit { get; set; }
        TotalizerScalingFactorType Port1ScalingFactor { get; set; }
        bool IsPort2Enable { get; set; }
        UnitType Port2DisplayUnit { get; set; }
        TotalizerScalingFactorType Port2ScalingFactor { get; set; }
        bool IsPort3Enable { get; set; }
        UnitType Port3DisplayUnit { get; set; }
        TotalizerScalingFactorType Port3ScalingFactor { get; set; }
        bool IsPort4Enable { get; set; }
        UnitType Port4DisplayUnit { get; set; }
        TotalizerScalingFactorType Port4ScalingFactor { get; set; }
        bool IsInternalAIEnable { get; set; }
        UnitType InternalAIDisplayUnit { get; set; }
        TotalizerScalingFactorType InternalAIScalingFactor { get; set; }
        bool IsIO9000AI1Enable { get; set; }
        UnitType IO9000AI1DisplayUnit { get; set; }
        TotalizerScalingFactorType IO9000AI1ScalingFactor { get; set; }
        bool IsIO9000AI2Enable { get; set; }
        UnitType IO9000AI2DisplayUnit { get; set; }
        TotalizerScalingFactorType IO9000AI2ScalingFactor { get; set; }
        bool IsMechanicalTotalizerEnable { get; set; }
        UnitType MechanicalTotalizerUnit { get; set; }
        float MechanicalTotalizerVolumePerPulse { get; set; }
        MechanicalTotalizerFlowSourceType MechanicalTotalizerFlowSource { get; set; }
        /// <summary>
        /// Pulse width and the delay between pulses are plain Int32 values, and no unit is stated
        /// for them here.
        /// </summary>
        Int32 MechanicalTotalizerPulseWidth { get; set; }
        Int32 MechanicalTotalizerDelayBetweenPulses { get; set; }

        void Clear();
        /// <summary>
        /// The caller owns the buffer and gives the start offset and template version. The version
        /// passed lets the layout be chosen per template version.
        /// </summary>
        void LoadFromBytes(byte[] data, int dataPos, byte programTemplateVersion);
        /// <summary>
        /// This writes into the caller's existing array at the given offset, so the array must
        /// already be large enough.
        /// </summary>
        void SaveToBytes(byte[] data, int dataPos, byte programTemplateVersion);
    }
}
