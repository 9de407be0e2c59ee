/*
 * Computes open-channel flow through a trapezoidal channel using Manning's equation in US
 * customary units. Initialize checks the bottom width, height, top width, slope and roughness. It
 * then derives the bottom width in feet and the side angle Theta, which CalculateArea and
 * CalculateFlow both read. CalculateFlow gets the wetted area in square inches from CalculateArea
 * and converts it to square feet. It then adds the wetted perimeter and returns gallons per
 * minute. Every calculation reports Error until Initialize has succeeded and set the device valid.
 */
using System;

namespace Garlavia.Melmedor.PrimaryDevice
{
    /// <summary>
    /// Defines the ManningTrapezoidal primary device functionality
    /// </summary>
    public class ManningTrap : PrimaryDeviceBase
    {
        #region Constants

        /// <summary>
        /// Initialize treats the width and height minimums as exclusive, so each dimension must be
        /// strictly greater than zero.
        /// </summary>
        private const double MIN_BOTTOM_WIDTH_INCHES = 0.0;
        /// <summary>
        /// Slope must lie in (0, 1] and the roughness coefficient n in [0.001, 0.750], because both
        /// feed Manning's equation directly.
        /// </summary>
        private const double MIN_SLOPE = 0.0;
        private const double MAX_SLOPE = 1.0;
        private const double MIN_ROUGHNESS_COEF = 0.001;
        private const double MAX_ROUGHNESS_COEF = 0.750;

        private const double MIN_TOP_WIDTH_INCHES = 0.0;
        private const double MIN_HEIGHT_INCHES = 0.0;
        /// <summary>
        /// This is the lower clamp for the level and HeightInches is the upper clamp, so a level
        /// outside 0..HeightInches is treated as the nearer end.
        /// </summary>
        private const double MIN_LVL_INCHES = 0.0;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        public ManningTrap()
        {
            // The device starts invalid with zeroed geometry, so calculations return Error and
            // GetMaxLevel returns 0 until Initialize succeeds.
            _isValid = false;
            BottomWidthInches   = 0.0;
            TopWidthInches      = 0.0;
            HeightInches        = 0.0;

            Slope               = 0.0;
            Roughness           = 0.0;
            BottomWidthFeet     = 0.0;
            Theta               = 0.0;
        }

        #endregion

        #region Data and Properties

        public double BottomWidthInches { get; private set; }
        public double TopWidthInches    { get; private set; }
        public double HeightInches      { get; private set; }
        public double Slope             { get; private set; }
        public double Roughness         { get; private set; }

        /// <summary>
        /// The bottom width is cached in feet so that CalculateFlow can add it straight into the
        /// wetted perimeter. Theta is measured from vertical and is positive when the top is wider
        /// than the bottom.
        /// </summary>
        private double BottomWidthFeet { get; set; }
        private double Theta { get; set; } //for sloped sides (m = tan theta)

        public override PrimaryDeviceType Type
        {
            get { return PrimaryDeviceType.ManningTrapezoidal; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Every field is reset before validation, so a failed call leaves the device invalid and
        /// zeroed instead of keeping the previous setup.
        /// </summary>
        public override PrimaryDeviceStatusType Initialize(
            double argument1, //BottomWidthInches
            double argument2, //HeightInches
            double argument3, //TopWidthInches
            double argument4, //Slope
            double argument5) //Roughness
        {
            _isValid = false;
            BottomWidthInches   = 0.0;
            TopWidthInches      = 0.0;
            HeightInches        = 0.0;

            Slope               = 0.0;
            Roughness           = 0.0;
            BottomWidthFeet     = 0.0;
            Theta               = 0.0;

            if ((argument1 > MIN_BOTTOM_WIDTH_INCHES) &&
                (argument2 > MIN_HEIGHT_INCHES) &&
                (argument3 > MIN_TOP_WIDTH_INCHES) &&
                (argument4 > MIN_SLOPE && argument4 <= MAX_SLOPE) &&
                (argument5 >= MIN_ROUGHNESS_COEF && argument5 <= MAX_ROUGHNESS_COEF))
            {
                BottomWidthInches = argument1;
                Slope             = argument4;
                Roughness       = argument5;
                TopWidthInches = argument3;               
                HeightInches    = argument2;

                BottomWidthFeet = Unit.Convert(BottomWidthInches, Unit.UnitType.UM_IN, Unit.UnitType.UM_FT);
                // Each wall runs (Wt - Wb) / 2 horizontally over the full height. For example,
                // bottom 12 in, top 24 in and height 12 in give tan Theta = 12 / 24 = 0.5, so
                // Theta is about 0.4636 rad.
                Theta           = Math.Atan((TopWidthInches - BottomWidthInches) / (2 * HeightInches)); //m = tan theta, where m = (Wt - Wb) / 2Ht;

              _isValid = true;
              return PrimaryDeviceStatusType.Success;
            }

            return PrimaryDeviceStatusType.Error;
        }

        /// <summary>
        /// Returns Error with flow 0 when the device is invalid. Otherwise it returns Success, with
        /// flow 0 whenever the wetted perimeter is not positive.
        /// </summary>
        public override PrimaryDeviceStatusType CalculateFlow(out double flowGallonsPerMinute, double levelInches, double velocityFeetPerSecond)
        {
            flowGallonsPerMinute = 0;

            double areaSquareFeet;
            if ((IsValid) &&
                (CalculateArea(levelInches, out areaSquareFeet) == PrimaryDeviceStatusType.Success))
            {
                areaSquareFeet = Unit.Convert(areaSquareFeet, Unit.UnitType.UM_IN2, Unit.UnitType.UM_FT2);

                // CalculateArea clamped only its own copy of the level, so the level is clamped
                // again here before it feeds the wetted perimeter.
                CheckAndCfgLevel(ref levelInches, MIN_LVL_INCHES, HeightInches);
                double levelFeet = Unit.Convert(levelInches, Unit.UnitType.UM_IN, Unit.UnitType.UM_FT);
                // The wetted perimeter is two sloped sides of slant length y / cos Theta plus the
                // bottom. Continuing the 12/24/12 example at a 6 in level: 2 × 0.5 / 0.8944 + 1 =
                // 2.118 ft.
                double wettedPerimeterFeet = (2 * levelFeet) / Math.Cos(Theta) + BottomWidthFeet;

                if (wettedPerimeterFeet <= 0)
                {
                    flowGallonsPerMinute = 0;
                }
                else
                {
                    // Manning's equation Q = (1.486 / n) A^(5/3) / P^(2/3) S^(1/2) gives cubic
                    // feet per second. With area 0.625 ft², perimeter 2.118 ft, n = 0.013 and S =
                    // 0.001: 114.31 × 0.4569 / 1.649 × 0.03162 ≈ 1.00 cfs.
                    double flowCfs = (1.486 / Roughness) * 
                                     (Math.Pow(areaSquareFeet, (5.0/3.0)) / Math.Pow(wettedPerimeterFeet, (2.0 / 3.0))) * 
                                     Math.Sqrt(Slope);

                    flowGallonsPerMinute = Unit.Convert(flowCfs, Unit.UnitType.UM_FT3PS, Unit.UnitType.UM_GPM);
                }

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
                // The area is the depth times the mean of the bottom width and the surface width b
                // + 2y tan Theta. For example, a 6 in level with a 12 in bottom and tan Theta 0.5
                // gives 6 × (12 + 3) = 90 in², which is 0.625 ft².
                areaSquareInches = levelInches * (BottomWidthInches + (levelInches * Math.Tan(Theta)));
           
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
