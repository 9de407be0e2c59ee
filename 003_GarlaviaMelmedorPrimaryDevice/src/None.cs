/*
 * Acts as the device used when no flow calculation applies. Initialize accepts any arguments and
 * marks it valid without checks, flow is always 0 with Success, and the maximum level is 0.
 * CalculateArea is not overridden, so it keeps the base behaviour of returning Error with zero
 * area.
 */
namespace Garlavia.Melmedor.PrimaryDevice
{
    /// <summary>
    /// Defines the None primary device functionality
    /// </summary>
    public class None : PrimaryDeviceBase
    {
        #region Constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        public None()
        {
            _isValid = false;
        }

        #endregion

        #region Data and Properties

        public override PrimaryDeviceType Type
        {
            get { return PrimaryDeviceType.None; }
        }

        #endregion

        #region Methods

        public override PrimaryDeviceStatusType Initialize(
            double argument1, 
            double argument2, 
            double argument3, 
            double argument4, 
            double argument5)
        {
            _isValid = true;
            return PrimaryDeviceStatusType.Success;
        }

        public override PrimaryDeviceStatusType CalculateFlow(out double flowGallonsPerMinute, double levelInches, double velocityFeetPerSecond)
        {
            flowGallonsPerMinute = 0;
            return PrimaryDeviceStatusType.Success;
        }

        public override double GetMaxLevel()
        {
            return 0;
        }

        #endregion
    }
}
