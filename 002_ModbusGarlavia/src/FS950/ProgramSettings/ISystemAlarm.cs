/*
 * Defines one system alarm as a source plus the action taken when it fires.
 */
using Modbus.Garlavia.FS950.Enumerations;

namespace Modbus.Garlavia.FS950.ProgramSettings
{
    public interface ISystemAlarm
    {
        SystemAlarmSourceType AlarmSource { get; set; }
        AlarmActionType AlarmAction { get; set; }
        void Clear();
    }
}
