/*
 * Computes open-channel flow through a partly filled circular pipe with Manning's formula.
 * Initialize validates and stores the diameter, slope and roughness. CalculateArea gives the
 * wetted circular-segment area for a level. CalculateFlow combines that area with the wetted arc
 * length to get the hydraulic radius, then the flow in gallons per minute. Every computing method
 * returns Error until a successful Initialize, and a failed Initialize clears the stored geometry
 * so no settings survive from an earlier call.
 */
using System;

namespace Garlavia.Melmedor.PrimaryDevice
{
    public class ManningCirc : PrimaryDeviceBase 
    {
        /// <summary>
        /// The diameter must be strictly greater than this, because it divides the level in the
        /// segment angle.
        /// </summary>
        private const double MIN_DIAM_INCHES = 0.0; // Not zero.
        /// <summary>
        /// The slope must be strictly positive and at most MAX_SLOPE; its square root scales the
        /// flow.
        /// </summary>
        private const double MIN_SLOPE = 0.0;       // Not zero.
        private const double MAX_SLOPE = 1.0;
        /// <summary>
        /// Roughness must lie in this inclusive range; it divides the Manning constant, so zero is
        /// excluded.
        /// </summary>
        private const double MIN_ROUGHNESS_COEF = 0.001;
        private const double MAX_ROUGHNESS_COEF = 0.750;
        private const double MIN_LVL_INCHES = 0.0;

        // Constructor.
        public ManningCirc()
        { 
            _isValid = false;
            DiameterInches = 0.0;
            Slope = 0.0;
            Roughness = 0.0;
            DiameterFeet = 0.0;
        }

        public double DiameterInches { get; private set; }
        public double Slope { get; private set; }
        public double Roughness { get; private set; }
        /// <summary>
        /// Diameter in feet, cached at Initialize for the perimeter calculation.
        /// </summary>
        private double DiameterFeet { get; set; }

        public override PrimaryDeviceType Type
        {
            get { return PrimaryDeviceType.ManningCircular; }
        }

        public override PrimaryDeviceStatusType Initialize(double argument1, 
                                                           double argument2, 
                                                           double argument3, 
                                                           double argument4, 
                                                           double argument5)
        {
            // Everything is cleared first, so a rejected call leaves the device invalid with
            // zeroed properties.
            _isValid = false;
            DiameterInches = 0.0;
            Slope = 0.0;
            Roughness = 0.0;
            DiameterFeet = 0.0;

            // argument1 is the diameter in inches, argument4 the slope and argument5 the
            // roughness; argument2 and argument3 are not read.
            if ((argument1 > MIN_DIAM_INCHES) && // Not zero.
                (argument4 > MIN_SLOPE) && // Not zero.
                (argument4 <= MAX_SLOPE) && // Not > 1.
                (argument5 >= MIN_ROUGHNESS_COEF) && // Not below .001.
                (argument5 <= MAX_ROUGHNESS_COEF)) // Not beyond .75.
            {
                DiameterInches = argument1;
                DiameterFeet = Unit.Convert(DiameterInches,
                                            Unit.UnitType.UM_IN,
                                            Unit.UnitType.UM_FT);

                // No argument 2 or 3.
                Slope = argument4;
                Roughness = argument5;

                _isValid = true;
                return PrimaryDeviceStatusType.Success;
            }

            return PrimaryDeviceStatusType.Error;
        }

        public override PrimaryDeviceStatusType CalculateFlow(out double flowGallonsPerMinute,
                                                              double levelInches,
                                                              double velocityFeetPerSecond)
        {
            flowGallonsPerMinute = 0.0;

            double areaInches;
            // CalculateArea gets the raw level and checks bounds on its own copy, because its
            // parameter is by value, so the level is checked again below before the perimeter is
            // computed.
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
                                 DiameterInches);

                // The wetted perimeter below is the arc θ·r with θ = 2·acos(1 − 2h/D), the same
                // angle CalculateArea uses.
                double levelFeet = Unit.Convert(levelInches, 
                                                Unit.UnitType.UM_IN,
                                                Unit.UnitType.UM_FT);        // Convert the sensor reading from inches to feet for computation purposes.

                // Perimeter in Feet
                double perimeterFeet = 2.0 * Math.Acos(1.0 - (2.0 * levelFeet / DiameterFeet)) * 
                                       (DiameterFeet / 2.0);

                // At zero level the angle is 0, so the arc is 0; this branch reports zero flow
                // instead of dividing the area by zero.
                if (perimeterFeet <= 0.0)
                {
                    flowGallonsPerMinute = 0.0;
                }
                else
                {
                    // Find the hydraulic radius (ft) of the channel
                    double hydraulicRadiusFeet = areaFeetSqr / perimeterFeet;
                    // Manning's formula in feet units, Q = (1.486/n)·A·R^(2/3)·√S, gives ft³/s.
                    // Example: a 12 in pipe running half full has A ≈ 0.393 ft², an arc of about
                    // 1.571 ft and R = 0.25 ft. With n = 0.013 and S = 0.01, Q ≈
                    // 114.3·0.393·0.397·0.1 ≈ 1.78 ft³/s, about 800 gpm.
                    double k = (1.486 / Roughness) * areaFeetSqr * Math.Pow(hydraulicRadiusFeet, 2.0 / 3.0) * Math.Sqrt(Slope);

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

            // CheckAndCfgLevel is given 0 and the diameter, the only range where 1 − 2h/D stays
            // within [−1, 1]; Math.Acos returns NaN outside it.
            if (IsValid) 
            {
                // Check bounds.
                CheckAndCfgLevel(ref levelInches, 
                                 MIN_LVL_INCHES,
                                 DiameterInches);

                // Central angle of the wetted segment.
                double theta = 2.0 * Math.Acos(1.0 - (2.0 * levelInches / DiameterInches));

                // Circular-segment area D²/8·(θ − sin θ). Half full gives θ = π and π·D²/8, half
                // the circle; full gives θ = 2π and the whole π·D²/4. For D = 12 in at half full
                // the area is about 56.5 in².
                areaSquareInches = (Math.Pow(DiameterInches, 2.0) / 8.0) * (theta - Math.Sin(theta));

                return PrimaryDeviceStatusType.Success;
            }
 
            return PrimaryDeviceStatusType.Error;
        }

        public override double GetMaxLevel()
        {
            if (!IsValid)
            {
                return 0.0;
            }

            // The pipe is full at one diameter, so that is the highest level used in the
            // calculations.
            return DiameterInches;
        }
    }
}
