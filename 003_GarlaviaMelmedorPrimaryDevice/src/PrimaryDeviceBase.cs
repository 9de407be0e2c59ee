using System;

namespace Garlavia.Melmedor.PrimaryDevice
{
    /// <summary>
    /// Primary devices calculate flow rates for open channel flow.  This class is the base class for the
    /// various devices.   This class follows the Strategy Pattern defintion such that a PrimaryDeviceBase object 
    /// can be switched out with another PrimaryDeviceBase object.
    /// </summary>
    public abstract class PrimaryDeviceBase : IPrimaryDevice
    {
        #region Data and Properties

        protected bool _isValid;

        public virtual PrimaryDeviceType Type
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public virtual bool  IsValid
        {
            get
            {
                return _isValid;
            }
        }      

        #endregion

        #region Methods

        /// <summary>
        /// Sets up a primary device class for two real valued parameter products (e.g. fumes or slott flumes).
        /// </summary>
        public virtual PrimaryDeviceStatusType Initialize(
            double argument1, 
            double argument2, 
            double argument3, 
            double argument4, 
            double argument5)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Sets up a primary device class (e.g. exponential or simple spline runtime).
        /// </summary>
        public virtual PrimaryDeviceStatusType Initialize(ITableBase table)
        {
            throw new NotImplementedException(); 
        }

        public virtual PrimaryDeviceStatusType CalculateFlow(out double flowGallonsPerMinute, double levelInches, double velocityFeetPerSecond)
        {
            throw new NotImplementedException();
        }

        public virtual PrimaryDeviceStatusType CalculateArea(double levelInches, out double areaSquareInches)
        {
            areaSquareInches = 0;
            return PrimaryDeviceStatusType.Error; //shouldn't get called - stub
        }

        public virtual double GetMaxLevel()
        {
            throw new NotImplementedException();
        }       
            
        #endregion

        #region Common Helper Methods

        /// <summary>
        /// Clamps the level into [levelMin, levelMax]. If min exceeds max, max wins because it is
        /// checked second.
        /// </summary>
        protected void CheckAndCfgLevel(ref double level, double levelMin, double levelMax)
        {
            if (level < levelMin)
            {
                level = levelMin;
            }

            if (level > levelMax)
            {
                level = levelMax;
            }
        }

        protected bool CompareFloat(double arg1, double arg2)
        {
            // Absolute tolerance of 0.0001, used to match configured sizes held as doubles.
            return (Math.Abs(arg1 - arg2) < 0.0001);
        }

        /// <summary>
        /// Find the dataPoint y value on the line defined by Xlow/Ylow and Xhigh/Yhigh
        /// </summary>
        /// <param name="XLow"></param>
        /// <param name="YLow"></param>
        /// <param name="XHigh"></param>
        /// <param name="YHigh"></param>
        /// <param name="dataPoint"></param>
        protected double LinearInterpolate(double XLow, double YLow, double XHigh, double YHigh, double dataPoint)
        {
            // The two X values must differ, or the slope divides by zero. A data point outside
            // XLow..XHigh is extrapolated along the same line.
            double slope = (YHigh - YLow) / (XHigh - XLow);
            return slope * (dataPoint - XLow) + YLow;
        }

        #endregion
    }
}
