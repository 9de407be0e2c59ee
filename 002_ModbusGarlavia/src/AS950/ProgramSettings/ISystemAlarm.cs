/*
 * Declares one system alarm as a source and an action, with Clear.
 */
using Modbus.Garlavia.AS950.Enumerations;

namespace Modbus.Garlavia.AS950.ProgramSettings
{
    public interface ISystemAlarm
    {
        SystemAlarmSourceType AlarmSource { get; set; }
        AlarmActionType AlarmAction { get; set; }

        void Clear();
    }
}
