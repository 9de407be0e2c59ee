using System;

namespace Garlavia.Melmedor.PrimaryDevice
{
    /// <summary>Power Equation Primary Device</summary>
    /// <remarks>Q=CoEfficientA*(level in inches)^B</remarks>
    public class PowerEquation : PrimaryDeviceBase
    {
        public PowerEquation()
        {
            _isValid = false;
            CoEfficientA = 1.0;
            CoEfficientB = 1.0;
        }

        public Double CoEfficientA { get; private set; }

        public Double CoEfficientB { get; private set; }

        /// <summary>
        /// Returns the type of primary device this instance represents. Derived class must override and return correct type.
        /// </summary>
        public override PrimaryDeviceType Type
        {
            get
            {
                return PrimaryDeviceType.PowerEquation;
            }
        }

        /// <summary>Validates and initializes this instance given the key values</summary>
        /// <param name="argument1">The co-efficient A value.</param>
        /// <param name="argument2">The co-efficient B value.</param>
        /// <param name="argument3">Unused parameter for this primary type.</param>
        /// <param name="argument4">Unused parameter for this primary type.</param>
        /// <param name="argument5">Unused parameter for this primary type.</param>
        /// <returns>
        /// <c>PrimaryDeviceStatusType.SUCCESS</c> on valid parameters; Otherwise one of the error <c>PrimaryDeviceStatusType</c>
        /// </returns>
        public override PrimaryDeviceStatusType Initialize(Double argument1, Double argument2, Double argument3, Double argument4, Double argument5)
        {
            _isValid = false;

            // First check if there is any superfuous data provided
            if (argument3 != 0.0 || argument4 != 0.0 || argument5 != 0.0)
            {
                return PrimaryDeviceStatusType.Error;
            }

            // Both coefficients must be strictly positive. The negated form also rejects NaN.
            if (!(argument1 > 0.0 && argument2 > 0.0))
            {
                return PrimaryDeviceStatusType.Error;
            }

            CoEfficientA = argument1;
            CoEfficientB = argument2;
            _isValid = true;

            return PrimaryDeviceStatusType.Success;
        }

        /// <summary>Calculates the flow based on level and velocity.</summary>
        /// <param name="flowGallonsPerMinute">[out] The calculated flow in Gallons per minute.</param>
        /// <param name="levelInches">The level (in inches).</param>
        /// <param name="velocityFeetPerSecond">The velocity (in feet per second).</param>
        /// <returns>
        /// <c>StatusType.SUCCESS</c> if the calculation is successful, otherwise, one of the error <c>StatusType</c>
        /// </returns>
        public override PrimaryDeviceStatusType CalculateFlow(out Double flowGallonsPerMinute, Double levelInches, Double velocityFeetPerSecond)
        {
            flowGallonsPerMinute = 0.0;

            // First check if we are valid to process
            if (_isValid)
            {
                // The result is already taken to be in gallons per minute, so no unit conversion
                // follows and velocity is ignored. Example: A = 2, B = 1.5, level 4 gives 2 *
                // 4^1.5 = 16 gpm. The level is not clamped here, so a negative level with a
                // fractional B yields NaN.
                flowGallonsPerMinute = CoEfficientA * Math.Pow(levelInches, CoEfficientB);

                return PrimaryDeviceStatusType.Success;
            }

            return PrimaryDeviceStatusType.Error;
        }

        /// <summary>Returns the max level required to complete a full open</summary>
        /// <returns>
        /// <c>0.0</c> This primary has no max level
        /// </returns>
        public override Double GetMaxLevel()
        {
            // Always 0, even when not initialized, because this equation has no structural upper
            // level.
            return 0.0;
        }
    }
}
