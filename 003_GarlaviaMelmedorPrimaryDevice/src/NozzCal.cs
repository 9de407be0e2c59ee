/*
 * Computes flow through a California pipe nozzle from the head level with a power-law formula.
 * Initialize accepts a diameter from 0 to 36 inches inclusive and caches it in feet. It also sets
 * the maximum head at 0.55 of the diameter. Both CalculateFlow and GetMaxLevel use that maximum
 * head as the upper level bound. Calculations return Error until Initialize succeeds.
 */
namespace Garlavia.Melmedor.PrimaryDevice
{
    /// <summary>
    /// Defines the NozzleCalifornia primary device functionality
    /// </summary>
    public class NozzCal : PrimaryDeviceBase
    {
        #region Constants

        /// <summary>
        /// Both diameter limits are inclusive, so a 0 in diameter is accepted and then yields zero
        /// flow because 0^0.6 is 0.
        /// </summary>
        private const double MIN_DIAM_INCHES    = 0.0;
        private const double MAX_DIAM_INCHES    = 36.0;

        private const double MIN_LVL_INCHES     = 0.0;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        public NozzCal()
        {
            _isValid            = false;
            DiameterInches      = 0.0;
            HeadLevelMaxInches  = 0.0;
            DiameterFeet        = 0.0;
        }

        #endregion

        #region Data and Properties

        public double DiameterInches { get; private set; }

        private double DiameterFeet { get; set; }
        private double HeadLevelMaxInches { get; set; }

        public override PrimaryDeviceType Type
        {
            get { return PrimaryDeviceType.NozzleCalifornia; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Only the first argument is read. Every field is reset first, so a failed call leaves the
        /// device invalid with a zero maximum head.
        /// </summary>
        public override PrimaryDeviceStatusType Initialize(
            double argument1, //DiameterInches
            double argument2, //NOT USED
            double argument3, //NOT USED
            double argument4, //NOT USED
            double argument5) //NOT USED
        {
            _isValid            = false;
            DiameterInches      = 0.0;
            HeadLevelMaxInches  = 0.0;
            DiameterFeet        = 0.0;

            if ((argument1 >= MIN_DIAM_INCHES) && (argument1 <= MAX_DIAM_INCHES))
            {
                DiameterInches = argument1;
                
                DiameterFeet = Unit.Convert(DiameterInches, Unit.UnitType.UM_IN, Unit.UnitType.UM_FT);
                // For example, a 12 in diameter gives a 6.6 in maximum head.
                HeadLevelMaxInches = DiameterInches * 0.55;

                _isValid = true;
                return PrimaryDeviceStatusType.Success;
            }

            return PrimaryDeviceStatusType.Error;
        }

        public override PrimaryDeviceStatusType CalculateFlow(out double flowGallonsPerMinute, double levelInches, double velocityFeetPerSecond)
        {
            flowGallonsPerMinute = 0;

            if (IsValid)
            {
                // The level is clamped to 0..HeadLevelMaxInches, so a negative level gives zero
                // flow and a higher level is treated as the maximum head.
                CheckAndCfgLevel(ref levelInches, MIN_LVL_INCHES, HeadLevelMaxInches);
                double levelFeet = Unit.Convert(levelInches, Unit.UnitType.UM_IN, Unit.UnitType.UM_FT);

                //Q = 8.69 * Aperture_Diameter(ft) ^ 0.6 * Head(ft) ^ 1.88
                double flowCfs = 8.69 * System.Math.Pow(DiameterFeet, 0.6) * System.Math.Pow(levelFeet, 1.88);

                // The formula yields cubic feet per second. For a 12 in (1 ft) diameter at 6 in
                // (0.5 ft) of head it gives 8.69 × 1 × 0.5^1.88 ≈ 8.69 × 0.2717 ≈ 2.36 cfs.
                if (flowCfs < 0.0)
                {
                    flowCfs = 0;
                }

                flowGallonsPerMinute = Unit.Convert(flowCfs, Unit.UnitType.UM_FT3PS, Unit.UnitType.UM_GPM);

                return PrimaryDeviceStatusType.Success;
            }
            
            return PrimaryDeviceStatusType.Error;
        }

        public override double GetMaxLevel()
        {            
            if (!IsValid)
            {
                return 0;
            }

            return HeadLevelMaxInches;
        }

        #endregion
    }
}
