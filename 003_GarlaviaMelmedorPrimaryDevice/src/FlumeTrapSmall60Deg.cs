/*
 * Applies the same power law as FlumeTrapLarge60Deg, 1.55·h^2.58 with h in feet, over a narrower 0
 * to 4 in level range to give flow in gallons per minute. Initialize ignores its arguments but has
 * to run before CalculateFlow succeeds. GetMaxLevel reports the 4 in limit in every state.
 */
using System;

namespace Garlavia.Melmedor.PrimaryDevice
{
    public class FlumeTrapSmall60Deg : PrimaryDeviceBase 
    {
        private const double MIN_LVL_INCHES = 0.0;
        /// <summary>
        /// Top of the accepted level range and the value GetMaxLevel reports.
        /// </summary>
        private const double MAX_LVL_INCHES = 4.00;
        private const double MIN_FLOW_CFS = 0.0;

        // Constructor.
        public FlumeTrapSmall60Deg()
        {
            // CalculateFlow returns Error with zero flow until Initialize sets this.
            _isValid = false;
        }

        public override PrimaryDeviceType Type
        {
            get { return PrimaryDeviceType.FlumeTrapSmall60Degree; }
        }

        public override PrimaryDeviceStatusType Initialize(double argument1, 
                                                           double argument2, 
                                                           double argument3, 
                                                           double argument4, 
                                                           double argument5)
        {
            // No settings are read; the call always succeeds.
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
                // The level is passed by reference with the 0 to 4 in range before it is converted
                // to feet.
                CheckAndCfgLevel(ref levelInches, MIN_LVL_INCHES, MAX_LVL_INCHES);
                
                // Example: 3 in is 0.25 ft, and 1.55·0.25^2.58 ≈ 1.55·0.028 ≈ 0.043 ft³/s, about
                // 19.5 gpm.
                double levelFeet = Unit.Convert(levelInches, 
                                                Unit.UnitType.UM_IN,
                                                Unit.UnitType.UM_FT);   // Convert the sensor reading from inches to feet for computation purposes.

                // Equation provided by the flume manufacturer.
                double flowFeetCubed = 1.55 * Math.Pow(levelFeet, 2.58);

                if (flowFeetCubed < 0) flowFeetCubed = 0; // Don't return negative flow 

                // Convert the flow from cubic feet per second to gallons per minute for the meter AVR.
                flowGallonsPerMinute = Unit.Convert(flowFeetCubed,
                                                    Unit.UnitType.UM_FT3PS,
                                                    Unit.UnitType.UM_GPM);
                return PrimaryDeviceStatusType.Success;
            }
            
            // Only reached before a successful Initialize; the flow stays zero.
            return PrimaryDeviceStatusType.Error;
        }

        public override double GetMaxLevel()
        {
            return MAX_LVL_INCHES;
        }
    }
}
