using Microsoft.Win32;
using System.Security.Cryptography;

namespace Modbus.Garlavia.NBL
{
    /// <summary>
    /// Member order fixes the numeric values: LittleEndian is 0 and BigEndian is 1, so reordering
    /// changes what any stored or compared number means.
    /// </summary>
    public enum eRegisterOrder
    {
        LittleEndian,
        BigEndian
    }

    /// <summary>
    /// Unknown is 0, so a default or zeroed eModelType reads as Unknown rather than as a real
    /// model.
    /// </summary>
    public enum eModelType
    {
        Unknown,
        FL900,
        FL901,
        FL902,
        FL904
    }

    /// <summary>
    /// Each member's value is the baud rate itself, so casting to int gives the line speed
    /// directly, for example (int)br19200 is 19200.
    /// </summary>
    public enum eCommBaudRate
    {
        br9600      = 9600,
        br19200     = 19200,
        br38400     = 38400,
        br57600     = 57600,
        br115200    = 115200
    }

    /// <summary>
    /// Values are implicit (None 0, Even 1, Odd 2), so adding members anywhere but the end shifts
    /// the later numbers.
    /// </summary>
    public enum eCommParity
    {
        None,
        Even,
        Odd
    }

    public enum ePowerSupplyStatus
    {
        Normal,
        Low,
        Critical
    }

    /// <summary>
    /// Count is a sentinel, not a channel. Its value is 16, the number of real channels, so it can
    /// size arrays or bound loops over Channel_0 to Channel_15.
    /// </summary>
    public enum eLogChannel
    {
        Channel_0,
        Channel_1,
        Channel_2,
        Channel_3,
        Channel_4,
        Channel_5,
        Channel_6,
        Channel_7,
        Channel_8,
        Channel_9,
        Channel_10,
        Channel_11,
        Channel_12,
        Channel_13,
        Channel_14,
        Channel_15,
        /// <summary>
        /// Keep Count last so that its value stays equal to the number of channels above it.
        /// </summary>
        Count
    }

    /// <summary>
    /// Values follow declaration order, so dtInvalid is 2 and dtInt32 is 3. Adding dtInt32 after
    /// dtInvalid left the earlier values unchanged.
    /// </summary>
    public enum eDataType
    {
        dtInt16,
        dtFloat32,
        /// <summary>
        /// dtInvalid sits between valid types, so a range test such as "value &lt; dtInvalid" would
        /// also exclude dtInt32.
        /// </summary>
        dtInvalid,
        dtInt32
    }

    public enum eCommProtocol
    {
        Unknown,
        ModbusRTU,
        ModbusASCII
    }

    /// <summary>
    /// Values are implicit and not grouped by kind. NotDetected (5) falls between detected modem
    /// types, so any new type belongs at the end to keep existing numbers.
    /// </summary>
    public enum eModemType
    {
        Detecting,
        MultiTech_GPRS,
        MultiTech_Verizon,
        MultiTech_Sprint,
        MultiTech_Dialup,
        NotDetected,
        MultiTech_EV3_Verizon,
        MultiTech_H5_GPRS,
        Lat3_ATT,
        Lvw3_Verizon
    }

    /// <summary>
    /// Success is 0, so a default or zeroed result reads as success. Every failure code is nonzero.
    /// </summary>
    public enum eServerCallResultCode
    {
        Success,
        ConnToDatabaseFailed,
        InstrDescrReadFromDeviceFailed,
        AuthenticationFailed,
        SynchDeviceClockFailed,
        ReadRptempFromDeviceFailed,
        ReadRptempFromDatabaseFailed,
        WriteRptempToDatabaseFailed,
        WriteRptempToDeviceFailed,
        ReadSiterepoFromDatabaseFailed,
        SaveSitefileFailed,
        ReadDatalogFromDeviceFailed,
        WriteCurrmeasToDbaseFailed,
        FwFileNotfound,
        FwUpdateFailed,
        SaveElogDbFailed,
        SensorDetectionIncomplete,
        ReadFilelogFromDeviceFailed,
        ReadSitetasksFromDbaseFailed,
        SitetaskDownloadDatalogFailed,
        SitetaskEraseEventlogFailed,
        SitetaskEraseDatalogFailed,
        SitetaskStartSensDiagFailed,
        SitetaskRebootFailed,
        ReadAlarmlogFromDeviceFailed,
        ReadSamplelogFromDeviceFailed,
        SitetaskSampGenFlowPulseFailed,
        SitetaskSampControlFailed,
        SitetaskEraseSampleLogFailed,
        ReadCurrmeasFromDeviceFailed,
        ReadElogFromDeviceFailed,
        InvalidSvc,
        InactiveCustAcct,
        InactiveSerNum
    }

    public enum eMemoryMode
    {
        Slate,
        Wrap
    }

