/*
 * Converts between DateTime values and uint counts of whole seconds since Y2K; SecondsFromTime
 * throws ArgumentOutOfRangeException for earlier times and drops fractions, so 90.7 seconds gives
 * 90.
 */
namespace Modbus.Garlavia
{
	public static class Y2KTime
	{
		#region Properties

        public static readonly System.DateTime Y2K = new System.DateTime(2000, 1, 1);

		#endregion

		#region Methods

        public static System.DateTime TimeFromSeconds(uint secondsSinceY2K) { return Y2K.AddSeconds(secondsSinceY2K); }

        public static uint SecondsFromTime(System.DateTime time)
		{
            System.Double elapsedSeconds = (time - Y2K).TotalSeconds;
			if (elapsedSeconds < 0 || time < Y2K)
			{
                throw new System.ArgumentOutOfRangeException(
					"time", string.Format("Time values prior to '{0:d}' are not supported.", Y2K));
			}

            return (System.UInt32)elapsedSeconds;
		}

		#endregion
	}
}
