/*
 * Computes open-channel flow with Manning's equation in US customary units for a U-shaped channel.
 * The channel is a semicircular bottom of the given diameter topped by vertical walls. Initialize
 * checks the diameter, total height, slope and roughness and caches the radius in feet.
 * CalculateArea finds the wetted area and also stores Theta, the central angle of the wetted arc.
 * CalculateFlow calls CalculateArea first and then reads Theta for the wetted perimeter, so Theta
 * is current only right after CalculateArea. All results are Error until Initialize succeeds.
 */
using System;

namespace Garlavia.Melmedor.PrimaryDevice
{
    /// <summary>
    /// Defines the ManningUShape primary device functionality
    /// </summary>
    public class ManningUShape : PrimaryDeviceBase
    {
        #region Constants

        /// <summary>
        /// The diameter must be strictly positive, the slope must lie in (0, 1] and the roughness
        /// in [0.001, 0.750].
        /// </summary>
        private const double MIN_DIAM_INCHES = 0.0;
        private const double MIN_SLOPE = 0.0;
        private const double MAX_SLOPE = 1.0;
        private const double MIN_ROUGHNESS_COEF = 0.001;
        private const double MAX_ROUGHNESS_COEF = 0.750;

        /// <summary>
        /// This is the lower clamp for the level; HeightInches is the upper clamp.
        /// </summary>
        private const double MIN_LVL_INCHES = 0.0;
        private const double MIN_FLOW_CFS   = 0.0;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        public ManningUShape()
        {
            _isValid = false;
            DiameterInches   = 0.0;
            HeightInches     = 0.0;
            Slope            = 0.0;
            Roughness        = 0.0;
            RadiusFeet       = 0.0;
            Theta            = 0.0;
        }

        #endregion

        #region Data and Properties

        public double DiameterInches { get; private set; }
        public double HeightInches   { get; private set; }
        public double Slope          { get; private set; }
        public double Roughness      { get; private set; }

        private double RadiusFeet       { get; set; }
        /// <summary>
        /// Theta is the central angle of the wetted arc in radians; CalculateArea writes it and
        /// CalculateFlow reads it.
        /// </summary>
        private double Theta            { get; set; }

