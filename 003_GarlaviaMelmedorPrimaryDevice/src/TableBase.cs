/*
 * Holds the shared part of a 60-record lookup table whose levels are evenly spaced from 0 to
 * MaxHeight. It also provides helpers that scale values into 16-bit words and back. Derived tables
 * store the per-record values and serialize them through GetBytes.
 */
namespace Garlavia.Melmedor.PrimaryDevice
{
    public abstract class TableBase : ITableBase
    {
        #region Constants

        protected const int NumRecords = 60;

        #endregion

        #region Data and Properties

        protected double _levelIncrement;

        public TableType TableKind
        {
            // The concrete class's interface decides the kind: tables implementing ITableHeadFlow
            // report HeadFlow and all others report LevelArea.
            get { return this is ITableHeadFlow ? TableType.HeadFlow : TableType.LevelArea; }
        }

        private double _maxHeight;

        #endregion

        #region Common Methods

        public virtual void Clear()
        {
            MaxHeight = 12;
        }

        public double MaxHeight
        {
            get
            {
                return _maxHeight;
            }
            set
            {
                _maxHeight = value;
                // The height also fixes the level spacing over the 59 gaps between 60 records. A
                // height of 12 gives 12 / 59 ≈ 0.2034 per step, so record 59 sits exactly at 12.
                _levelIncrement = _maxHeight / (RecordCount - 1);
            }
        }

        public double GetLevel(int recordIndex)
        {
            return recordIndex * _levelIncrement;
        }

        public int RecordCount
        {
            get { return NumRecords; }
        }

        #region Word Conversion Helpers

        /// <summary>
        /// Scale the value against maxRange using max value allowed in unsigned 16 (word).
        /// </summary>
        public ushort ValueToScaledWord(double value, double maxRange)
        {
            // Maps 0..maxRange onto 0..65535 with truncation, so a value of 6 against a range of
            // 12 gives 32767. Only values within 0..maxRange fit in a ushort.
            return (ushort)(value * (ushort.MaxValue / maxRange));
        }

        public double ScaledWordToValue(ushort scaledValue, double maxRange)
        {
            // Reverses ValueToScaledWord, but 32767 against a range of 12 returns about 5.9999
            // because truncation drops up to one word step.
            return maxRange * ((double)scaledValue / ushort.MaxValue);
        }

        #endregion

        #region Abstract Methods (to be overriden in derived)

        public virtual byte[] GetBytes()
        {
            throw new System.NotImplementedException();
        }

        #endregion

        #endregion
    }
}
