/*
 * Holds the flow-measurement settings of one sensor-port channel and converts them to and from a
 * fixed-layout byte block. Its state is the velocity input source, the primary device, five Single
 * device arguments, the totalizer unit and, for level/area and head/flow devices, a 60-row table.
 * Setting PrimaryDeviceId creates the matching table, which the table accessors and the byte load
 * and save then work on. Save writes the table's maximum values into the argument slots, and load
 * reads them back as the table's height and column scales. Property setters and bulk operations
 * raise OnDataChanged.
 */
using System;
using System.Collections.Generic;
using Garlavia.Melmedor.PrimaryDevice;
using Modbus.Garlavia.FS950.Enumerations;

namespace Modbus.Garlavia.FS950.ProgramSettings
{
    #region Offset Constants

    /// <summary>
    /// Byte offsets relative to dataPos: velocity source at 0, device id in bytes 1-2, five Singles
    /// in bytes 3-22, table rows in bytes 23-262, totalizer unit at 263.
    /// </summary>
    internal class FlowSettingsOffsets
    {
        /// <summary>
        /// Load and save compare this against the length of the whole array.
        /// </summary>
        public const int FlowBlockSize                    = 2750;
        public const int VelocityInputSourceOffset        = 0;              // UInt16
        public const int PrimaryDeviceIdOffset            = 1;              // UInt16
        public const int PrimaryDeviceArgumentsOffset     = 3;              // Single[5]
        public const int FlowTotalizerUnitOffset          = 263;            // Byte
        /// <summary>
        /// 60 rows of 4 bytes span 240 bytes, from 23 through 262, which ends just before
        /// FlowTotalizerUnitOffset.
        /// </summary>
        public const int TableDataOffset                  = 23;             // 60 rows of 4 bytes
    }

   #endregion Offset Constants

    #region FlowSettings class

    public class FlowSettings : IFlowSettings
    {
        /// <summary>
        /// Pairs an argument value with its unit; none of the byte load or save code in this class
        /// reads or writes these objects.
        /// </summary>
        public class PrimaryDeviceArgument
        {
            public Single Argument;
            public UnitType MeasurementUnit;
        }

        public IList<PrimaryDeviceArgument> Arguments
        {
            get { return _arguments; }
        }
        /// <summary>
        /// The constructor fills this with PrimaryDeviceArgumentCount + 1 entries, which is 6,
        /// while GetArgument only accepts indexes 0 to 4.
        /// </summary>
        private readonly List<PrimaryDeviceArgument> _arguments = new List<PrimaryDeviceArgument>();



        internal event EventHandler<DataChangedEventArgs> OnDataChanged;        
        
        private VelocityInputSourceType _velocityInputSource;
        /// <summary>
        /// PrimaryDeviceId is read from this object's Type; Clear and the PrimaryDeviceId setter
        /// replace it.
        /// </summary>
        private IPrimaryDevice _primaryDevice;

        // The primary device arguments are special; IT WILL ALWAYS BE an array of Singles that are written to the device in this order.
        // When read from the device, Singles must be returned, and are read in this order.
        private readonly Single[] _primaryDeviceArguments = new Single[5];

        private UnitType _flowTotalizerUnit;

        /// <summary>
        /// Non-null only after PrimaryDeviceId is set to AreaVelocityLevelArea or HeadFlow; Clear
        /// resets it to null.
        /// </summary>
        private ITableBase _table;

        /// <summary>
        /// The order matters here: ChannelSource must be assigned before Clear runs, because Clear
        /// picks the velocity input from it.
        /// </summary>
        public FlowSettings(ChannelSourceType channelSource)
        {
            for (int x = 0; x < PrimaryDeviceArgumentCount + 1; x++)
                _arguments.Add(new PrimaryDeviceArgument());
            
            // Only the four sensor ports are accepted, and the exception is thrown before any
            // setting is assigned.
            if ((channelSource != ChannelSourceType.SensorPort1) && 
                (channelSource != ChannelSourceType.SensorPort2) &&
                (channelSource != ChannelSourceType.SensorPort3) &&
                (channelSource != ChannelSourceType.SensorPort4))
            {
                throw new ArgumentOutOfRangeException("channelSource");
            }
            ChannelSource = channelSource;
            // No event is raised, since nothing can have subscribed while the constructor is still
            // running.
            Clear(false);
        }