        public override PrimaryDeviceType Type
        {
            get { return PrimaryDeviceType.ManningUShape; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The height must exceed the radius so that the walls rise above the semicircle; with a 12
        /// in diameter it must be over 6 in. All fields are reset first, so a failed call leaves
        /// the device invalid.
        /// </summary>
        public override PrimaryDeviceStatusType Initialize(
            double argument1, //DiameterInches
            double argument2, //HeightInches
            double argument3, //NOT USED
            double argument4, //Slope
            double argument5) //Roughness
        {
            _isValid = false;
            DiameterInches   = 0.0;
            HeightInches     = 0.0;
            Slope            = 0.0;
            Roughness        = 0.0;
            RadiusFeet       = 0.0;
            Theta            = 0.0;

            if ((argument1 > MIN_DIAM_INCHES) &&
                (argument2 > argument1 / 2) &&
                (argument4 > MIN_SLOPE && argument4 <= MAX_SLOPE) &&
                (argument5 >= MIN_ROUGHNESS_COEF && argument5 <= MAX_ROUGHNESS_COEF))
            {
                DiameterInches = argument1;
                // The radius is half the converted diameter, so a 12 in diameter gives 0.5 ft.
                RadiusFeet = Unit.Convert(DiameterInches, Unit.UnitType.UM_IN, Unit.UnitType.UM_FT) / 2;

                HeightInches   = argument2;             
                Slope          = argument4;
                Roughness      = argument5;

                _isValid = true;
                return PrimaryDeviceStatusType.Success;
            }

            return PrimaryDeviceStatusType.Error;
        }

        public override PrimaryDeviceStatusType CalculateFlow(out double flowGallonsPerMinute, double levelInches, double velocityFeetPerSecond)
        {
            flowGallonsPerMinute = 0;

            double areaSquareFeet;            
            if ((IsValid) &&
                (CalculateArea(levelInches, out areaSquareFeet) == PrimaryDeviceStatusType.Success))
            {
                areaSquareFeet = Unit.Convert(areaSquareFeet, Unit.UnitType.UM_IN2, Unit.UnitType.UM_FT2);
                
                // The level is clamped again here because CalculateArea clamped only its own copy.
                // This keeps the branch below the same as the one CalculateArea took.
                CheckAndCfgLevel(ref levelInches, MIN_LVL_INCHES, HeightInches);
                double levelFeet = Unit.Convert(levelInches, Unit.UnitType.UM_IN, Unit.UnitType.UM_FT);

                double wettedPerimeterFeet = 0;
                // Below half full the water touches only the arc, of length Theta × R. From half
                // full up it touches the whole semicircle, πR, plus both walls above the centre
                // line. For example, a 12 in diameter at 3 in gives Theta = 2π/3 and a perimeter
                // of 2.094 × 0.5 = 1.047 ft.
                if  (levelInches < DiameterInches / 2)
                {
                    wettedPerimeterFeet = Theta * RadiusFeet;
                }
                else
                {
                    wettedPerimeterFeet = Math.PI * RadiusFeet + 2 * (levelFeet - RadiusFeet);
                }

                double hydraulicRadiusFeet = 0.0;
                // At zero level the perimeter is zero, so the hydraulic radius stays 0 and the
                // flow comes out 0 instead of dividing by zero.
                if (wettedPerimeterFeet > 0.0)
                {
                    hydraulicRadiusFeet = areaSquareFeet / wettedPerimeterFeet;
                }
                
                // Manning's equation Q = (1.486 / n) A R^(2/3) S^(1/2) gives cubic feet per
                // second, with hydraulic radius R = A / P.
                double flowCfs = (1.486 / Roughness) * areaSquareFeet * Math.Pow(hydraulicRadiusFeet, (2.0 / 3.0)) * Math.Sqrt(Slope); 

                if (flowCfs < 0.0)
                {
                    flowCfs = 0.0;
                }

                flowGallonsPerMinute = Unit.Convert(flowCfs, Unit.UnitType.UM_FT3PS, Unit.UnitType.UM_GPM);

                return PrimaryDeviceStatusType.Success;
            }

            return PrimaryDeviceStatusType.Error;
        }

        public override PrimaryDeviceStatusType CalculateArea(double levelInches, out double areaSquareInches)
        {
            areaSquareInches = 0;

            if (IsValid)
            {
                CheckAndCfgLevel(ref levelInches, MIN_LVL_INCHES, HeightInches);

                // Theta is the angle that the water-surface chord subtends at the circle's centre:
                // 0 when empty and π at half full. For example, at 3 in in a 12 in diameter, 1 -
                // 0.5 = 0.5, so Theta = 2π/3. Above the full diameter the acos argument falls
                // below -1 and yields NaN, but that range takes the else branch, which does not
                // use Theta.
                Theta = 2 * Math.Acos(1 - (2 * levelInches / DiameterInches));

                if (levelInches < DiameterInches / 2)
                {
                    // The circular segment area is D²/8 (Theta - sin Theta); the 3 in example
                    // gives 18 × (2.094 - 0.866) ≈ 22.1 in².
                    areaSquareInches = (DiameterInches * DiameterInches / 8) * (Theta - Math.Sin(Theta));
                }
                else
                {
                    // The area is half the circle plus a rectangle of width D above the centre
                    // line. At 9 in in a 12 in diameter that is 56.55 + 12 × 3 ≈ 92.5 in².
                    areaSquareInches = (Math.PI * Math.Pow(DiameterInches / 2, 2) / 2) + DiameterInches * (levelInches - DiameterInches / 2);
                }
               
                return PrimaryDeviceStatusType.Success;
            }

            return PrimaryDeviceStatusType.Error;
        }

        /// <summary>
        /// The channel height is the highest level; before a successful Initialize the result is 0.
        /// </summary>
        public override double GetMaxLevel()
        {
            if (!IsValid)
            {
                return 0;
            }
            return HeightInches;
        }

        #endregion
    }
}
