namespace BrariDex.Infrastructure
{
  /// <summary>
  /// Constants representing the registers on the FH950
  /// </summary>
  public static class FH950Registers
  {
    #region Instrument ID

    /// <summary>
    /// ZALLATRO Model
    /// </summary>
    public static ushort Model = 40001;

    /// <summary>
    /// Instrument language
    /// </summary>
    public static ushort Language = 40036;

    /// <summary>
    /// Location
    /// </summary>
    public static ushort Location = 49939;
    /// <summary>
    /// The Location field starts at 49939 and spans this many units.
    /// </summary>
    public static ushort LocationSize = 8;

    /// <summary>
    /// Serial Number
    /// </summary>
    public static ushort SerialNumber = 49993;
    /// <summary>
    /// The serial number covers registers 49993 to 49995, so InstrumentID at 49996 comes right
    /// after it.
    /// </summary>
    public static ushort SerialNumberRegisterCount = 3;

    /// <summary>
    /// Instrument ID
    /// </summary>
    public static ushort InstrumentID = 49996;

    /// <summary>
    /// Manufacture ID
    /// </summary>
    public static ushort ManufactureID = 49997;

    #endregion
  }
}
