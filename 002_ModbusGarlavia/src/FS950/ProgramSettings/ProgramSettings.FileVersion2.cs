/*
 * Reads and writes the second version of the FS950 settings file as one fixed-size byte block. The
 * block is a header holding the file number, manufacturer, instrument, version, body size and two
 * CRCs, followed by a body in which every setting sits at a fixed offset. Loading reads the whole
 * block, checks both CRCs and then the identity fields, and only after that unpacks units,
 * per-item records, bit-packed I/O flags and port fields into this instance. Saving writes the
 * same offsets and computes the body CRC before the header CRC, because the header CRC covers the
 * body CRC. Both methods spell out every offset literally, so a layout change must be made in
 * both.
 */
using Modbus.Garlavia.FS950.Enumerations;
using System;
using System.IO;
using System.Text;
using Modbus.Garlavia.FS950.ProgramSettings;

namespace Modbus.Garlavia.FS950.ProgramSettings
{
    public partial class ProgramSettings : IProgramSettings
    {
        #region Data loading/saving

        /// <summary>
        /// Fills this instance in place from the stream's current position, and throws
        /// InvalidOperationException on the first check that fails. _headerCrc, _bodyCrc and the
        /// identity properties are assigned as they are checked, so a rejected file may leave them
        /// changed. The remaining settings keep their previous values, because nothing else is
        /// assigned until every check has passed.
        /// </summary>
        private void LoadFromStreamVersion2(Stream stream)
        {
            // Header and body are read together into a single buffer, so every offset below is
            // counted from the start of the file, not from the start of the body.
            byte[] buffer = new byte[Version1HeaderSize + Version2BodySize];
            stream.Read(buffer, 0, Version1HeaderSize + Version2BodySize);
            // The header CRC sits in the last two header bytes and covers every header byte before
            // it, including the body CRC stored just ahead of it. Both CRCs are stored
            // byte-reversed, so the calculated ones are reversed to match before comparing.
            _headerCrc = BitConverter.ToUInt16(buffer, Version1HeaderSize - 2);
            ushort crc = Utility.ReverseBytes(ModbusChecksum.CalculateCrc(buffer, 0, Version1HeaderSize - 2));
            if (_headerCrc != crc)
            {
                throw new InvalidOperationException("File header CRC mismatch.");
            }
            _bodyCrc = BitConverter.ToUInt16(buffer, Version1HeaderSize - 4);
            // The body CRC covers Version2BodySize - 2 bytes starting right after the header, so
            // the last two body bytes are not part of it.
            crc = Utility.ReverseBytes(ModbusChecksum.CalculateCrc(buffer, Version1HeaderSize, Version2BodySize - 2));
            if (_bodyCrc != crc)
            {
                throw new InvalidOperationException("File body CRC mismatch.");
            }
            FileNumber = buffer[0];
            // The identity checks run in this order: file number, manufacturer, instrument,
            // version, then body size. Only the first mismatch is reported.
            if (FileNumber != 0x17)
            {
                throw new InvalidOperationException("File number mismatch.");
            }
            ManufacturerId = (ManufacturerIdType)(BitConverter.ToUInt16(buffer, 1));
            if (ManufacturerId != ManufacturerIdType.Garlavia)
            {
                throw new InvalidOperationException("Manufacturer mismatch.");
            }
            InstrumentId = (InstrumentIdType)(BitConverter.ToUInt16(buffer, 3));
            if (InstrumentId != InstrumentIdType.FS950)
            {
                throw new InvalidOperationException("Device mismatch.");
            }
            _version = buffer[5];
            if (_version != Version2)
            {
                throw new InvalidOperationException("File version mismatch.");
            }
            // The body size is a 4-byte value at bytes 6 to 9 and must equal Version2BodySize
            // exactly. A file with a larger or smaller body is rejected rather than partly read.
            if (BitConverter.ToUInt32(buffer, 6) != Version2BodySize)
            {
                throw new InvalidOperationException("File body size mismatch.");
            }

            // Bytes 14 through 40 hold 27 unit selections, one byte each, cast straight to the
            // enum with no range check. The save side writes the same fields to 0x0E through 0x28
            // in the same order.
            _unitSystem = (UnitSystemType)buffer[14];
            _powerSupplyUnit = (UnitType)buffer[15];
            _rainUnit = (UnitType)buffer[16];
            _flowUnit = (UnitType)buffer[17];
            _flowVolumeUnit = (UnitType)buffer[18];
            _levelUnit = (UnitType)buffer[19];
            _velocityUnit = (UnitType)buffer[20];
            _temperatureUnit = (UnitType)buffer[21];
            _surfaceVelocityUnit = (UnitType)buffer[22];
            _distanceUnit = (UnitType)buffer[23];
            _minDistanceUnit = (UnitType)buffer[24];
            _maxDistanceUnit = (UnitType)buffer[25];
            _distanceCountsUnit = (UnitType)buffer[26];
            _surchargeLevelUnit = (UnitType)buffer[27];
            _pmrUnit = (UnitType)buffer[28];
            _nosUnit = (UnitType)buffer[29];
            _conductivityUnit = (UnitType)buffer[30];
            _surchargeVelocityUnit = (UnitType)buffer[31];
            _gainUnit = (UnitType)buffer[32];
            _measurementFlagUnit = (UnitType)buffer[33];
            _rawLevelUnit = (UnitType)buffer[34];
            _pHUnit = (UnitType)buffer[35];
            _bestScaleUnit = (UnitType)buffer[36];
            _binsUnit = (UnitType)buffer[37];
            _analogInputAUnit = (UnitType)buffer[38];
            _analogInputBUnit = (UnitType)buffer[39];
            _analogInputOnBoardUnit = (UnitType)buffer[40];

            // Log channel records are 5 bytes each, so the 16 of them span bytes 41 to 120.
            // Channel i starts at 41 + 5i; for example, channel 3 starts at 56.
            for (int i = 0; i < 16; i++)
            {
                int startOffset = 41 + i * 5;
                ((LogChannel)_logChannels[i]).LoadFromBytes(buffer, startOffset, 2);
            }
            // 32 channel alarm records of 16 bytes each occupy 121 to 632. Alarm 10, for example,
            // starts at 121 + 160 = 281.
            for (int i = 0; i < 32; i++)
            {
                int startOffset = 121 + i * 16;
                ((ChannelAlarm)_channelAlarms[i]).LoadFromBytes(buffer, startOffset, 2);
            }
            // System alarms are decoded through one scratch SystemAlarm, and only AlarmSource and
            // AlarmAction are copied across. The objects already in _systemAlarms are therefore
            // kept, and any other state they hold is left unchanged.
            SystemAlarm alarm = new SystemAlarm();
            alarm.AlarmSource = SystemAlarmSourceType.NotAssigned;
            alarm.AlarmAction = AlarmActionType.None;
            // Every entry is first reset to NotAssigned with no action before the records are
            // copied in.
            for (int i = 0; i < 32; i++)
            {
                _systemAlarms[i].AlarmSource = SystemAlarmSourceType.NotAssigned;
                _systemAlarms[i].AlarmAction = AlarmActionType.None;
            }
            for (int i = 0; i < 32; i++)
            {
                // These are 5-byte records starting at 633. The 32 of them end at 792, just before
                // the FloDar block at 793.
                int startOffset = 633 + i * 5;
                alarm.LoadFromBytes(buffer, startOffset, 2);
                _systemAlarms[i].AlarmAction = alarm.AlarmAction;
                _systemAlarms[i].AlarmSource = alarm.AlarmSource;
            }

            // Four FloDar records of 0x61 (97) bytes cover 793 to 1180. The next sensor blocks are
            // packed back to back: FloTote3 takes 4 × 33 bytes up to 1312, AV9000 takes 4 × 51 up
            // to 1516, and US9000 takes 4 × 29 up to 1632.
            for (int i = 0; i < 4; i++)
            {
                int startOffset = 793 + i * 0x61;
                ((FloDarSettings)_floDarSettings[i]).LoadFromBytes(buffer, startOffset, 2);
            }
            for (int i = 0; i < 4; i++)
            {
                int startOffset = 1181 + i * 0x21;
                ((FloTote3Settings)_floTote3Settings[i]).LoadFromBytes(buffer, startOffset, 2);
            }
            for (int i = 0; i < 4; i++)
            {
                int startOffset = 1313 + i * 0x33;
                ((Av9000Settings)_av9000Settings[i]).LoadFromBytes(buffer, startOffset, 2);
            }
            for (int i = 0; i < 4; i++)
            {
                int startOffset = 1517 + i * 0x1D;
                ((Us9000Settings)_us9000Settings[i]).LoadFromBytes(buffer, startOffset, 2);
            }
            // The BL9000 block does not follow in file order. Its four 19-byte records sit at 2944
            // to 3019, after the totalizer region and right before the port fields at 3020.
            for (int i = 0; i < 4; i++)
            {
                int startOffset = 2944 + i * 0x13;
                ((Bl9000Settings)_bl9000Settings[i]).LoadFromBytes(buffer, startOffset, 2);
            }
            // pH records are only 2 bytes each, covering 1633 to 1640, and the flow records follow
            // immediately at 1641.
            for (int i = 0; i < 4; i++)
            {
                int startOffset = 1633 + i * 0x02;
                ((pHSensorSettings)_pHSensorSettings[i]).LoadFromBytes(buffer, startOffset, 2);
            }
            for (int i = 0; i < 4; i++)
            {
                // Each flow record is 0x108 (264) bytes, so the four span 1641 to 2696. Record 2,
                // for example, starts at 1641 + 528 = 2169.
                int startOffset = 1641 + i * 0x108;
                ((FlowSettings)_flowSettings[i]).LoadFromBytes(buffer, startOffset, 2);
            }

            // IO9000 analog inputs are 15 bytes each, at 2697 and 2712. The three 24-byte analog
            // outputs after them take 2727 to 2798, ending right before the flag bytes.
            for (int i = 0; i < 2; i++)
            {
                int startOffset = 2697 + i * 0x0F;
                ((AnalogInputSettings)_io9000AnalogInputSettings[i]).LoadFromBytes(buffer, startOffset, 2);
            }
            for (int i = 0; i < 3; i++)
            {
                int startOffset = 2727 + i * 0x18;
                ((AnalogOutputSettings)_io9000AnalogOutputSettings[i]).LoadFromBytes(buffer, startOffset, 2);
            }
            // Bytes 2799 to 2803 pack the IO9000 flags one bit per item, with bit 0 for the first
            // item, and only the low four bits are read. For example, 0x05 enables digital outputs
            // 1 and 3 and leaves 2 and 4 disabled.
            byte enabledOutputs = buffer[2799];
            _isIo9000DigitalOutput1Enabled = (enabledOutputs & 0x01) != 0;
            _isIo9000DigitalOutput2Enabled = (enabledOutputs & 0x02) != 0;
            _isIo9000DigitalOutput3Enabled = (enabledOutputs & 0x04) != 0;
            _isIo9000DigitalOutput4Enabled = (enabledOutputs & 0x08) != 0;
            byte enabledInputs = buffer[2800];
            _io9000DigitalInputSettings[0].IsEnabled = (enabledInputs & 0x01) != 0;
            _io9000DigitalInputSettings[1].IsEnabled = (enabledInputs & 0x02) != 0;
            _io9000DigitalInputSettings[2].IsEnabled = (enabledInputs & 0x04) != 0;
            _io9000DigitalInputSettings[3].IsEnabled = (enabledInputs & 0x08) != 0;
            byte inputTriggers = buffer[2801];
            // A set trigger bit means HighToLow and a clear bit means LowToHigh, so a zero byte
            // gives every input LowToHigh.
            _io9000DigitalInputSettings[0].Trigger = (inputTriggers & 0x01) != 0 ? DigitalInputTriggerType.HighToLow : DigitalInputTriggerType.LowToHigh;
            _io9000DigitalInputSettings[1].Trigger = (inputTriggers & 0x02) != 0 ? DigitalInputTriggerType.HighToLow : DigitalInputTriggerType.LowToHigh;
            _io9000DigitalInputSettings[2].Trigger = (inputTriggers & 0x04) != 0 ? DigitalInputTriggerType.HighToLow : DigitalInputTriggerType.LowToHigh;
            _io9000DigitalInputSettings[3].Trigger = (inputTriggers & 0x08) != 0 ? DigitalInputTriggerType.HighToLow : DigitalInputTriggerType.LowToHigh;
            // Only bit 0 of byte 2802 is used: set means customer-supplied power, clear means
            // on-board.
            _io9000DigitalInputPowerSourceType = (buffer[2802] & 0x01) != 0 ? DigitalInputPowerSourceType.CustomerSupplied : DigitalInputPowerSourceType.OnBoard;
            
            byte relayEnables = buffer[2803];
            _isIo9000AcRelay1Enabled = (relayEnables & 0x01) != 0;
            _isIo9000AcRelay2Enabled = (relayEnables & 0x02) != 0;
            _isIo9000AcRelay3Enabled = (relayEnables & 0x04) != 0;
            _isIo9000AcRelay4Enabled = (relayEnables & 0x08) != 0;

            FlowPaceUnit = (UnitType)buffer[2804];
            FlowPaceSource = (FlowSourceType)buffer[2805];
            // The pace interval is a 4-byte float at 2806 to 2809. It is read with BitConverter,
            // so it uses the machine's byte order, the same order the save side writes it in.
            FlowPaceInterval = BitConverter.ToSingle(buffer, 2806);

            ((AnalogInputSettings)_internalAnalogInputSettings).LoadFromBytes(buffer, 2810, 2);
            // The internal analog input record starts at 2810 and the three 24-byte internal
            // analog outputs start at 2835. That leaves 25 bytes for the input up to 2834, and the
            // outputs end at 2906.
            for (int i = 0; i < 3; i++)
            {
                int startOffset = 2835 + i * 0x18;
                ((AnalogOutputSettings)_internalAnalogOutputSettings[i]).LoadFromBytes(buffer, startOffset, 2);
            }
            // Byte 2907 holds the input enables and byte 2910 holds the output enables. The save
            // side uses the same bytes in the same way.
            byte enabledInputsInternal = buffer[2907];
            _internalDigitalInputSettings[0].IsEnabled = (enabledInputsInternal & 0x01) != 0;
            _internalDigitalInputSettings[1].IsEnabled = (enabledInputsInternal & 0x02) != 0;
            // Internal trigger and power-source bits follow the same rule as the IO9000 ones, but
            // there are only two inputs, so only bits 0 and 1 are used.
            byte inputTriggersInternal = buffer[2908];
            _internalDigitalInputSettings[0].Trigger = (inputTriggersInternal & 0x01) != 0 ? DigitalInputTriggerType.HighToLow : DigitalInputTriggerType.LowToHigh;
            _internalDigitalInputSettings[1].Trigger = (inputTriggersInternal & 0x02) != 0 ? DigitalInputTriggerType.HighToLow : DigitalInputTriggerType.LowToHigh;
            _internalDigitalInputPowerSourceType = (buffer[2909] & 0x01) != 0 ? DigitalInputPowerSourceType.CustomerSupplied : DigitalInputPowerSourceType.OnBoard;
            byte enabledOutputsInternal = buffer[2910];
            _isInternalDigitalOutput1Enabled = (enabledOutputsInternal & 0x01) != 0;
            _isInternalDigitalOutput2Enabled = (enabledOutputsInternal & 0x02) != 0;
            // Byte 2911 enables the two internal AC relays, with bit 0 for relay 1 and bit 1 for
            // relay 2.
            byte relayEnablesInternal = buffer[2911];
            _isInternalAcRelay1Enabled = (relayEnablesInternal & 0x01) != 0;
            _isInternalAcRelay2Enabled = (relayEnablesInternal & 0x02) != 0;
            
            // The totalizer record starts at 2912. The next field either method touches is the
            // BL9000 block at 2944, which leaves the totalizer 32 bytes.
            _totalizerSettings.LoadFromBytes(buffer, 2912, 2);

            // On save, each port number and sensor type gets a 4-byte slot, but here only the
            // first byte of each slot is read. A value therefore round-trips only when it fits in
            // one byte and BitConverter is little-endian.
            Port1 = buffer[3020];
            Port1SensorType = (SensorType)buffer[3024];
            Port2 = buffer[3028];
            Port2SensorType = (SensorType)buffer[3032];
            Port3 = buffer[3036];
            Port3SensorType = (SensorType)buffer[3040];
            Port4 = buffer[3044];
            Port4SensorType = (SensorType)buffer[3048];
            // The display time and end time pairs start at 3052, 8 bytes per port. End times are
            // stored as an unsigned seconds count and converted with Y2KTime.TimeFromSeconds,
            // which pairs with the SecondsFromTime call on save.
            Port1DisplayTime = BitConverter.ToInt32(buffer, 3052);
            Port1DisplayEndTime = Y2KTime.TimeFromSeconds(BitConverter.ToUInt32(buffer, 3056));
            Port2DisplayTime = BitConverter.ToInt32(buffer, 3060);
            Port2DisplayEndTime = Y2KTime.TimeFromSeconds(BitConverter.ToUInt32(buffer, 3064));
            Port3DisplayTime = BitConverter.ToInt32(buffer, 3068);
            Port3DisplayEndTime = Y2KTime.TimeFromSeconds(BitConverter.ToUInt32(buffer, 3072));
            Port4DisplayTime = BitConverter.ToInt32(buffer, 3076);
            Port4DisplayEndTime = Y2KTime.TimeFromSeconds(BitConverter.ToUInt32(buffer, 3080));
        }

