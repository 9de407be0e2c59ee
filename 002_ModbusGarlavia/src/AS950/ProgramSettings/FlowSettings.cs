/*
 * FlowSettings holds the flow-calculation settings for one sensor port: velocity input source,
 * primary device, five primary-device arguments, flow totalizer unit, and an optional 60-row
 * lookup table. Which table exists depends only on the primary device type. Level/area devices get
 * a two-column area and velocity-multiplier table, head/flow devices get a one-column flow table,
 * and every other type gets none. Each public setter raises OnDataChanged with the property name.
 * The byte methods read and write one fixed record: a byte, a 16-bit word, five floats, 240 bytes
 * of table data, then one byte for the totalizer unit.
 */
using System;
using Modbus.Garlavia.AS950.Enumerations;
using Garlavia.Melmedor.PrimaryDevice;

namespace Modbus.Garlavia.AS950.ProgramSettings
{
    public class FlowSettings : IFlowSettings
    {
        /// <summary>
        /// Reset by Clear to the velocity source that matches ChannelSource.
        /// </summary>
        private VelocityInputSourceType _velocityInputSource;
        /// <summary>
        /// Replaced only through the PrimaryDeviceId setter or Clear; its Type decides which table
        /// exists and how many table columns there are.
        /// </summary>
        private IPrimaryDevice _primaryDevice;
        /// <summary>
        /// Fixed at five entries. Index 0 doubles as the table's maximum height, and indexes 1 and
        /// 2 are the full-scale values used to pack area and velocity-multiplier words.
        /// </summary>
        private readonly float[] _primaryDeviceArguments = new float[5];
        private UnitType _flowTotalizerUnit;
        /// <summary>
        /// Null unless the primary device is level/area or head/flow. The table-related members
        /// check for null and fall back to 0 or do nothing.
        /// </summary>
        private ITableBase _table;

        public FlowSettings(ChannelSourceType channelSource)
        {
            // Only the two sensor ports are accepted; any other channel source throws before any
            // state is set.
            if (channelSource != ChannelSourceType.SensorPort1 &&
                channelSource != ChannelSourceType.SensorPort2) throw new ArgumentOutOfRangeException("channelSource");
            // ChannelSource must be assigned before Clear runs, because Clear reads it to choose
            // the default velocity input source.
            ChannelSource = channelSource;
            Clear(false);
        }

        public ChannelSourceType ChannelSource { get; private set; }

        public VelocityInputSourceType VelocityInputSource
        {
            get { return _velocityInputSource; }
            set
            {
                _velocityInputSource = value;
                DoDataChanged("VelocityInputSource");
            }
        }

        public PrimaryDeviceType PrimaryDeviceId
        {
            get { return _primaryDevice == null ? PrimaryDeviceType.None : _primaryDevice.Type; }
            set
            {
                // Setting the current type again does nothing, so an existing table and its values
                // survive. Any other type builds a fresh device and an empty table.
                if (_primaryDevice != null && _primaryDevice.Type == value) return;
                _primaryDevice = PrimaryDeviceCreator.CreatePrimaryDevice(value);
                // The switch reads the created device's Type rather than value, so the table
                // always follows the device object that is actually stored.
                switch (_primaryDevice.Type)
                {
                    case PrimaryDeviceType.AreaVelocityLevelArea:
                        _table = new TableLevelArea();
                        break;
                    case PrimaryDeviceType.HeadFlow:
                        _table = new TableHeadFlow();
                        break;
                    default:
                        _table = null;
                        break;
                }
                DoDataChanged("PrimaryDeviceId");
            }
        }

        public UnitType FlowTotalizerUnit
        {
            get { return _flowTotalizerUnit; }
            set
            {
                _flowTotalizerUnit = value;
                DoDataChanged("FlowTotalizerUnit");
            }
        }

        /// <summary>
        /// Fixed at 60 rows for both table kinds, matching the 60 rows the byte methods read and
        /// write.
        /// </summary>
        public byte TableRowCount { get { return 60; } }
        public byte TableColumnCount
        {
            get
            {
                // With 0 columns, every column index fails the range check in GetTableValue and
                // SetTableValue, so both throw whenever there is no table.
                switch (PrimaryDeviceId)
                {
                    case PrimaryDeviceType.AreaVelocityLevelArea:
                        return 2;
                    case PrimaryDeviceType.HeadFlow:
                        return 1;
                    default:
                        return 0;
                }
            }
        }

        public float MaxLevel
        {
            // Returns 0 when there is no table, for example straight after Clear or for a device
            // type without a table.
            get { return _table == null ? 0 : (float) _table.MaxHeight; }
            set
            {
                // Without a table the assignment is dropped, and argument 0 is left unchanged.
                if (_table == null) return;
                _table.MaxHeight = value;
                // Keeps argument 0 in step with the table, because the byte format stores maximum
                // height only as argument 0.
                _primaryDeviceArguments[0] = value;
                DoDataChanged("MaxLevel");
            }
        }

