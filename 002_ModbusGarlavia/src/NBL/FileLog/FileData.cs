/*
 * Declares the shapes of file log record payloads without implementing any of them. IFileBody is
 * the shared contract: a record's timestamp, record type and data source, plus LoadBody to fill a
 * body from raw bytes and GetBytes to turn it back into bytes. The five instrument interfaces list
 * the measurement and identity fields that each instrument family records. None of them extends
 * IFileBody, so a class that is both a loadable record and an instrument payload has to implement
 * IFileBody and one instrument interface side by side, and callers cast to whichever view they
 * need.
 */
using Modbus.Garlavia.AV9000.Diagnostics;
using Modbus.Sigma;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Modbus.Garlavia.NBL.FileLog
{
    /// <summary>
    /// Common interface for all source python file logs
    /// </summary>
    public interface IFileBody
    {
        /// <summary>
        /// Only a getter is declared, so callers cannot set the timestamp through this interface;
        /// where the value comes from is up to each implementer.
        /// </summary>
        DateTime Timestamp
        {
            get;
        }

        /// <summary>
        /// Typed as an enum nested in TFileLog, so a body's record type is one of that log's own
        /// record kinds rather than a free number.
        /// </summary>
        TFileLog.eRecordType RecordType
        {
            get;
        }

        /// <summary>
        /// The source is an enum nested in TNBLDataSource, the same kind of identifier the other
        /// data source code in this namespace uses.
        /// </summary>
        TNBLDataSource.eDataSourceID DataSource
        {
            get;
        }

        /// <summary>
        /// Takes the raw body bytes and a flag that says whether includesAts data is part of those
        /// bytes, and returns a bool to the caller; what true and false mean, and how the flag
        /// shifts parsing, is left to each implementer.
        /// </summary>
        bool LoadBody(byte[] bytes, bool includesAts);
        /// <summary>
        /// The counterpart of LoadBody for writing; the contract does not promise that a body
        /// loaded from bytes gives back the same bytes here.
        /// </summary>
        byte[] GetBytes();
    }

    /// <summary>
    /// Payload of data recorded from an AV9000 instrument.
    /// </summary>
    public interface IAV9000Body
    {
        /// <summary>
        /// Each of the five instrument interfaces declares its own BodyFormatVersion, and they
        /// share no base type, so code that needs the version has to go through the specific
        /// instrument interface.
        /// </summary>
        ushort BodyFormatVersion
        {
            set;
            get;
        }
        float ApplicationFirmwareVersion
        {
            set;
            get;
        }
        string SerialNumber
        {
            set;
            get;
        }
        float CompensatedLevel
        {
            set;
            get;
        }
        float RawVelocity
        {
            set;
            get;
        }
        float RawTemperature
        {
            set;
            get;
        }
        float RawGain
        {
            set;
            get;
        }
        uint RawMeasurementFlag
        {
            set;
            get;
        }
        float RawLevel
        {
            set;
            get;
        }
        ushort BestScale
        {
            set;
            get;
        }
        short Quality
        {
            set;
            get;
        }
        float CalculatedLevel
        {
            set;
            get;
        }
        float CalculatedVelocity
        {
            set;
            get;
        }
        float CalculatedFlow
        {
            set;
            get;
        }
        /// <summary>
        /// The only AV9000 member with no setter, so the diagnostic file object is handed out by
        /// the implementer and cannot be replaced through this interface.
        /// </summary>
        AV9000DiagnosticFile DiagFile
        {
            get;
        }
    }

    /// <summary>
    /// Payload of data recorded from a FloDar instrument.
    /// </summary>
    public interface IFloDarBody
    {
        ushort BodyFormatVersion
        {
            set;
            get;
        }
        float BootFirmwareVersion
        {
            set;
            get;
        }
        float ApplicationFirmwareVersion
        {
            set;
            get;
        }
        string SerialNumber
        {
            set;
            get;
        }
        /// <summary>
        /// Unlike the measurement fields this is a full DateTime; the FloTote interface declares a
        /// CalibrationDate of the same type.
        /// </summary>
        DateTime CalibrationDate
        {
            set;
            get;
        }
        float SurfaceVelocity
        {
            set;
            get;
        }
        float Distance
        {
            set;
            get;
        }
        float MinDistance
        {
            set;
            get;
        }
        float MaxDistance
        {
            set;
            get;
        }
        ushort DistanceReadingCount
        {
            set;
            get;
        }
        float Temperature
        {
            set;
            get;
        }
        float SurchargeLevel
        {
            set;
            get;
        }
        float PMR
        {
            set;
            get;
        }
        float NOS
        {
            set;
            get;
        }
        float Level
        {
            set;
            get;
        }
        float Velocity
        {
            set;
            get;
        }
        float Flow
        {
            set;
            get;
        }
        /// <summary>
        /// Get-only, so the list reference cannot be swapped, but IList still allows its elements
        /// to be changed unless the implementer returns a read-only list.
        /// </summary>
        IList<ushort> FFT
        {
            get;
        }
        /// <summary>
        /// FFTLowIndex and FFTHighIndex are get-only ushort values that the interface does not tie
        /// to the FFT list in any checked way; any bounds rule between them is up to the
        /// implementer.
        /// </summary>
        ushort FFTLowIndex
        {
            get;
        }
        ushort FFTHighIndex
        {
            get;
        }
        /// <summary>
        /// A second get-only ushort list, kept apart from FFT; the same rule holds that the
        /// reference is fixed but the list may still be mutable.
        /// </summary>
        IList<ushort> FFTDataRecords
        {
            get;
        }
    }

    /// <summary>
    /// Payload of data recorded from a FloTote instrument.
    /// </summary>
    public interface IFloToteBody
    {
        ushort BodyFormatVersion
        {
            set;
            get;
        }
        float FirmwareVersion
        {
            set;
            get;
        }
        string SerialNumber
        {
            set;
            get;
        }
        ushort HardwareVersion
        {
            set;
            get;
        }
        DateTime CalibrationDate
        {
            set;
            get;
        }
        float PointVelocity
        {
            set;
            get;
        }
        float RawLevel
        {
            set;
            get;
        }
        float Conductivity
        {
            set;
            get;
        }
        float Temperature
        {
            set;
            get;
        }
        float Level
        {
            set;
            get;
        }
        float Velocity
        {
            set;
            get;
        }
        float Flow
        {
            set;
            get;
        }
    }

    /// <summary>
    /// Payload of data recorded from an IM 9001 instrument.
    /// </summary>
    public interface IIM9001Body
    {
        ushort BodyFormatVersion
        {
            set;
            get;
        }
        float ApplicationFirmwareVersion
        {
            set;
            get;
        }
        string SerialNumber
        {
            set;
            get;
        }
        float Temperature
        {
            set;
            get;
        }
        /// <summary>
        /// In this interface each measured float is followed by a unit of type
        /// TUnitsOfMeasure.eUnitID, because the float itself carries no unit; a consumer has to
        /// read the value and its unit together.
        /// </summary>
        TUnitsOfMeasure.eUnitID TemperatureUOM
        {
            set;
            get;
        }
        float Rainfall
        {
            set;
            get;
        }
        TUnitsOfMeasure.eUnitID RainfallUOM
        {
            set;
            get;
        }
        float PH_ORP_Value
        {
            set;
            get;
        }
        TUnitsOfMeasure.eUnitID PH_ORP_ValueUOM
        {
            set;
            get;
        }
        float Level
        {
            set;
            get;
        }
        TUnitsOfMeasure.eUnitID LevelUOM
        {
            set;
            get;
        }
        float Velocity
        {
            set;
            get;
        }
        TUnitsOfMeasure.eUnitID VelocityUOM
        {
            set;
            get;
        }
        float Channel1
        {
            set;
            get;
        }
        TUnitsOfMeasure.eUnitID Channel1UOM
        {
            set;
            get;
        }
        float Channel2
        {
            set;
            get;
        }
        TUnitsOfMeasure.eUnitID Channel2UOM
        {
            set;
            get;
        }
        float Channel3
        {
            set;
            get;
        }
        TUnitsOfMeasure.eUnitID Channel3UOM
        {
            set;
            get;
        }
        float Channel4
        {
            set;
            get;
        }
        TUnitsOfMeasure.eUnitID Channel4UOM
        {
            set;
            get;
        }
        float Channel5
        {
            set;
            get;
        }
        TUnitsOfMeasure.eUnitID Channel5UOM
        {
            set;
            get;
        }
        float Channel6
        {
            set;
            get;
        }
        TUnitsOfMeasure.eUnitID Channel6UOM
        {
            set;
            get;
        }
        float Channel7
        {
            set;
            get;
        }
        TUnitsOfMeasure.eUnitID Channel7UOM
        {
            set;
            get;
        }
        float Power
        {
            set;
            get;
        }
        TUnitsOfMeasure.eUnitID PowerUOM
        {
            set;
            get;
        }
        float Flow
        {
            set;
            get;
        }
        TUnitsOfMeasure.eUnitID FlowUOM
        {
            set;
            get;
        }
        /// <summary>
        /// The only double among these payload fields, while TotalFlowMultiplier below stays a
        /// float.
        /// </summary>
        double TotalFlow
        {
            set;
            get;
        }
        TUnitsOfMeasure.eUnitID TotalFlowUOM
        {
            set;
            get;
        }
        float TotalFlowMultiplier
        {
            set;
            get;
        }
        /// <summary>
        /// Get-only, like DiagFile on the AV9000 body; the dump object comes from the implementer.
        /// </summary>
        TIM9001_9xxProtocolDump DumpData
        {
            get;
        }
    }

    /// <summary>
    /// Payload of data recorded from a US9000 instrument.
    /// </summary>
    public interface IUS9000Body
    {
        ushort BodyFormatVersion
        {
            set;
            get;
        }
        /// <summary>
        /// The model number and the sensor type use US9000-specific types instead of the plain
        /// numbers or strings found in the other interfaces.
        /// </summary>
        US9000SenixModelNumberType SenixModelNumber
        {
            set;
            get;
        }
        US9000SensorType SensorType
        {
            set;
            get;
        }
        /// <summary>
        /// A single byte here, whereas the other instruments hold their firmware versions as float.
        /// </summary>
        byte FirmwareVersion
        {
            set;
            get;
        }
        // echo loss bool
        bool EchoLoss
        {
            set;
            get;
        }
        float Temperature
        {
            set;
            get;
        }
        float DistanceFiltered
        {
            set;
            get;
        }
        float Level
        {
            set;
            get;
        }
        float Velocity
        {
            set;
            get;
        }
        float Flow
        {
            set;
            get;
        }
        float ZeroLevelDistance
        {
            set;
            get;
        }
        /// <summary>
        /// Get-only float list; as with the FloDar lists, callers cannot replace it but may still
        /// be able to change its contents.
        /// </summary>
        IList<float> DistanceSubMeasurements
        {
            get;
        }
    }
}
