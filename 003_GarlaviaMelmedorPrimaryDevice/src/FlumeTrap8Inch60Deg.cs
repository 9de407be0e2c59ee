/*
 * Converts a level in inches into flow in gallons per minute for a fixed flume, using 1.46·h^2.5 +
 * 2.22·h^1.5 with h in feet over a 0 to 26.4 in range. Initialize must be called first; it ignores
 * its arguments and only enables CalculateFlow.
 */
using System;

namespace Garlavia.Melmedor.PrimaryDevice
{
    public class FlumeTrap8Inch60Deg : PrimaryDeviceBase
    {
        /// <summary>
        /// Zero works as the lower bound because both terms of the formula are zero at zero level,
        /// so no low-level ramp is needed.
        /// </summary>
        private const double MIN_LVL_INCHES = 0.0;
        private const double MAX_LVL_INCHES = 26.4;
        private const double MIN_FLOW_CFS = 0.0;

        // Constructor.
        public FlumeTrap8Inch60Deg()
        {
            // Until Initialize runs, CalculateFlow returns Error with zero flow.
            _isValid = false;
        }

        public override PrimaryDeviceType Type
        {
            get { return PrimaryDeviceType.FlumeTrap8Inch60Degree; }
        }

        public override PrimaryDeviceStatusType Initialize(double argument1, 
                                                           double argument2, 
                                                           double argument3, 
                                                           double argument4, 
                                                           double argument5)
        {
            // Nothing to configure, so any arguments are accepted and the call always succeeds.
            _isValid = true;

            // No additional arguments needed.
       
            return PrimaryDeviceStatusType.Success;
        }

        public override PrimaryDeviceStatusType CalculateFlow(out double flowGallonsPerMinute, 
                                                              double levelInches, 
                                                              double velocityFeetPerSecond)
        {
            flowGallonsPerMinute = 0.0;

            if (IsValid)
            {
                // The level is passed by reference with the 0 to 26.4 in range before it is
                // converted to feet.
                CheckAndCfgLevel(ref levelInches, MIN_LVL_INCHES, MAX_LVL_INCHES);

                // Example: 12 in converts to 1 ft, so the formula below yields 1.46 + 2.22 = 3.68
                // ft³/s, about 1650 gpm after conversion.
                double levelFeet = Unit.Convert(levelInches, 
                                                Unit.UnitType.UM_IN,
                                                Unit.UnitType.UM_FT); // Convert the sensor reading from inches to feet for computation purposes.

                // Equation provided by the flume manufacturer.
                double flowFeetCubed = 1.46 * Math.Pow(levelFeet, 2.5) + 
                                              2.22 * Math.Pow(levelFeet, 1.5);

                if (flowFeetCubed < 0.0) flowFeetCubed = 0.0; // Don't return negative flow

                // Convert the flow from cubic feet per second to gallons per minute for the meter AVR.
                flowGallonsPerMinute = Unit.Convert(flowFeetCubed,
                                                    Unit.UnitType.UM_FT3PS,
                                                    Unit.UnitType.UM_GPM);

                return PrimaryDeviceStatusType.Success;
            }
            
            return PrimaryDeviceStatusType.Error;
        }

        public override double GetMaxLevel()
        {
            // Fixed value, returned even before Initialize.
            return MAX_LVL_INCHES;
        }
    }
}