        #region Primary Device Arguments

        public byte PrimaryDeviceArgumentCount
        {
            // Always 5, the fixed size of the argument array.
            get { return (byte) _primaryDeviceArguments.Length; }
        }

        #endregion Primary Device Arguments

        #region Event Handlers

        internal event EventHandler<DataChangedEventArgs> OnDataChanged;

        protected virtual void DoDataChanged(string dataName)
        {
            // Copying the delegate first means a subscriber removed between the null test and the
            // call cannot cause a null invocation.
            EventHandler<DataChangedEventArgs> handler = OnDataChanged;
            if (handler != null) handler(this, new DataChangedEventArgs(dataName));
        }

        #endregion Event Handlers

        #region Private

        /// <summary>
        /// The public reset notifies listeners with an empty data name; the constructor uses the
        /// silent overload instead.
        /// </summary>
        public void Clear()
        {
            Clear(true);
        }

        private void Clear(bool callDataChangedEvent)
        {
            // Port 2 picks the port-2 velocity source; any other ChannelSource picks port 1.
            _velocityInputSource = ChannelSource == ChannelSourceType.SensorPort2
                                       ? VelocityInputSourceType.SensorPort2
                                       : VelocityInputSourceType.SensorPort1;
            for (int i = 0; i < _primaryDeviceArguments.Length; i++)
            {
                // Argument 0 defaults to 12 and the other four to 0.
                if (i == 0) _primaryDeviceArguments[i] = 12;
                else _primaryDeviceArguments[i] = 0;
            }
            // Writes the fields directly, so the PrimaryDeviceId setter's early return cannot keep
            // an old table alive.
            _table = null;
            _primaryDevice = PrimaryDeviceCreator.CreatePrimaryDevice(PrimaryDeviceType.AreaVelocityCircular);
            _flowTotalizerUnit = UnitType.Gallons;
            if (callDataChangedEvent) DoDataChanged("");
        }

        private static float ScaledWordToValue(ushort scaledWord, float maxRange)
        {
            // Maps a 16-bit word linearly onto the range 0 to maxRange. For example, word 32768
            // with maxRange 10 gives about 5.0001, and 65535 gives exactly 10.
            return maxRange*scaledWord/65535.0f;
        }

        private static ushort ValueToScaledWord(float value, float maxRange)
        {
            // The inverse of ScaledWordToValue, truncated toward zero by the cast. For example,
            // value 5 with maxRange 10 gives 32767.5, which is stored as 32767, so a round trip
            // can lose one step.
            return (ushort) (value*65535.0f/maxRange);
        }

        #endregion Private

        #region Primary Device Arguments

        public float GetPrimaryDeviceArgumentValue(byte index)
        {
            // Valid indexes are 0 to 4; the byte type already excludes negative values.
            if (index >= _primaryDeviceArguments.Length) throw new IndexOutOfRangeException("index");
            return _primaryDeviceArguments[(int) index];
        }

        public void SetPrimaryDeviceArgumentValue(byte index, float value)
        {
            if (index >= _primaryDeviceArguments.Length) throw new IndexOutOfRangeException("index");
            _primaryDeviceArguments[(int) index] = value;
            DoDataChanged(string.Format("PrimaryDeviceArgument[{0}]", index));
        }

        public float GetMaxColumnValue(byte columnIndex)
        {
            // Indexes above 1 are rejected here for every device type. An index of 1 still throws
            // further down for a head/flow table, which has only one column.
            if (columnIndex > 1) throw new IndexOutOfRangeException("columnIndex");
            switch (PrimaryDeviceId)
            {
                case PrimaryDeviceType.AreaVelocityLevelArea:
                    if (_table is ITableLevelArea)
                    {
                        switch (columnIndex)
                        {
                            case 0:
                                return (float) (((ITableLevelArea) _table).MaxArea);
                            case 1:
                                return (float) (((ITableLevelArea) _table).MaxVelocityMultiplier);
                            default:
                                throw new IndexOutOfRangeException("columnIndex");
                        }
                    }
                    break;
                case PrimaryDeviceType.HeadFlow:
                    if (_table is ITableHeadFlow)
                    {
                        if (columnIndex == 0) return (float) (((ITableHeadFlow) _table).MaxFlow);
                        throw new IndexOutOfRangeException("columnIndex");
                    }
                    break;
            }
            // Reached when the device type has no table, or the table is not of the interface that
            // type expects.
            return 0;
        }

        #endregion Primary Device Arguments

        #region Table