    /// <summary>
    /// This enum and eSampleLogError list the same members in the same order, so equal names have
    /// equal numeric values. Keep the two in step when editing either.
    /// </summary>
    public enum eEventLogError
    {
        Success,                    // file has final end marker, everything parsed ok
        NoValidRecords,             // empty log
        CompleteWithParseErrors,    // parse errors lost some records
        InvalidEventLogSize,        // log file size is wrong
        InvalidStream,              // data stream is not opened or null
        InvalidHeaderSize,          // size field doesn't match computed
        MissingHeader,              // first 8 bytes are not start marker
        HeaderCRCError,             // header crc check failed
        InvalidHeader,              // appended to header crc error
        InvalidRecordIDATFieldError,// record missing an EMA
        RecordCRCError,             // record has a bad crc
        InvalidFileFormat,          // file is corrupt, probably has old data records stitched on
        EOF_BeforeParseComplete,    // didnt find the end marker or ran out of chars to parse
        ReaderFaultInRecordParse    // reader threw an exception
    }

    /// <summary>
    /// Mirrors eEventLogError member for member. InvalidEventLogSize keeps the event-log name here
    /// so the numeric values line up.
    /// </summary>
    public enum eSampleLogError
    {
        Success,                    // file has final end marker, everything parsed ok
        NoValidRecords,             // empty log
        CompleteWithParseErrors,    // parse errors lost some records
        InvalidEventLogSize,        // log file size is wrong
        InvalidStream,              // data stream is not opened or null
        InvalidHeaderSize,          // size field doesn't match computed
        MissingHeader,              // first 8 bytes are not start marker
        HeaderCRCError,             // header crc check failed
        InvalidHeader,              // appended to header crc error
        InvalidRecordIDATFieldError,// record missing an EMA
        RecordCRCError,             // record has a bad crc
        InvalidFileFormat,          // file is corrupt, probably has old data records stitched on
        EOF_BeforeParseComplete,    // didnt find the end marker or ran out of chars to parse
        ReaderFaultInRecordParse    // reader threw an exception

    }

    /// <summary>
    /// Success is 0, and every other member names the step that failed.
    /// </summary>
    public enum eDataLogError
    {
        Success,
        InvalidStream,
        ReadHeader,
        ReadDataLog,
        InvalidDataLogSize,
        ReadATSRecord,
        ReadRTSRecord,
        EndOfDataLog,
        NoDataToSave,
        WriteHeader,
        SaveLoggedData,
        FindATSRecord
    }

    /// <summary>
    /// Success is 0. Each Read/Write pair marks which section of the template failed.
    /// </summary>
    public enum eProgramTemplateError
    {
        Success,
        StreamReadError,
        StreamWriteError,
        ChecksumError,
        FileVersionNotSupported,
        InvalidManufactureID,
        InvalidInstrumentID,
        ReadHeader,
        WriteHeader,
        ReadBasicSettings,
        WriteBasicSettings,
        ReadProgramParameters,
        WriteProgramParameters
    }

    /// <summary>
    /// Success, Fail, Reset and Done come after the session-level codes. SessionComplete and
    /// Success are separate values, so a check for one does not match the other.
    /// </summary>
    public enum eModemActivationStatusCode
    {
        Default,
        Start,
        CallOriginated,
        CallConnected,
        CommunicatingWithServer,
        AuthenticationSuccess,
        AuthenticationFailed,
        SessionComplete,
        SessionFailed,
        ProvisioningUpdateDone,
        CallEnded , 
        Success ,   
        Fail    ,   
        Reset   ,   
        Done

    }

    public enum eFloDarUSonicType
    {
        Standard,
        LongRange
    }

    public enum eFloDarVelocityMethod
    {
        DirectMean,
        VelocityMultiplier
    }

    public enum eCallStatus
    {
        InProcess,
        Success,
        Failure
    }

    /// <summary>
    /// Members run in the order of a call's stages, from Idle to PrepareSleep, but the values are
    /// implicit, so inserting a stage renumbers every later one.
    /// </summary>
    public enum eCallState
    {
        Idle,
        Init,
        Activate,
        Bearer,
        Ping,
        TCP,
        Data,
        Processing,
        ServerCommunication,
        Exit,
        PrepareSleep
    }

    /// <summary>
    /// Each value is the interval in minutes, and the set is exactly the divisors of 60. For
    /// example, Minutes_15 gives 60/15 = 4 records per hour, or 1440/15 = 96 per day.
    /// </summary>
    public enum eLoggingInterval
    {
        /// <summary>
        /// There is no zero member, so default(eLoggingInterval) is not one of the named intervals.
        /// </summary>
        Minutes_1 = 1,
        Minutes_2 = 2,
        Minutes_3 = 3,
        Minutes_4 = 4,
        Minutes_5 = 5,
        Minutes_6 = 6,
        Minutes_10 = 10,
        Minutes_12 = 12,
        Minutes_15 = 15,
        Minutes_20 = 20,
        Minutes_30 = 30,
        Minutes_60 = 60

    }
}
