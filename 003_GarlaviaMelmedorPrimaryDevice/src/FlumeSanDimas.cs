using System;

namespace Garlavia.Melmedor.PrimaryDevice
{
    /// <summary>
    /// San Dimas flume, using Q(cfs) = 6.35 * W^1.04 * h^(1.5 - n) with W and h in feet, where n
    /// depends on the throat width.
    /// </summary>
    public class FlumeSanDimas : PrimaryDeviceBase 
    {
        private const double MIN_THROAT_WIDTH_IN = 0.0;
        private const double MIN_LVL_INCHES = 0.0;
        /// <summary>
        /// This is a practical upper limit for the clamp. The San Dimas formula has no natural
        /// maximum.
        /// </summary>
        private const double MAX_LVL_INCHES = 10000000.00; // This is a decent amount of flow.
        
        // Constructor.
        public FlumeSanDimas()
        { 
            _isValid = false;
            ThroatSizeInches = 0.0; 
            ThroatWidthFeet = 0.0;
            VarN = 0.0;
        }
       
        public double ThroatSizeInches { get; private set; }
        private double ThroatWidthFeet { get; set; }
        private double VarN { get; set; }

        public override PrimaryDeviceType Type
        {
            get { return PrimaryDeviceType.FlumeSanDimas; }
        }

        /// <summary>
        /// Sets all of the properties of this device level flow primary device formula.
        /// </summary>
        /// <param name="argument1">The flume's throat width in inches (>0.0)</param>
        /// <param name="argument2">not used, use 0.0</param>
        /// <param name="argument3">not used, use 0.0</param>
        /// <param name="argument4">not used, use 0.0</param>
        /// <param name="argument5">not used, use 0.0</param>
        public override PrimaryDeviceStatusType Initialize(double argument1, double argument2, double argument3, double argument4, double argument5)
        {
            _isValid = false;
            // ThroatSizeInches keeps the value that was passed in even when it is rejected, so a
            // caller can see what failed.
            ThroatSizeInches = argument1;
            ThroatWidthFeet = 0.0;
            VarN = 0.0;

            if (argument1 > 0.0)
            {
                ThroatWidthFeet = Unit.Convert(argument1, Unit.UnitType.UM_IN, Unit.UnitType.UM_FT);

                // Exponent correction depending on the throat width.
                VarN = 0.179 * Math.Pow(ThroatWidthFeet, 0.32); 
               
                _isValid = true;
                return PrimaryDeviceStatusType.Success;
            }

            return PrimaryDeviceStatusType.Error;
        }

        /// <summary>
        /// Calculates the flow based on level.
        /// </summary>
        /// <param name="flowGallonsPerMinute">The flow.</param>
        /// <param name="levelInches">The level in inches.</param>
        /// <param name="velocityFeetPerSecond">Not used.</param>
        public override PrimaryDeviceStatusType CalculateFlow(out double flowGallonsPerMinute, 
                                                              double levelInches,
                                                              double velocityFeetPerSecond)
        {
            flowGallonsPerMinute = 0.0;

            if (IsValid)
            {
                // Clamping at zero keeps Math.Pow from getting a negative base with a fractional
                // exponent, which would give NaN.
                CheckAndCfgLevel(ref levelInches, MIN_LVL_INCHES, MAX_LVL_INCHES);

                double levelFeet = Unit.Convert(levelInches, 
                                                Unit.UnitType.UM_IN,
                                                Unit.UnitType.UM_FT); // Convert the sensor reading from inches to feet for computation purposes.

                // The flow.
                double flowFeetCubedPerSec = 6.35 * Math.Pow(ThroatWidthFeet, 1.04) * Math.Pow((levelFeet), (1.5 - VarN));

                // A NaN result would not be caught by this check.
                if (flowFeetCubedPerSec < 0) flowFeetCubedPerSec = 0;

                flowGallonsPerMinute = Unit.Convert(flowFeetCubedPerSec,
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
