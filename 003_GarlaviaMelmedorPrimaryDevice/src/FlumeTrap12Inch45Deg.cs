/*
 * Converts a level reading in inches into flow in gallons per minute for one fixed flume shape. At
 * 2.4 in and above it uses a power-law formula with the level in feet. Below 2.4 in it uses a
 * straight-line ramp from zero flow at zero level. Initialize takes no settings, but it must be
 * called before CalculateFlow, which returns Error until then. GetMaxLevel reports the 14.4 in top
 * of the range whether or not the device is initialized.
 */
using System;

namespace Garlavia.Melmedor.PrimaryDevice
{
    public class FlumeTrap12Inch45Deg : PrimaryDeviceBase
    {
        /// <summary>
        /// Split point between the low-level ramp and the formula; readings below it never reach
        /// the formula.
        /// </summary>
        private const double MIN_LVL_INCHES = 2.4;
        /// <summary>
        /// Upper end of the range handed to CheckAndCfgLevel, and the value GetMaxLevel returns.
        /// </summary>
        private const double MAX_LVL_INCHES = 14.4;
        /// <summary>
        /// Zero, used both as the starting flow and as the level and flow of the ramp's origin
        /// point.
        /// </summary>
        private const double MIN_FLOW_CFS = 0.0;

        // Constructor.
        public FlumeTrap12Inch45Deg()
        {
            // Stays false until Initialize runs, so a new instance answers CalculateFlow with
            // Error and zero flow.
            _isValid = false;
        }

        public override PrimaryDeviceType Type
        {
            get { return PrimaryDeviceType.FlumeTrap12Inch45Degree; }
        }

        public override PrimaryDeviceStatusType Initialize(double argument1, 
                                                           double argument2, 
                                                           double argument3, 
                                                           double argument4, 
                                                           double argument5)
        {
            // All five arguments are ignored because the shape is fixed, so every call succeeds
            // and enables CalculateFlow.
            _isValid = true;

            // No arguments needed.
       
            return PrimaryDeviceStatusType.Success;
        }

        public override PrimaryDeviceStatusType CalculateFlow(out double flowGallonsPerMinute, 
                                                              double levelInches,
                                                              double velocityFeetPerSecond)
        {
            flowGallonsPerMinute = MIN_FLOW_CFS;

            if (IsValid)
            {
                // Raising negative readings to zero sends them into the ramp branch, which starts
                // at the origin, instead of below it.
                if (levelInches < 0.0) levelInches = 0.0; // Can't be below 0.

                double flowCubicFeetPerSec;
                if ((levelInches >= 0.0) && (levelInches < MIN_LVL_INCHES))     // Interpolate from min level to 0
                {
                    // Convert to feet for calculation.
                    double levelFeet = Unit.Convert(levelInches, Unit.UnitType.UM_IN, Unit.UnitType.UM_FT);

                    // Min. level (2.4 in) in feet.
                    double minFeet = Unit.Convert(MIN_LVL_INCHES,
                                                  Unit.UnitType.UM_IN, 
                                                  Unit.UnitType.UM_FT);
                    
                    // The formula's value at 2.4 in (0.2 ft) is 3.23·0.2^2.5 + 0.63·0.2^1.5 + 0.05
                    // ≈ 0.0578 + 0.0563 + 0.05 ≈ 0.164 ft³/s. The 0.05 term alone would report
                    // 0.05 ft³/s at zero level. The ramp from (0, 0) to this point replaces it, so
                    // a 1.2 in reading gives about 0.082 ft³/s and the curve meets the formula at
                    // 2.4 in.
                    double flowAtMinLevelCps = 3.23 * Math.Pow(minFeet,2.5) + 
                                                      0.63 * Math.Pow(minFeet,1.5) + 
                                                      0.05;
                    // (0 - 2.4)
                    flowCubicFeetPerSec = LinearInterpolate(
                                             /* X1 */ MIN_FLOW_CFS,
                                             /* Y1 */ MIN_FLOW_CFS,
                                             /* X2 */ minFeet,
                                             /* Y2 */ flowAtMinLevelCps,
                                             /* X  */ levelFeet);
                }
                else 
                {
                    // Only reached at 2.4 in or more; the level goes by reference to
                    // CheckAndCfgLevel with the 2.4 to 14.4 in range before it is converted.
                    CheckAndCfgLevel(ref levelInches, MIN_LVL_INCHES, MAX_LVL_INCHES);

                    double levelFeet = Unit.Convert(levelInches, 
                                                    Unit.UnitType.UM_IN,
                                                    Unit.UnitType.UM_FT); // Convert the sensor reading from inches to feet for computation purposes.

                    // Equation from a manufacturer of this device.
                    flowCubicFeetPerSec = 3.23 * Math.Pow(levelFeet, 2.5) + 
                                                 0.63 * Math.Pow(levelFeet, 1.5) + 
                                                 0.05;
                }

                // Keeps the reported flow from going below zero in either branch.
                if (flowCubicFeetPerSec < 0.0) flowCubicFeetPerSec = 0.0; // Don't return negative flow.

                // Convert the flow from cubic feet per second to gallons per minute for the meter AVR.
                flowGallonsPerMinute = Unit.Convert(flowCubicFeetPerSec,
                                                    Unit.UnitType.UM_FT3PS,
                                                    Unit.UnitType.UM_GPM);
                return PrimaryDeviceStatusType.Success;
            }

            return PrimaryDeviceStatusType.Error;
        }

        public override double GetMaxLevel()
        {
            return MAX_LVL_INCHES;
        }
    }
}
