using System;

namespace Garlavia.Melmedor.PrimaryDevice
{
    /// <summary>
    /// Weir Composite class
    /// </summary>
    public class WeirComp : PrimaryDeviceBase
    {
        // Constants
        private const double MIN_ANG_DEG = 22.5;		// minimum v-notch angle in degrees
        private const double MAX_ANG_DEG = 120.0;		// maximum v-notch angle in degrees
        /// <summary>
        /// Bounds for the v-notch height, inclusive at both ends, so a zero-height notch is
        /// accepted.
        /// </summary>
        private const double MIN_V_HEIGHT_INCHES = 0.0;	// minimum v-notch height in inches
        private const double MAX_V_HEIGHT_INCHES = 24.0;// maximum v-notch height in inches
        /// <summary>
        /// The width must be strictly greater than this, so a zero width fails Initialize.
        /// </summary>
        private const double MIN_RECT_WIDTH_INCHES = 0.0;	// minimum rectangular width in inches
        private const double MIN_LVL_INCHES = 0.0;		// minimum level in inches
        /// <summary>
        /// Computed flows below this are raised to it, so the reported flow is never negative.
        /// </summary>
        private const double MIN_FLOW_CFS = 0.0;		// minimum flow in ft^3/s

        /// <summary>
        /// Default constructor
        /// </summary>
        public WeirComp()
            : base()
        {
            // Initialize the base
            _isValid = false;

            // Initialize this device
            AngleDegrees = 0.0;
            VNotchHeightInches = 0.0;
            RectWidthInches = 0.0;
            Contracted = false;
            Ce = 0.0;
            Kh = 0.0;
            MaxLevelInches = 0.0;
        }

        /// <summary>
        /// The angle of the v-notch in degrees  (Input Argument 1)
        /// </summary>
        public double AngleDegrees
        {
            get;
            private set;
        }

        /// <summary>
        /// The height of the v-notch in inches (Input Argument 2)
        /// </summary>
        public double VNotchHeightInches
        {
            get;
            private set;
        }

        /// <summary>
        /// The width of the rectangular portion in inches (Input Argument 3)
        /// </summary>
        public double RectWidthInches
        {
            get;
            private set;
        }

        /// <summary>
        /// Specification of if the rectangular weir is contracted or not (Input Argument 4)
        /// </summary>
        public bool Contracted
        {
            get;
            private set;
        }

        /// <summary>
        /// The E coefficient derived from the angle
        /// </summary>
        private double Ce
        {
            get;
            set;
        }

        /// <summary>
        /// the K coefficient derived from the angle
        /// </summary>
        private double Kh
        {
            get;
            set;
        }

        /// <summary>
        /// The max level in inches
        /// </summary>
        private double MaxLevelInches
        {
            get;
            set;
        }

        // FUNCTIONS

        /// <summary>
        /// The type of primary device for this instance.
        /// </summary>
        public override PrimaryDeviceType Type
        {
            get
            {
                return (PrimaryDeviceType.WeirComposite);
            }
        }

        /// <summary>
        /// initilize (arguemtn1 and argument3 are required..argument2 is optional and just a 0)
        /// 
        /// </summary>
        /// <param name="argument1">angle or notch in degrees</param>
        /// <param name="argument2">height of the notch or v-notch height in inches</param>
        /// <param name="argument3">width of the rectangular portion in inches</param>
        /// <param name="argument4">if the weir is contracted .. 0 false .. 1 true</param>
        /// <param name="argument5">n/a</param>
        public override PrimaryDeviceStatusType Initialize(double argument1, double argument2, double argument3, double argument4, double argument5)
        {
            // Everything is reset first, so a failed call leaves the device invalid and never
            // keeps values from an earlier success.
            _isValid = false;
            AngleDegrees = 0.0;
            VNotchHeightInches = 0.0;
            RectWidthInches = 0.0;
            Contracted = false;
            Ce = 0.0;
            Kh = 0.0;
            MaxLevelInches = 0.0;

            if (argument1 >= WeirComp.MIN_ANG_DEG && argument1 <= WeirComp.MAX_ANG_DEG
               && argument2 >= WeirComp.MIN_V_HEIGHT_INCHES && argument2 <= WeirComp.MAX_V_HEIGHT_INCHES
               && argument3 > WeirComp.MIN_RECT_WIDTH_INCHES)
            {
                AngleDegrees = argument1;
                // Ce and Kh depend only on the angle, so they are computed once here rather than
                // on every flow call.
                Ce = 0.607165052 - (0.000874466963 * AngleDegrees) + (0.00000610393334 * Math.Pow(AngleDegrees, 2.0));
                Kh = 0.0144902648 - (0.00033955535 * AngleDegrees) + (0.00000329819003 * Math.Pow(AngleDegrees, 2.0))
                    - (0.0000000106215442 * Math.Pow(AngleDegrees, 3.0));

                VNotchHeightInches = argument2;
                RectWidthInches = argument3;
                // Any argument4 not equal to zero, within CompareFloat's tolerance, makes the weir
                // contracted.
                if (true == CompareFloat(0.0, argument4))
                {
                    Contracted = false;
                }
                else
                {
                    Contracted = true;
                }

                // Example: a 6 in notch with a 12 in width gives 6 + 12/3 = 10 in.
                MaxLevelInches = VNotchHeightInches + (RectWidthInches / 3.0);

                _isValid = true;
                return (PrimaryDeviceStatusType.Success);
            }

            return (PrimaryDeviceStatusType.Error);
        }

