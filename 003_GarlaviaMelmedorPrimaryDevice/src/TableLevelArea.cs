/*
 * Stores an area and a velocity multiplier for each of 60 records in a level-area table and
 * serializes them as scaled 16-bit words. Clear sets every area to 0 and every multiplier to 1,
 * then restores a height of 12. GetBytes scales each column against its own maximum from MaxArea
 * and MaxVelocityMultiplier, so a reader needs those maxima to restore the values.
 */
using System.Collections.Generic;
using System.IO;

namespace Garlavia.Melmedor.PrimaryDevice
{
    public class TableLevelArea : TableBase, ITableLevelArea
    {
        #region Constructor

        public TableLevelArea()
        {
            _tableData = new double[NumCols, NumRecords]; //must be set before clear
            Clear();
        }

        private double GetMaxColumnValue(int colIndex)
        {
            // The maximum is floored at 1, so a column of small or zero values still gives a
            // positive scaling range.
            double maxColumnValue = 1;

            for (int i = 0; i < RecordCount; ++i)
            {
                var value = _tableData[colIndex, i];
                if (maxColumnValue < value)
                {
                    maxColumnValue = value;
                }
            }

            if (maxColumnValue < 1)
            {
                maxColumnValue = 1;
            }

            return maxColumnValue;
        }

        #endregion

        #region Data and Properties

        private const int NumCols        = 2; //area and multiplier
        private const int AreaColumn     = 0;
        private const int VMultColumn    = 1;
        private readonly double[,]  _tableData;

        #endregion

        #region Common Methods

        public sealed override void Clear()
        {
            for (int i = 0; i < RecordCount; i++)
            {
                _tableData[AreaColumn, i] = 0;
                _tableData[VMultColumn, i] = 1; 
            }

            MaxHeight = 12;
        }

        public double GetArea(int recordIndex)
        {
            return _tableData[AreaColumn, recordIndex];
        }

        public void SetArea(int recordIndex, double value)
        {
            _tableData[AreaColumn, recordIndex] = value;
        }

        public double GetVelocityMultiplier(int recordIndex)
        {
            return _tableData[VMultColumn, recordIndex];
        }

        public void SetVelocityMultiplier(int recordIndex, double value)
        {
            _tableData[VMultColumn, recordIndex] = value;
        }

        public double MaxArea
        {
            get { return GetMaxColumnValue(AreaColumn); }
        }

        public double MaxVelocityMultiplier
        {
            get { return GetMaxColumnValue(VMultColumn); }
        }

        #endregion

        #region Specific methods

        public override byte[] GetBytes()
        {
            var listWords = new List<ushort>();
            for (int i = 0; i < RecordCount; ++i)
            {
                // For each record the area word comes first and then the multiplier word, each
                // scaled to its column maximum; an area of 3 with MaxArea 6 becomes 32767.
                listWords.Add(ValueToScaledWord(_tableData[AreaColumn, i], MaxArea));
                listWords.Add(ValueToScaledWord(_tableData[VMultColumn, i], MaxVelocityMultiplier));
            }

            using (var ms = new MemoryStream())
            {
                foreach (var word in listWords)
                {
                    // Each word is written low byte first, so 32767 becomes 0xFF then 0x7F, and 60
                    // records × 2 words × 2 bytes give 240 bytes.
                    ms.WriteByte((byte)word);
                    ms.WriteByte((byte)(word >> 8));
                }

                return ms.ToArray();
            }
        }

        #endregion
    }
}
