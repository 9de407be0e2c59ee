/*
 * Computes flow in gallons per minute for a U-shaped channel, which has a semicircular bottom
 * under vertical walls, by the area-velocity method. Init checks the diameter, height and
 * sediment, stores the radius and height in feet, and caches the area under the sediment. FlowGPM
 * takes the wetted area from CalcAreaSQFT, subtracts that cached area and multiplies by velocity.
 * FlowGPM throws until Init succeeds.
 */
using System;
using System.Text;

namespace Modbus.Garlavia.NBL.PrimaryDevice
{
    /// <summary>
    /// Class for U-shaped field calc using area velocity method
    /// </summary>
    public class AreaVelocity_UShaped : TPrimaryDevice, IPrimaryDevice
    {
        #region Private Field Members
        private double m_BottomDiameterIN;

        private double m_HeightIN;

        private double m_SedimentIN;

        private bool m_IsValid;

        /// <summary>
        /// Half the bottom diameter in feet. It is both the semicircle radius and half the width of
        /// the straight-walled part.
        /// </summary>
        private double m_BottomRadiusFT;

        private double m_HeightFT;

        /// <summary>
        /// Area in ft² under the sediment line, subtracted in FlowGPM.
        /// </summary>
        private double m_SedimentAreaSQFT;
        #endregion Private Field Members

        #region Public Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        public AreaVelocity_UShaped()
        {
            m_BottomDiameterIN = 0.0;
            m_HeightIN = 0.0;
            m_SedimentIN = 0.0;
            m_BottomRadiusFT = 0.0;
            m_HeightFT = 0.0;
            m_SedimentAreaSQFT = 0.0;
            m_IsValid = false;
        }
        #endregion Public Constructors

        #region Public Methods

        /// <summary>
        /// Initialize the U-shaped field data
        /// </summary>
        /// <param name="bottomDiameterIN">Bottom diameter (IN)</param>
        /// <param name="heightIN">Height (IN)</param>
        /// <param name="sedimentIN">Sediment (IN)</param>
        /// <returns>True if successful, false on any error and instance is not valid</returns>
        public bool Init(double bottomDiameterIN, double heightIN, double sedimentIN)
        {
            // Fields are cleared first so that a rejected call leaves an invalid instance with no
            // earlier geometry.
            m_BottomDiameterIN = 0.0;
            m_HeightIN = 0.0;
            m_SedimentIN = 0.0;
            m_BottomRadiusFT = 0.0;
            m_HeightFT = 0.0;
            m_SedimentAreaSQFT = 0.0;
            m_IsValid = false;

            // Height is not checked on its own, but sediment ≥ 0 together with height > sediment
            // forces a positive height.
            if (bottomDiameterIN < 0.01 || sedimentIN < 0.0 || heightIN <= sedimentIN)
                return false;

            m_BottomDiameterIN = bottomDiameterIN;
            m_HeightIN = heightIN;
            m_SedimentIN = sedimentIN;

            m_BottomRadiusFT = TDataConverter.ConvertDistance(m_BottomDiameterIN, TNBLUnits.eNBLUnitID.Inches, TNBLUnits.eNBLUnitID.Feet) / 2.0;
            m_HeightFT = TDataConverter.ConvertDistance(m_HeightIN, TNBLUnits.eNBLUnitID.Inches, TNBLUnits.eNBLUnitID.Feet);
            // The radius and height must be set first, because CalcAreaSQFT reads them.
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
            if (levelIN < 0.01)
                return 0.0;

            double lLevelFT = TDataConverter.ConvertDistance(levelIN, TNBLUnits.eNBLUnitID.Inches, TNBLUnits.eNBLUnitID.Feet);
            // The level is clamped to the channel height. When the height is below the radius, the
            // area therefore stays within the rounded bottom.
            if (lLevelFT > m_HeightFT)
                lLevelFT = m_HeightFT;

            double lArea;
            // Above the radius, the area is half a circle plus a rectangle 2r wide. Example: r = 1
            // ft at level 1.5 ft gives π/2 + 2 × 1 × 0.5 ≈ 2.571 ft². Otherwise it is the
            // circular-segment area. At level = r both branches give πr²/2, so the area is
            // continuous.
            if (lLevelFT > m_BottomRadiusFT)
                lArea = Math.PI * m_BottomRadiusFT * m_BottomRadiusFT / 2.0 + 2.0 * m_BottomRadiusFT * (lLevelFT - m_BottomRadiusFT);
            else
                lArea = m_BottomRadiusFT * m_BottomRadiusFT * Math.Acos((m_BottomRadiusFT - lLevelFT) / m_BottomRadiusFT)
                          - (m_BottomRadiusFT - lLevelFT) * Math.Sqrt(2.0 * m_BottomRadiusFT * lLevelFT - lLevelFT * lLevelFT);

            return lArea;
        }
        #endregion Public Methods

        #region Public Properties

        /// <summary>
        /// Bottom diameter (inch)
        /// </summary>
        public double BottomDiameterIN
        {
            get { return m_BottomDiameterIN; }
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

            // Net area above the sediment times velocity gives ft³/s, which is then converted to
            // gallons per minute.
            double lArea = CalcAreaSQFT(levelIN) - m_SedimentAreaSQFT ;
            double lQ = lArea * velocityFPS;
            return TDataConverter.Convert(lQ, TNBLUnits.eNBLUnitID.CubicFeetPerSecond, TNBLUnits.eNBLUnitID.GallonsPerMinute);
        }

        /// <summary>
        /// Get device ID
        /// </summary>
        public ePrimaryDeviceID PrimaryDeviceType
        {
            get { return ePrimaryDeviceID.AreaVelocity_UShaped; }
        }
        #endregion
    }
}
