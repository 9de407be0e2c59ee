/*
 * Defines the contract for the general settings record: header fields, site identity and GPS
 * position, per-link communication settings, display, time and security options, nested network
 * and SMS settings, and file or stream load and save. It adds GetXMLString, which the other
 * settings interfaces here lack.
 */
using System;
using System.IO;

using Modbus.Garlavia.FS950.Enumerations;

namespace Modbus.Garlavia.FS950.GeneralSettings
{
  public interface IGeneralSettings
  {
    #region Properties

    byte CurrentVersion { get; }

    byte FileNumber { get; }

    ManufacturerIdType ManufacturerId { get; }

    InstrumentIdType InstrumentId { get; }

    byte Version { get; set; }

    ushort BodyCrc { get; }

    ushort HeaderCrc { get; }

    String Location { get; set; }

    float GpsLatitude { get; set; }

    float GpsLongitude { get; set; }

    /// <summary>
    /// RS-485, USB and modem each carry the same five values in the same order: input and output
    /// buffer sizes, minimum and maximum timeouts, and a register data order.
    /// </summary>
    ushort Rs485InputBufferSize { get; set; }

    ushort Rs485OutputBufferSize { get; set; }

    ushort Rs485MinimumTimeout { get; set; }

    ushort Rs485MaximumTimeout { get; set; }

    EndianOrderType Rs485RegisterDataOrder { get; set; }

    ushort UsbInputBufferSize { get; set; }

    ushort UsbOutputBufferSize { get; set; }

    ushort UsbMinimumTimeout { get; set; }

    ushort UsbMaximumTimeout { get; set; }

    EndianOrderType UsbRegisterDataOrder { get; set; }

    ushort ModemInputBufferSize { get; set; }

    ushort ModemOutputBufferSize { get; set; }

    ushort ModemMinimumTimeout { get; set; }

    ushort ModemMaximumTimeout { get; set; }

    EndianOrderType ModemRegisterDataOrder { get; set; }

    /// <summary>
    /// Baud rate and parity exist only for RS-485 and the modem; the USB link has neither.
    /// </summary>
    BaudRateType Rs485BaudRate { get; set; }

    ParityType Rs485Parity { get; set; }

    BaudRateType ModemBaudRate { get; set; }

    ParityType ModemParity { get; set; }

    byte LanguageId { get; set; }

    String SiteId { get; set; }

    byte ModbusAddress { get; set; }

    TimeZoneType TimeZone { get; set; }

    TimeFormatType TimeFormat { get; set; }

    BacklightIntensityLevelType BacklightIntensityLevel { get; set; }

    NetworkSettings ServerSettings { get; }

    SmsSettings SmsServerSettings { get; }

    bool Io9000Enabled { get; set; }

    ushort UserPasswordforUiSecurity { get; set; }

    #endregion

    #region Methods

    event EventHandler<DataChangedEventArgs> OnDataChanged;

    void Clear();

    void LoadFromFile(String fileName);

    void LoadFromStream(Stream stream);

    void SaveToFile(String fileName);

    void SaveToStream(Stream stream);

    void SaveToFile(String fileName, byte version);

    void SaveToStream(Stream stream, byte version);

    String GetXMLString();
    #endregion

    /// <summary>
    /// The slide show options are bytes rather than bool, so values other than 0 and 1 can be
    /// stored.
    /// </summary>
    byte SlideShowEnable { get; set; }

    byte SlideShowDisplayLoggedChannels { get; set; }

    byte SlideShowDisplayAlarms { get; set; }

    byte SlideShowDisplayTotalizers { get; set; }

    byte SlideShowSlideDuration { get; set; }

    /// <summary>
    /// A signed int offset from UTC, held alongside the TimeZone enum above.
    /// </summary>
    int TimeOffsetWithRespectToUTC { get; set; }
  }
}