        /// <summary>
        /// Builds the full file image in a new zero-filled buffer and writes it with one call, so
        /// any byte that no step sets, including gaps between records, is written as zero. The
        /// identity fields are written from the current properties without the checks that the load
        /// side applies.
        /// </summary>
        private void SaveToStreamVersion2(Stream stream)
        {
            byte[] buffer = new byte[Version1HeaderSize + Version2BodySize];
            // _version is set to 2 on the instance itself, so after a save this object reports the
            // version it was written as.
            _version = 2;
            buffer[0] = FileNumber;
            Array.Copy(BitConverter.GetBytes((ushort)ManufacturerId), 0, buffer, 1, 2);
            Array.Copy(BitConverter.GetBytes((ushort)InstrumentId), 0, buffer, 3, 2);
            buffer[5] = _version;
            // The two CRC slots at the end of the header stay zero until the last step fills them.
            Array.Copy(BitConverter.GetBytes(Version2BodySize), 0, buffer, 6, 4);

            buffer[0x0E] = (byte)_unitSystem;
            buffer[0x0F] = (byte)_powerSupplyUnit;
            buffer[0x10] = (byte)_rainUnit;
            buffer[0x11] = (byte)_flowUnit;
            buffer[0x12] = (byte)_flowVolumeUnit;
            buffer[0x13] = (byte)_levelUnit;
            buffer[0x14] = (byte)_velocityUnit;
            buffer[0x15] = (byte)_temperatureUnit;
            buffer[0x16] = (byte)_surfaceVelocityUnit;
            buffer[0x17] = (byte)_distanceUnit;
            buffer[0x18] = (byte)_minDistanceUnit;
            buffer[0x19] = (byte)_maxDistanceUnit;
            buffer[0x1A] = (byte)_distanceCountsUnit;
            buffer[0x1B] = (byte)_surchargeLevelUnit;
            buffer[0x1C] = (byte)_pmrUnit;
            buffer[0x1D] = (byte)_nosUnit;
            buffer[0x1E] = (byte)_conductivityUnit;
            buffer[0x1F] = (byte)_surchargeVelocityUnit;
            buffer[0x20] = (byte)_gainUnit;
            buffer[0x21] = (byte)_measurementFlagUnit;
            buffer[0x22] = (byte)_rawLevelUnit;
            buffer[0x23] = (byte)_pHUnit;
            buffer[0x24] = (byte)_bestScaleUnit;
            buffer[0x25] = (byte)_binsUnit;
            buffer[0x26] = (byte)_analogInputAUnit;
            buffer[0x27] = (byte)_analogInputBUnit;
            buffer[0x28] = (byte)_analogInputOnBoardUnit;

            // SortLogChannels runs before the 16 records are written, so they are saved in
            // whatever order it leaves _logChannels.
            SortLogChannels();
            for (int i = 0; i < 16; i++)
            {
                int startOffset = 41 + i * 5;
                ((LogChannel)_logChannels[i]).SaveToBytes(buffer, startOffset, 2);
            }
            for (int i = 0; i < 32; i++)
            {
                int startOffset = 121 + i * 16;
                ((ChannelAlarm)_channelAlarms[i]).SaveToBytes(buffer, startOffset, 2);
            }
            // systemAlarmIndex advances together with i, so alarm i goes to 633 + 5i, the same
            // slot the load side reads it from.
            int systemAlarmIndex = 0;
            for (int i = 0; i < 32; i++)
            {
                int startOffset = 633 + systemAlarmIndex * 5;
                ((SystemAlarm)_systemAlarms[i]).SaveToBytes(buffer, startOffset, 2);
                systemAlarmIndex++;
            }
            for (int i = 0; i < 4; i++)
            {
                int startOffset = 793 + i * 0x61;
                ((FloDarSettings)_floDarSettings[i]).SaveToBytes(buffer, startOffset, 2);
            }
            for (int i = 0; i < 4; i++)
            {
                int startOffset = 1181 + i * 0x21;
                ((FloTote3Settings)_floTote3Settings[i]).SaveToBytes(buffer, startOffset, 2);
            }
            for (int i = 0; i < 4; i++)
            {
                int startOffset = 1313 + i * 0x33;
                ((Av9000Settings)_av9000Settings[i]).SaveToBytes(buffer, startOffset, 2);
            }
            for (int i = 0; i < 4; i++)
            {
                int startOffset = 1517 + i * 0x1D;
                ((Us9000Settings)_us9000Settings[i]).SaveToBytes(buffer, startOffset, 2);
            }
            for (int i = 0; i < 4; i++)
            {
                // This block is written out of layout order, at 2944, which matches where the load
                // side reads the BL9000 records.
                int startOffset = 2944 + i * 0x13;
                ((Bl9000Settings)_bl9000Settings[i]).SaveToBytes(buffer, startOffset, 2);
            }
            for (int i = 0; i < 4; i++)
            {
                int startOffset = 1633 + i * 0x02;
                ((pHSensorSettings)_pHSensorSettings[i]).SaveToBytes(buffer, startOffset, 2);
            }
            for (int i = 0; i < 4; i++)
            {
                int startOffset = 1641 + i * 0x108;
                ((FlowSettings)_flowSettings[i]).SaveToBytes(buffer, startOffset, 2);
            }
            for (int i = 0; i < 2; i++)
            {
                int startOffset = 2697 + i * 0x0F;
                ((AnalogInputSettings)_io9000AnalogInputSettings[i]).SaveToBytes(buffer, startOffset, 2);
            }
            for (int i = 0; i < 3; i++)
            {
                int startOffset = 2727 + i * 0x18;
                ((AnalogOutputSettings)_io9000AnalogOutputSettings[i]).SaveToBytes(buffer, startOffset, 2);
            }
            // Each flag byte packs items into bits 0 to 3 in item order, mirroring the masks on
            // the load side, and the upper four bits are always zero.
            buffer[2799] = (byte)((_isIo9000DigitalOutput1Enabled ? 0x01 : 0x00) | (_isIo9000DigitalOutput2Enabled ? 0x02 : 0x00) | (_isIo9000DigitalOutput3Enabled ? 0x04 : 0x00) | (_isIo9000DigitalOutput4Enabled ? 0x08 : 0x00));
            buffer[2800] = (byte)((_io9000DigitalInputSettings[0].IsEnabled ? 0x01 : 0x00) | (_io9000DigitalInputSettings[1].IsEnabled ? 0x02 : 0x00) | (_io9000DigitalInputSettings[2].IsEnabled ? 0x04 : 0x00) | (_io9000DigitalInputSettings[3].IsEnabled ? 0x08 : 0x00));
            // Only HighToLow sets a bit. Any other trigger value is saved as a clear bit and reads
            // back as LowToHigh.
            buffer[2801] = (byte)((_io9000DigitalInputSettings[0].Trigger == DigitalInputTriggerType.HighToLow ? 0x01 : 0x00) | (_io9000DigitalInputSettings[1].Trigger == DigitalInputTriggerType.HighToLow ? 0x02 : 0x00) | (_io9000DigitalInputSettings[2].Trigger == DigitalInputTriggerType.HighToLow ? 0x04 : 0x00) | (_io9000DigitalInputSettings[3].Trigger == DigitalInputTriggerType.HighToLow ? 0x08 : 0x00));
            // Any power source other than CustomerSupplied is saved as 0 and reads back as
            // OnBoard.
            buffer[2802] = (byte)(_io9000DigitalInputPowerSourceType == DigitalInputPowerSourceType.CustomerSupplied ? 0x01 : 0x00);
            buffer[2803] = (byte)((_isIo9000AcRelay1Enabled ? 0x01 : 0x00) | (_isIo9000AcRelay2Enabled ? 0x02 : 0x00) | (_isIo9000AcRelay3Enabled ? 0x04 : 0x00) | (_isIo9000AcRelay4Enabled ? 0x08 : 0x00));
            buffer[2804] = (byte)FlowPaceUnit;
            buffer[2805] = (byte)FlowPaceSource;
            Array.Copy(BitConverter.GetBytes(FlowPaceInterval), 0, buffer, 2806, 4);

            // iOOffset is assigned inside the SaveToBytes argument list, so 2810, and later 2912,
            // is both the value stored and the offset passed.
            int iOOffset;
            ((AnalogInputSettings)_internalAnalogInputSettings).SaveToBytes(buffer, iOOffset = 2810, 2);
            for (int i = 0; i < 3; i++)
            {
                int startOffset = 2835 + i * 0x18;
                ((AnalogOutputSettings)_internalAnalogOutputSettings[i]).SaveToBytes(buffer, startOffset, 2);
            }
            // Internal flags use only bits 0 and 1, one per input, output or relay.
            buffer[2907] = (byte)((_internalDigitalInputSettings[0].IsEnabled ? 0x01 : 0x00) | (_internalDigitalInputSettings[1].IsEnabled ? 0x02 : 0x00));
            buffer[2908] = (byte)((_internalDigitalInputSettings[0].Trigger == DigitalInputTriggerType.HighToLow ? 0x01 : 0x00) | (_internalDigitalInputSettings[1].Trigger == DigitalInputTriggerType.HighToLow ? 0x02 : 0x00));
            buffer[2909] = (byte)(_internalDigitalInputPowerSourceType == DigitalInputPowerSourceType.CustomerSupplied ? 0x01 : 0x00);
            buffer[2910] = (byte)((_isInternalDigitalOutput1Enabled ? 0x01 : 0x00) | (_isInternalDigitalOutput2Enabled ? 0x02 : 0x00));
            buffer[2911] = (byte)((_isInternalAcRelay1Enabled ? 0x01 : 0x00) | (_isInternalAcRelay2Enabled ? 0x02 : 0x00));
            _totalizerSettings.SaveToBytes(buffer, iOOffset = 2912, 2);

            // Ports are written as full 4-byte ints and sensor types are cast to int, alternating
            // at 3020, 3024 and onward through 3051.
            Array.Copy(BitConverter.GetBytes(Port1), 0, buffer, 3020, 4);
            Array.Copy(BitConverter.GetBytes((int)Port1SensorType), 0, buffer, 3024, 4);
            Array.Copy(BitConverter.GetBytes(Port2), 0, buffer, 3028, 4);
            Array.Copy(BitConverter.GetBytes((int)Port2SensorType), 0, buffer, 3032, 4);
            Array.Copy(BitConverter.GetBytes(Port3), 0, buffer, 3036, 4);
            Array.Copy(BitConverter.GetBytes((int)Port3SensorType), 0, buffer, 3040, 4);
            Array.Copy(BitConverter.GetBytes(Port4), 0, buffer, 3044, 4);
            Array.Copy(BitConverter.GetBytes((int)Port4SensorType), 0, buffer, 3048, 4);
            Array.Copy(BitConverter.GetBytes(Port1DisplayTime), 0, buffer, 3052, 4);
            Array.Copy(BitConverter.GetBytes(Y2KTime.SecondsFromTime(Port1DisplayEndTime)), 0, buffer, 3056, 4);
            Array.Copy(BitConverter.GetBytes(Port2DisplayTime), 0, buffer, 3060, 4);
            Array.Copy(BitConverter.GetBytes(Y2KTime.SecondsFromTime(Port2DisplayEndTime)), 0, buffer, 3064, 4);
            Array.Copy(BitConverter.GetBytes(Port3DisplayTime), 0, buffer, 3068, 4);
            Array.Copy(BitConverter.GetBytes(Y2KTime.SecondsFromTime(Port3DisplayEndTime)), 0, buffer, 3072, 4);
            Array.Copy(BitConverter.GetBytes(Port4DisplayTime), 0, buffer, 3076, 4);
            Array.Copy(BitConverter.GetBytes(Y2KTime.SecondsFromTime(Port4DisplayEndTime)), 0, buffer, 3080, 4);
            // The constant 200 fills bytes 3084 and 3085 on save, and the load side never reads
            // these bytes.
            Array.Copy(BitConverter.GetBytes((ushort)200), 0, buffer, 3084, 2);

            // The order matters: the body CRC must be stored in the header before the header CRC
            // is computed, because the header CRC covers that slot. Computing them the other way
            // round would make the load side report a header CRC mismatch.
            _bodyCrc = Utility.ReverseBytes(ModbusChecksum.CalculateCrc(buffer, Version1HeaderSize, Version2BodySize - 2));
            Array.Copy(BitConverter.GetBytes(_bodyCrc.Value), 0, buffer, Version1HeaderSize - 4, 2);
            _headerCrc = Utility.ReverseBytes(ModbusChecksum.CalculateCrc(buffer, 0, Version1HeaderSize - 2));
            Array.Copy(BitConverter.GetBytes(_headerCrc.Value), 0, buffer, Version1HeaderSize - 2, 2);

            // The whole image is written at the stream's current position in a single call, and
            // nothing here seeks or flushes.
            stream.Write(buffer, 0, Version1HeaderSize + Version2BodySize);
        }
        #endregion

        /// <summary>
        /// Port1 to Port4 and their sensor types occupy offsets 3020 to 3051 in version 2, and
        /// loading sets each one from a single byte.
        /// </summary>
        public int Port1 { get; set; }
        public SensorType Port1SensorType { get; set; }

        public int Port2 { get; set; }
        public SensorType Port2SensorType { get; set; }

        public int Port3 { get; set; }
        public SensorType Port3SensorType { get; set; }

        public int Port4 { get; set; }
        public SensorType Port4SensorType { get; set; }

        /// <summary>
        /// Port n+1 has its display time at 3052 + 8n and its end time at 3056 + 8n; for example,
        /// port 4 uses 3076 and 3080.
        /// </summary>
        public int Port1DisplayTime { get; set; }
        public DateTime Port1DisplayEndTime { get; set; }

        public int Port2DisplayTime { get; set; }
        public DateTime Port2DisplayEndTime { get; set; }

        public int Port3DisplayTime { get; set; }
        public DateTime Port3DisplayEndTime { get; set; }

        public int Port4DisplayTime { get; set; }
        public DateTime Port4DisplayEndTime { get; set; }
    }
}
