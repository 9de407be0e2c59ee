using System;

namespace Garlavia.Melmedor.PrimaryDevice
{
    /// <summary>
    /// Area-velocity primary for a U-shaped channel: a half-circle bowl of the given diameter
    /// topped by vertical walls up to the given height.
    /// </summary>
    public class AreaVelUShape : PrimaryDeviceBase
    {
        /// <summary>The absolute minimum diameter allowed for a U-Shape primary device.</summary>
        private const double MIN_DIAMETER_INCHES = 0.0;

        private const double MIN_LVL_INCHES = 0.0;

        /// <summary>Initializes a new instance of the <see cref="AreaVelUShape"/> class.</summary>
        public AreaVelUShape()
        {
            _isValid = false;
            DiameterInches = 0.0;
            HeightInches = 0.0;
        }

        /// <summary>Returns the diameter (in inches) of the u-shaped lower bowl.</summary>
        public Double DiameterInches { get; private set; }

        /// <summary>Returns the height (in inches) of the rectangular portion of the structure.</summary>
        public Double HeightInches { get; private set; }

        /// <summary>Returns the type of primary device</summary>
        public override PrimaryDeviceType Type
        {
            get
            {
                return PrimaryDeviceType.AreaVelocityUShape;
            }
        }

        /// <summary>Validates and initializes the U-Shape instance with the specified size in terms of diameter and height.</summary>
        /// <param name="argument1">The diameter (in inches) of the u-shaped lower bowl.</param>
        /// <param name="argument2">The height (in inches) of the rectangular portion of the structure.</param>
        /// <param name="argument3">Unused parameter for this primary type.</param>
        /// <param name="argument4">Unused parameter for this primary type.</param>
        /// <param name="argument5">Unused parameter for this primary type.</param>
        /// <returns>
        /// <c>PrimaryDeviceStatusType.SUCCESS</c> if successful; Otherwise, one of the error <c>PrimaryDeviceStatusType</c> value
        /// </returns>
        public override PrimaryDeviceStatusType Initialize(Double argument1, Double argument2, Double argument3, Double argument4, Double argument5)
        {
            // Clears state first so a rejected call cannot leave earlier dimensions in place.
            _isValid = false;
            DiameterInches = 0.0;
            HeightInches = 0.0;

            // The height must exceed the bowl radius so that the straight-walled section exists.
            // For example, diameter 12 requires a height greater than 6.
            if (!(argument1 > 0.0 && argument2 > (argument1 / 2.0)))
            {
                return PrimaryDeviceStatusType.Error;
            }

            DiameterInches = argument1;
            HeightInches = argument2;
            _isValid = true;	// must pass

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
            double areaSquareInches;

            if (IsValid && CalculateArea(levelInches, out areaSquareInches) == PrimaryDeviceStatusType.Success)
            {
                // convert to cubic feet per second then gal/m and return it
                double flow = Unit.Convert(areaSquareInches, Unit.UnitType.UM_IN2, Unit.UnitType.UM_FT2) * velocityFeetPerSecond;
                flowGallonsPerMinute = Unit.Convert(flow, Unit.UnitType.UM_FT3PS, Unit.UnitType.UM_GPM);
                return PrimaryDeviceStatusType.Success;
            }

            return PrimaryDeviceStatusType.Error;
        }

        /// <summary>Calculates the area based on the current level (in inches)</summary>
        /// <param name="levelInches">The level in inches.</param>
        /// <param name="areaSquareInches">The area in square inches.</param>
        /// <returns>
        /// <c>PrimaryDeviceStatusType.SUCCESS</c> calculation is successful; otherwise error value.
        /// </returns>
        public override PrimaryDeviceStatusType CalculateArea(double levelInches, out double areaSquareInches)
        {
            areaSquareInches = 0.0;	// return value
            if (IsValid == true)
            {
                // Reset the level as needed to close or part open
                CheckAndCfgLevel(ref levelInches, MIN_LVL_INCHES, HeightInches);

                // Check and see if the level is less than the "diameter" of the lower bowl.  If
                // less than 1/2 the diameter, then our equations can be simplified
                double radius = DiameterInches / 2;
                // Below the radius only part of the bowl is wet, so the circular-segment formula
                // applies. At or above the radius the whole half-circle is wet.
                if (levelInches < radius)
                {
                    // The same segment formula is used as for the circular pipe. Because the level
                    // is below the radius here, theta stays below pi.
                    double theta = 2.0 * Math.Acos(1.0 - ((2.0 * levelInches) / DiameterInches));
                    areaSquareInches = ((DiameterInches * DiameterInches) / 8.0) * (theta - Math.Sin(theta));
                }
                else
                {
                    // calculate the area using pi r^2 / 2 + Diameter * (level - radius) -- a half circle plus a rectangle
                    areaSquareInches = Math.PI * radius * radius / 2.0 + DiameterInches * (levelInches - radius);
                }
                return PrimaryDeviceStatusType.Success;
            }

            return PrimaryDeviceStatusType.Error;	// not initialized
        }

        /// <summary>Returns the max level required to complete a full open</summary>
        /// <returns>
        /// <c>int</c> of the max level required to complete a full open; 0 if the object is not initialized.
        /// </returns>
        public override Double GetMaxLevel()
        {
            if (!IsValid)
            {
                return 0.0;
            }

            // The channel is full at the wall height.
            return HeightInches;
        }
    }
}
