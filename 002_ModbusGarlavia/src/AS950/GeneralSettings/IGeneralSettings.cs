using System;
using System.Linq;
using System.IO;
using Modbus.Garlavia.AS950.Enumerations;

namespace Modbus.Garlavia.AS950.GeneralSettings
{
    /// <summary>
    /// General settings interface.
    /// </summary>
    public interface IGeneralSettings
    {
        #region Properties

        #region Constant Properties

        /// <summary>
        /// Gets the current version.
        /// </summary>
        byte CurrentVersion { get; }

        /// <summary>
        /// Gets the file number.
        /// </summary>
        byte FileNumber { get; }

        /// <summary>
        /// Gets the manufacturer id.
        /// </summary>
        ManufacturerIdType ManufacturerId { get; }

        /// <summary>
        /// Gets the instrument id.
        /// </summary>
        InstrumentIdType InstrumentId { get; }

        #endregion

        #region File Properties

        /// <summary>
        /// Gets or sets the file version.
        /// </summary>
        byte Version { get; set; }

        /// <summary>
        /// Gets the body crc.
        /// </summary>
        ushort BodyCrc { get; }

        /// <summary>
        /// Gets the header crc.
        /// </summary>
        ushort HeaderCrc { get; }

        #endregion

        #region Rs485 Settings

        /// <summary>
        /// Gets or sets the RS485 input buffer size.
        /// </summary>
        ushort Rs485InputBufferSize { get; set; }

        /// <summary>
        /// Gets or sets the RS485 output buffer size.
        /// </summary>
        ushort Rs485OutputBufferSize { get; set; }

        /// <summary>
        /// Gets or sets the RS485 minimum timeout.
        /// </summary>
        ushort Rs485MinimumTimeout { get; set; }

        /// <summary>
        /// Gets or sets the RS485 maximum timeout.
        /// </summary>
        ushort Rs485MaximumTimeout { get; set; }

        /// <summary>
        /// Gets or sets the RS485 register data order.
        /// </summary>
        EndianOrderType Rs485RegisterDataOrder { get; set; }

        #endregion

        #region USB Settings

        /// <summary>
        /// Gets or sets the USB input buffer size.
        /// </summary>
        ushort UsbInputBufferSize { get; set; }

        /// <summary>
        /// Gets or sets the USB output buffer size.
        /// </summary>
        ushort UsbOutputBufferSize { get; set; }

        /// <summary>
        /// Gets or set the USB minimum timeout.
        /// </summary>
        ushort UsbMinimumTimeout { get; set; }

        /// <summary>
        /// Gets or sets the USB maximum timeout.
        /// </summary>
        ushort UsbMaximumTimeout { get; set; }

        /// <summary>
        /// Gets or sets the USB register data order.
        /// </summary>
        EndianOrderType UsbRegisterDataOrder { get; set; }

        #endregion

        #region Protocol Settings

        /// <summary>
        /// Gets or sets the Rs485 port baud rate.
        /// </summary>
        BaudRateType Rs485BaudRate { get; set; }

        /// <summary>
        /// Gets or sets the Rs485 port parity.
        /// </summary>
        ParityType Rs485Parity { get; set; }

        /// <summary>
        /// Gets or sets the Rs485 enabled setting.
        /// </summary>
        bool Rs485Enabled { get; set; }

        #endregion

        #region Misc Settings

        /// <summary>
        /// Gets or sets the language id.
        /// </summary>
        byte LanguageId { get; set; }

        /// <summary>
        /// Gets or sets the site id.
        /// </summary>
        string SiteId { get; set; }

        /// <summary>
        /// Gets or sets the Modbus address.
        /// </summary>
        byte ModbusAddress { get; set; }

        /// <summary>
        /// Gets or sets the time zone.
        /// </summary>
        TimeZoneType TimeZone { get; set; }

        /// <summary>
        /// Gets or sets the refrigeration setpoint.
        /// </summary>
        float AwrsRefrigerationSetpoint { get; set; }

        /// <summary>
        /// Gets or sets the refrigerator offset.
        /// </summary>
        float AwrsRefrigerationCalibrationOffset { get; set; }

        /// <summary>
        /// Gets or sets the liquid sensor enabled setting.
        /// </summary>
        bool LiquidSensorEnabled { get; set; }

        /// <summary>
        /// Gets or sets the rinse cycles.
        /// </summary>
        byte IntakeRinses { get; set; }

        /// <summary>
        /// Gets or sets the aux connector configuration type.
        /// </summary>
        AuxConnectorConfigurationType AuxConnectorConfiguration { get; set; }

        /// <summary>
        /// Gets or sets the aux flow pacing mode.
        /// </summary>
        AuxFlowPacingModeType AuxFlowPacingMode { get; set; }

        /// <summary>
        /// Gets or sets the aux pulse width max timeout.
        /// </summary>
        uint AuxPulseWidthMaxTimeout { get; set; }

        /// <summary>
        /// Gets or sets the aux port mode.
        /// </summary>
        AuxPortModeType AuxPortMode { get; set; }

        /// <summary>
        /// Gets or sets the time format.
        /// </summary>
        TimeFormatType TimeFormat { get; set; }

        /// <summary>
        /// Gets or sets the sample retries.
        /// </summary>
        byte SampleRetries { get; set; }

        /// <summary>
        /// Gets or sets the backlight intensity level.
        /// </summary>
        BacklightIntensityLevelType BacklightIntensityLevel { get; set; }

        /// <summary>
        /// Gets or sets the optional connector configuration.
        /// </summary>
        OptionalConnectorConfigurationType OptionalConnectorConfiguration { get; set; }

        /// <summary>
        /// Gets or sets the user password for ui security setting.
        /// </summary>
        ushort UserPasswordforUiSecurity { get; set; }

        /// <summary>
        ///  Gets or sets the tubing life cycle limit.
        /// </summary>
        UInt32 TubingLifeCycleLimit { get; set; }

        /// <summary>
        /// Gets or sets the pressurized sampling valve cycle time.
        /// </summary>
        byte PressurizedSamplingValveCycleTime { get; set; }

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
        /// Clear all settings.
        /// </summary>
        void Clear();

        #region Load Methods

        /// <summary>
        /// Load settings from file.
        /// </summary>
        /// <param name="fileName">File to load from.</param>
        void LoadFromFile(string fileName);

        /// <summary>
        /// Load settings from stream.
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
