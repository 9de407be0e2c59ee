/*
 * Reorders the FS950 program's log channels by source, then sensor, then parameter, using three
 * in-place exchange passes over the same list. Every swap of two channels also rewrites the
 * channel index stored in each internal and IO9000 analog output setting and in each channel
 * alarm, so those records keep pointing at the channel they referred to after it moves. During
 * those swaps, outputs whose stored index is at or beyond the channel count are disabled. Once the
 * channel order is final, alarms bound to a channel whose source is NotLogged are reset to an
 * unassigned default, and SortChanAlarms then orders the alarm list by source and trigger type.
 * Both methods work on the _logChannels, _internalAnalogOutputSettings,
 * _io9000AnalogOutputSettings and _channelAlarms collections shared across the partial class.
 */
using System.Linq;

namespace Modbus.Garlavia.FS950.ProgramSettings
{
    /// <summary>
    /// The <see cref="ProgramSettings"/> class implements the program settings of a FS950. A 
    /// program setting is the container for the program settings as they when saving to and 
    /// loading from an XML file.
    /// </summary>
    public partial class ProgramSettings : IProgramSettings
    {
        #region METHODS
        /// <summary>
        /// Sorts the log channels by source, then by sensor, then by parameter, and keeps the
        /// analog outputs and channel alarms assigned to the same log channels.
        /// <para>Channel alarms whose log channel is not logged are cleared, and the channel
        /// alarms are sorted afterwards.</para>
        /// </summary>
        private void SortLogChannels()
        {
            // The count is read once and reused by all three passes; the passes only swap entries,
            // so the list length does not change while sorting.
            int logChannelCount = _logChannels.Count;            
            LogChannel tempLogChannel;
                        
            // First pass, ordered by source: each position indexI is compared with every later
            // position and swapped whenever the later one is smaller. With sources [2,0,1],
            // indexI=0 swaps with indexJ=1 giving [0,2,1], then indexI=1 swaps with indexJ=2
            // giving [0,1,2].
            for (int indexI = 0; indexI < logChannelCount - 1; indexI++)
            {
                for (int indexJ = indexI + 1; indexJ < logChannelCount; indexJ++)
                {
                    // The comparison is on the numeric values of the source enumeration, so that
                    // is the order the list ends in.
                    if (_logChannels[indexJ].LogChannelSource < _logChannels[indexI].LogChannelSource)
                    {
                        // The channel at indexI is held in a temporary so the two list slots can
                        // exchange contents.
                        tempLogChannel = (LogChannel) _logChannels[indexI];
                        _logChannels[indexI] = _logChannels[indexJ];
                        _logChannels[indexJ] = tempLogChannel;

                        #region Synchronize Internal Analog Output Data

                        // Outputs store the position of a log channel, not the channel itself, so
                        // after the swap every output pointing at indexI must point at indexJ and
                        // the reverse. In the [2,0,1] example, an output on position 0 moves to 1
                        // after the first swap and to 2 after the second, following its channel.
                        for (int outputIndex = 0; outputIndex < _internalAnalogOutputSettings.Count; outputIndex++)
                        {
                            // The LogChannelSource enumeration value is used here as a plain list
                            // index; the else-if makes sure a value just moved from indexI to
                            // indexJ is not moved back in the same iteration.
                            if ((int)_internalAnalogOutputSettings[outputIndex].LogChannelSource == indexI)
                            {
                                _internalAnalogOutputSettings[outputIndex].LogChannelSource = (Enumerations.LogChannelSourceType)indexJ;
                            }
                            else if ((int)_internalAnalogOutputSettings[outputIndex].LogChannelSource == indexJ)
                            {
                                _internalAnalogOutputSettings[outputIndex].LogChannelSource = (Enumerations.LogChannelSourceType)indexI;
                            }

                            // A stored index equal to or greater than the channel count cannot
                            // name any channel, so the output is switched off. This check runs
                            // only for outputs visited during a swap.
                            if (((int)_internalAnalogOutputSettings[outputIndex].LogChannelSource) >= logChannelCount)
                            {
                                _internalAnalogOutputSettings[outputIndex].IsEnabled = false;
                            }
                        }

                        #endregion Synchronize Internal Analog Output Data

                        #region Synchronize IO9000 Analog Output Data

                        // Same index remapping and disabling as above, applied to the IO9000
                        // analog output settings.
                        for (int outputIndex = 0; outputIndex < _io9000AnalogOutputSettings.Count; outputIndex++)
                        {
                            if ((int)_io9000AnalogOutputSettings[outputIndex].LogChannelSource == indexI)
                            {
                                _io9000AnalogOutputSettings[outputIndex].LogChannelSource = (Enumerations.LogChannelSourceType)indexJ;
                            }
                            else if ((int)_io9000AnalogOutputSettings[outputIndex].LogChannelSource == indexJ)
                            {
                                _io9000AnalogOutputSettings[outputIndex].LogChannelSource = (Enumerations.LogChannelSourceType)indexI;
                            }

                            if (((int)_io9000AnalogOutputSettings[outputIndex].LogChannelSource) >= logChannelCount)
                            {
                                _io9000AnalogOutputSettings[outputIndex].IsEnabled = false;
                            }
                        }

                        #endregion Synchronize IO9000 Analog Output Data

                        #region Synchronize Alarm Source

                        // Alarm sources hold channel positions in the same way and are remapped
                        // identically, but an alarm is never disabled here; unused alarms are
                        // handled after all passes finish.
                        for (int alarmIndex = 0; alarmIndex < _channelAlarms.Count; alarmIndex++)
                        {
                            if ((int)_channelAlarms[alarmIndex].AlarmSource == indexI)
                            {
                                _channelAlarms[alarmIndex].AlarmSource = (Enumerations.LogChannelSourceType)indexJ;
                            }
                            else if ((int)_channelAlarms[alarmIndex].AlarmSource == indexJ)
                            {
                                _channelAlarms[alarmIndex].AlarmSource = (Enumerations.LogChannelSourceType)indexI;
                            }
                        }

                        #endregion Synchronize Alarm Source
                    }
                }
            }

            // Second pass, ordered by sensor: only pairs sharing a source are compared, so the
            // source grouping left by the first pass stays intact while channels within each group
            // are reordered.
            for (int indexI = 0; indexI < logChannelCount - 1; indexI++)
            {
                for (int indexJ = indexI + 1; indexJ < logChannelCount; indexJ++)
                {
                    // Pairs from different source groups are skipped entirely, so no swap here can
                    // undo the first pass.
                    if (_logChannels[indexJ].LogChannelSource == _logChannels[indexI].LogChannelSource)
                    {
                        //
                        // Same historical purpose.
                        // 

                        if (_logChannels[indexJ].LogChannelSensor < _logChannels[indexI].LogChannelSensor)
                        {
                            //
                            // The one in indexJ is to lower than indexI.
                            // 

                            tempLogChannel = (LogChannel)_logChannels[indexI];
                            // Each swap in this pass must be followed by the same output and alarm
                            // remapping as in the first pass, otherwise references would drift to
                            // the wrong channel.
                            _logChannels[indexI] = _logChannels[indexJ];
                            _logChannels[indexJ] = tempLogChannel;

                            #region Synchronize Internal Analog Output Data

                            for (int outputIndex = 0; outputIndex < _internalAnalogOutputSettings.Count; outputIndex++)
                            {
                                if ((int)_internalAnalogOutputSettings[outputIndex].LogChannelSource == indexI)
                                {
                                    _internalAnalogOutputSettings[outputIndex].LogChannelSource = (Enumerations.LogChannelSourceType)indexJ;
                                }
                                else if ((int)_internalAnalogOutputSettings[outputIndex].LogChannelSource == indexJ)
                                {
                                    _internalAnalogOutputSettings[outputIndex].LogChannelSource = (Enumerations.LogChannelSourceType)indexI;
                                }

                                if (((int)_internalAnalogOutputSettings[outputIndex].LogChannelSource) >= logChannelCount)
                                {
                                    _internalAnalogOutputSettings[outputIndex].IsEnabled = false;
                                }
                            }

                            #endregion Synchronize Internal Analog Output Data

                            #region Synchronize IO9000 Analog Output Data

                            for (int outputIndex = 0; outputIndex < _io9000AnalogOutputSettings.Count; outputIndex++)
                            {
                                if ((int)_io9000AnalogOutputSettings[outputIndex].LogChannelSource == indexI)
                                {
                                    _io9000AnalogOutputSettings[outputIndex].LogChannelSource = (Enumerations.LogChannelSourceType)indexJ;
                                }
                                else if ((int)_io9000AnalogOutputSettings[outputIndex].LogChannelSource == indexJ)
                                {
                                    _io9000AnalogOutputSettings[outputIndex].LogChannelSource = (Enumerations.LogChannelSourceType)indexI;
                                }


                                if (((int)_io9000AnalogOutputSettings[outputIndex].LogChannelSource) >= logChannelCount)
                                {
                                    _io9000AnalogOutputSettings[outputIndex].IsEnabled = false;
                                }
                            }

                            #endregion Synchronize IO9000 Analog Output Data

                            #region Synchronize Alarm Source

                            for (int alarmIndex = 0; alarmIndex < _channelAlarms.Count; alarmIndex++)
                            {
                                if ((int)_channelAlarms[alarmIndex].AlarmSource == indexI)
                                {
                                    _channelAlarms[alarmIndex].AlarmSource = (Enumerations.LogChannelSourceType)indexJ;
                                }
                                else if ((int)_channelAlarms[alarmIndex].AlarmSource == indexJ)
                                {
                                    _channelAlarms[alarmIndex].AlarmSource = (Enumerations.LogChannelSourceType)indexI;
                                }
                            }

                            #endregion Synchronize Alarm Source
                        }
                    }
                }
            }

            // Third pass, ordered by parameter: only pairs sharing both source and sensor are
            // compared, keeping the order set by the two earlier passes.
            for (int indexI = 0; indexI < logChannelCount - 1; indexI++)
            {
                for (int indexJ = indexI + 1; indexJ < logChannelCount; indexJ++)
                {
                    // Both keys must match; a pair that differs in either one is already ordered
                    // by an earlier pass.
                    if ((_logChannels[indexJ].LogChannelSource == _logChannels[indexI].LogChannelSource)
                        && (_logChannels[indexJ].LogChannelSensor == _logChannels[indexI].LogChannelSensor))
                    {
                        //
                        // Same historical purpose and sensor.
                        // 

                        if (_logChannels[indexJ].LogChannelParameter < _logChannels[indexI].LogChannelParameter)
                        {
                            //
                            // The one in indexJ is to lower than indexI.
                            // 

                            tempLogChannel = (LogChannel)_logChannels[indexI];
                            // As in the other passes, the swap below is paired with remapping
                            // outputs and alarms from indexI to indexJ and back.
                            _logChannels[indexI] = _logChannels[indexJ];
                            _logChannels[indexJ] = tempLogChannel;

                            #region Synchronize Internal Analog Output Data

                            for (int outputIndex = 0; outputIndex < _internalAnalogOutputSettings.Count; outputIndex++)
                            {
                                if ((int)_internalAnalogOutputSettings[outputIndex].LogChannelSource == indexI)
                                {
                                    _internalAnalogOutputSettings[outputIndex].LogChannelSource = (Enumerations.LogChannelSourceType)indexJ;
                                }
                                else if ((int)_internalAnalogOutputSettings[outputIndex].LogChannelSource == indexJ)
                                {
                                    _internalAnalogOutputSettings[outputIndex].LogChannelSource = (Enumerations.LogChannelSourceType)indexI;
                                }

                                if (((int)_internalAnalogOutputSettings[outputIndex].LogChannelSource) >= logChannelCount)
                                {
                                    _internalAnalogOutputSettings[outputIndex].IsEnabled = false;
                                }
                            }

                            #endregion Synchronize Internal Analog Output Data

                            #region Synchronize IO9000 Analog Output Data

                            for (int outputIndex = 0; outputIndex < _io9000AnalogOutputSettings.Count; outputIndex++)
                            {
                                if ((int)_io9000AnalogOutputSettings[outputIndex].LogChannelSource == indexI)
                                {
                                    _io9000AnalogOutputSettings[outputIndex].LogChannelSource = (Enumerations.LogChannelSourceType)indexJ;
                                }
                                else if ((int)_io9000AnalogOutputSettings[outputIndex].LogChannelSource == indexJ)
                                {
                                    _io9000AnalogOutputSettings[outputIndex].LogChannelSource = (Enumerations.LogChannelSourceType)indexI;
                                }


                                if (((int)_io9000AnalogOutputSettings[outputIndex].LogChannelSource) >= logChannelCount)
                                {
                                    _io9000AnalogOutputSettings[outputIndex].IsEnabled = false;
                                }
                            }

                            #endregion Synchronize IO9000 Analog Output Data

                            #region Synchronize Alarm Source

                            for (int alarmIndex = 0; alarmIndex < _channelAlarms.Count; alarmIndex++)
                            {
                                if ((int)_channelAlarms[alarmIndex].AlarmSource == indexI)
                                {
                                    _channelAlarms[alarmIndex].AlarmSource = (Enumerations.LogChannelSourceType)indexJ;
                                }
                                else if ((int)_channelAlarms[alarmIndex].AlarmSource == indexJ)
                                {
                                    _channelAlarms[alarmIndex].AlarmSource = (Enumerations.LogChannelSourceType)indexI;
                                }
                            }

                            #endregion Synchronize Alarm Source
                        }
                    }
                }
            }


            // This cleanup runs only after all three passes, so each alarm source already names
            // the channel's final position.
            int channelAlarmLogCount = _channelAlarms.Count;

            for (int channelAlarmIndex = 0; channelAlarmIndex < channelAlarmLogCount; channelAlarmIndex++)
            {
                // Unassigned alarms are skipped, which also keeps their source value from being
                // used as a list index.
                if (_channelAlarms[channelAlarmIndex].AlarmSource != Enumerations.LogChannelSourceType.NotAssigned)
                {
                    // The alarm source is cast to an index into _logChannels; an assigned source
                    // is expected to be a valid channel position here.
                    int sourceLogChannelIndex = (int)_channelAlarms[channelAlarmIndex].AlarmSource;

                    // An alarm watching a channel that is not logged cannot fire meaningfully, so
                    // it is returned to its unassigned state.
                    if (_logChannels[sourceLogChannelIndex].LogChannelSource == Enumerations.ChannelSourceType.NotLogged)
                    {
                        // Resetting every field, not just the source, gives the cleared alarm the
                        // same values each time: LowLow trigger, zero trigger and deadband, 60
                        // rate-of-change minutes and log-only action.
                        _channelAlarms[channelAlarmIndex].AlarmSource = Enumerations.LogChannelSourceType.NotAssigned;
                        _channelAlarms[channelAlarmIndex].AlarmTriggerType = Enumerations.ChannelAlarmTriggerType.LowLow;
                        _channelAlarms[channelAlarmIndex].AlarmTriggerValue = 0.0F;
                        _channelAlarms[channelAlarmIndex].AlarmDeadbandValue = 0.0F;
                        _channelAlarms[channelAlarmIndex].AlarmRateOfChangeMinutes = 60;
                        _channelAlarms[channelAlarmIndex].AlarmActionType = Enumerations.AlarmActionType.LogOnly;
                    }
                }
            }


            
            // Alarms are sorted last because the steps above may have changed their sources, and
            // the alarm order depends on those values.
            SortChanAlarms();
        }

