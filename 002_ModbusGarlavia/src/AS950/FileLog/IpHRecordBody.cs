using System;
using System.Collections.Generic;
using Modbus.Garlavia.AS950.Enumerations;

namespace Modbus.Garlavia.AS950.FileLog
{
    /// <summary>
    /// pHrecord body interface.
    /// </summary>
    public interface IpHRecordBody
    {
        #region Properties

        #region Constant Properties

        /// <summary>
        /// Gets the record type.
        /// </summary>
        FileLogRecordType RecordType { get; }

        #endregion

        #region Record Properties

        /// <summary>
        /// Gets the body version.
        /// </summary>
        ushort BodyVersion { get; }

        /// <summary>
        /// Gets the application firmware version.
        /// </summary>
        float ApplicationFirmwareVersion { get; }

        /// <summary>
        /// Gets the serial number.
        /// </summary>
        string SerialNumber { get; }

        /// <summary>
        /// Gets the measured pH value.
        /// </summary>
        float MeasuredpHValue { get; }

        /// <summary>
        /// Gets the measured temperature.
        /// </summary>
        float MeasuredTemperature { get; }

        /// <summary>
        /// Gets the measured pH voltage.
        /// </summary>
        float MeasuredpHVoltage { get; }

        /// <summary>
        /// Gets the filter size.
        /// </summary>
        ushort FilterSize { get; }

        /// <summary>
        ///  Gets the pH slope.
        /// </summary>
        float pHSlope { get; }

        /// <summary>
        /// Gets the pH offset.
        /// </summary>
        float pHOffset { get; }

        /// <summary>
        /// Gets the act electrode resistance.
        /// </summary>
        float ActElectrodeResistance { get; }

        /// <summary>
        /// Gets the std electrode resistance.
        /// </summary>
        float StdElectrodeResistance { get; }

        /// <summary>
        /// Gets the raw sensor adc counts.
        /// </summary>
        uint RawSensorAdcCounts { get; }

        /// <summary>
        /// Get the raw temperature adc counts.
        /// </summary>
        uint RawTemperatureAdcCounts { get; }

        /// <summary>
        /// Gets the measurement type.
        /// </summary>
        pHMeasurementType MeasurementType { get; }

        /// <summary>
        /// Gets the buffer type.
        /// </summary>
        pHBufferType BufferType { get; }

        /// <summary>
        /// Gets the electrode state.
        /// </summary>
        pHElectrodeStateType ElectrodeState { get; }

        /// <summary>
        /// Gets the ac frequency.
        /// </summary>
        pHAcFrequencyType AcFrequency { get; }

        /// <summary>
        /// Gets the impedance status.
        /// </summary>
        pHImpedanceStatusType ImpedanceStatus { get; }

        /// <summary>
        /// Gets the last calibration date.
        /// </summary>
        DateTime LastCalibrationDate { get; }

        /// <summary>
        /// Gets the pH sub measurements.
        /// </summary>
        IList<float> PHSubMeasurements { get; }

        #endregion

        #endregion
    }
}
