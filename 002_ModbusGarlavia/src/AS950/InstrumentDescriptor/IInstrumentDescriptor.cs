using System;
using System.Linq;
using System.IO;
using Modbus.Garlavia.AS950.Enumerations;

namespace Modbus.Garlavia.AS950.InstrumentDescriptor
{
    /// <summary>
    /// Instrument descriptor interface.
    /// </summary>
    public interface IInstrumentDescriptor
    {
        #region Properties

        #region Constant Properties

        /// <summary>
        /// Gets the current version.
        /// </summary>
        byte CurrentVersion { get; }

        #endregion

        #region Modbus Access Properties

        /// <summary>
        /// Gets the modbus address.
        /// </summary>
        byte ModbusAddress { get; set; }

        /// <summary>
        /// Gets the function code.
        /// </summary>
        byte FunctionCode { get; }

        #endregion

        #region Decriptor Properties

        /// <summary>
        /// Gets or sets the version.
        /// </summary>
        byte Version { get; set; }

        /// <summary>
        /// Gets the manufacturer id.
        /// </summary>
        ManufacturerIdType ManufacturerId { get; }

        /// <summary>
        /// Gets the instrument id.
        /// </summary>
        InstrumentIdType InstrumentId { get; }

        /// <summary>
        /// Gets or sets the application firmware version.
        /// </summary>
        float ApplicationFirmwareVersion { get; set; }

        /// <summary>
        /// Gets or sets the boot firmware version.
        /// </summary>
        float BootFirmwareVersion { get; set; }

        /// <summary>
        /// Gets or sets the program template version.
        /// </summary>
        byte ProgramTemplateVersion { get; set; }

        /// <summary>
        /// Gets or sets the general settings version.
        /// </summary>
        byte GeneralSettingsVersion { get; set; }

        /// <summary>
        /// Gets or sets the device buffer size.
        /// </summary>
        ushort DeviceBufferSize { get; set; }

        /// <summary>
        /// Gets or sets the maximum response time.
        /// </summary>
        ushort MaximumResponseTime { get; set; }

        /// <summary>
        /// Gets or sets the serial number.
        /// </summary>
        string SerialNumber { get; set; }

        /// <summary>
        /// Gets or sets the site id.
        /// </summary>
        string SiteId { get; set; }

        /// <summary>
        /// Gets or sets the slave address.
        /// </summary>
        byte SlaveAddress { get; set; }

        /// <summary>
        /// Gets or sets a flag indicating port a state of alarm.
        /// </summary>
        bool[] ChannelAlarmState { get; }

        /// <summary>
        /// Gets or sets a flag indicating firmware system state is alarm.
        /// </summary>
        bool[] SystemAlarmState { get; }

        /// <summary>
        /// Gets or sets the time zone.
        /// </summary>
        TimeZoneType TimeZoneId { get; set; }

        /// <summary>
        /// Gets or sets the timestamp of last measurement for port a.
        /// </summary>
        DateTime[] LastMeasurementTimestamps { get; }

        /// <summary>
        /// Gets or sets the sensor type of port a.
        /// </summary>
        SensorType[] PortSensors { get; }

        /// <summary>
        /// Gets or sets the sensor configuration status.
        /// </summary>
        bool SensorConfigurationError { get; set; }

        /// <summary>
        /// Gets or sets the power supply status.
        /// </summary>
        PowerSupplyStatusType PowerSupplyStatus { get; set; }

        /// <summary>
        /// Gets or sets flag to indicate if IO module is detected.
        /// </summary>
        bool IsIoModuleDetected { get; set; }

        /// <summary>
        /// Gets or sets a flag to indicate if rain connector is detected.
        /// </summary>
        bool IsRainConnectorDetected { get; set; }

        /// <summary>
        /// Gets or sets the datalog percent full value.
        /// </summary>
        float DataLogPercentFull { get; set; }

        /// <summary>
        /// Gets or sets the power supply voltage.
        /// </summary>
        float PowerSupplyVoltage { get; set; }

        /// <summary>
        /// Gets or sets the crc.
        /// </summary>
        ushort Crc { get; }

        #endregion

        #endregion

        #region Events

        /// <summary>
        /// Data changed event.
        /// </summary>
        event EventHandler<DataChangedEventArgs> OnDataChanged;

        #endregion

        #region Protocol Methods

        /// <summary>
        /// Clear all data fields.
        /// </summary>
        void Clear();

        #region Load Methods

        /// <summary>
        /// Load from file.
        /// </summary>
        /// <param name="fileName">File to load from.</param>
        void LoadFromFile(string fileName);

        /// <summary>
        /// Load from stream.
        /// </summary>
        /// <param name="stream">Stream to load from.</param>
        void LoadFromStream(Stream stream);

        #endregion

        #region Save Methods

        /// <summary>
        /// Save to current version file.
        /// </summary>
        /// <param name="fileName">File to save to.</param>
        void SaveToFile(string fileName);

        /// <summary>
        /// Save to current version stream.
        /// </summary>
        /// <param name="stream">Stream to save to.</param>
        void SaveToStream(Stream stream);

        /// <summary>
        /// Save to specific version file.
        /// </summary>
        /// <param name="fileName">File to save to.</param>
        /// <param name="version">Version to save to.</param>
        void SaveToFile(string fileName, byte version);

        /// <summary>
        /// Save to current version stream.
        /// </summary>
        /// <param name="stream">Stream to save to.</param>
        /// <param name="version">Version to save to.</param>
        void SaveToStream(Stream stream, byte version);

        #endregion

        #endregion
    }
}
