using System;
using System.Text;

namespace Modbus.Garlavia.NBL.PrimaryDevice
{
    /// <summary>
    /// Class for circular field calc using area velocity method
    /// </summary>
    public class TAreaVelocity_Circular : TPrimaryDevice, IPrimaryDevice
    {
        #region Private Field Members
        private double m_DiameterIN;

        private double m_SedimentIN;

        private bool m_IsValid;

        private double m_DiameterFT;

        private double m_SedimentAreaSQFT;
        #endregion Private Field Members

        #region Public Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        public TAreaVelocity_Circular()
        {
            m_DiameterIN = 0.0;
            m_SedimentIN = 0.0;
            m_DiameterFT = 0.0;
            m_SedimentAreaSQFT = 0.0;
            m_IsValid = false;
        }
        #endregion Public Constructors

        #region Public Methods

        /// <summary>
        /// Initialize the circular field data
        /// </summary>
        /// <param name="diameterIN">Diameter (IN)</param>
        /// <param name="sedimentIN">Sediment (IN)</param>
        /// <returns>True if successful, false on any error and instance is not valid</returns>
        public bool Init(double diameterIN, double sedimentIN)
        {
            // Reset first so a failed Init cannot leave values from an earlier configuration.
            m_DiameterIN = 0.0;
            m_SedimentIN = 0.0;
            m_DiameterFT = 0.0;
            m_SedimentAreaSQFT = 0.0;
            m_IsValid = false;

            if (diameterIN < 0.01 || sedimentIN < 0.0 || diameterIN <= sedimentIN)
                return false;

            m_DiameterIN = diameterIN;
            m_SedimentIN = sedimentIN;

            m_DiameterFT = TDataConverter.ConvertDistance(m_DiameterIN, TNBLUnits.eNBLUnitID.Inches, TNBLUnits.eNBLUnitID.Feet);
            // Must follow setting the diameter in feet, because CalcAreaSQFT divides by it.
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
            // Clamped to the diameter so the acos argument stays within -1 to 1.
            if (lLevelFT > m_DiameterFT)
                lLevelFT = m_DiameterFT; ;

            // Central angle of the wetted segment, from 0 (empty) to 2*pi (full).
            double lPie = 2.0 * Math.Acos(1.0 - (2.0 * lLevelFT / m_DiameterFT));
            // Segment area D^2/8 * (theta - sin theta). At half full, theta = pi gives pi*D^2/8;
            // at full it gives pi*D^2/4.
            return m_DiameterFT * m_DiameterFT / 8.0 * (lPie - Math.Sin(lPie));
        }
        #endregion Public Methods

        #region Public Properties

        /// <summary>
        /// Diameter (inch)
        /// </summary>
        public double DiameterIN
        {
            get { return m_DiameterIN; }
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

            // Wetted area minus the sediment segment; below the sediment level this goes negative.
            double lArea = CalcAreaSQFT(levelIN) - m_SedimentAreaSQFT;

            double lQ = lArea * velocityFPS;
            return TDataConverter.Convert(lQ, TNBLUnits.eNBLUnitID.CubicFeetPerSecond, TNBLUnits.eNBLUnitID.GallonsPerMinute);
        }

        /// <summary>
        /// Get device ID
        /// </summary>
        public ePrimaryDeviceID PrimaryDeviceType
        {
            get { return ePrimaryDeviceID.AreaVelocity_Circular; }
        }
        #endregion
    }
}