        /// <summary>
        /// Calculate the flow for a given level and velocity. Here's how it's done.
        /// Reference the Sigma 900 documentation for the following.
        /// Q=4.28*Ce*tan(îÊ/2)*(H+Kh)^(5/2)  Eqn 1. Equation 1 is for flows that are less than the v notch height
        /// where îÊ = the notch angle in degrees
        /// Ce = 0.607165052 - 0.000874466963*îÊ + 0.00000610393334*îÊ^2
        /// Kh = 0.0144902648 - 0.00033955535*îÊ + 0.00000329819003*îÊ^2 - 0.0000000106215442*îÊ^3
        /// For flows that are greater than the v notch height the governing equation is:
        /// Q=4.28*Ce*tan(îÊ/2)*(v+khv)^(5/2) + 3.33*(b-0.2*(h-v))*(h-v)^(3/2) and the values are as follows
        /// v = v notch height in feet
        /// khv = Kh as above
        /// b = the width of the rectangular portion in feet
        /// h = the level in feet
        /// For a weir that is not contracted the term (b-0.2*(h-v)) is just b.
        /// Reference: Sigma 900 Documentation 
        /// </summary>
        /// <param name="flowGallonsPerMinute">ref: variable that receives the flow</param>
        /// <param name="levelInches">level in inches</param>
        /// <param name="velocityFeetPerSecond">velocity in feet per sec. ..UNUSED</param>
        /// <returns>the return status</returns>
        public override PrimaryDeviceStatusType CalculateFlow(out double flowGallonsPerMinute, double levelInches, double velocityFeetPerSecond)
        {
            flowGallonsPerMinute = 0.0;
            if (true == IsValid)
            {
                // The level is passed by ref and may be changed, so every later step uses the
                // limited value.
                this.CheckAndCfgLevel(ref levelInches, WeirComp.MIN_LVL_INCHES, MaxLevelInches);

                double flowFt3PS;
                double levelFt = Unit.Convert(levelInches, Unit.UnitType.UM_IN, Unit.UnitType.UM_FT);
                double widthFt = Unit.Convert(RectWidthInches, Unit.UnitType.UM_IN, Unit.UnitType.UM_FT);
                double vNotchHeightFt = Unit.Convert(VNotchHeightInches, Unit.UnitType.UM_IN, Unit.UnitType.UM_FT);
                double angleRads = Unit.Convert(AngleDegrees, Unit.UnitType.UM_DEG, Unit.UnitType.UM_RAD);

                // At or below the notch height only the v-notch carries flow. Above it, the full
                // notch flow is added to a rectangular section that carries the head above the
                // notch.
                if (levelInches <= VNotchHeightInches)
                {
                    // Zero level is forced to zero flow, instead of the nonzero value that Kh
                    // alone would give.
                    if (levelFt == 0.0)		// Prevent Divide-by-Zero
                    {
                        flowFt3PS = 0.0;
                    }
                    else
                    {
                        double levelOverNotchFt = levelFt + this.Kh;
                        flowFt3PS = 4.28 * this.Ce * Math.Tan(angleRads / 2.0) * Math.Pow(levelOverNotchFt, 2.5);
                    }
                }
                else
                {
                    if (true == Contracted)
                    {
                        // The contracted form subtracts 0.2 times the head above the notch from
                        // the width. That head is limited to a third of the width, so the reduced
                        // width stays positive.
                        flowFt3PS = 4.28 * this.Ce * Math.Tan(angleRads / 2.0) * Math.Pow(vNotchHeightFt + this.Kh, 2.5)
                        + 3.33 * (widthFt - 0.2 * (levelFt - vNotchHeightFt)) * Math.Pow(levelFt - vNotchHeightFt, 1.5);
                    }
                    else
                    {
                        flowFt3PS = 4.28 * this.Ce * Math.Tan(angleRads / 2.0) * Math.Pow(vNotchHeightFt + this.Kh, 2.5)
                        + 3.33 * widthFt * Math.Pow(levelFt - vNotchHeightFt, 1.5);

                    }
                }

                // Clamps the result so a negative value from the formula is never reported.
                if (flowFt3PS < WeirComp.MIN_FLOW_CFS)
                {
                    flowFt3PS = WeirComp.MIN_FLOW_CFS;
                }

                // The formulas work in feet and ft^3/s, and the result is reported in gallons per
                // minute.
                flowGallonsPerMinute = Unit.Convert(flowFt3PS, Unit.UnitType.UM_FT3PS, Unit.UnitType.UM_GPM);

                return (PrimaryDeviceStatusType.Success);
            }

            return (PrimaryDeviceStatusType.Error);
        }

        /// <summary>
        /// return the max level in inches for this instance
        /// </summary>
        /// <returns>the max level in inches for this instance, zero if it is not valid</returns>
        public override double GetMaxLevel()
        {
            // An uninitialized or failed device reports 0 as its maximum level.
            if (false == IsValid)
            {
                return 0.0;
            }

            return this.MaxLevelInches;
        }

    }   // End class
}