        public float GetTableValue(byte columnIndex, byte rowIndex)
        {
            // Checks the columns against the current device type before the rows, so with no table
            // even a valid row index throws the column error.
            if (columnIndex >= TableColumnCount) throw new IndexOutOfRangeException("Table column index out of range");
            if (rowIndex >= TableRowCount) throw new IndexOutOfRangeException("Table row index out of range");
            switch (PrimaryDeviceId)
            {
                case PrimaryDeviceType.AreaVelocityLevelArea:
                    if (_table is ITableLevelArea)
                    {
                        switch (columnIndex)
                        {
                            case 0:
                                return (float) (((ITableLevelArea) _table).GetArea(rowIndex));
                            case 1:
                                return (float) (((ITableLevelArea) _table).GetVelocityMultiplier(rowIndex));
                        }
                    }
                    break;
                case PrimaryDeviceType.HeadFlow:
                    if (_table is ITableHeadFlow)
                    {
                        if (columnIndex == 0) return (float) (((ITableHeadFlow) _table).GetFlow(rowIndex));
                    }
                    break;
            }
            return 0;
        }

        /// <summary>
        /// Writes through to the current table and raises an event named with both indexes, for
        /// example "TableValue[1][5]". If the table is not of the expected interface, nothing is
        /// written and no event is raised.
        /// </summary>
        public void SetTableValue(byte columnIndex, byte rowIndex, float value)
        {
            if (columnIndex >= TableColumnCount) throw new IndexOutOfRangeException("Table column index out of range");
            if (rowIndex >= TableRowCount) throw new IndexOutOfRangeException("Table row index out of range");
            switch (PrimaryDeviceId)
            {
                case PrimaryDeviceType.AreaVelocityLevelArea:
                    if (_table is ITableLevelArea)
                    {
                        switch (columnIndex)
                        {
                            case 0:
                                ((ITableLevelArea) _table).SetArea(rowIndex, value);
                                DoDataChanged(string.Format("TableValue[{0}][{1}]", columnIndex, rowIndex));
                                return;
                            case 1:
                                ((ITableLevelArea) _table).SetVelocityMultiplier(rowIndex, value);
                                DoDataChanged(string.Format("TableValue[{0}][{1}]", columnIndex, rowIndex));
                                return;
                        }
                    }
                    break;
                case PrimaryDeviceType.HeadFlow:
                    if (_table is ITableHeadFlow)
                    {
                        if (columnIndex == 0)
                        {
                            ((ITableHeadFlow) _table).SetFlow(rowIndex, value);
                            DoDataChanged(string.Format("TableValue[{0}][{1}]", columnIndex, rowIndex));
                        }
                    }
                    break;
            }
        }

        #endregion Table

        #region Modbus Data Conversion

        /// <summary>
        /// Clears silently first, so fields not read from the record still hold defaults, then
        /// raises one empty-name event after loading. Template versions 1 to 3 share one layout;
        /// any other version throws after the clear has already happened.
        /// </summary>
        internal void LoadFromBytes(byte[] data, int dataPos, byte programTemplateVersion)
        {
            Clear(false);
            switch (programTemplateVersion)
            {
                case 1:
                case 2:
                case 3:
                    LoadFromBytesVersion1(data, dataPos);
                    break;
                default:
                    throw new ArgumentOutOfRangeException("programTemplateVersion");
            }
            DoDataChanged("");
        }

        /// <summary>
        /// Uses the same version rule as LoadFromBytes. Saving does not change state and raises no
        /// event.
        /// </summary>
        internal void SaveToBytes(byte[] data, int dataPos, byte programTemplateVersion)
        {
            switch (programTemplateVersion)
            {
                case 1:
                case 2:
                case 3:
                    SaveToBytesVersion1(data, dataPos);
                    break;
                default:
                    throw new ArgumentOutOfRangeException("programTemplateVersion");
            }
        }

