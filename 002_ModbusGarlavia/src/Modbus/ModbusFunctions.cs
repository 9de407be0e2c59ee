/*
 * Names the Modbus function codes this library uses and maps each one to a readable label, with an
 * empty string for any byte value that has no named member.
 */
using System;

namespace Modbus
{
    internal static class ModbusFunctions
    {
        /// <summary>
        /// Backed by byte because a Modbus function code takes one byte of the frame, and 65 and 66
        /// fall in the range the standard leaves for user-defined functions.
        /// </summary>
        public enum FunctionCodes : byte
        {
            ReadHoldingReg = 3,
            PresetSingleReg = 6,
            PresetMultipleReg = 16,
            ReportSlaveID = 17,
            ReadGeneralRef = 20,
            WriteGeneralRef = 21,
            ReadLargeFile = 65,
            WriteLargeFile = 66
        };
        
        #region Public Methods
        public static string CodeToString(FunctionCodes code)
        {
            switch (code)
            {
                case FunctionCodes.ReadHoldingReg:
                    return "Read Holding Register";
                case FunctionCodes.PresetSingleReg:
                    return "Preset Single Register";
                case FunctionCodes.PresetMultipleReg:
                    return "Preset Multiple Registers";
                case FunctionCodes.ReportSlaveID:
                    return "Report Slave ID";
                case FunctionCodes.ReadGeneralRef:
                    return "Read General Reference";
                case FunctionCodes.WriteGeneralRef:
                    return "Write General Reference";
                case FunctionCodes.ReadLargeFile:
                    return "Read Large File";
                case FunctionCodes.WriteLargeFile:
                    return "Write Large File";
            }
            // Reached for any unnamed byte, such as (FunctionCodes)4, which gets an empty label.
            return string.Empty;
        }
        #endregion
    }
}