        #region IFlowSettings members

        #region Channel setup settings

        public ChannelSourceType ChannelSource { get; private set; }

        public VelocityInputSourceType VelocityInputSource 
        { 
            get 
            {
                return _velocityInputSource;
            }
            set
            {
                _velocityInputSource = value;
                DoDataChanged("VelocityInputSource");
            }
        }

        #endregion Channel setup settings

        #region Primary Device

        public PrimaryDeviceType PrimaryDeviceId 
        {
            get 
            { 
                return (_primaryDevice != null) ? _primaryDevice.Type : PrimaryDeviceType.None; 
            }
            set 
            {
                // Setting the type already in use returns at once, so the current table and its
                // rows are kept and no event is raised.
                if ((_primaryDevice != null) && (_primaryDevice.Type == value))
                {
                    return;
                }

                // Any other type gets a new device, and the switch below replaces the table, so
                // the rows and maximum values of the previous table are dropped.
                _primaryDevice = PrimaryDeviceCreator.CreatePrimaryDevice(value);

                // Synthesize tables for those primary device types that use them.
                switch (_primaryDevice.Type)
                {
                    // Level/Area
                    case PrimaryDeviceType.AreaVelocityLevelArea:
                        _table = new global::Garlavia.Melmedor.PrimaryDevice.TableLevelArea();
                        break;

                    // Head/Flow
                    case PrimaryDeviceType.HeadFlow:
                        _table = new global::Garlavia.Melmedor.PrimaryDevice.TableHeadFlow();
                        break;

                    default:
                        // No table for other primary device types.
                        _table = null;
                        break;
                }

                // The event fires after the table swap, so handlers see the new table and the new
                // TableColumnCount.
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
        /// Always 5, the fixed length of _primaryDeviceArguments.
        /// </summary>
        public Byte PrimaryDeviceArgumentCount
        {
            get { return (Byte)_primaryDeviceArguments.Length; }
        }

        #endregion Primary Device

        #region Primary Table

        public Byte TableRowCount
        {
            // Matches the 60 rows of 4 bytes in the byte layout; both load and save loop over this
            // count.
            get { return 60; }
        }

        public Byte TableColumnCount
        {
            get
            {
                // GetTableValue and SetTableValue use this as the column bound, so for every other
                // device type, where it is 0, they throw for any column.
                switch (PrimaryDeviceId)
                {
                    case PrimaryDeviceType.AreaVelocityLevelArea:
                        return 2;   // Level and Area

                    case PrimaryDeviceType.HeadFlow:
                        return 1;   // Level only

                    default:
                        return 0;
                }
            }
        }

        public Single MaxLevel 
        { 
            get 
            {
                // Without a table the getter returns 0 and the setter does nothing and raises no
                // event.
                if (_table == null) return (0);

                return ((Single)_table.MaxHeight); 
            }
            set
            {
                if (_table == null) return;

                _table.MaxHeight = value;
                DoDataChanged("MaxLevel");
            }
        }

        #endregion Primary Table

        #endregion IFlowSettings members

        /// <summary>
        /// The handler is copied to a local first, so a subscriber removed between the null check
        /// and the call cannot cause a null invocation.
        /// </summary>
        protected virtual void DoDataChanged(String dataName)
        {
            var handler = OnDataChanged;
            if (handler != null)
                handler(this, new DataChangedEventArgs(dataName));
        }

        /// <summary>
        /// Resets every setting and raises one event with an empty name instead of one per
        /// property.
        /// </summary>
        public void Clear()
        {
            Clear(true);
        }
        private void Clear(Boolean callDataChangedEvent)
        {
            // Fallback for sources the switch below leaves alone (IoPort and NotLogged), which end
            // up with SensorPort1.
            _velocityInputSource = (ChannelSource == ChannelSourceType.SensorPort2) ? VelocityInputSourceType.SensorPort2 : VelocityInputSourceType.SensorPort1;

            switch (ChannelSource)
            {
                case ChannelSourceType.Logger:
                    _velocityInputSource = VelocityInputSourceType.AnalogInputOnBoard;
                    break;

                case ChannelSourceType.SensorPort1:
                    _velocityInputSource = VelocityInputSourceType.SensorPort1;
                    break;

                case ChannelSourceType.SensorPort2:
                    _velocityInputSource = VelocityInputSourceType.SensorPort2;
                    break;

                case ChannelSourceType.SensorPort3:
                    _velocityInputSource = VelocityInputSourceType.SensorPort3;
                    break;

                case ChannelSourceType.SensorPort4:
                    _velocityInputSource = VelocityInputSourceType.SensorPort4;
                    break;

                case ChannelSourceType.IoPort:
                case ChannelSourceType.NotLogged:
                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }

            // Example after a reset: the arguments become {12, 0, 0, 0, 0}; a save with a table
            // later overwrites entry 0 with MaxLevel.
            for (Int32 x = 0; x < _primaryDeviceArguments.Length; ++x)
            {
                if (x == 0)
                {
                    _primaryDeviceArguments[x] = 12f;
                }
                else
                {
                    _primaryDeviceArguments[x] = 0f;
                }
            }
            // Fields are assigned directly rather than through the PrimaryDeviceId setter, so no
            // table is created and no event fires for the default circular device.
            _table = null;

            _primaryDevice = PrimaryDeviceCreator.CreatePrimaryDevice(PrimaryDeviceType.AreaVelocityCircular);
            _flowTotalizerUnit = UnitType.Gallons;
            
            if (callDataChangedEvent)
                DoDataChanged("");
        }
        
        // This function requires that scaledWord is from 0 to 65535
        private static Single ScaledWordToValue(UInt16 scaledWord, Single maxRange)
        {
            // Example: a maxRange of 10 and a word of 32768 give 327680 / 65535 ≈ 5.0001.
            return ((maxRange * scaledWord) / (UInt16.MaxValue));
        }

        // The return value will be from 0 to 65535
        private static UInt16 ValueToScaledWord(Single value, Single maxRange)
        {
            // Example: a value of 5 and a maxRange of 10 give 327675 / 10 = 32767.5, and the cast
            // truncates this to 32767, which reads back as about 4.9999, so a round trip can lose
            // a little precision.
            return ((UInt16)((value * (UInt16.MaxValue)) / maxRange));
        }

        /// <summary>
        /// Indexes run from 0 to 4; anything larger throws.
        /// </summary>
        public Single GetPrimaryDeviceArgumentValue(Byte index)
        {
            if (index >= _primaryDeviceArguments.Length)
            {
                throw new IndexOutOfRangeException("index");
            }
            return _primaryDeviceArguments[index];
        }

        public void SetPrimaryDeviceArgumentValue(Byte index, Single value)
        {
            if (index >= _primaryDeviceArguments.Length)
            {
                throw new IndexOutOfRangeException("index");
            }
            // The value is stored as given, but saving a level/area or head/flow device overwrites
            // entries 0-2 or 0-1 with the table's maximum values.
            _primaryDeviceArguments[index] = value;
            DoDataChanged(String.Format("PrimaryDeviceArgument[{0}]", index));
        }

        /// <summary>
        /// Column indexes above 1 throw for every device type; device types without a table return
        /// 0 for columns 0 and 1.
        /// </summary>
        public Single GetMaxColumnValue(Byte columnIndex)
        {
            if (columnIndex > 1)
            {
                throw new IndexOutOfRangeException("columnIndex");
            }

            switch (PrimaryDeviceId)
            {
                case PrimaryDeviceType.AreaVelocityLevelArea:
                {
                    var table = _table as global::Garlavia.Melmedor.PrimaryDevice.ITableLevelArea;
                    if (table != null)
                    {
                        switch (columnIndex)
                        {
                            case 0:
                                return (Single) table.MaxArea;

                            case 1:
                                return (Single)table.MaxVelocityMultiplier;

                            default:
                                throw new IndexOutOfRangeException("columnIndex");
                        }
                    }
                    break;
                }

                case PrimaryDeviceType.HeadFlow:
                {
                    var table = _table as global::Garlavia.Melmedor.PrimaryDevice.ITableHeadFlow;
                    if (table != null)
                    {
                        // Column 1 passed the first check but has no head/flow meaning, so it
                        // throws here.
                        if (columnIndex != 0)
                            throw new IndexOutOfRangeException("columnIndex");

                        return ((Single) table.MaxFlow);
                    }
                    break;
                }
            }
            return (0); // No table or column for the device.
        }

        /// <summary>
        /// The valid columns are 0-1 for level/area and 0 for head/flow; rows run from 0 to 59.
        /// </summary>
        public Single GetTableValue(Byte columnIndex, Byte rowIndex)
        {
            if (columnIndex >= TableColumnCount)
            {
                throw new IndexOutOfRangeException("Table column index out of range");
            }
            if (rowIndex >= TableRowCount)
            {
                throw new IndexOutOfRangeException("Table row index out of range");
            }

            switch (PrimaryDeviceId)
            {
                case PrimaryDeviceType.AreaVelocityLevelArea:
                {
                    var table = _table as global::Garlavia.Melmedor.PrimaryDevice.ITableLevelArea;
                    if (table != null)
                    {
                        switch (columnIndex)
                        {
                            case 0:
                                return ((Single)table.GetArea(rowIndex));

                            case 1:
                                return ((Single)table.GetVelocityMultiplier(rowIndex));
                        }
                    }
                    break;
                }

                case PrimaryDeviceType.HeadFlow:
                {
                    var table = _table as global::Garlavia.Melmedor.PrimaryDevice.ITableHeadFlow;
                    if (table != null)
                    {
                        if (columnIndex == 0)
                            return ((Single)table.GetFlow(rowIndex));
                    }
                    break;
                }
            }
            // Reached only when the table is missing or is not the interface the device type
            // expects.
            return (0);
        }

        /// <summary>
        /// One event is raised for each cell that is stored; a cell that is not stored raises none.
        /// </summary>
        public void SetTableValue(Byte columnIndex, Byte rowIndex, Single value)
        {
            if (columnIndex >= TableColumnCount)
            {
                throw new IndexOutOfRangeException("Table column index out of range");
            }
            if (rowIndex >= TableRowCount)
            {
                throw new IndexOutOfRangeException("Table row index out of range");
            }

            switch (PrimaryDeviceId)
            {
                case PrimaryDeviceType.AreaVelocityLevelArea:
                    {
                        global::Garlavia.Melmedor.PrimaryDevice.ITableLevelArea table = _table as global::Garlavia.Melmedor.PrimaryDevice.ITableLevelArea;
                        if (table != null)
                        {
                            switch (columnIndex)
                            {
                                case 0:
                                    table.SetArea(rowIndex, value);
                                    DoDataChanged(String.Format("TableValue[{0}][{1}]", columnIndex, rowIndex));
                                    break;

                                case 1:
                                    table.SetVelocityMultiplier(rowIndex, value);
                                    DoDataChanged(String.Format("TableValue[{0}][{1}]", columnIndex, rowIndex));
                                    break;
                            }
                        }
                        break;
                    }

                case PrimaryDeviceType.HeadFlow:
                    {
                        global::Garlavia.Melmedor.PrimaryDevice.ITableHeadFlow table = _table as global::Garlavia.Melmedor.PrimaryDevice.ITableHeadFlow;
                        if (table != null)
                        {
                            if (columnIndex == 0)
                            {
                                table.SetFlow(rowIndex, value);
                                DoDataChanged(String.Format("TableValue[{0}][{1}]", columnIndex, rowIndex));
                            }
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Resets first, so any field the version reader does not set keeps its default; an unknown
        /// version throws after that reset, leaving the defaults in place. A single event with an
        /// empty name follows a successful load.
        /// </summary>
        internal void LoadFromBytes(Byte[] data, Int32 dataPos, Byte programTemplateVersion)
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
        /// Unlike load, this neither resets state nor raises an event; template versions 1 to 3
        /// share one layout.
        /// </summary>
        internal void SaveToBytes(Byte[] data, Int32 dataPos, Byte programTemplateVersion)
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

        /// <summary>
        /// The device id must be applied through the property before the table section is read,
        /// because the setter is what creates the table the rows are loaded into. That setter also
        /// raises its own event partway through the load.
        /// </summary>
        internal void LoadFromBytesVersion1(Byte[] data, Int32 dataPos)
        {
            if (data.Length < FlowSettingsOffsets.FlowBlockSize)
                throw new ArgumentException("Size incorrect.", "data");

            // Read as a single byte; the byte value is cast to the enum as it is, with no check.
            _velocityInputSource = (VelocityInputSourceType)data[dataPos + FlowSettingsOffsets.VelocityInputSourceOffset];
            // If the stored type matches the circular device set by Clear, the setter returns
            // early and _table stays null, so no table rows are read.
            PrimaryDeviceId = (PrimaryDeviceType)BitConverter.ToUInt16(data, dataPos + FlowSettingsOffsets.PrimaryDeviceIdOffset);

            for (Int32 x = 0; x < _primaryDeviceArguments.Length; ++x)
            {
                // BitConverter decodes in the host machine's byte order, and the save uses the
                // same order.
                _primaryDeviceArguments[x] = BitConverter.ToSingle(data, dataPos + FlowSettingsOffsets.PrimaryDeviceArgumentsOffset + (x * sizeof(Single)));
            }
            _flowTotalizerUnit = (UnitType)(data[dataPos + FlowSettingsOffsets.FlowTotalizerUnitOffset]);

            // Any data left over is table data.
            if (_table == null)
                return;

            Int32 offset = dataPos + FlowSettingsOffsets.TableDataOffset;

            // We have the first element of the primary device arguments to put the table's max level into. The next 2 allow us to know the scale factor for the
            // second and third columns of data for level/area. Any remaining elements are reserved for future use and not interpretted, but written and maintained.
            _table.MaxHeight = _primaryDeviceArguments[0];
            Single maxAreaScale = _primaryDeviceArguments[1];
            Single maxVelocityMultiplierScale = _primaryDeviceArguments[2];

            switch (PrimaryDeviceId)
            {
                case PrimaryDeviceType.AreaVelocityLevelArea:
                    var tableLvlArea = _table as global::Garlavia.Melmedor.PrimaryDevice.ITableLevelArea;
                    if (tableLvlArea == null)
                    {
                        throw new InvalidOperationException("Error loading Level/Area table data.");
                    }
                    // Each row is an area word followed by a multiplier word, 4 bytes a row, which
                    // fills all 240 table bytes.
                    for (Int32 x = 0; x < TableRowCount; ++x)
                    {
                        tableLvlArea.SetArea(x, ScaledWordToValue(BitConverter.ToUInt16(data, offset), maxAreaScale));
                        offset += sizeof(UInt16);
                        tableLvlArea.SetVelocityMultiplier(x, ScaledWordToValue(BitConverter.ToUInt16(data, offset), maxVelocityMultiplierScale));
                        offset += sizeof(UInt16);
                    }
                    break;

                case PrimaryDeviceType.HeadFlow:
                    var tableHeadFlow = _table as global::Garlavia.Melmedor.PrimaryDevice.ITableHeadFlow;
                    if (tableHeadFlow == null)
                    {
                        throw new InvalidOperationException("Error loading Head/Flow table data.");
                    }
                    for (Int32 x = 0; x < TableRowCount; ++x)
                    {
                        // Head/flow rows are stored as raw Singles with no scaling, which is also
                        // 4 bytes a row.
                        tableHeadFlow.SetFlow(x, BitConverter.ToSingle(data, offset));
                        offset += sizeof(Single);
                    }
                    break;
            }
        }

        internal void SaveToBytesVersion1(Byte[] data, Int32 dataPos)
        {
            if (data.Length < FlowSettingsOffsets.FlowBlockSize)
            {
                throw new ArgumentException("Size incorrect.", "data");
            }

            data[dataPos + FlowSettingsOffsets.VelocityInputSourceOffset] = (Byte)_velocityInputSource;

            // The device id is written as two bytes at offset 1.
            Array.Copy(BitConverter.GetBytes((UInt16)PrimaryDeviceId), 0, data, dataPos + FlowSettingsOffsets.PrimaryDeviceIdOffset, sizeof(UInt16));

            // Write the table height and column data to the primary device parameter list, which has more available cells.
            switch (PrimaryDeviceId)
            {
                case PrimaryDeviceType.AreaVelocityLevelArea:
                    // This overwrites the argument array in memory, so later reads of entries 0-2
                    // return the table maxima rather than values set earlier through
                    // SetPrimaryDeviceArgumentValue.
                    _primaryDeviceArguments[0] = MaxLevel;         // MaxHeight.
                    _primaryDeviceArguments[1] = GetMaxColumnValue(0); // MaxArea.
                    _primaryDeviceArguments[2] = GetMaxColumnValue(1); // MaxVelocityMultiplier.
                    break;

                case PrimaryDeviceType.HeadFlow:
                    _primaryDeviceArguments[0] = MaxLevel;         // MaxHeight.
                    _primaryDeviceArguments[1] = GetMaxColumnValue(0); // MaxFlow.
                    break;
            }

            // Serialized only after the switch above, so the header carries the same maxima that
            // load later uses as scales.
            for (Int32 x = 0; x < _primaryDeviceArguments.Length; ++x)
            {
                Array.Copy(BitConverter.GetBytes(_primaryDeviceArguments[x]), 0, data, dataPos + FlowSettingsOffsets.PrimaryDeviceArgumentsOffset + (x * sizeof(Single)), sizeof(Single));
            }
            data[dataPos + FlowSettingsOffsets.FlowTotalizerUnitOffset] = (Byte)_flowTotalizerUnit;

            Int32 tableOffset = dataPos + FlowSettingsOffsets.TableDataOffset;

            // NULL table, write default entries.
            if (_table == null)
            {
                // With no table, each of the 60 rows is written as a word of 0 followed by a word
                // of 1, which keeps the block a fixed size.
                for (Int32 x=0; x < TableRowCount; ++x)
                {
                    Array.Copy(BitConverter.GetBytes((UInt16)0), 0, data, tableOffset, sizeof(UInt16));
                    tableOffset += sizeof(UInt16);
                    Array.Copy(BitConverter.GetBytes((UInt16)1), 0, data, tableOffset, sizeof(UInt16));
                    tableOffset += sizeof(UInt16);
                }
                return;
            }

            // Need this in a scaled form.
            Single maxAreaAsScale = _primaryDeviceArguments[1];
            Single maxVelocityMultiplierAsScale = _primaryDeviceArguments[2];

            // We write all 60 entries out whether they are filled or not. Saves having variable length blocks.
            switch (PrimaryDeviceId)
            {
                case PrimaryDeviceType.AreaVelocityLevelArea:
                    var tableLvlArea = _table as global::Garlavia.Melmedor.PrimaryDevice.ITableLevelArea;
                    if (tableLvlArea == null)
                    {
                        throw new InvalidOperationException("Error saving Level/Area table data.");
                    }
                    for (Int32 rowIndex = 0; rowIndex < TableRowCount; ++rowIndex)
                    {
                        // An area equal to MaxArea encodes as 65535, and half of it as 32767.
                        Array.Copy(BitConverter.GetBytes(ValueToScaledWord((Single)tableLvlArea.GetArea(rowIndex), maxAreaAsScale)), 0, data, tableOffset, sizeof(UInt16));
                        tableOffset += sizeof(UInt16);
                        Array.Copy(BitConverter.GetBytes(ValueToScaledWord((Single)tableLvlArea.GetVelocityMultiplier(rowIndex), maxVelocityMultiplierAsScale)), 0, data, tableOffset, sizeof(UInt16));
                        tableOffset += sizeof(UInt16);
                    }
                    break;

                case PrimaryDeviceType.HeadFlow:
                    var tableHeadFlow = _table as global::Garlavia.Melmedor.PrimaryDevice.ITableHeadFlow;
                    if (tableHeadFlow == null)
                    {
                        throw new InvalidOperationException("Error saving Head/Flow table data.");
                    }
                    for (Int32 rowIndex = 0; rowIndex < TableRowCount; ++rowIndex)
                    {
                        // Written unscaled, mirroring the raw Single read in
                        // LoadFromBytesVersion1.
                        Array.Copy(BitConverter.GetBytes((Single)tableHeadFlow.GetFlow(rowIndex)), 0, data, tableOffset, sizeof(Single));
                        tableOffset += sizeof(Single);
                    }
                    break;
            }
        }

      
        /// <summary>
        /// Accepts 0 to 4 and returns the PrimaryDeviceArgument object at that position in
        /// Arguments.
        /// </summary>
        public PrimaryDeviceArgument GetArgument(Int32 index)
        {
            if ((index < 0) || (index >= PrimaryDeviceArgumentCount))
            {
                throw new IndexOutOfRangeException();
            }
            return Arguments[index];
        }
    }

    #endregion FlowSettings class
}
