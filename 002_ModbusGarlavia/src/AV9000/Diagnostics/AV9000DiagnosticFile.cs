using Modbus.Garlavia.BL9000.Diagnostics;

namespace Modbus.Garlavia.AV9000.Diagnostics
{
    /// <summary>
    /// The AV9000 diagnostics file has the layout of the BL9000's.
    /// </summary>
    public class AV9000DiagnosticFile : BL9000DiagnosticFile
    {
    }
}
