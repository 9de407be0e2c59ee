/*
 * Estimates open-channel flow in gallons per minute from the water level alone, using the Manning
 * equation for circular, rectangular, trapezoidal or U-shaped conduits. Init checks the inputs,
 * records the shape, precomputes that shape's geometry in feet and sets the matching device ID.
 * FlowGPM then works out the wetted area and perimeter at the given level and applies the
 * roughness and slope. The velocity passed to FlowGPM is not used. FlowGPM throws until Init
 * succeeds and returns 0 on any failure inside the calculation.
 */
using System;
using System.Text;

namespace Modbus.Garlavia.NBL.PrimaryDevice
{
    /// <summary>
    /// Data maintaining and calc for mannings
    /// </summary>
    public class TManning : TPrimaryDevice, IPrimaryDevice
    {
        #region Private Field Members
        /// <summary>
        /// Reset to Manning_Circular at the start of every Init and changed only by the shape
        /// switch.
        /// </summary>
        private ePrimaryDeviceID m_PrimaryDeviceType;

        private double m_Diam_WidthIN;

        private double m_HeightIN;

        private double m_TopIN;

        private eManningShape m_Shape;

        private double m_SedimentIN;

        /// <summary>
        /// Used directly under a square root in FlowGPM. Init rejects values above 1.0.
        /// </summary>
        private double m_Slope;

        private double m_Roughness;

        private bool m_IsValid;

        /// <summary>
        /// Level cap in feet for the circular shape, 0.9 of the diameter. Higher levels are clamped
        /// before the area and perimeter are found.
        /// </summary>
        private double m_MaxCircLevFT;

        /// <summary>
        /// Radius in feet for the circular and U-shaped shapes. For the rectangular shape it holds
        /// the full channel width in feet.
        /// </summary>
        private double m_RadiusFT;

        /// <summary>
        /// Angle of the trapezoid side wall from vertical, in radians: atan of half the width
        /// difference over the height.
        /// </summary>
        private double m_Angle;

        /// <summary>
        /// Trapezoid bottom width in feet, used only by the trapezoidal branch.
        /// </summary>
        private double m_TrapBottomFT;
        #endregion Private Field Members

        #region Public Constructors
        /// <summary>
        /// Contructor
        /// </summary>
        public TManning()
        {
            m_PrimaryDeviceType = ePrimaryDeviceID.Manning_Circular;

            m_Diam_WidthIN = 0.0;
            m_HeightIN = 0.0;
            m_TopIN = 0.0;
            m_Shape = eManningShape.Circular;
            m_SedimentIN = 0.0;
            m_Slope = 0.0;
            m_Roughness = 0.0;
            m_IsValid = false;
            m_MaxCircLevFT = 0.0;
            m_RadiusFT = 0.0;
            m_Angle = 0.0;
            m_TrapBottomFT = 0.0;
        }
        #endregion Public Constructors

        #region Public Methods

