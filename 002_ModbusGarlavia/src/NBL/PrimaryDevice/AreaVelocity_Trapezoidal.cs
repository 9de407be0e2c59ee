/*
 * Computes flow in gallons per minute through a trapezoidal channel by the area-velocity method.
 * Init checks the dimensions given in inches, converts them to feet, and caches the side slope and
 * the area taken up by sediment. FlowGPM then multiplies the wetted area above the sediment by the
 * measured velocity. CalcAreaSQFT serves both steps and reads the cached feet values, so its
 * results only mean something after a successful Init. Until then, FlowGPM throws.
 */
using System;
using System.Text;

namespace Modbus.Garlavia.NBL.PrimaryDevice
{
    /// <summary>
    /// Class for trapezoidal field calc using area velocity method
    /// </summary>
    public class AreaVelocity_Trapezoidal : TPrimaryDevice, IPrimaryDevice
    {
        #region Private Field Members
        private double m_BottomWidthIN;

        private double m_TopWidthIN;

        private double m_HeightIN;

        private double m_SedimentIN;

        private bool m_IsValid;

        private double m_BottomWidthFT;

        private double m_TopWidthFT;

        private double m_HeightFT;

        /// <summary>
        /// How much wider the channel gets per foot of height, (top - bottom) / height. Init
        /// rejects a negative value, so the channel never narrows upward.
        /// </summary>
        private double m_Slope;

        /// <summary>
        /// Area in square feet below the sediment line, subtracted from every wetted area in
        /// FlowGPM.
        /// </summary>
        private double m_SedimentAreaSQFT;
        #endregion Private Field Members

        #region Public Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        public AreaVelocity_Trapezoidal()
        {
            m_BottomWidthIN = 0.0;
            m_TopWidthIN = 0.0;
            m_HeightIN = 0.0;
            m_SedimentIN = 0.0;
            m_Slope = 0.0;
            m_SedimentAreaSQFT = 0.0;
            m_IsValid = false;
        }
        #endregion Public Constructors

        #region Public Methods

        /// <summary>
        /// Initialize the trapezoidal field data
        /// </summary>
        /// <param name="bottomWidthIN">Bottom width (IN)</param>
        /// <param name="topWidthIN">Top width (IN)</param>
        /// <param name="heightIN">Height (IN)</param>
        /// <param name="sedimentIN">Sediment (IN)</param>
        /// <returns>True if successful, false on any error and instance is not valid</returns>
        public bool Init(double bottomWidthIN, double topWidthIN, double heightIN, double sedimentIN)
        {
            // Every field is reset first, so a failed call keeps nothing from an earlier
            // successful Init and IsValid stays false.
            m_BottomWidthIN = 0.0;
            m_TopWidthIN = 0.0;
            m_HeightIN = 0.0;
            m_SedimentIN = 0.0;
            m_BottomWidthFT = 0.0;
            m_TopWidthFT = 0.0;
            m_HeightFT = 0.0;
            m_Slope = 0.0;
            m_SedimentAreaSQFT = 0.0;
            m_IsValid = false;

            // Each dimension must be at least 0.01 in, and sediment must be non-negative and
            // strictly below the full height. This also keeps the height divisor of the slope
            // above zero.
            if (heightIN < 0.01 || bottomWidthIN < 0.01 || topWidthIN < 0.01 || sedimentIN < 0.0 || heightIN <= sedimentIN)
                return false;

            m_BottomWidthIN = bottomWidthIN;
            m_TopWidthIN = topWidthIN;
            m_HeightIN = heightIN;
            m_SedimentIN = sedimentIN;

            m_BottomWidthFT = TDataConverter.ConvertDistance(m_BottomWidthIN, TNBLUnits.eNBLUnitID.Inches, TNBLUnits.eNBLUnitID.Feet);
            m_TopWidthFT = TDataConverter.ConvertDistance(m_TopWidthIN, TNBLUnits.eNBLUnitID.Inches, TNBLUnits.eNBLUnitID.Feet);
            m_HeightFT = TDataConverter.ConvertDistance(m_HeightIN, TNBLUnits.eNBLUnitID.Inches, TNBLUnits.eNBLUnitID.Feet);
            // Example: bottom 1 ft, top 3 ft and height 2 ft give slope (3 - 1) / 2 = 1, so the
            // width grows one foot per foot of level.
            m_Slope = (m_TopWidthFT - m_BottomWidthFT) / m_HeightFT;
            // Must run after the slope and widths are set, because CalcAreaSQFT reads them.
            m_SedimentAreaSQFT = CalcAreaSQFT(m_SedimentIN);
            // A top narrower than the bottom fails here. The fields already set are kept, but the
            // instance stays invalid.
            if (m_Slope < 0.0)
                return false;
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
            if (levelIN < 0.01)
                return 0.0;

            double lLevelFT = TDataConverter.ConvertDistance(levelIN, TNBLUnits.eNBLUnitID.Inches, TNBLUnits.eNBLUnitID.Feet);
            // Water above the channel height adds no area, so the level is clamped to the height.
            if (lLevelFT > m_HeightFT)
                lLevelFT = m_HeightFT;

            // Mean of the bottom width and the width at this level (bottom + slope × level), times
            // the level. With the example above at level 1 ft: (1 × 1 + 1 + 1) / 2 × 1 = 1.5 ft².
            return (m_Slope * lLevelFT + m_BottomWidthFT + m_BottomWidthFT) / 2.0 * lLevelFT;
        }
        #endregion Public Methods

        #region Public Properties

        /// <summary>
        /// Bottom width (inch)
        /// </summary>
        public double BottomWidthIN
        {
            get { return m_BottomWidthIN; }
        }

        /// <summary>
        /// Top width (inch)
        /// </summary>
        public double TopWidthIN
        {
            get { return m_TopWidthIN; }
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

            // Net flowing cross-section: the area up to the level minus the area filled by
            // sediment.
            double lArea = CalcAreaSQFT(levelIN) - m_SedimentAreaSQFT;

            // Area in ft² times velocity in ft/s gives ft³/s, and the sign follows the velocity.
            double lQ = lArea * velocityFPS;
            return TDataConverter.Convert(lQ, TNBLUnits.eNBLUnitID.CubicFeetPerSecond, TNBLUnits.eNBLUnitID.GallonsPerMinute);
        }

        /// <summary>
        /// Get device ID
        /// </summary>
        public ePrimaryDeviceID PrimaryDeviceType
        {
            get { return ePrimaryDeviceID.AreaVelocity_Trapezoidal; }
        }
        #endregion
    }
}
