/*
 * Defines the flow calculation settings for one channel. It holds the velocity input source, the
 * primary device and its indexed arguments, the totalizer unit, maximum level, and a
 * two-dimensional table of floats addressed by column and row.
 */
using Garlavia.Melmedor.PrimaryDevice;
using Modbus.Garlavia.FS950.Enumerations;

namespace Modbus.Garlavia.FS950.ProgramSettings
{
    public interface IFlowSettings
    {
        ChannelSourceType ChannelSource { get; }
        VelocityInputSourceType VelocityInputSource { get; set; }
        PrimaryDeviceType PrimaryDeviceId { get; set; }
        UnitType FlowTotalizerUnit { get; set; }
        /// <summary>
        /// The table size can only be read, so callers must stay below these counts when they call
        /// GetTableValue and SetTableValue.
        /// </summary>
        byte TableRowCount { get; }
        byte TableColumnCount { get; }
        float MaxLevel { get; set; }
        /// <summary>
        /// This count bounds the index passed to GetPrimaryDeviceArgumentValue and
        /// SetPrimaryDeviceArgumentValue.
        /// </summary>
        byte PrimaryDeviceArgumentCount { get; }

        void Clear();
        float GetPrimaryDeviceArgumentValue(byte index);
        void SetPrimaryDeviceArgumentValue(byte index, float value);
        /// <summary>
        /// Takes only a column index, so it gives one value for the whole column, not for a single
        /// cell.
        /// </summary>
        float GetMaxColumnValue(byte columnIndex);
        float GetTableValue(byte columnIndex, byte rowIndex);
        void SetTableValue(byte columnIndex, byte rowIndex, float value);

        /// <summary>
        /// Unlike the byte-indexed accessors above, this takes an int and returns the nested
        /// FlowSettings.PrimaryDeviceArgument type.
        /// </summary>
        FlowSettings.PrimaryDeviceArgument GetArgument(int index);
    }
}
