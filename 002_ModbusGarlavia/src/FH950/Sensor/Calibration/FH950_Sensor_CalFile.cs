using System;

namespace Modbus.Garlavia.FH950.Sensor.Calibration
{
    public class FH950CalPoint : IComparable
    {
        public float Counts;
        public float Value;

        /// <summary>
        /// Points are ordered by Value alone; Counts is ignored, and any other object type compares
        /// as equal.
        /// </summary>
        public int CompareTo(object obj)
        {
            int nRet = 0;

            if (obj is FH950CalPoint)
            {
                nRet = this.Value.CompareTo((obj as FH950CalPoint).Value);
            }

            return nRet;
        }
    }

        /// <summary>
    /// Exception raised if unable to load a calibration file
    /// </summary>
    public class LoadException : Exception
    {
        public LoadException(string message)
            : base(message) { }
    }

    /// <summary>
    /// Exception raised if unable to save a calibration file
    /// </summary>
    public class SaveException : Exception
    {
        public SaveException(string message)
            : base(message) { }
    }
}
