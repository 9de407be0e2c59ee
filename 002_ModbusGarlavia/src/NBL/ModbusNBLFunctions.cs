using System.Linq;

namespace Modbus.Garlavia.NBL
{
    /// <summary>
    /// NBLSupport specific *custom function codes*.
    /// NOTE: These are not really "custom" function codes. They are custom functions
    /// that aren't used within the standard Modbus protocol.
    /// </summary>
    internal static class ModbusNBLFunctions
    {
        /// <summary>
        /// Function code values sent on the wire; they sit outside the codes defined by standard
        /// Modbus, so the byte values must match the instrument exactly.
        /// </summary>
        public enum FunctionCodes : byte
        {
            ReadCustomSlaveID = 0x64,
            ReadVarBlockFile = 0x69,
            WriteVarBlockFile = 0x6A,
            ReadCustomHoldingRegisters = 0x6B,
        }

        /// <summary>
        /// NBLSupport function code description
        /// </summary>
        /// <param name="code">Code to get description from.</param>
        /// <returns>Detailed description of the code.</returns>
        public static string CodeToString(FunctionCodes code)
        {
            // Unlisted codes give an empty string rather than throwing, so callers must treat an
            // empty result as an unknown code.
            switch (code)
            {
                case (FunctionCodes.ReadCustomSlaveID): return "Read Instrument Descriptor";
                case (FunctionCodes.ReadVarBlockFile): return "Read Variable Block Size File";
                case (FunctionCodes.WriteVarBlockFile): return "Write Variable Block Size File";
                case (FunctionCodes.ReadCustomHoldingRegisters): return "Read Custom Holding Registers";
                default: return string.Empty;
            }
        }
    }
}
