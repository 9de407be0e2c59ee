using System;
using System.Collections.Generic;
using System.Text;

namespace Modbus.Garlavia.NBL.PrimaryDevice
{
    /// <summary>
    /// Class for odd field calc using area velocity method
    /// </summary>
    public class AreaVelocity_Odd : TPrimaryDevice, IPrimaryDevice
    {
        #region Private Field Members
        /// <summary>
        /// Private copy of the caller's table, so later changes to the caller's table do not affect
        /// this instance.
        /// </summary>
        private TOddShapeTable m_Table;
        private bool m_IsValid;
        #endregion Private Field Members

        #region Public Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        public AreaVelocity_Odd()
        {
            m_Table = new TOddShapeTable();
            m_IsValid = false;
        }
        #endregion Public Constructors

        #region Public Methods

        /// <summary>
        /// Initialize the odd field data
        /// </summary>
        /// <param name="table">Table of data points</param>
        /// <returns>True if successful, false on any error and instance is not valid</returns>
        public bool Init(TOddShapeTable table)
        {
            // Cleared before copying so that rows from an earlier Init cannot survive into a table
            // that has fewer rows.
            m_IsValid = false;

            m_Table.Clear();

            m_Table.MaxHeightIN = table.MaxHeightIN;

            IList<TOddShapeTable.TTableRecord> lTempIList = table.TableRecords;
            TOddShapeTable.TTableRecord lRecord;

            for (Int16 i = 0; i < lTempIList.Count; i++)
            {
                lRecord = lTempIList[i];

                // Row index is Int16, matching the SetRecord and GetBadRecord signatures.
                m_Table.SetRecord(i, lRecord.AreaSQIN, lRecord.Multiplier);
            }

            //unused rows at end of table are filled with TEMPTY, must return error if bad row found before that point
            Int16 lBadRow;
            // A non-negative index marks the first bad row; trailing unused rows do not count as
            // bad.
            m_Table.GetBadRecord(out lBadRow);
            if (lBadRow >= 0)
                return false;

            m_IsValid = true;

            return true;
        }
        #endregion Public Methods

        #region Public Properties

        /// <summary>
        /// No error
        /// </summary>
        public bool IsValid
        {
            get { return m_IsValid; }
        }
        #endregion Public Properties

        #region IPrimaryDevice Members

        /// <summary>
        /// Calc GPM
        /// </summary>
        /// <param name="levelIN">Level (IN)</param>
        /// <param name="velocityFPS">Velocity (ft/s)</param>
        /// <returns>GPM</returns>
        public double FlowGPM(double levelIN, double velocityFPS)
        {
            if (!m_IsValid)
                throw new Exception("Primary device has not been initialized");
            if (levelIN < 0.01)
                return 0.0;

            // Area and velocity multiplier are interpolated from the table at the measured level
            // in inches.
            TOddShapeTable.TTableRecord lRec = m_Table.GetInterpolatedData(levelIN);

            // The table multiplier corrects the measured velocity for the level before it is
            // applied to the area.
            velocityFPS *= lRec.Multiplier;

            // Near-zero corrected velocity in either direction is reported as no flow; negative
            // velocities above this threshold give negative flow.
            if (Math.Abs(velocityFPS) < 0.01)
                return 0.0; 

            // Table area is stored in square inches, so it is converted to square feet before
            // multiplying by ft/s.
            double lQ = TDataConverter.Convert(lRec.AreaSQIN, TNBLUnits.eNBLUnitID.SquareInches, TNBLUnits.eNBLUnitID.SquareFeet) * velocityFPS;
            return TDataConverter.Convert(lQ, TNBLUnits.eNBLUnitID.CubicFeetPerSecond, TNBLUnits.eNBLUnitID.GallonsPerMinute);
        }

        /// <summary>
        /// Get device ID
        /// </summary>
        public ePrimaryDeviceID PrimaryDeviceType
        {
            get { return ePrimaryDeviceID.AreaVelocity_Odd; }
        }
        #endregion
    }
}