        /// <summary>
        /// Initialize the mannings data
        /// </summary>
        /// <param name="diam_WidthIN">For circular and U-shaped, specify diameter (IN), for rectangular and trapezoidal, specify width (IN)</param>
        /// <param name="heightIN">Specify height (IN) for rectangular and trapezoidal, ignored for circular and U-shaped</param>
        /// <param name="topIN">Specify top (IN) for trapezoidal, ignored for circular, rectangular and U-shaped</param>
        /// <param name="sedimentIN">Specify sediment (IN) for all shapes</param>
        /// <param name="pipeShape">The pipe shape (circular, rectangular, trapezoidal or U-shaped)</param>
        /// <param name="pipeSlope">The pipe slope (in/ft)</param>
        /// <param name="rough">Roughness</param>
        /// <returns>true if successful, false on any error and instance is not valid</returns>
        public bool Init(double diam_WidthIN, double heightIN, double topIN, double sedimentIN, short pipeShape, double pipeSlope, double rough)
        {
            // All state is reset first, so a failed call leaves the instance invalid with no
            // geometry from an earlier call.
            m_PrimaryDeviceType = ePrimaryDeviceID.Manning_Circular;

            m_Diam_WidthIN = 0.0;
            m_HeightIN = 0.0;
            m_TopIN = 0.0;
            m_Shape = eManningShape.Circular;
            m_SedimentIN = 0.0;
            m_Slope = 0.0;
            m_Roughness = 0.0;
            m_IsValid = false;
            m_MaxCircLevFT = 0.0;
            m_RadiusFT = 0.0;
            m_Angle = 0.0;
            m_TrapBottomFT = 0.0;

            // Sediment is only checked against diameter/width, not height, and is stored here but
            // not used by the Manning flow calculation. Roughness must be greater than zero.
            if (diam_WidthIN < 0.01 || sedimentIN < 0.0 || diam_WidthIN <= sedimentIN || pipeSlope > 1.0 || rough <= 0.0 || rough > 1.0)
                return false; //error

            try
            {

                m_Diam_WidthIN = diam_WidthIN;
                m_HeightIN = heightIN;
                m_TopIN = topIN;
                // Any short converts to the enum without error. A value outside the four shapes
                // reaches the default case and fails Init.
                m_Shape = (eManningShape)pipeShape;
                m_SedimentIN = sedimentIN;
                m_Slope = pipeSlope;
                m_Roughness = rough;

                switch (m_Shape)
                {
                    case eManningShape.Circular:
                        m_PrimaryDeviceType = ePrimaryDeviceID.Manning_Circular;
                        // Inches are divided by 12 to give feet. Example: a 24 in diameter gives a
                        // radius of 1 ft and a level cap of 1.8 ft.
                        double lDia = m_Diam_WidthIN / 12.0;
                        m_RadiusFT = lDia / 2.0;
                        m_MaxCircLevFT = lDia * 0.9;
                        break;

                    case eManningShape.Rectangular:
                        m_PrimaryDeviceType = ePrimaryDeviceID.Manning_Rectangular;
                        m_RadiusFT = m_Diam_WidthIN / 12.0;
                        break;

                    case eManningShape.Trapezoidal:
                        m_PrimaryDeviceType = ePrimaryDeviceID.Manning_Trapezoidal;
                        double lTopFT = m_TopIN / 12.0;
                        double lHeightFT = m_HeightIN / 12.0;
                        m_TrapBottomFT = m_Diam_WidthIN / 12.0;
                        // Example: bottom 12 in, top 36 in and height 24 in give atan(((3 - 1) /
                        // 2) / 2) = atan(0.5) ≈ 0.4636 rad.
                        m_Angle = Math.Atan(((lTopFT - m_TrapBottomFT) / 2.0) / (lHeightFT));
                        break;

                    case eManningShape.U_Shaped:
                        m_PrimaryDeviceType = ePrimaryDeviceID.Manning_UShaped;
                        m_RadiusFT = (m_Diam_WidthIN / 12.0) / 2.0;
                        break;

                    default:
                        // Unknown shape: the fields set above stay, but m_IsValid remains false.
                        return false;
                }

                m_IsValid = true;

                return true;
            }

            catch //cover everything
            {
                m_IsValid = false;
                return false;
            }
        }
        #endregion Public Methods

        #region Public Properties

        /// <summary>
        /// Diameter / width (inch)
        /// </summary>
        public double Diam_WidthIN
        {
            get { return m_Diam_WidthIN; }
        }

        /// <summary>
        /// Height (inch)
        /// </summary>
        public double HeightIN
        {
            get { return m_HeightIN; }
        }

        /// <summary>
        /// Top (inch)
        /// </summary>
        public double TopIN
        {
            get { return m_TopIN; }
        }

        /// <summary>
        /// The shape
        /// </summary>
        public eManningShape Shape
        {
            get { return m_Shape; }
        }

        /// <summary>
        /// Sediment (inch)
        /// </summary>
        public double SedimentIN
        {
            get { return m_SedimentIN; }
        }

        /// <summary>
        /// Slope
        /// </summary>
        public double Slope
        {
            get { return m_Slope; }
        }

        /// <summary>
        /// Rough
        /// </summary>
        public double Roughness
        {
            get { return m_Roughness; }
        }

        /// <summary>
        /// No error
        /// </summary>
        public bool IsValid
        {
            get { return m_IsValid; }
        }

        /// <summary>
        /// Device ID
        /// </summary>
        public ePrimaryDeviceID PrimaryDeviceType
        {
            get { return m_PrimaryDeviceType; }
        }
        #endregion Public Properties

        #region Public Methods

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
            // Levels under 0.01 in give zero flow before any geometry is computed.
            if (levelIN < 0.01)
                return 0.0;

