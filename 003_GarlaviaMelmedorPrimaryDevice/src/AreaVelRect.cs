using System;

namespace Garlavia.Melmedor.PrimaryDevice
{
    /// <summary>Rectangular Primary Device</summary>
    public class AreaVelRect : PrimaryDeviceBase
    {
        #region Protected Data Members

        /// <summary>The absolute minimum width allowed for a rectangular primary device.</summary>
        private const double MIN_WIDTH_INCHES = 0.0;

        /// <summary>The absolute minimum height allowed for a rectangular primary device.</summary>
        private const double MIN_HEIGHT_INCHES = 0.0;

        /// <summary>The absolute minimum level allowed for a rectangular primary device.</summary>
        private const double MIN_LVL_INCHES = 0.0;

        #endregion Protected Data Members

        #region Private Data Members

        #region Public Properties

        /// <summary>Returns the width (in inches) of the rectangular primary device.</summary>
        public double WidthInches { get; private set; }

        /// <summary>Returns the height (in inches) of the rectangular primary device.</summary>
        public double HeightInches { get; private set; }

        /// <summary>Returns the type of primary device</summary>
        public override PrimaryDeviceType Type
        {
            get
            {
                return PrimaryDeviceType.AreaVelocityRectangular;
            }
        }
        #endregion Public Properties

        #endregion Private Data Members

        #region Public Methods

        /// <summary>Initializes a new instance of the <see cref="AreaVelRect"/> class with default parameters.</summary>
        public AreaVelRect()
        {
            // Stays invalid until Initialize accepts both dimensions.
            _isValid = false;
            WidthInches = 0.0;
            HeightInches = 0.0;
        }

        /// <summary>Initializes this instance.</summary>
        /// <param name="argument1">The width (in inches) of the rectangular primary device.</param>
        /// <param name="argument2">The height (in inches) of the rectangular primary device.</param>
        /// <param name="argument3">Unused parameter for this primary type.</param>
        /// <param name="argument4">Unused parameter for this primary type.</param>
        /// <param name="argument5">Unused parameter for this primary type.</param>
        /// <returns>
        /// <c>PrimaryDeviceStatusType.SUCCESS</c> if successful; otherwise, one of the error Status types
        /// </returns>
        public override PrimaryDeviceStatusType Initialize(Double argument1, Double argument2, Double argument3, Double argument4, Double argument5)
        {
            // Clears state first so a rejected call cannot leave earlier dimensions in place.
            _isValid = false;
            WidthInches = 0.0;
            HeightInches = 0.0;

            // Width and height must both be strictly positive. NaN fails this check as well.
            if (!(argument1 > 0.0 && argument2 > 0.0))
            {
                return PrimaryDeviceStatusType.Error;
            }

            WidthInches = argument1;
            HeightInches = argument2;

            // must pass, initialization is successful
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
            double areaSquareInches;

            // The area comes back in square inches. It is converted to square feet before
            // multiplying by feet per second, which gives cubic feet per second.
            if (IsValid && CalculateArea(levelInches, out areaSquareInches) == PrimaryDeviceStatusType.Success)
            {
                // convert to cubic ft per second then gal/m and return it
                double flow = Unit.Convert(areaSquareInches, Unit.UnitType.UM_IN2, Unit.UnitType.UM_FT2) * velocityFeetPerSecond;
                flowGallonsPerMinute = Unit.Convert(flow, Unit.UnitType.UM_FT3PS, Unit.UnitType.UM_GPM);
                return PrimaryDeviceStatusType.Success;
            }

            return PrimaryDeviceStatusType.Error;
        }

        /// <summary>Calculates the area based on the current level (in inches)</summary>
        /// <param name="levelInches">The level in inches.</param>
        /// <param name="areaSquareInches">The area in square inches.</param>
        /// <returns><c>PrimaryDeviceStatusType.Success</c> calculation is successful; otherwise error value.</returns>
        public override PrimaryDeviceStatusType CalculateArea(double levelInches, out double areaSquareInches)
        {
            areaSquareInches = 0.0;	// return value

            if (IsValid)
            {
                // Reset the level as needed to close or part open
                CheckAndCfgLevel(ref levelInches, MIN_LVL_INCHES, HeightInches);

                // width * level = area
                areaSquareInches = WidthInches * levelInches;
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

            // The channel is full at its height.
            return HeightInches;
        }
        #endregion Public Methods
    }
}