        /// <summary>
        /// Orders the channel alarm list in place, first by source and then by trigger type within
        /// equal sources. Unlike the channel sort, a swap here moves only list entries and rewrites
        /// no other record.
        /// </summary>
        private void SortChanAlarms()
        {
            int clAlarmCount = _channelAlarms.Count;
            ChannelAlarm tempChanAlarm;
  
            // First pass: exchange sort by source, comparing each position with all later ones.
            for (int indexI = 0; indexI < clAlarmCount - 1; indexI++)
            {
                for (int indexJ = indexI + 1; indexJ < clAlarmCount; indexJ++)
                {
                    // Enumeration comparison uses the underlying numeric values, so alarms end up
                    // grouped in ascending source order.
                    if (_channelAlarms[indexJ].AlarmSource  < _channelAlarms[indexI].AlarmSource)
                    {
                        tempChanAlarm = (ChannelAlarm)_channelAlarms[indexI];
                        _channelAlarms[indexI] = _channelAlarms[indexJ];
                        _channelAlarms[indexJ] = tempChanAlarm;
                    }
                }
            }

            // Second pass: reorders only alarms that share a source, so the grouping from the
            // first pass is preserved.
            for (int indexI = 0; indexI < clAlarmCount - 1; indexI++)
            {
                for (int indexJ = indexI + 1; indexJ < clAlarmCount; indexJ++)
                {
                    if(_channelAlarms[indexJ].AlarmSource == _channelAlarms[indexI].AlarmSource )
                    {

                        // Trigger types are compared as integers, so within one source the alarms
                        // follow the numeric order of the trigger enumeration.
                        if ((int)_channelAlarms[indexJ].AlarmTriggerType <
                                (int)_channelAlarms[indexI].AlarmTriggerType)
                        {
                            // Plain swap through a temporary, with no remapping needed because
                            // nothing else stores alarm positions in this method.
                            tempChanAlarm = (ChannelAlarm)_channelAlarms[indexI];
                            _channelAlarms[indexI] = _channelAlarms[indexJ];
                            _channelAlarms[indexJ] = tempChanAlarm;
                        }
                    }
                }
            }
        
        }

        #endregion METHODS
    }
}
