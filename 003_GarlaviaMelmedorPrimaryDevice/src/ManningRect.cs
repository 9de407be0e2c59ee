/*
 * Computes open-channel flow in a rectangular channel with Manning's formula. Initialize validates
 * and stores the width, height, slope and roughness. CalculateArea multiplies the width by the
 * level after checking it against the channel height. CalculateFlow adds the wetted perimeter of
 * the floor and two walls to get the hydraulic radius and converts the resulting ft³/s to gallons
 * per minute. Each computing method returns Error until a successful Initialize, and every
 * Initialize call first clears the previous settings.
 */
using System;

namespace Garlavia.Melmedor.PrimaryDevice
{
    public class ManningRect : PrimaryDeviceBase 
    {
        /// <summary>
        /// The width and height must both be strictly positive; the height also serves as the top
        /// of the level range.
        /// </summary>
        private const double MIN_WIDTH_IN = 0.0; // Not zero.
        private const double MIN_CHAN_HGHT_INCHES = 0.0; // Not zero.
        /// <summary>
        /// The slope must be above zero and no more than MAX_SLOPE, since its square root scales
        /// the flow.
        /// </summary>
        private const double MIN_SLOPE = 0.0;   // Not zero.
        private const double MAX_SLOPE = 1.0;
        /// <summary>
        /// Inclusive roughness bounds; the lower bound keeps 1.486/n finite.
        /// </summary>
        private const double MIN_ROUGHNESS_COEF = 0.001;
        private const double MAX_ROUGHNESS_COEF = 0.750;
        private const double MIN_LVL_INCHES = 0.0;

        // Constructor.
        public ManningRect()
        {
            _isValid = false;
            WidthInches = 0.0;
            HeightInches = 0.0;
            Slope = 0.0;
            Roughness = 0.0;
            WidthFeet = 0.0;
        }

        public double WidthInches { get; private set; }
        public double HeightInches { get; private set; }
        public double Slope { get; private set; }
        public double Roughness { get; private set; }
        /// <summary>
        /// Width in feet, cached at Initialize for the perimeter sum.
        /// </summary>
        private double WidthFeet { get; set; }

        public override PrimaryDeviceType Type
        {
            get { return PrimaryDeviceType.ManningRectangular; }
        }

        public override PrimaryDeviceStatusType Initialize(double argument1, 
                                                           double argument2, 
                                                           double argument3, 
                                                           double argument4, 
                                                           double argument5)
        {
            // Reset before validation, so a rejected call leaves zeroed settings and an invalid
            // device.
            _isValid = false;
            WidthInches = 0.0;
            HeightInches = 0.0;
            Slope = 0.0;
            Roughness = 0.0;
            WidthFeet = 0.0;

            // argument1 is the width in inches, argument2 the height in inches, argument4 the
            // slope and argument5 the roughness; argument3 is not read.
            if ((argument1 > MIN_WIDTH_IN) && // Not zero.
                (argument2 > MIN_CHAN_HGHT_INCHES) && // Not zero.
                (argument4 > MIN_SLOPE) && // Not zero.
                (argument4 <= MAX_SLOPE) && // Not > 1.
                (argument5 >= MIN_ROUGHNESS_COEF) && // Not below .001.
                (argument5 <= MAX_ROUGHNESS_COEF)) // Not beyond .75.
            {
                WidthInches = argument1;
                WidthFeet = Unit.Convert(WidthInches,
                                         Unit.UnitType.UM_IN,
                                         Unit.UnitType.UM_FT);

                // The height bounds the level in both CalculateArea and CalculateFlow and is what
                // GetMaxLevel reports.
                HeightInches = argument2;
                Slope = argument4;
                Roughness = argument5;

                _isValid = true;
                return PrimaryDeviceStatusType.Success;
            }

            return PrimaryDeviceStatusType.Error;
        }

        /// <summary>
        /// Computes the flow for a rectangular manning flume (area horizontal flume).
        /// </summary>
        /// <param name="flowGallonsPerMinute">The flow.</param>
        /// <param name="levelInches">The level in inches (0,1, max - as set by other parameters)</param>
        /// <param name="velocityFeetPerSecond">Not used.</param>
        public override PrimaryDeviceStatusType CalculateFlow(out double flowGallonsPerMinute, 
                                                              double levelInches,
                                                              double velocityFeetPerSecond)
        {
            flowGallonsPerMinute = 0.0;

            double areaInches;
            // The area call checks bounds on its own copy of the level, so the same check is
            // applied again here before the perimeter is computed.
            if (IsValid && 
                (CalculateArea(levelInches, 
                               out areaInches) == PrimaryDeviceStatusType.Success))
            {
                double areaFeetSqr = Unit.Convert(areaInches,
                                                  Unit.UnitType.UM_IN2,
                                                  Unit.UnitType.UM_FT2);

                // Check bounds.
                CheckAndCfgLevel(ref levelInches, 
                                 MIN_LVL_INCHES,
                                 HeightInches);

                // The perimeter below is the floor width plus the two wetted walls, each as tall
                // as the level.
                double levelFeet = Unit.Convert(levelInches, 
                                                Unit.UnitType.UM_IN,
                                                Unit.UnitType.UM_FT); // Convert the sensor reading from inches to feet for computation purposes.

                // Perimeter in Feet 
                double perimeterFeet = (2.0 * levelFeet) + WidthFeet;

                // Guards the division by the perimeter below. At zero level the perimeter is just
                // the width, and the zero area makes the formula give zero flow.
                if (perimeterFeet <= 0.0)
                {
                    flowGallonsPerMinute = 0.0;
                }
                else
                {
                    // Find the hydraulic radius (ft) of the channel
                    double hydraulicRadiusFeet = areaFeetSqr / perimeterFeet;
                    // Manning's formula Q = (1.486/n)·A·R^(2/3)·√S, in ft³/s. Example: 24 in wide
                    // and 6 in deep gives A = 144 in² = 1 ft², a perimeter of 2 + 1 = 3 ft and R ≈
                    // 0.333 ft. With n = 0.013 and S = 0.001, Q ≈ 114.3·1·0.481·0.0316 ≈ 1.74
                    // ft³/s, about 780 gpm.
                    double k = (1.486 / Roughness) * areaFeetSqr * Math.Pow(hydraulicRadiusFeet, (2.0 / 3.0)) * Math.Sqrt(Slope);

                    flowGallonsPerMinute = Unit.Convert(k,
                                                            Unit.UnitType.UM_FT3PS,
                                                            Unit.UnitType.UM_GPM);
                }
                return PrimaryDeviceStatusType.Success;
            }
            return PrimaryDeviceStatusType.Error;
        }

        public override PrimaryDeviceStatusType CalculateArea(double levelInches,
                                                              out double areaSquareInches)
        {
            areaSquareInches = 0.0;

            if (IsValid)
            {
                // Check bounds.
                CheckAndCfgLevel(ref levelInches, 
                                 MIN_LVL_INCHES,
                                 HeightInches);

                // Width times the checked level, kept in square inches; CalculateFlow converts it.
                // The 24 in by 6 in example gives 144 in².
                areaSquareInches = WidthInches * levelInches;

                return PrimaryDeviceStatusType.Success;
            }
 
            // Returned before a successful Initialize, with the area left at zero.
            return PrimaryDeviceStatusType.Error;
        }

        public override double GetMaxLevel()
        {
            if (!IsValid)
            {
                return 0.0;
            }

            // The wall height is the deepest level the area and flow calculations accept.
            return HeightInches;
        }
    }
}
