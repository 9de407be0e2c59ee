/*
 * Defines one digital input as an enable flag plus the trigger type that fires it.
 */
using Modbus.Garlavia.FS950.Enumerations;

namespace Modbus.Garlavia.FS950.ProgramSettings
{
    public interface IDigitalInputSettings
    {
        bool IsEnabled { get; set; }
        void Clear();

        DigitalInputTriggerType Trigger { get; set; }
    }
}
