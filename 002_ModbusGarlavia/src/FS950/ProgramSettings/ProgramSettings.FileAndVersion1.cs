/*
 * Reads and writes the FS950 program settings as a binary record. The public file and stream
 * methods dispatch on a version byte to per-version routines, and this part holds the fixed-offset
 * version 1 layout. Loading peeks at byte 5 of the record to choose a reader, which checks the
 * header CRC, body CRC, file number, manufacturer, instrument, version and body size before
 * unpacking units, channels, alarms, sensor, I/O, totalizer and port settings into fields and
 * child collections. Saving fills a zeroed buffer at the same offsets and computes the body CRC
 * before the header CRC. Both directions turn off _handleChildDataChangedEvents while they run,
 * and the public methods wrap failures in InvalidOperationException.
 */
using System;

namespace Modbus.Garlavia.FS950.ProgramSettings
{
    public partial class ProgramSettings : IProgramSettings
    {
        /// <summary>
        /// Runs a full save into a throwaway memory stream using the current Version, so the bytes
        /// are discarded but the save path's side effects on this object still happen. For Version1
        /// that means _version, _bodyCrc and _headerCrc are recomputed from the current settings.
        /// An unsupported Version makes SaveToStream throw.
        /// </summary>
        private void FinalizeFile()
        {
            using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
            {
                SaveToStream(stream, Version);
            }
        }

