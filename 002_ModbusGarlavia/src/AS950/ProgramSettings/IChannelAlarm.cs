/*
 * Declares one channel alarm: its logged source, trigger type and value, deadband, rate-of-change
 * window and action.
 */
using Modbus.Garlavia.AS950.Enumerations;

namespace Modbus.Garlavia.AS950.ProgramSettings
{
    public interface IChannelAlarm
    {
        LogChannelSourceType AlarmSource { get; set; }
        ChannelAlarmTriggerType AlarmTriggerType { get; set; }

        float AlarmTriggerValue { get; set; }
        float AlarmDeadbandValue { get; set; }
        /// <summary>
        /// Unsigned 16-bit minute count, 0 to 65535.
        /// </summary>
        ushort AlarmRateOfChangeMinutes { get; set; }

        AlarmActionType AlarmActionType { get; set; }

        void Clear();
    }
}
