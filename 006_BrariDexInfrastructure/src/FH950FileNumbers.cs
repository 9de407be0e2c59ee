using System.Linq;

namespace BrariDex.Infrastructure
{
  /// <summary>
  /// FH950 File Numbers
  /// </summary>
  public static class FH950FileNumbers
  {
    #region File Numbers

    /// <summary>
    /// Screen capture file number.  The PC can read from this file
    /// to get a snapshot of the data currently on the FH950's screen.
    /// </summary>
    public static ushort ScreenBitmap = 42;

    #endregion
  }
}
