/*
 * Declares shared types for the NBL Modbus master. These are a data calculation type list, Modbus
 * exception codes, call intervals in minutes, a buffer-resize callback, and US9000 sensor model,
 * mounting, gain profile and median filter enumerations.
 */
using System.Runtime.InteropServices;//For Marshalling function

namespace Modbus.Garlavia.NBL
{
    public static class TDataCalcTypes
    {

        public enum eDataCalcTypeID
        {
            /// <summary>
            /// The spelling "Cummulative" is part of the member name, so code that refers to it
            /// must use that exact spelling.
            /// </summary>
            Average, Cummulative, Minimum, Maximum
        }
    }

    public static class NBLModbusExceptions
    {
        /// <summary>
        /// Codes 1 to 3 share their numbers and meanings with the standard Modbus exception codes.
        /// Codes 4 to 11 are extra values defined only here.
        /// </summary>
        public enum ExceptionCodes
        {
            None = 0,
            IllegalFunction = 1,
            IllegalDataAddress = 2,
            IllegalDataValue = 3,
            IncorrectCmdLength = 4,
            TooManyReadRegRTU = 5,
            TooManyReadRegASCII = 6,
            WrongRefType = 7,
            IncorrectRegStartAddr = 8,
            FileInterfaceError = 9,
            ReadFileError = 10,
            WriteFileError = 11
        }
    }


    /// <summary>
    /// Each member's value equals its number of minutes, so casting to int gives the interval
    /// directly. For example, Minutes_1440 is one day.
    /// </summary>
    public enum eCallInterval 
    { 
        Minutes_5 = 5, 
        Minutes_6 = 6, 
        Minutes_10 = 10, 
        Minutes_12 = 12, 
        Minutes_15 = 15, 
        Minutes_30 = 30, 
        Minutes_60 = 60, 
        Minutes_120 = 120, 
        Minutes_180 = 180, 
        Minutes_240 = 240, 
        Minutes_360 = 360, 
        Minutes_720 = 720, 
        Minutes_1440 = 1440
    }

    /// <summary>
    /// The callback receives the master along with the old and new buffer sizes, both given as
    /// ushort.
    /// </summary>
    public delegate void BufferResizedHandler(ModbusGarlaviaNBLMaster sender, ushort oldBufferSize, ushort newBufferSize);

    public enum US9000SenixModelNumberType
    {
        /// <summary>
        /// Invalid has no initializer, so its value is 0. The other values are not sequential and
        /// are not in declaration order.
        /// </summary>
        Invalid,
        TSPC_30S1 = 1000,
        LVL_100 = 1001,
        TSPC_30S2 = 2000,
        TSPC_15S = 3000,
        TSPC_21S = 4000,
        LVL_300 = 3001,
        LVL_500 = 4001
    }

    public enum US9000SensorType
    {
        Downlooking,
        InPipe
    }

    public enum US9000GainProfileType
    {
        FreeAirLow,
        FreeAirMid,
        FreeAirHigh,
        StillingTubeLow,
        StillingTubeMid,
        StillingTubeHigh
    }

    /// <summary>
    /// Each value equals the filter width in its name, so casting gives the sample count. None is
    /// 0.
    /// </summary>
    public enum US9000MedianFilterSize
    {
        None = 0,
        Three = 3,
        Five = 5,
        Seven = 7,
        Nine = 9,
        Eleven = 11
    }
}
