using System;

namespace Garlavia.Melmedor.PrimaryDevice
{
    /// <summary>Trapezoidal Primary Device Class.  Derived from the Primary Device base class.</summary>
    public class AreaVelTrap : PrimaryDeviceBase
    {
        private const double MIN_LVL_INCHES = 0.0;

        private const double MIN_BOTT_WIDTH_INCHES = 0.0;

        private const double MIN_TOP_WIDTH_INCHES = 0.0;

        private const double MIN_HEIGHT_INCHES = 0.0;

        private const double MIN_THETA = 0.0;

        /// <summary>Initializes a new instance of the <see cref="AreaVelTrap"/> class.</summary>
        public AreaVelTrap()
        {
            _isValid = false;
            BottomWidthInches = 0.0;
            TopWidthInches = 0.0;
            HeightInches = 0.0;
            Theta = 0.0;
        }

        /// <summary>Returns the width (in inches) of the bottom of the trapezoidal bottom.</summary>
        public double BottomWidthInches { get; private set; }

        /// <summary>Returns the width (in inches) of the top of the trapezoidal bottom.</summary>
        public double TopWidthInches { get; private set; }

        /// <summary>Returns the height (in inches) of the trapezoidal primary device.</summary>
        public double HeightInches { get; private set; }

        /// <summary>Gets theta.</summary>
        /// <value>The value (in radians) of theta.</value>
        private double Theta { get; set; }

        /// <summary>Returns the type of primary device</summary>
        public override PrimaryDeviceType Type
        {
            get
            {
                return PrimaryDeviceType.AreaVelocityTrapezoidal;
            }
        }

        /// <summary>Initializes this instance.</summary>
        /// <param name="argument1">The bottom width parameter of the primary device</param>
        /// <param name="argument2">The Height parameter of the primary device</param>
        /// <param name="argument3">The top width parameter of the primary device</param>
        /// <param name="argument4">The Theta parameter of the primary device.  It is always calculated from the inputted top and bottom widths, thus, the input value for this parameter is ignored</param>
        /// <param name="argument5">Unused parameter for this primary type.</param>
        /// <returns>
        /// <c>PrimaryDeviceStatusType.SUCCESS</c> if successful; otherwise, one of the error <c>PrimaryDeviceStatusType</c> values
        /// </returns>
        public override PrimaryDeviceStatusType Initialize(Double argument1, Double argument2, Double argument3, Double argument4, Double argument5)
        {
            // Clears state first so a rejected call cannot leave earlier dimensions in place.
            _isValid = false;
            BottomWidthInches = 0.0;
            TopWidthInches = 0.0;
            HeightInches = 0.0;
            Theta = 0.0;

            // argument4 is never read, because theta is always derived from the widths and height
            // below.
            if (!(argument1 > 0.0 && argument2 > 0.0 && argument3 > 0.0))
            {
                return PrimaryDeviceStatusType.Error;
            }

            BottomWidthInches = argument1;
            HeightInches = argument2;
            TopWidthInches = argument3;
            // Theta is the wall angle measured from vertical. Each wall spreads (top - bottom)/2
            // over the height. For example, bottom 10, top 20, height 10 gives atan(0.5).
            Theta = Math.Atan((TopWidthInches - BottomWidthInches) / (2.0 * HeightInches));

            // A top narrower than the bottom gives a negative theta and is rejected, so only
            // channels that widen upward are accepted. NaN is rejected as well.
            if (!(Theta >= 0.0))
            {
                return PrimaryDeviceStatusType.Error;
            }

            // All checks must pass, initialization is successful
            _isValid = true;

            return PrimaryDeviceStatusType.Success;
        }

        /// <summary>Calculates the flow based on level and velocity.</summary>
        /// <param name="flowGallonsPerMinute">The calculated flow in Gallons per minute.</param>
        /// <param name="levelInches">The level (in inches).</param>
        /// <param name="velocityFeetPerSecond">The velocity (in feet per second).</param>
        /// <returns>
        /// <c>PrimaryDeviceStatusType.SUCCESS</c> if the calculation is successful, otherwise, one of the error <c>PrimaryDeviceStatusType</c>
        /// </returns>
        public override PrimaryDeviceStatusType CalculateFlow(out Double flowGallonsPerMinute, Double levelInches, Double velocityFeetPerSecond)
        {
            flowGallonsPerMinute = 0.0;
            double areaSquareInches;

            // The area in square inches is converted to square feet before multiplying by
            // velocity, which gives cubic feet per second.
            if (IsValid && CalculateArea(levelInches, out areaSquareInches) == PrimaryDeviceStatusType.Success)
            {
                // get cubic feet per second then Gal/m
                double flow = Unit.Convert(areaSquareInches, Unit.UnitType.UM_IN2, Unit.UnitType.UM_FT2) * velocityFeetPerSecond;
                flowGallonsPerMinute = Unit.Convert(flow, Unit.UnitType.UM_FT3PS, Unit.UnitType.UM_GPM);
                return PrimaryDeviceStatusType.Success;
            }

            return PrimaryDeviceStatusType.Error;
        }

        /// <summary>Calculates the area based on the current level (in inches).</summary>
        /// <param name="levelInches">The level in inches.</param>
        /// <param name="areaSquareInches">The area in square inches.</param>
        /// <returns>
        /// <c>PrimaryDeviceStatusType.SUCCESS</c> calculation is successful; otherwise error value.
        /// </returns>
        public override PrimaryDeviceStatusType CalculateArea(double levelInches, out double areaSquareInches)
        {
            areaSquareInches = 0.0;	// return value

            if (IsValid)
            {
                // Reset the level as needed to close or part open
                CheckAndCfgLevel(ref levelInches, MIN_LVL_INCHES, HeightInches);

                // trapezoid area calculation: level * (bottomWidth + level * tan(theta)) = area

                areaSquareInches = levelInches * (BottomWidthInches + (levelInches * Math.Tan(Theta)));
                return PrimaryDeviceStatusType.Success;
            }

            return PrimaryDeviceStatusType.Error;	// not initialized
        }

        /// <summary>Returns the max level required to complete a full open.</summary>
        /// <returns>
        /// <c>int</c> of the max level required to complete a full open; 0 if the object is not initialized.
        /// </returns>
        public override Double GetMaxLevel()
        {
            if (!IsValid)
            {
                return 0.0;
            }

            // The channel is full at its height.
            return HeightInches;
        }
    }
}
