/*
 * Defines one channel alarm: the logged channel it watches, its trigger type and value, a
 * deadband, a rate-of-change window in minutes, and the action taken when it fires.
 */
using Modbus.Garlavia.FS950.Enumerations;

namespace Modbus.Garlavia.FS950.ProgramSettings
{
    public interface IChannelAlarm
    {
        LogChannelSourceType AlarmSource { get; set; }
        ChannelAlarmTriggerType AlarmTriggerType { get; set; }
        float AlarmTriggerValue { get; set; }
        float AlarmDeadbandValue { get; set; }
        /// <summary>
        /// A ushort, so the window is limited to 0 to 65535 minutes.
        /// </summary>
        ushort AlarmRateOfChangeMinutes { get; set; }
        AlarmActionType AlarmActionType { get; set; }

        void Clear();
    }
}
