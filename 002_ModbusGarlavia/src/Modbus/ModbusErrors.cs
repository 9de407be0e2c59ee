/*
 * Defines the numeric error codes the Modbus layer reports and the exception codes a device can
 * return, and turns each error code into a short English message. CodeToString is a stateless
 * lookup: a caller passes a ModbusErrorCodes value and gets its text, or an empty string for a
 * value with no named member.
 */
namespace Modbus
{
    /// <summary>
    /// Holds only nested enums and one static lookup, so it needs no instance and keeps no data
    /// between calls.
    /// </summary>
    public static class ModbusErrors
    {
        /// <summary>
        /// Modbus error codes as defined in the Field Device Communication Protocol.
        /// </summary>
        public enum ModbusErrorCodes
        {
            /// <summary>
            /// Zero marks success and every other member is nonzero, so any nonzero code means some
            /// kind of failure.
            /// </summary>
            Success = 0,
            /// <summary>
            /// Failure codes run consecutively from 0x0001 through 0x0013 with no gaps, so a new
            /// code added to this run takes the next free value and needs a matching case in
            /// CodeToString.
            /// </summary>
            Timeout = 0x0001,
            BadQuery = 0x0002,
            BadResponse = 0x0003,
            ChecksumErr = 0x0004,
            CommTX = 0x0005,
            CommRX = 0x0006,
            BadParameter = 0x0007,
            InvalidModbusMode = 0x0008,
            BufferOverflow = 0x0009,
            /// <summary>
            /// Invalid register address for function code.
            /// </summary>
            InvalidRegisterAddress = 0x000a,
            FileXfer = 0x000b,
            StreamRead = 0x000c,
            StreamWrite = 0x000d,
            FileTooLarge = 0x000e,
            SerialNumberWritesNotAllowed = 0x000f,
            XferCancelled = 0x0010,
            SVCWritesNotAllowed = 0x0011,
            /// <summary>
            /// Modbus error reponse has been received.
            /// </summary>
            ModbusError = 0x0012,
            /// <summary>
            /// Not connected to IODevice.
            /// </summary>
            NotConnected = 0x0013,
            /// <summary>
            /// Functionality not implemented.
            /// </summary>
            NotImplemented = 0xfffe,
            /// <summary>
            /// The two catch-all codes sit at the top of the 16-bit range, 0xfffe and 0xffff, which
            /// leaves room below them for the consecutive run to grow.
            /// </summary>
            UnknownError = 0xffff
        };

        /// <summary>
        /// Modbus exception codes as defined in the Field Device Communication Protocol.
        /// </summary>
        public enum ModbusExceptionCodes
        {
            /// <summary>
            /// None (0) means no exception, and 1 through 4 match the first four exception codes
            /// the Modbus standard defines for an exception response.
            /// </summary>
            None = 0,
            IllegalFunction = 1,
            IllegalDataAddress = 2,
            IllegalDataValue = 3,
            SubsystemFault = 4,
        };

        #region Public Methods
        /// <summary>
        /// Each named member has its own case returning a fixed message, so the text for a code is
        /// chosen by exact value match.
        /// </summary>
        public static string CodeToString(ModbusErrorCodes code)
        {
            switch (code)
            {
                case ModbusErrorCodes.Success:
                    return "Success";
                case ModbusErrorCodes.Timeout:
                    return "Communication timeout error";
                case ModbusErrorCodes.BadQuery:
                    return "Invalid modbus query";
                case ModbusErrorCodes.BadResponse:
                    return "Invalid modbus response";
                case ModbusErrorCodes.ChecksumErr:
                    return "Communication checksum error";
                case ModbusErrorCodes.CommTX:
                    return "Communication transmit error";
                case ModbusErrorCodes.CommRX:
                    return "Communication receive error";
                case ModbusErrorCodes.BadParameter:
                    return "Invalid parameter";
                case ModbusErrorCodes.InvalidModbusMode:
                    return "Invalid modbus mode";
                case ModbusErrorCodes.BufferOverflow:
                    return "Communication buffer overflow";
                case ModbusErrorCodes.InvalidRegisterAddress:
                    return "Invalid modbus register address";
                case ModbusErrorCodes.FileXfer:
                    return "File transfer error";
                case ModbusErrorCodes.StreamRead:
                    return "File read error";
                case ModbusErrorCodes.StreamWrite:
                    return "File write error";
                case ModbusErrorCodes.FileTooLarge:
                    return "File to large for modbus transfer";
                case ModbusErrorCodes.SerialNumberWritesNotAllowed:
                    return "Serial number writes are not allowed";
                case ModbusErrorCodes.XferCancelled:
                    return "Transfer cancelled";
                case ModbusErrorCodes.SVCWritesNotAllowed:
                    return "Server verification code writes not allowed";
                case ModbusErrorCodes.ModbusError:
                    return "Modbus communication error";
                case ModbusErrorCodes.NotConnected:
                    return "Not connected to device";
                case ModbusErrorCodes.NotImplemented:
                    return "Feature not implemented";
                case ModbusErrorCodes.UnknownError:
                    return "Unknown modbus error";
            }
            // The enum is int-backed, so a cast of an unnamed value such as
            // (ModbusErrorCodes)0x0014 matches no case and reaches this line, giving an empty
            // string instead of an exception.
            return string.Empty;
        }
        #endregion
    }
}
