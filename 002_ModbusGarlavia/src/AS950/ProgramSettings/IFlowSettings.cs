/*
 * Declares a flow channel's settings: velocity source, primary device type and arguments, max
 * level, totalizer unit, and a column-by-row value table.
 */
using Garlavia.Melmedor.PrimaryDevice;
using Modbus.Garlavia.AS950.Enumerations;

namespace Modbus.Garlavia.AS950.ProgramSettings
{
    public interface IFlowSettings
    {
        ChannelSourceType ChannelSource { get; }

        VelocityInputSourceType VelocityInputSource { get; set; }
        PrimaryDeviceType PrimaryDeviceId { get; set; }

        float MaxLevel { get; set; }
        UnitType FlowTotalizerUnit { get; set; }

        byte TableRowCount { get; }
        byte TableColumnCount { get; }

        byte PrimaryDeviceArgumentCount { get; }
        /// <summary>
        /// Arguments are addressed by a byte index; the count comes from the read-only
        /// PrimaryDeviceArgumentCount.
        /// </summary>
        float GetPrimaryDeviceArgumentValue(byte index);
        void SetPrimaryDeviceArgumentValue(byte index, float value);

        float GetMaxColumnValue(byte columnIndex);
        /// <summary>
        /// Both table accessors take the column before the row; the dimensions come from the
        /// read-only TableColumnCount and TableRowCount.
        /// </summary>
        float GetTableValue(byte columnIndex, byte rowIndex);
        void SetTableValue(byte columnIndex, byte rowIndex, float value);

        void Clear();
    }
}
