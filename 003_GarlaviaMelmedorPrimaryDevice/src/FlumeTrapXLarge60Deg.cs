/*
 * Converts a level in inches into gallons per minute for a fixed flume using 1.4781·h^2.55542,
 * with h in feet, over a 0 to 12 in range. Initialize needs no arguments and only switches
 * CalculateFlow from returning Error to computing flow.
 */
using System;

namespace Garlavia.Melmedor.PrimaryDevice
{
    public class FlumeTrapXLarge60Deg : PrimaryDeviceBase
    {
        private const double MIN_LVL_INCHES = 0.0;
        /// <summary>
        /// At this 12 in top of the range h is 1 ft, where the flow equals the leading coefficient,
        /// 1.4781 ft³/s or about 663 gpm.
        /// </summary>
        private const double MAX_LVL_INCHES = 12.00;
        private const double MIN_FLOW_CFS = 0.0;

        // Constructor.
        public FlumeTrapXLarge60Deg()
        {
            // Invalid until Initialize, so a new instance reports Error and zero flow.
            _isValid = false;
        }

        public override PrimaryDeviceType Type
        {
            get { return PrimaryDeviceType.FlumeTrapXLarge60Degree; }
        }

        public override PrimaryDeviceStatusType Initialize(double argument1, double argument2, double argument3, double argument4, double argument5)
        {
            // All arguments are ignored and the call always succeeds.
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
                // The level is passed by reference with the 0 to 12 in range before conversion.
                CheckAndCfgLevel(ref levelInches,
                                 MIN_LVL_INCHES, 
                                 MAX_LVL_INCHES);

                double levelFeet = Unit.Convert(levelInches, 
                                                Unit.UnitType.UM_IN,   Unit.UnitType.UM_FT); // Convert the sensor reading from inches to feet for computation purposes.

                // Equation provided by the flume manufacturer.
                double flowFeetCubed = 1.4781 * Math.Pow(levelFeet, 2.55542);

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
            // Returned as is, even before Initialize.
            return MAX_LVL_INCHES;
        }
    }
}