        /// <summary>
        /// Loads the program settings from a file.
        /// </summary>
        /// <param name="fileName">The name of the file.</param>
        public void LoadFromFile(string fileName)
        {
            try
            {
                // FileMode.Open requires the file to exist, and FileAccess.Read is enough because
                // LoadFromStream only reads and seeks.
                using (System.IO.FileStream fileStream = new System.IO.FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                {
                    LoadFromStream(fileStream);
                }
            }
            catch (Exception e)
            {
                // Every failure is wrapped once more with the file name, including the
                // InvalidOperationException that LoadFromStream raises for a bad version, CRC or
                // header field. The specific reason is kept in InnerException.
                throw new InvalidOperationException(string.Format("Error loading program settings from file: '{0}'.", fileName), e);
            }
        }

        /// <summary>
        /// Loads the program settings from a stream.
        /// </summary>
        /// <param name="stream">The stream.</param>
        public void LoadFromStream(System.IO.Stream stream)
        {
            // Child data-changed notifications are suppressed while many child objects are
            // overwritten one by one. The finally block turns them back on and raises a single
            // notification instead.
            _handleChildDataChangedEvents = false;

            try
            {
                // Peek at the file in order to get the version.
                long streamPosition = stream.Position;
                int version;

                try
                {
                    // Peeks at the version: seek five bytes forward to the version byte at header
                    // offset 5, read it, then seek back so the version reader sees the record from
                    // its first byte. The stream must support seeking. The record may start
                    // anywhere, since the peek works from the position on entry.
                    if (stream.Seek(5, System.IO.SeekOrigin.Current) != (streamPosition + 5))
                    {
                        throw new InvalidOperationException("Error moving stream position.");
                    }

                    // ReadByte returns -1 at the end of the stream. That value matches neither
                    // version case and ends in the "not supported" error below.
                    version = stream.ReadByte();

                    // Seeking with SeekOrigin.Begin to the saved absolute position returns exactly
                    // to where the record began.
                    if (stream.Seek(streamPosition, System.IO.SeekOrigin.Begin) != streamPosition)
                    {
                        throw new InvalidOperationException("Error moving stream position.");
                    }
                }
                catch (Exception e)
                {
                    // A failed seek, a non-seekable stream or a read error is reported as one
                    // message, with the original exception as the inner one.
                    throw new InvalidOperationException("Could not read the program settings version.", e);
                }

                // Version1 and Version2 are constants, since they serve as case labels. For
                // example, a byte at offset 5 equal to Version1 sends the stream, still at the
                // record start, to LoadFromStreamVersion1.
                switch (version)
                {
                    case Version1:
                        LoadFromStreamVersion1(stream);
                        break;

                    case Version2:
                        LoadFromStreamVersion2(stream);
                        break;

                    default:
                        throw new InvalidOperationException(string.Format("Program settings version '{0}' is not supported.", version));
                }
            }
            catch (Exception e)
            {
                // An InvalidOperationException from the peek, the switch or a version reader
                // passes through unchanged, so its message survives. Any other exception type, for
                // example one thrown inside a child LoadFromBytes, is wrapped.
                if (e is InvalidOperationException)
                {
                    throw;
                }
                else
                {
                    throw new InvalidOperationException("Could not load data from stream.", e);
                }
            }
            finally
            {
                // Runs on success and failure alike. Listeners are therefore notified even when
                // loading stopped partway and some fields already hold values taken from the
                // stream.
                _handleChildDataChangedEvents = true;
                DoDataChanged(string.Empty);
            }
        }

        /// <summary>
        /// Saves the program settings to a file.  The latest version is used.
        /// </summary>
        /// <param name="fileName">The name of file.</param>
        public void SaveToFile(string fileName)
        {
            // CurrentVersion selects the format. Both parameterless save overloads delegate to the
            // versioned ones.
            SaveToFile(fileName, CurrentVersion);
        }

        /// <summary>
        /// Saves the program settings to a stream.  The latest version is used.
        /// </summary>
        /// <param name="stream">The stream.</param>
        public void SaveToStream(System.IO.Stream stream)
        {
            SaveToStream(stream, CurrentVersion);
        }

        /// <summary>
        /// Saves the program settings to a file.
        /// </summary>
        /// <param name="fileName">The name of file.</param>
        /// <param name="version">The version.</param>
        public void SaveToFile(string fileName, byte version)
        {
            try
            {
                // FileMode.Create makes a new file or truncates an existing one before
                // SaveToStream writes anything.
                using (System.IO.FileStream fileStream = new System.IO.FileStream(fileName, System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite))
                {
                    SaveToStream(fileStream, version);
                }
            }
            catch (Exception e)
            {
                // Wraps any failure, including an unsupported version reported by SaveToStream,
                // with the file name.
                throw new InvalidOperationException(string.Format("Error saving the program settings to file: '{0}'.", fileName), e);
            }
        }

        /// <summary>
        /// Saves the program settings to a stream.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <param name="version">The version.</param>
        public void SaveToStream(System.IO.Stream stream, byte version)
        {
            // Uses the same suppression as LoadFromStream, but its finally block raises no
            // data-changed notification afterwards.
            _handleChildDataChangedEvents = false;

            try
            {
                switch (version)
                {
                    case Version1:
                        SaveToStreamVersion1(stream);
                        break;

                    case Version2:
                        SaveToStreamVersion2(stream);
                        break;

                    default:
                        // Any byte other than Version1 or Version2 is rejected before anything is
                        // written to the stream.
                        throw new InvalidOperationException(string.Format("Program settings version '{0}' not supported.", version));
                }
            }
            catch (Exception e)
            {
                if (e is InvalidOperationException)
                {
                    throw;
                }
                else
                {
                    throw new InvalidOperationException("Error saving the program settings to stream.", e);
                }
            }
            finally
            {
                _handleChildDataChangedEvents = true;
            }
        }

        /// <summary>
        /// Reads the fixed-size version 1 record, validates it, then unpacks it. All offsets below
        /// are absolute indices into the buffer, header included, and must match
        /// SaveToStreamVersion1 exactly, so changing one side requires changing the other. The
        /// header holds the file number at byte 0, manufacturer ID at 1-2, instrument ID at 3-4,
        /// version at 5, body size at 6-9, body CRC at 10-11 and header CRC at 12-13.
        /// </summary>
        private void LoadFromStreamVersion1(System.IO.Stream stream)
        {
            // Load the version 1 file.
            byte[] buffer = new byte[Version1HeaderSize + Version1BodySize];
            // Header and body are read into one buffer so both CRCs and every field can be taken
            // from the same bytes.
            stream.Read(buffer, 0, Version1HeaderSize + Version1BodySize);

            // Get the header CRC and check it.
            _headerCrc = BitConverter.ToUInt16(buffer, 12);
            
            // The header CRC covers bytes 0 to 11, which include the stored body CRC at 10-11, so
            // a changed body CRC also breaks this check. The computed value goes through
            // Utility.ReverseBytes, the same step the save path applies before storing, so both
            // sides compare in the same form. _headerCrc keeps the file's value even when the
            // check fails.
            if (_headerCrc != Utility.ReverseBytes(ModbusChecksum.CalculateCrc(buffer, 0, 12)))
            {
                throw new InvalidOperationException("File header CRC mismatch.");
            }

            // Get the body CRC and check it.
            _bodyCrc = BitConverter.ToUInt16(buffer, 10);

            // The body CRC covers the 2734 bytes starting at Version1HeaderSize. It is checked
            // before the identity fields, so a corrupted file reports a CRC mismatch rather than a
            // wrong number or device.
            if (_bodyCrc != Utility.ReverseBytes(ModbusChecksum.CalculateCrc(buffer, Version1HeaderSize, 2734)))
            {
                throw new InvalidOperationException("File body CRC mismatch.");
            }

            // Check the file number.
            FileNumber = buffer[0];

            // Each identity field is stored in its property or field before it is checked, so
            // after a mismatch the object keeps the value read from the file. The file number must
            // be 23.
            if (FileNumber != 23)
            {
                throw new InvalidOperationException("File number mismatch.");
            }

            // Check the manufacturer number.
            ManufacturerId = (ManufacturerIdType)BitConverter.ToUInt16(buffer, 1);

            // The two bytes at 1-2 are cast to ManufacturerIdType, and only Garlavia is accepted.
            if (ManufacturerId != ManufacturerIdType.Garlavia)
            {
                throw new InvalidOperationException("Manufacturer mismatch.");
            }

            // Check the device number.
            InstrumentId = (InstrumentIdType)BitConverter.ToUInt16(buffer, 3);

            // The two bytes at 3-4 are cast to InstrumentIdType, and only FS950 is accepted.
            if (InstrumentId != InstrumentIdType.FS950)
            {
                throw new InvalidOperationException("Device mismatch.");
            }

            // Check the file version number.
            _version = buffer[5];

            // LoadFromStream's peek chose this reader from this same byte, so this repeats the
            // check on the buffered copy.
            if (_version != Version1)
            {
                throw new InvalidOperationException("File version mismatch.");
            }

            // Check the file size.
            if (BitConverter.ToUInt32(buffer, 6) != Version1BodySize)
            {
                // The body size field at 6-9 must equal Version1BodySize exactly. No longer or
                // shorter body is accepted.
                throw new InvalidOperationException("File body size mismatch.");
            }

            // Each unit takes one byte: the unit system sits at the first body byte, then 26 unit
            // fields occupy fixed indices 15 to 40. Each byte is cast straight to its enum, which
            // performs no range check, so a value with no named member is kept as it is.
            _unitSystem = (Enumerations.UnitSystemType)buffer[Version1HeaderSize];
            _powerSupplyUnit = (Enumerations.UnitType)buffer[15];
            _rainUnit = (Enumerations.UnitType)buffer[16];
            _flowUnit = (Enumerations.UnitType)buffer[17];
            _flowVolumeUnit = (Enumerations.UnitType)buffer[18];
            _levelUnit = (Enumerations.UnitType)buffer[19];
            _velocityUnit = (Enumerations.UnitType)buffer[20];
            _temperatureUnit = (Enumerations.UnitType)buffer[21];
            _surfaceVelocityUnit = (Enumerations.UnitType)buffer[22];
            _distanceUnit = (Enumerations.UnitType)buffer[23];
            _minDistanceUnit = (Enumerations.UnitType)buffer[24];
            _maxDistanceUnit = (Enumerations.UnitType)buffer[25];
            _distanceCountsUnit = (Enumerations.UnitType)buffer[26];
            _surchargeLevelUnit = (Enumerations.UnitType)buffer[27];
            _pmrUnit = (Enumerations.UnitType)buffer[28];
            _nosUnit = (Enumerations.UnitType)buffer[29];
            _conductivityUnit = (Enumerations.UnitType)buffer[30];
            _surchargeVelocityUnit = (Enumerations.UnitType)buffer[31];
            _gainUnit = (Enumerations.UnitType)buffer[32];
            _measurementFlagUnit = (Enumerations.UnitType)buffer[33];
            _rawLevelUnit = (Enumerations.UnitType)buffer[34];
            _pHUnit = (Enumerations.UnitType)buffer[35];
            _bestScaleUnit = (Enumerations.UnitType)buffer[36];
            _binsUnit = (Enumerations.UnitType)buffer[37];
            _analogInputAUnit = (Enumerations.UnitType)buffer[38];
            _analogInputBUnit = (Enumerations.UnitType)buffer[39];
            _analogInputOnBoardUnit = (Enumerations.UnitType)buffer[40];

            // Log channels take 5 bytes each from offset 41. The next region starts at 121, which
            // leaves 80 bytes, room for 16 channels.
            for (int logChannelIndex = 0; logChannelIndex < _logChannels.Count; logChannelIndex++)
            {
                int byteArrayOffset = 41 + (logChannelIndex * 5);
                ((LogChannel)_logChannels[logChannelIndex]).LoadFromBytes(buffer, byteArrayOffset, 1);
            }

            // Exactly 16 channel alarms of 16 bytes each, at 121 to 376, are read whatever the
            // collection's count. _channelAlarms must therefore hold at least 16 entries.
            for (int channel = 0; channel < 16; channel++)
            {
                int byteArrayOffset = 121 + (channel * 16);
                ((ChannelAlarm)_channelAlarms[channel]).LoadFromBytes(buffer, byteArrayOffset, 1);
            }

            // Build the system alarms.
            SystemAlarm systemAlarm = new SystemAlarm();
            // One scratch SystemAlarm is reused to decode each of the 16 file slots. Its starting
            // values are NotAssigned and None.
            systemAlarm.AlarmSource = FS950.Enumerations.SystemAlarmSourceType.NotAssigned;
            systemAlarm.AlarmAction = FS950.Enumerations.AlarmActionType.None;

            // _systemAlarms works as a table indexed by source value. Every entry is cleared
            // first, then each named source except NotAssigned is written into the entry at its
            // own numeric value, so the collection needs an entry for every source value.
            for (int i = 0; i < _systemAlarms.Count; i++)
            {
                _systemAlarms[i].AlarmSource = FS950.Enumerations.SystemAlarmSourceType.NotAssigned;
                _systemAlarms[i].AlarmAction = FS950.Enumerations.AlarmActionType.None;
            }

            foreach (FS950.Enumerations.SystemAlarmSourceType systemAlarmSource in Enum.GetValues(typeof(FS950.Enumerations.SystemAlarmSourceType)))
            {
                if (systemAlarmSource != FS950.Enumerations.SystemAlarmSourceType.NotAssigned)
                {
                    _systemAlarms[(byte)systemAlarmSource].AlarmSource = systemAlarmSource;
                }
            }

            // Slots are 5 bytes each, at 377 to 456. A slot naming a source copies only its action
            // into that source's table entry, and NotAssigned slots are skipped. Sources absent
            // from the file keep action None, and if two slots name the same source the later one
            // wins. Example: slot 1 at 382 holding source 3 sets the action of _systemAlarms[3].
            for (int alarm = 0; alarm < 16; alarm++)
            {
                int byteArrayOffset = 377 + alarm * 5;
                systemAlarm.LoadFromBytes(buffer, byteArrayOffset, 1);

                if (systemAlarm.AlarmSource != FS950.Enumerations.SystemAlarmSourceType.NotAssigned)
                {
                    _systemAlarms[(byte)systemAlarm.AlarmSource].AlarmAction = systemAlarm.AlarmAction;
                }
            }

            // FloDar records take 97 bytes each from 457. The next region at 845 leaves 388 bytes,
            // room for four records.
            for (int i = 0; i < _floDarSettings.Count; i++)
            {
                int byteArrayOffset = 457 + i * 97;
                ((FloDarSettings)_floDarSettings[i]).LoadFromBytes(buffer, byteArrayOffset, 1);
            }

            // FloTote3 records take 33 bytes each from 845. There are 132 bytes up to 977, so four
            // records fit.
            for (int i = 0; i < _floTote3Settings.Count; i++)
            {
                int byteArrayOffset = 845 + i * 33;
                ((FloTote3Settings)_floTote3Settings[i]).LoadFromBytes(buffer, byteArrayOffset, 1);
            }

            // AV9000 records take 51 bytes each from 977. There are 204 bytes up to 1181, so four
            // records fit.
            for (int i = 0; i < _av9000Settings.Count; i++)
            {
                int byteArrayOffset = 977 + i * 51;
                ((Av9000Settings)_av9000Settings[i]).LoadFromBytes(buffer, byteArrayOffset, 1);
            }

            // US9000 records take 29 bytes each from 1181. There are 116 bytes up to 1297, so four
            // records fit.
            for (int i = 0; i < _us9000Settings.Count; i++)
            {
                int byteArrayOffset = 1181 + i * 29;
                ((Us9000Settings)_us9000Settings[i]).LoadFromBytes(buffer, byteArrayOffset, 1);
            }

            // BL9000 records are read here but sit near the end of the record, 19 bytes each from
            // 2608, with four fitting before the ports at 2684. Every offset is absolute, so the
            // order of these loops does not matter on load.
            for (int i = 0; i < _bl9000Settings.Count; i++)
            {
                int byteArrayOffset = 2608 + i * 19;
                ((Bl9000Settings)_bl9000Settings[i]).LoadFromBytes(buffer, byteArrayOffset, 1);
            }

            // pH sensor records take 2 bytes each from 1297. Flow settings start at 1305, so four
            // records fit.
            for (int i = 0; i < _pHSensorSettings.Count; i++)
            {
                int byteArrayOffset = 1297 + i * 2;
                ((pHSensorSettings)_pHSensorSettings[i]).LoadFromBytes(buffer, byteArrayOffset, 1);
            }

            // Flow records take 264 bytes each from 1305. The 1056 bytes up to 2361 hold four
            // records.
            for (int i = 0; i < _flowSettings.Count; i++)
            {
                int byteArrayOffset = 1305 + i * 264;
                ((FlowSettings)_flowSettings[i]).LoadFromBytes(buffer, byteArrayOffset, 1);
            }

            // I/O analog inputs take 15 bytes each from 2361, with two fitting before 2391.
            for (int i = 0; i < _io9000AnalogInputSettings.Count; i++)
            {
                int byteArrayOffset = 2361 + i * 15;
                ((AnalogInputSettings)_io9000AnalogInputSettings[i]).LoadFromBytes(buffer, byteArrayOffset, 1);
            }

            // I/O analog outputs take 24 bytes each from 2391, with three fitting before the
            // digital bytes at 2463.
            for (int i = 0; i < _io9000AnalogOutputSettings.Count; i++)
            {
                int byteArrayOffset = 2391 + i * 24;
                ((AnalogOutputSettings)_io9000AnalogOutputSettings[i]).LoadFromBytes(buffer, byteArrayOffset, 1);
            }

            // DigitalOutputs.
            byte singleByte = buffer[2463];
            // Bits 0 to 3 enable digital outputs 1 to 4, and higher bits are ignored. Example:
            // 0x05 enables outputs 1 and 3.
            _isIo9000DigitalOutput1Enabled = ((singleByte & 0x01) != 0);
            _isIo9000DigitalOutput2Enabled = ((singleByte & 0x02) != 0);
            _isIo9000DigitalOutput3Enabled = ((singleByte & 0x04) != 0);
            _isIo9000DigitalOutput4Enabled = ((singleByte & 0x08) != 0);

            // DigitalInputStatus.
            singleByte = buffer[2464];
            // Bits 0 to 3 map to input entries 0 to 3, so _io9000DigitalInputSettings needs at
            // least four entries.
            _io9000DigitalInputSettings[0].IsEnabled = ((singleByte & 0x01) != 0);
            _io9000DigitalInputSettings[1].IsEnabled = ((singleByte & 0x02) != 0);
            _io9000DigitalInputSettings[2].IsEnabled = ((singleByte & 0x04) != 0);
            _io9000DigitalInputSettings[3].IsEnabled = ((singleByte & 0x08) != 0);

            // DigitalInputTriggers.
            singleByte = buffer[2465];
            // A set bit means HighToLow and a clear bit means LowToHigh.
            _io9000DigitalInputSettings[0].Trigger = (singleByte & 0x01) != 0 ?
                Enumerations.DigitalInputTriggerType.HighToLow : Enumerations.DigitalInputTriggerType.LowToHigh;
            _io9000DigitalInputSettings[1].Trigger = (singleByte & 0x02) != 0 ?
                Enumerations.DigitalInputTriggerType.HighToLow : Enumerations.DigitalInputTriggerType.LowToHigh;
            _io9000DigitalInputSettings[2].Trigger = (singleByte & 0x04) != 0 ?
                Enumerations.DigitalInputTriggerType.HighToLow : Enumerations.DigitalInputTriggerType.LowToHigh;
            _io9000DigitalInputSettings[3].Trigger = (singleByte & 0x08) != 0 ?
                Enumerations.DigitalInputTriggerType.HighToLow : Enumerations.DigitalInputTriggerType.LowToHigh;

            // DigitalInputPower.
            _io9000DigitalInputPowerSourceType = ((buffer[2466] & 0x01) != 0) ?
                FS950.Enumerations.DigitalInputPowerSourceType.CustomerSupplied : FS950.Enumerations.DigitalInputPowerSourceType.OnBoard;

            // AcRelayStatus.
            singleByte = buffer[2467];
            // Bits 0 to 3 enable AC relays 1 to 4.
            _isIo9000AcRelay1Enabled = ((singleByte & 0x01) != 0);
            _isIo9000AcRelay2Enabled = ((singleByte & 0x02) != 0);
            _isIo9000AcRelay3Enabled = ((singleByte & 0x04) != 0);
            _isIo9000AcRelay4Enabled = ((singleByte & 0x08) != 0);

            // Flow pacing uses a unit byte at 2468, a source byte at 2469 and a 4-byte float
            // interval at 2470 to 2473.
            FlowPaceUnit = (Enumerations.UnitType)buffer[2468];
            FlowPaceSource = (Enumerations.FlowSourceType)buffer[2469];
            FlowPaceInterval = BitConverter.ToSingle(buffer, 2470);
            ((AnalogInputSettings)_internalAnalogInputSettings).LoadFromBytes(buffer, 2474, 1);

            // The internal analog input occupies 2474 to 2498. Internal analog outputs then take
            // 24 bytes each from 2499, with three fitting before 2571.
            for (int i = 0; i < _internalAnalogOutputSettings.Count; i++)
            {
                int byteArrayOffset = 2499 + i * 24;
                ((AnalogOutputSettings)_internalAnalogOutputSettings[i]).LoadFromBytes(buffer, byteArrayOffset, 1);
            }

            // InternalDigitalInputStatus.
            singleByte = buffer[2571];
            ((DigitalInputSettings)_internalDigitalInputSettings[0]).IsEnabled = ((singleByte & 0x01) != 0);
            ((DigitalInputSettings)_internalDigitalInputSettings[1]).IsEnabled = ((singleByte & 0x02) != 0);

            // InternalDigitalInputTriggers.
            singleByte = buffer[2572];
            ((DigitalInputSettings)_internalDigitalInputSettings[0]).Trigger = (singleByte & 0x01) != 0 ?
                Enumerations.DigitalInputTriggerType.HighToLow : Enumerations.DigitalInputTriggerType.LowToHigh;
            ((DigitalInputSettings)_internalDigitalInputSettings[1]).Trigger = (singleByte & 0x02) != 0 ?
                Enumerations.DigitalInputTriggerType.HighToLow : Enumerations.DigitalInputTriggerType.LowToHigh;

            // Only bit 0 is used. Set means CustomerSupplied and clear means OnBoard.
            _internalDigitalInputPowerSourceType = ((buffer[2573] & 0x01) != 0) ?
                FS950.Enumerations.DigitalInputPowerSourceType.CustomerSupplied : FS950.Enumerations.DigitalInputPowerSourceType.OnBoard;

            // InternalDigitalOutputStatus.
            singleByte = buffer[2574];
            // Bits 0 and 1 enable internal digital outputs 1 and 2.
            _isInternalDigitalOutput1Enabled = ((singleByte & 0x01) != 0);
            _isInternalDigitalOutput2Enabled = ((singleByte & 0x02) != 0);

            // AcInternalRelayStatus.
            singleByte = buffer[2575];
            // Bits 0 and 1 enable internal AC relays 1 and 2.
            _isInternalAcRelay1Enabled = ((singleByte & 0x01) != 0);
            _isInternalAcRelay2Enabled = ((singleByte & 0x02) != 0);

            // Totalizer.
            _totalizerSettings.LoadFromBytes(buffer, 2576, 1);

            // Port1.
            Port1 = buffer[2684];
            // Port blocks are 8 bytes apart from 2684. Each holds a port number slot and, 4 bytes
            // later, a sensor type slot, and the loader takes one byte from each slot.
            Port1SensorType = (FS950.Enumerations.SensorType)buffer[2688];

            // Port2.
            Port2 = buffer[2692];
            Port2SensorType = (FS950.Enumerations.SensorType)buffer[2696];

            // Port3.
            Port3 = buffer[2700];
            Port3SensorType = (FS950.Enumerations.SensorType)buffer[2704];

            // Port4.
            Port4 = buffer[2708];
            Port4SensorType = (FS950.Enumerations.SensorType)buffer[2712];

            // Port1 Display Settings
            Port1DisplayTime = BitConverter.ToInt32(buffer, 2716);
            // Each port's display block is 8 bytes at 2716, 2724, 2732 and 2740. It holds a signed
            // 4-byte display time, then an unsigned 4-byte seconds count that
            // Y2KTime.TimeFromSeconds turns into the end time.
            Port1DisplayEndTime = Y2KTime.TimeFromSeconds(BitConverter.ToUInt32(buffer, 2720));

            // Port2 Display Settings
            Port2DisplayTime = BitConverter.ToInt32(buffer, 2724);
            Port2DisplayEndTime = Y2KTime.TimeFromSeconds(BitConverter.ToUInt32(buffer, 2728));

            // Port3 Display Settings
            Port3DisplayTime = BitConverter.ToInt32(buffer, 2732);
            Port3DisplayEndTime = Y2KTime.TimeFromSeconds(BitConverter.ToUInt32(buffer, 2736));

            // Port4 Display Settings
            Port4DisplayTime = BitConverter.ToInt32(buffer, 2740);
            Port4DisplayEndTime = Y2KTime.TimeFromSeconds(BitConverter.ToUInt32(buffer, 2744));
        }

        /// <summary>
        /// Builds the version 1 record in memory, mirroring LoadFromStreamVersion1 offset for
        /// offset, then writes it. The buffer starts zeroed, so any byte no field writes, such as
        /// slots left empty by short collections, is saved as 0.
        /// </summary>
        private void SaveToStreamVersion1(System.IO.Stream stream)
        {
            byte[] buffer = new byte[Version1HeaderSize + Version1BodySize];

            // _version is set before the header is filled, so the record always declares Version1,
            // whatever _version held before.
            _version = Version1;

            // File Number
            buffer[0] = FileNumber;

            // Manufacturer ID
            Array.Copy(BitConverter.GetBytes((ushort)ManufacturerId), 0, buffer, 1, 2);

            // Instrument ID
            Array.Copy(BitConverter.GetBytes((ushort)InstrumentId), 0, buffer, 3, 2);

            // File Version
            buffer[5] = _version;

            // File body size
            Array.Copy(BitConverter.GetBytes(Version1BodySize), 0, buffer, 6, 4);

            // Writes the unit system byte at the body start and the 26 unit bytes at 15 to 40,
            // each enum narrowed to a byte.
            buffer[Version1HeaderSize] = (byte)_unitSystem;
            buffer[15] = (byte)_powerSupplyUnit;
            buffer[16] = (byte)_rainUnit;
            buffer[17] = (byte)_flowUnit;
            buffer[18] = (byte)_flowVolumeUnit;
            buffer[19] = (byte)_levelUnit;
            buffer[20] = (byte)_velocityUnit;
            buffer[21] = (byte)_temperatureUnit;
            buffer[22] = (byte)_surfaceVelocityUnit;
            buffer[23] = (byte)_distanceUnit;
            buffer[24] = (byte)_minDistanceUnit;
            buffer[25] = (byte)_maxDistanceUnit;
            buffer[26] = (byte)_distanceCountsUnit;
            buffer[27] = (byte)_surchargeLevelUnit;
            buffer[28] = (byte)_pmrUnit;
            buffer[29] = (byte)_nosUnit;
            buffer[30] = (byte)_conductivityUnit;
            buffer[31] = (byte)_surchargeVelocityUnit;
            buffer[32] = (byte)_gainUnit;
            buffer[33] = (byte)_measurementFlagUnit;
            buffer[34] = (byte)_rawLevelUnit;
            buffer[35] = (byte)_pHUnit;
            buffer[36] = (byte)_bestScaleUnit;
            buffer[37] = (byte)_binsUnit;
            buffer[38] = (byte)_analogInputAUnit;
            buffer[39] = (byte)_analogInputBUnit;
            buffer[40] = (byte)_analogInputOnBoardUnit;

            // Log channels use the same 5-byte stride from 41 as the loader.
            for (int logChannelIndex = 0; logChannelIndex < _logChannels.Count; logChannelIndex++)
            {
                int byteArrayOffset = 41 + logChannelIndex * 5;
                ((LogChannel)_logChannels[logChannelIndex]).SaveToBytes(buffer, byteArrayOffset, 1);
            }

            // This loop runs over _channelAlarms.Count. The area at 121 to 376 holds 16 records of
            // 16 bytes before the system alarms begin at 377.
            for (int channel = 0; channel < _channelAlarms.Count; channel++)
            {
                int byteArrayOffset = 121 + channel * 16;
                ((ChannelAlarm)_channelAlarms[channel]).SaveToBytes(buffer, byteArrayOffset, 1);
            }

            // Save as many defined system alarms as we can.
            int alarm = 0;

            // Entries with an action are packed into consecutive slots in table order. Example:
            // actions on the entries at indices 2 and 9 fill slot 0 at 377 and slot 1 at 382. Only
            // 16 slots exist, so at most 16 alarms with an action fit.
            for (int sourceId = 0; sourceId < _systemAlarms.Count; sourceId++)
            {
                if (_systemAlarms[sourceId].AlarmAction != Enumerations.AlarmActionType.None)
                {
                    int byteArrayOffset = 377 + alarm * 5;
                    ((SystemAlarm)_systemAlarms[sourceId]).SaveToBytes(buffer, byteArrayOffset, 1);
                    alarm++;
                }
            }

            // Fill the rest of the alarms with unassigned alarms.
            SystemAlarm systemAlarm = new SystemAlarm();
            systemAlarm.AlarmSource = Enumerations.SystemAlarmSourceType.NotAssigned;
            systemAlarm.AlarmAction = Enumerations.AlarmActionType.None;

            // The remaining slots, up to 16, get a NotAssigned/None record that the loader skips.
            // When 16 or more alarms were packed above, this loop does not run.
            for (; alarm < 16; alarm++)
            {
                int byteArrayOffset = 377 + alarm * 5;
                systemAlarm.SaveToBytes(buffer, byteArrayOffset, 1);
            }

            systemAlarm = null;

            // The sensor, flow and I/O records below use the loader's offsets and record sizes.
            // Each loop runs over the collection's Count, so no collection may exceed the slot
            // count its region leaves room for.
            for (int i = 0; i < _floDarSettings.Count; i++)
            {
                int byteArrayOffset = 457 + i * 97;
                ((FloDarSettings)_floDarSettings[i]).SaveToBytes(buffer, byteArrayOffset, 1);
            }

            for (int i = 0; i < _floTote3Settings.Count; i++)
            {
                int byteArrayOffset = 845 + i * 33;
                ((FloTote3Settings)_floTote3Settings[i]).SaveToBytes(buffer, byteArrayOffset, 1);
            }

            for (int i = 0; i < _av9000Settings.Count; i++)
            {
                int byteArrayOffset = 977 + i * 51;
                ((Av9000Settings)_av9000Settings[i]).SaveToBytes(buffer, byteArrayOffset, 1);
            }

            for (int i = 0; i < _us9000Settings.Count; i++)
            {
                int byteArrayOffset = 1181 + i * 29;
                ((Us9000Settings)_us9000Settings[i]).SaveToBytes(buffer, byteArrayOffset, 1);
            }

            // BL9000 records go to 2608, after the totalizer area and before the port blocks.
            for (int i = 0; i < _bl9000Settings.Count; i++)
            {
                int byteArrayOffset = 2608 + i * 19;
                ((Bl9000Settings)_bl9000Settings[i]).SaveToBytes(buffer, byteArrayOffset, 1);
            }

            for (int i = 0; i < _pHSensorSettings.Count; i++)
            {
                int byteArrayOffset = 1297 + i * 2;
                ((pHSensorSettings)_pHSensorSettings[i]).SaveToBytes(buffer, byteArrayOffset, 1);
            }

            for (int i = 0; i < _flowSettings.Count; i++)
            {
                int byteArrayOffset = 1305 + i * 264;
                ((FlowSettings)_flowSettings[i]).SaveToBytes(buffer, byteArrayOffset, 1);
            }

            for (int i = 0; i < _io9000AnalogInputSettings.Count; i++)
            {
                int byteArrayOffset = 2361 + i * 15;
                ((AnalogInputSettings)_io9000AnalogInputSettings[i]).SaveToBytes(buffer, byteArrayOffset, 1);
            }

            for (int i = 0; i < _io9000AnalogOutputSettings.Count; i++)
            {
                int byteArrayOffset = 2391 + i * 24;
                ((AnalogOutputSettings)_io9000AnalogOutputSettings[i]).SaveToBytes(buffer, byteArrayOffset, 1);
            }

            // DigitalOutputs.
            buffer[2463] = (byte)((_isIo9000DigitalOutput1Enabled ? 0x01 : 0x00) |
                                 (_isIo9000DigitalOutput2Enabled ? 0x02 : 0x00) |
                                 (_isIo9000DigitalOutput3Enabled ? 0x04 : 0x00) |
                                 (_isIo9000DigitalOutput4Enabled ? 0x08 : 0x00));

            // DigitalInputStatus.
            buffer[2464] = (byte)((_io9000DigitalInputSettings[0].IsEnabled ? 0x01 : 0x00) |
                                 (_io9000DigitalInputSettings[1].IsEnabled ? 0x02 : 0x00) |
                                 (_io9000DigitalInputSettings[2].IsEnabled ? 0x04 : 0x00) |
                                 (_io9000DigitalInputSettings[3].IsEnabled ? 0x08 : 0x00));

            // DigitalInputTriggers.
            buffer[2465] = (byte)((_io9000DigitalInputSettings[0].Trigger == Enumerations.DigitalInputTriggerType.HighToLow ? 0x01 : 0x00) |
                                 (_io9000DigitalInputSettings[1].Trigger == Enumerations.DigitalInputTriggerType.HighToLow ? 0x02 : 0x00) |
                                 (_io9000DigitalInputSettings[2].Trigger == Enumerations.DigitalInputTriggerType.HighToLow ? 0x04 : 0x00) |
                                 (_io9000DigitalInputSettings[3].Trigger == Enumerations.DigitalInputTriggerType.HighToLow ? 0x08 : 0x00));

            // Only CustomerSupplied sets bit 0. Every other power source is saved as 0, which the
            // loader reads back as OnBoard.
            buffer[2466] = (_io9000DigitalInputPowerSourceType == Enumerations.DigitalInputPowerSourceType.CustomerSupplied) ? (byte)0x01 : (byte)0x00;

            // AcRelayStatus.
            buffer[2467] = (byte)((_isIo9000AcRelay1Enabled ? 0x01 : 0x00) |
                                 (_isIo9000AcRelay2Enabled ? 0x02 : 0x00) |
                                 (_isIo9000AcRelay3Enabled ? 0x04 : 0x00) |
                                 (_isIo9000AcRelay4Enabled ? 0x08 : 0x00));

            // FlowPace.
            buffer[2468] = (byte)FlowPaceUnit;
            buffer[2469] = (byte)FlowPaceSource;
            // BitConverter.GetBytes gives the float's 4 bytes in the host's byte order, the same
            // order BitConverter.ToSingle uses on load.
            Array.Copy(BitConverter.GetBytes(FlowPaceInterval), 0, buffer, 2470, 4);

            // The internal analog input record starts at 2474, matching the loader.
            int offset = 2474;
            ((AnalogInputSettings)_internalAnalogInputSettings).SaveToBytes(buffer, offset, 1);

            for (int i = 0; i < _internalAnalogOutputSettings.Count; i++)
            {
                int byteArrayOffset = 2499 + i * 24;
                ((AnalogOutputSettings)_internalAnalogOutputSettings[i]).SaveToBytes(buffer, byteArrayOffset, 1);
            }

            // InternalDigitalInputStatus.
            buffer[2571] = (byte)((_internalDigitalInputSettings[0].IsEnabled ? 0x01 : 0x00) |
                                 (_internalDigitalInputSettings[1].IsEnabled ? 0x02 : 0x00));

            // InternalDigitalInputTriggers.
            buffer[2572] = (byte)((_internalDigitalInputSettings[0].Trigger == Enumerations.DigitalInputTriggerType.HighToLow ? 0x01 : 0x00) |
                                 (_internalDigitalInputSettings[1].Trigger == Enumerations.DigitalInputTriggerType.HighToLow ? 0x02 : 0x00));

            // Bit 0 follows the same rule as the I/O power byte at 2466.
            buffer[2573] = (_internalDigitalInputPowerSourceType == Enumerations.DigitalInputPowerSourceType.CustomerSupplied) ? (byte)0x01 : (byte)0x00;

            // InternalDigitalOutputStatus.
            buffer[2574] = (byte)((_isInternalDigitalOutput1Enabled ? 0x01 : 0x00) |
                                 (_isInternalDigitalOutput2Enabled ? 0x02 : 0x00));

            // InternalAcRelayStatus.
            buffer[2575] = (byte)((_isInternalAcRelay1Enabled ? 0x01 : 0x00) |
                                 (_isInternalAcRelay2Enabled ? 0x02 : 0x00));

            // Totalizer.
            offset = 2576;
            // The totalizer starts at 2576, and the BL9000 region begins at 2608.
            _totalizerSettings.SaveToBytes(buffer, offset, 1);

            // Port1.
            Array.Copy(BitConverter.GetBytes(Port1), 0, buffer, 2684, 4);
            // The port number and the sensor type, widened to int, are each written as 4 bytes.
            Array.Copy(BitConverter.GetBytes((int)Port1SensorType), 0, buffer, 2688, 4);

            // Port2.
            Array.Copy(BitConverter.GetBytes(Port2), 0, buffer, 2692, 4);
            Array.Copy(BitConverter.GetBytes((int)Port2SensorType), 0, buffer, 2696, 4);

            // Port3.
            Array.Copy(BitConverter.GetBytes(Port3), 0, buffer, 2700, 4);
            Array.Copy(BitConverter.GetBytes((int)Port3SensorType), 0, buffer, 2704, 4);

            // Port4.
            Array.Copy(BitConverter.GetBytes(Port4), 0, buffer, 2708, 4);
            Array.Copy(BitConverter.GetBytes((int)Port4SensorType), 0, buffer, 2712, 4);

            // Port 1 Display Settings
            Array.Copy(BitConverter.GetBytes(Port1DisplayTime), 0, buffer, 2716, 4);
            // The end time is stored as a seconds count from Y2KTime.SecondsFromTime, which the
            // loader reads back with Y2KTime.TimeFromSeconds.
            Array.Copy(BitConverter.GetBytes(Y2KTime.SecondsFromTime(Port1DisplayEndTime)), 0, buffer, 2720, 4);

            // Port 2 Display Settings
            Array.Copy(BitConverter.GetBytes(Port2DisplayTime), 0, buffer, 2724, 4);
            Array.Copy(BitConverter.GetBytes(Y2KTime.SecondsFromTime(Port2DisplayEndTime)), 0, buffer, 2728, 4);

            // Port 3 Display Settings
            Array.Copy(BitConverter.GetBytes(Port3DisplayTime), 0, buffer, 2732, 4);
            Array.Copy(BitConverter.GetBytes(Y2KTime.SecondsFromTime(Port3DisplayEndTime)), 0, buffer, 2736, 4);

            // Port 4 Display Settings
            Array.Copy(BitConverter.GetBytes(Port4DisplayTime), 0, buffer, 2740, 4);
            Array.Copy(BitConverter.GetBytes(Y2KTime.SecondsFromTime(Port4DisplayEndTime)), 0, buffer, 2744, 4);

            Array.Copy(BitConverter.GetBytes((ushort)200), 0, buffer, 2748, 2);

            // Calculate the body CRC.
            _bodyCrc = Utility.ReverseBytes(ModbusChecksum.CalculateCrc(buffer, Version1HeaderSize, 2734));
            // The body CRC is computed only after every body field is in place, and it is stored
            // at 10-11 before the header CRC is computed. The header CRC covers bytes 0 to 11,
            // which include the body CRC, so reversing this order would produce a header CRC the
            // loader rejects.
            Array.Copy(BitConverter.GetBytes(_bodyCrc.Value), 0, buffer, 10, 2);

            // Calculate the header CRC.
            _headerCrc = Utility.ReverseBytes(ModbusChecksum.CalculateCrc(buffer, 0, 12));
            // The header CRC is written last, at 12-13, just past the 12 bytes it covers.
            Array.Copy(BitConverter.GetBytes(_headerCrc.Value), 0, buffer, 12, 2);

            // Header and body are written in one call at the stream's current position, which the
            // loader expects to be the record start.
            stream.Write(buffer, 0, Version1HeaderSize + Version1BodySize);
        }
    }
}
