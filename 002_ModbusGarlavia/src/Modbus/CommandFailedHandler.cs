/*
 * Delegate that reports a failed command by its text.
 */
namespace Modbus
{
    public delegate void CommandFailedHandler(object sender, string command);
}
