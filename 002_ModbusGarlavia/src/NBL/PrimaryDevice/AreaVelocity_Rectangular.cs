using System;
using System.Text;

namespace Modbus.Garlavia.NBL.PrimaryDevice
{
    /// <summary>
    /// Class for rectangular field calc using area velocity method
    /// </summary>
    public class AreaVelocity_Rectangular : TPrimaryDevice, IPrimaryDevice
    {
        #region Private Field Members
        private double m_WidthIN;

        private double m_HeightIN;

        private double m_SedimentIN;

        private bool m_IsValid;

        private double m_WidthFT;

        private double m_HeightFT;

        private double m_SedimentAreaSQFT;
        #endregion Private Field Members

        #region Public Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        public AreaVelocity_Rectangular()
        {
            m_WidthIN = 0.0;
            m_HeightIN = 0.0;
            m_SedimentIN = 0.0;
            m_WidthFT = 0.0;
            m_HeightFT = 0.0;
            m_SedimentAreaSQFT = 0.0;
            m_IsValid = false;
        }
        #endregion Public Constructors

        #region Public Methods

        /// <summary>
        /// Initialize the rectangle field data
        /// </summary>
        /// <param name="widthIN">Width (IN)</param>
        /// <param name="heightIN">Height (IN)</param>
        /// <param name="sedimentIN">Sediment (IN)</param>
        /// <returns>True if successful, false on any error and instance is not valid</returns>
        public bool Init(double widthIN, double heightIN, double sedimentIN)
        {
            // Reset first so a failed Init leaves the instance invalid with zero geometry.
            m_WidthIN = 0.0;
            m_HeightIN = 0.0;
            m_SedimentIN = 0.0;
            m_WidthFT = 0.0;
            m_HeightFT = 0.0;
            m_SedimentAreaSQFT = 0.0;
            m_IsValid = false;

            // Sediment must be below the channel height, otherwise no flow area remains.
            if (widthIN < 0.01 || heightIN < 0.01 || sedimentIN < 0.0 || heightIN <= sedimentIN)
                return false;

            m_WidthIN = widthIN;
            m_HeightIN = heightIN;
            m_SedimentIN = sedimentIN;

            m_WidthFT = TDataConverter.ConvertDistance(m_WidthIN, TNBLUnits.eNBLUnitID.Inches, TNBLUnits.eNBLUnitID.Feet);
            m_HeightFT = TDataConverter.ConvertDistance(m_HeightIN, TNBLUnits.eNBLUnitID.Inches, TNBLUnits.eNBLUnitID.Feet);
            // Computed after the width and height in feet are set, because CalcAreaSQFT depends on
            // both.
            m_SedimentAreaSQFT = CalcAreaSQFT(m_SedimentIN);
            m_IsValid = true;

            return true;
        }

        /// <summary>
        /// Calc area (ft^2)
        /// </summary>
        /// <param name="levelIN">Level to calc (IN)</param>
        /// <returns>Area (ft^2)</returns>
        public double CalcAreaSQFT(double levelIN)
        {
            // Below 0.01 in the area is zero; this also makes the sediment area zero when there is
            // no sediment.
            if (levelIN < 0.01)
                return 0.0;

            double lLevelFT = TDataConverter.ConvertDistance(levelIN, TNBLUnits.eNBLUnitID.Inches, TNBLUnits.eNBLUnitID.Feet);
            // Levels above the channel height are clamped, so the area cannot exceed width times
            // height.
            if (lLevelFT > m_HeightFT)
                lLevelFT = m_HeightFT;

            // Example: width 24 in (2 ft), level 6 in (0.5 ft) gives 1.0 sq ft.
            return lLevelFT * m_WidthFT;
        }
        #endregion Public Methods

        #region Public Properties

        /// <summary>
        /// Width (inch)
        /// </summary>
        public double WidthIN
        {
            get { return m_WidthIN; }
        }

        /// <summary>
        /// Height (inch)
        /// </summary>
        public double HeightIN
        {
            get { return m_HeightIN; }
        }

        /// <summary>
        /// Sediment (inch)
        /// </summary>
        public double SedimentIN
        {
            get { return m_SedimentIN; }
        }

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

            // Sediment area is subtracted from the wetted area. A level below the sediment makes
            // the area negative, and so does the flow.
            double area = CalcAreaSQFT(levelIN) - m_SedimentAreaSQFT;
            // The sign follows velocityFPS, so reverse flow gives a negative result.
            double lQ = area * velocityFPS;
            return TDataConverter.Convert(lQ, TNBLUnits.eNBLUnitID.CubicFeetPerSecond, TNBLUnits.eNBLUnitID.GallonsPerMinute);
        }

        /// <summary>
        /// Get device ID
        /// </summary>
        public ePrimaryDeviceID PrimaryDeviceType
        {
            get { return ePrimaryDeviceID.AreaVelocity_Rectangular; }
        }
        #endregion
    }
}
