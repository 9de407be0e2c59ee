/*
 * Two custom program choices, numbered 0 and 1.
 */
namespace Modbus.Garlavia.AS950.SampleLog
{
    public enum CustomProgramEnum
    {
        CustomProgramA = 0,
        CustomProgramB = 1
    }
}
