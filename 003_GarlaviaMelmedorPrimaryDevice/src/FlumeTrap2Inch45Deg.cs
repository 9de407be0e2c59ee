/*
 * Turns a level reading in inches into flow in gallons per minute for a fixed flume shape. From
 * 2.4 to 10 in it evaluates a fourth-order polynomial with the level in feet. Below 2.4 in it uses
 * a straight-line ramp from zero flow at zero level. Initialize ignores its arguments but must run
 * first, since CalculateFlow reports Error until it has. GetMaxLevel returns 10 in in every state.
 */
using System;

namespace Garlavia.Melmedor.PrimaryDevice
{
    public class FlumeTrap2Inch45Deg : PrimaryDeviceBase
    {
        /// <summary>
        /// Split point between the ramp and the polynomial.
        /// </summary>
        private const double MIN_LVL_INCHES = 2.4;
        /// <summary>
        /// Top of the level range passed to CheckAndCfgLevel and reported by GetMaxLevel.
        /// </summary>
        private const double MAX_LVL_INCHES = 10.0;
        private const double MIN_FLOW_CFS = 0.0;

        // Constructor.
        public FlumeTrap2Inch45Deg()
        {
            // Starts invalid, so CalculateFlow fails with zero flow until Initialize is called.
            _isValid = false;
        }

        public override PrimaryDeviceType Type
        {
            get { return PrimaryDeviceType.FlumeTrap2Inch45Degree; }
        }

        public override PrimaryDeviceStatusType Initialize(double argument1, 
                                                           double argument2, 
                                                           double argument3, 
                                                           double argument4, 
                                                           double argument5)
        {
            // No geometry is configurable here, so the arguments are discarded and initialization
            // always succeeds.
            _isValid = true;

            // No arguments needed.
       
            return PrimaryDeviceStatusType.Success;
        }

        public override PrimaryDeviceStatusType CalculateFlow(out double flowGallonsPerMinute, 
                                                              double levelInches, 
                                                              double velocityFeetPerSecond)
        {
            flowGallonsPerMinute = 0.0;

            if (IsValid)
            {
                // Clamping negatives to zero routes them into the ramp, which starts at the
                // origin.
                if (levelInches < 0.0) levelInches = 0.0; // Can't be below 0.

                double flowCubicFeetPerSec; // Work variable.
                if ((levelInches >= 0.0) && (levelInches < MIN_LVL_INCHES)) // Interpolate
                {
                    // Convert to feet for calculation.
                    double levelFeet = Unit.Convert(levelInches, Unit.UnitType.UM_IN, Unit.UnitType.UM_FT); 

                    // Compute the flow at minlvl using the formula below.
                    double minFeet = Unit.Convert(MIN_LVL_INCHES, Unit.UnitType.UM_IN, Unit.UnitType.UM_FT);  
                    // Polynomial at 0.2 ft (2.4 in): 0.0033 + 0.0193 + 0.0571 + 0.0181 − 0.0006 ≈
                    // 0.0972 ft³/s. Its constant term alone would report 0.0033 ft³/s at zero
                    // level, so the ramp below 2.4 in replaces that with zero.
                    double flowAtMinLevelCps = 0.003301733 + 
                                                      0.096554 * minFeet + 
                                                      1.426853 * Math.Pow(minFeet, 2.0) +
                                                      2.263376 * Math.Pow(minFeet, 3.0) -
                                                      0.3636866 * Math.Pow(minFeet, 4.0); 

                    // Ramp from (0, 0) to (0.2 ft, about 0.0972 ft³/s); a 1.2 in (0.1 ft) reading
                    // gives about 0.0486 ft³/s, and the ramp equals the polynomial at the split
                    // point.
                    flowCubicFeetPerSec = LinearInterpolate(
                                             /* X1 */ MIN_FLOW_CFS,
                                             /* Y1 */ MIN_FLOW_CFS,
                                             /* X2 */ minFeet,
                                             /* Y2 */ flowAtMinLevelCps,
                                             /* X  */ levelFeet);
                }
                else  
                {
                    // Only levels of 2.4 in or more get here; the level goes by reference to
                    // CheckAndCfgLevel with the 2.4 to 10 in range before conversion.
                    CheckAndCfgLevel(ref levelInches, MIN_LVL_INCHES, MAX_LVL_INCHES);

                    // Convert to feet for calculation.
                    double levelFeet = Unit.Convert(levelInches, Unit.UnitType.UM_IN, Unit.UnitType.UM_FT); 

                    // Compute the flow.
                    flowCubicFeetPerSec = 0.003301733 + 
                                                 0.096554 * levelFeet + 
                                                 1.426853 * Math.Pow(levelFeet, 2.0) +
                                                 2.263376 * Math.Pow(levelFeet, 3.0) -
                                                 0.3636866 * Math.Pow(levelFeet, 4.0); 
                }

                // Guards against a negative polynomial value so the reported flow is never below
                // zero.
                if (flowCubicFeetPerSec < 0.0) flowCubicFeetPerSec = 0.0; // Don't return negative flow.

                // Convert the flow from cubic feet per second to gallons per minute for the meter AVR.
                flowGallonsPerMinute = Unit.Convert(flowCubicFeetPerSec,
                                                    Unit.UnitType.UM_FT3PS,
                                                    Unit.UnitType.UM_GPM);
                return PrimaryDeviceStatusType.Success;
            }
            
            // Reached only when Initialize has not succeeded; the out value stays zero.
            return PrimaryDeviceStatusType.Error;
        }

        public override double GetMaxLevel()
        {
            return MAX_LVL_INCHES;
        }
    }
}
