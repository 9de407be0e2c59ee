/*
 * Names the fixed numeric values used by the record body and settings interfaces. Six are
 * two-valued byte enums that start at 0, so their second member is 1; UnitType maps unit names to
 * sparse byte codes.
 */
namespace Modbus.Garlavia.FS950.Enumerations
{
  #region File Log Enumerations

  public enum Us9000SensorType
  {
    Downlooking = 0,
    InPipe
  }

  public enum pHMeasurementType : byte
  {
    pH = 0,
    Orp
  }

  public enum pHBufferType : byte
  {
    Buffer4_7_10 = 0,
    BufferDIN
  }

  public enum pHElectrodeStateType : byte
  {
    Bad = 0,
    Good
  }

  public enum pHAcFrequencyType : byte
  {
    Hz60 = 0,
    Hz50
  }

  public enum pHImpedanceStatusType : byte
  {
    Off = 0,
    On
  }

  public enum pHPowerModeType : byte
  {
    PowerCycled = 0,
    AlwaysOn
  }

  /// <summary>
  /// Six int-backed values numbered 0 to 5: the three free-air profiles come first, then the three
  /// stilling-tube profiles, so StillingTubeLow is 3.
  /// </summary>
  public enum Us9000GainProfileType
  {
    FreeAirFlow = 0,
    FreeAirMid,
    FreeAirHigh,
    StillingTubeLow,
    StillingTubeMid,
    StillingTubeHigh
  }

  #endregion

    /// <summary>
  /// Unit enumeration used for all data stored in the Program Data, Data Log and File Log areas
  /// of the instrument memory database.
  /// </summary>
  public enum UnitType : byte
  {
    /// <summary>
    /// Codes are sparse and not in name order: 0x0E to 0x11, for example, have no member, so a byte
    /// cast to UnitType can hold a value with no name.
    /// </summary>
    Millimeters = 0x0C,
    Meters = 0x0D,
    Milliamps = 0x12,
    Counts = 0x18,
    Celsius = 0x19,
    Fahrenheit = 0x1A,
    Feet = 0x2B,
    DegreesAnglePhase = 0x2C,
    Psig = 0x42,
    GallonsPerMinute = 0x43,
    GallonsPerSecond = 0x44,
    GallonsPerHour = 0x45,
    MillionGallonsPerDay = 0x46,
    LitersPerSecond = 0x47,
    LitersPerMinute = 0x48,
    LitersPerHour = 0x49,
    CubicMetersPerSecond = 0x4A,
    CubicFeetPerSecond = 0x4B,
    MetersPerSecond = 0x4C,
    FeetPerSecond = 0x4D,
    Centimeters = 0x4E,
    Inches = 0x50,
    Volts = 0x52,
    Gallons = 0x5A,
    Liters = 0x5B,
    CubicMetersPerHour = 0x5D,
    GallonsPerDay = 0x5E,
    Milliliters = 0x5F,
    AcreFeet = 0x60,
    CubicFeet = 0x61,
    CubicMeters = 0x62,
    SquareCentimeters = 0x63,
    SquareFeet = 0x64,
    SquareInches = 0x65,
    SquareMeters = 0x66,
    AcreFeetPerDay = 0x67,
    CubicFeetPerMinute = 0x68,
    CubicFeetPerHour = 0x69,
    CubicFeetPerDay = 0x6A,
    CubicMetersPerMinute = 0x6B,
    CubicMetersPerDay = 0x6C,
    Empty = 0x72,
    LitersPerDay = 0x7C,
    AcreFeetPerHour = 0x7D,
    Unknown = 0x8F,
    Radians = 0x90
  }

  public enum VelocityInputSourceType : byte
  {
    None = 0,
    /// <summary>
    /// Port members take the values 1 to 4, matching the port number, so SensorPort3 is 3; the
    /// three analog inputs follow as 5, 6 and 7.
    /// </summary>
    SensorPort1,
    SensorPort2,
    SensorPort3,
    SensorPort4,
    AnalogInputIo9000A,
    AnalogInputIo9000B,
    AnalogInputOnBoard
  }
}