        internal void LoadFromBytesVersion1(byte[] data, int dataPos)
        {
            // The length test covers the whole buffer and does not depend on dataPos.
            if (data.Length < 2505) throw new ArgumentException("Size incorrect.", "data");
            int p = dataPos;
            // This local constant hides the TableRowCount property inside this method; both are
            // 60.
            const int TableRowCount = 60;
            _velocityInputSource = (VelocityInputSourceType) data[p++];
            // Goes through the property setter, so the matching device and an empty table are
            // built, and a PrimaryDeviceId event fires during the load. After Clear the device is
            // circular area/velocity, so loading that type rebuilds nothing.
            PrimaryDeviceId = (PrimaryDeviceType) BitConverter.ToUInt16(data, p);
            p += 2;
            for (int i = 0; i < _primaryDeviceArguments.Length; i++)
            {
                _primaryDeviceArguments[i] = BitConverter.ToSingle(data, p);
                p += 4;
            }
            // The unit byte sits 240 bytes past the start of the table data. With p at dataPos +
            // 23 (1 + 2 + 5 × 4), it lands at dataPos + 263. It is read before the table check, so
            // it loads even when there is no table.
            _flowTotalizerUnit = (UnitType) data[p + 240];
            if (_table == null) return;
            // The table scales come from the arguments just read, so argument 0 sets the maximum
            // height, and arguments 1 and 2 must be in place before any row is decoded.
            _table.MaxHeight = _primaryDeviceArguments[0];
            float maxArea = _primaryDeviceArguments[1];
            float maxVelMult = _primaryDeviceArguments[2];
            switch (_table.TableKind)
            {
                case TableType.LevelArea:
                    var levelAreaTable = (_table as ITableLevelArea);
                    if (levelAreaTable == null) throw new InvalidOperationException("Error loading Level/Area table data.");
                    for (int c = 0; c < TableRowCount; c++)
                    {
                        // Each level/area row takes two 16-bit scaled words, area then velocity
                        // multiplier. That is 60 × 4 = 240 bytes, which fills the space up to the
                        // unit byte.
                        levelAreaTable.SetArea(c, ScaledWordToValue(BitConverter.ToUInt16(data, p), maxArea));
                        p += 2;
                        levelAreaTable.SetVelocityMultiplier(c, ScaledWordToValue(BitConverter.ToUInt16(data, p), maxVelMult));
                        p += 2;
                    }
                    break;
                case TableType.HeadFlow:
                    var headFlowTable = _table as ITableHeadFlow;
                    if (headFlowTable == null) throw new InvalidOperationException("Error loading Head/Flow table data.");
                    for (int c = 0; c < TableRowCount; c++)
                    {
                        // Head/flow rows are stored as raw 4-byte floats rather than scaled words;
                        // 60 × 4 also fills the 240 bytes.
                        headFlowTable.SetFlow(c, BitConverter.ToSingle(data, p));
                        p += 4;
                    }
                    break;
            }
        }

        internal void SaveToBytesVersion1(byte[] data, int dataPos)
        {
            if (data.Length < 2505) throw new ArgumentException("Size incorrect.", "data");
            int p = dataPos;
            // BitConverter writes in the host's byte order, as the loader reads, so the layout
            // mirrors LoadFromBytesVersion1 field for field.
            data[p++] = (byte) VelocityInputSource;
            Array.Copy(BitConverter.GetBytes((ushort) PrimaryDeviceId), 0, data, p, 2);
            p += 2;
            for (int i = 0; i < _primaryDeviceArguments.Length; i++)
            {
                Array.Copy(BitConverter.GetBytes(_primaryDeviceArguments[i]), 0, data, p, 4);
                p += 4;
            }
            data[p + 240] = (byte)FlowTotalizerUnit;
            // With no table, the 240-byte table region is filled with 60 word pairs holding 0 and
            // 1 instead of being left as it was.
            if (_table == null)
            {
                for (int i = 0; i < 60; i++)
                {
                    Array.Copy(BitConverter.GetBytes((ushort)0), 0, data, p, 2);
                    p += 2;
                    Array.Copy(BitConverter.GetBytes((ushort)1), 0, data, p, 2);
                    p += 2;
                }
                return;
            }
            // Packs rows with the current arguments 1 and 2 as full scale. A table value above its
            // scale exceeds what a ushort can hold in the cast.
            float maxArea = _primaryDeviceArguments[1];
            float maxVelMult = _primaryDeviceArguments[2];
            switch (_table.TableKind)
            {
                case TableType.LevelArea:
                    {
                        var levelAreaTable = (_table as ITableLevelArea);
                        if (levelAreaTable == null) throw new InvalidOperationException("Error saving Level/Area table data.");
                        for (int i = 0; i < 60; i++)
                        {
                            Array.Copy(BitConverter.GetBytes(ValueToScaledWord((float)levelAreaTable.GetArea(i), maxArea)), 0, data, p, 2);
                            p += 2;
                            Array.Copy(BitConverter.GetBytes(ValueToScaledWord((float)levelAreaTable.GetVelocityMultiplier(i), maxVelMult)), 0, data, p, 2);
                            p += 2;
                        }
                        break;
                    }
                case TableType.HeadFlow:
                    {
                        var headFlowTable = (_table as ITableHeadFlow);
                        if (headFlowTable == null) throw new InvalidOperationException("Error saving Head/Flow table data.");
                        for (int i = 0; i < 60; i++)
                        {
                            Array.Copy(BitConverter.GetBytes((float)headFlowTable.GetFlow(i)), 0, data, p, 4);
                            p += 4;
                        }
                        break;
                    }
            }
        }

        #endregion Modbus Data Conversion
    }
}
