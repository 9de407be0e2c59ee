/*
 * Stores one flow value for each record of a 60-record head-flow table and serializes them as
 * 32-bit floats. Each record's level comes from the base class spacing, and Clear resets all flows
 * to 0 and the height to 12.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Garlavia.Melmedor.PrimaryDevice
{
    public class TableHeadFlow : TableBase, ITableHeadFlow
    {
        #region Constructor

        public TableHeadFlow()
        {
            // The array must exist before Clear runs, because Clear zeroes it and sets MaxHeight.
            _tableData = new double[NumRecords];
            Clear();
        }

        private double GetMaxColumnValue()
        {
            // The maximum starts at 1 and is floored at 1, so an all-zero table reports a maximum
            // flow of 1 rather than 0.
            double maxColumnValue = 1;

            for (int i = 0; i < RecordCount; ++i)
            {
                var value = _tableData[i];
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

        private readonly double[]  _tableData;

        #endregion

        #region Common Methods

        public sealed override void Clear()
        {         
            for (int i = 0; i < RecordCount; ++i)
            {
                _tableData[i] = 0;
            }

            MaxHeight = 12;
        }

        public double GetFlow(int recordIndex)
        {
            return _tableData[recordIndex];
        }

        public void SetFlow(int recordIndex, double value)
        {
            _tableData[recordIndex] = value;
        }

        public double MaxFlow
        {
            get { return GetMaxColumnValue(); }
        }

        #endregion

        #region Specific Methods

        /// <summary>
        /// Each flow is narrowed to float and written as its four BitConverter bytes in the
        /// machine's byte order. The result is 60 × 4 = 240 bytes in record order, and MaxHeight is
        /// not included.
        /// </summary>
        public override byte[] GetBytes()
        {
            var singles = new List<float>();
            for (int i = 0; i < RecordCount; ++i)
            {
                singles.Add((float) _tableData[i]);
            }

            using (var ms = new MemoryStream())
            {
                foreach (var value in singles)
                {
                    byte[] bytes = BitConverter.GetBytes(value);
                    ms.WriteByte(bytes[0]);
                    ms.WriteByte(bytes[1]);
                    ms.WriteByte(bytes[2]);
                    ms.WriteByte(bytes[3]);
                }

                return ms.ToArray();
            }
        }

        #endregion
    }
}