            try
            {
                double lLevelFT = TDataConverter.ConvertDistance(levelIN, TNBLUnits.eNBLUnitID.Inches, TNBLUnits.eNBLUnitID.Feet);
                double lcalc_A = 0.0;
                double lcalc_P = 0.0;
                double lcalc_Q = 0.0;

                switch (m_Shape)
                {
                    case eManningShape.Circular:
                        // Only the circular shape caps the level. The other shapes use the raw
                        // level with no height limit.
                        if (lLevelFT > m_MaxCircLevFT)
                            lLevelFT = m_MaxCircLevFT;
                        // A is the circular segment below the water and P is the wetted arc
                        // 2r·acos((r - h) / r). Example: r = 1 ft and h = 1 ft give A = π/2 ≈
                        // 1.571 ft² and P = π ≈ 3.142 ft.
                        lcalc_A = m_RadiusFT * m_RadiusFT * Math.Acos((m_RadiusFT - lLevelFT) / m_RadiusFT)
                                  - (m_RadiusFT - lLevelFT) * Math.Sqrt(2.0 * m_RadiusFT * lLevelFT - lLevelFT * lLevelFT);
                        lcalc_P = 2.0 * m_RadiusFT * Math.Acos((m_RadiusFT - lLevelFT) / m_RadiusFT);
                        break;

                    case eManningShape.Rectangular:
                        // m_RadiusFT is the width here. The area is width × level, and the wetted
                        // perimeter is the two walls plus the floor.
                        lcalc_A = m_RadiusFT * lLevelFT;
                        lcalc_P = 2.0 * lLevelFT + m_RadiusFT;
                        break;

                    case eManningShape.Trapezoidal:
                        // Each side wall wets level / cos(angle), and the mean water width is
                        // bottom + level × tan(angle). Example: bottom 1 ft, angle atan(0.5) and
                        // level 1 ft give P = 2 / 0.894 + 1 ≈ 3.236 ft and A = 1 × (0.5 + 1) = 1.5
                        // ft².
                        lcalc_P = 2.0 * lLevelFT / Math.Cos(m_Angle) + m_TrapBottomFT;
                        lcalc_A = lLevelFT * (lLevelFT * Math.Tan(m_Angle) + m_TrapBottomFT);
                        break;

                    case eManningShape.U_Shaped:
                        // Up to the radius, the rounded bottom behaves like a circular pipe. Above
                        // it, each foot of level adds 2r of area and 2 ft of perimeter from the
                        // straight walls.
                        if (lLevelFT <= m_RadiusFT)
                        {
                            lcalc_A = m_RadiusFT * m_RadiusFT * Math.Acos((m_RadiusFT - lLevelFT) / m_RadiusFT)
                                      - (m_RadiusFT - lLevelFT) * Math.Sqrt(2.0 * m_RadiusFT * lLevelFT - lLevelFT * lLevelFT);
                            lcalc_P = 2.0 * m_RadiusFT * Math.Acos((m_RadiusFT - lLevelFT) / m_RadiusFT);
                        }
                        else
                        {
                            lcalc_A = Math.PI * m_RadiusFT * m_RadiusFT / 2.0 + 2.0 * m_RadiusFT * (lLevelFT - m_RadiusFT);
                            lcalc_P = Math.PI * m_RadiusFT + 2.0 * (lLevelFT - m_RadiusFT);
                        }
                        break;

                    default:
                        return 0.0;
                }

                // A zero area or perimeter returns 0 here instead of reaching the division by the
                // perimeter term.
                if ((lcalc_A <= 0.0) || (lcalc_P <= 0.0))
                    return 0.0;

                // Manning equation in US units, Q = 1.49 / n × A × R^(2/3) × √S with R = A / P,
                // written as A^(5/3) / P^(2/3). Example: A = 1.571, P = 3.142, n = 0.013 and S =
                // 0.01 give about 114.6 × 0.990 × 0.1 ≈ 11.3 ft³/s.
                lcalc_Q = 1.49 / m_Roughness * (Math.Pow(lcalc_A, 5.0 / 3.0) / Math.Pow(lcalc_P, 2.0 / 3.0)) * Math.Sqrt(m_Slope);
                if (lcalc_Q < 0.0)
                    lcalc_Q = 0.0;

                return TDataConverter.Convert(lcalc_Q, TNBLUnits.eNBLUnitID.CubicFeetPerSecond, TNBLUnits.eNBLUnitID.GallonsPerMinute);
            }

            catch
            {
                // Any exception during the calculation is reported as zero flow instead of being
                // thrown.
                return 0.0;
            }
        }
        #endregion Public Methods

        #region Public Enum

        /// <summary>
        /// Defined mannings shapes
        /// </summary>
        public enum eManningShape : int
        {
            /// <summary>
            /// Circular
            /// </summary>
            Circular = 0,

            /// <summary>
            /// Rectangular
            /// </summary>
            Rectangular = 1,

            /// <summary>
            /// Trapezoidal
            /// </summary>
            Trapezoidal = 2,

            /// <summary>
            /// U-shaped
            /// </summary>
            U_Shaped = 3
        }
        #endregion Public Enum
    }
}
