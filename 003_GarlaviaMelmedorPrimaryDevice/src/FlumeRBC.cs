using System;

namespace Garlavia.Melmedor.PrimaryDevice
{
    /// <summary>
    /// Flow meter for the RBC flume sizes listed in TABLEDATA. Initialize picks a table row by size
    /// in millimetres, and CalculateFlow then works in millimetres and litres per second before
    /// converting the result to gallons per minute.
    /// </summary>
    public class FlumeRBC : PrimaryDeviceBase
    {
        private enum FlumeSizeType
        {
            FLUME_SZ_50_MM = 0,
            FLUME_SZ_75_MM = 1,
            FLUME_SZ_100_MM = 2,
            FLUME_SZ_150_MM = 3,
            FLUME_SZ_200_MM = 4,
            /// <summary>
            /// FLUME_SZ_NUM is the row count for the loop in Initialize as well as the "no size
            /// chosen" marker. A new size needs a new enumerator before this one and a new
            /// TABLEDATA row in the same position.
            /// </summary>
            FLUME_SZ_NUM = 5            // This one is used to track if they do not set size.
        };

        private const double MIN_FLOW_LPS = 0.0;
        private const double MIN_LVL_MM = 0.0;
        private const int COL_SIZE = 0;
        private const int COL_MINLVL = 1;
        private const int COL_MAXLVL = 2;
        private const int COL_K1 = 3;
        private const int COL_K2 = 4;
        private const int COL_U = 5;

        /// <summary>
        /// Each row gives Q(l/s) = K1 * (h + K2)^U with h in millimetres. Example for the 50 mm row
        /// at h = 50: 0.001035 * (50.75)^1.853, which is about 1.49 l/s.
        /// </summary>
        static readonly double[,] TABLEDATA =
        {//  size    minlvl   maxlvl  K1          K2     U
            { 50.0,   5.0,    50.0,   0.001035, 0.75,  1.853 }, // K is calculated from the Kf, b values in this table and the minlvl for the flume.
            { 75.0,   7.0,    75.0,   0.001347, 1.313, 1.853 }, // Kf and b are from Table 5.3 of Section 5 Lesson 4, Table B Type U. 
            { 100.0,  10.0,   100.0,  0.001514, 2.214, 1.867 },
            { 150.0,  14.0,   150.0,  0.001929, 3.603, 1.870 },
            { 200.0,  20.0,   200.0,  0.002189, 5.457, 1.879 }
        };

        private FlumeSizeType FlumeSize { get; set; }

        // Constructor.
        public FlumeRBC()
        {
            _isValid = false;
            FlumeSize = FlumeSizeType.FLUME_SZ_NUM;
        }

        public override PrimaryDeviceType Type
        {
            get { return PrimaryDeviceType.FlumeRBC; }
        }

        /// <summary>
        /// argument1 is the flume size in millimetres and must match a COL_SIZE entry through
        /// CompareFloat. If nothing matches, the device stays invalid and FlumeSize stays at
        /// FLUME_SZ_NUM, which is not a usable row index.
        /// </summary>
        public override PrimaryDeviceStatusType Initialize(double argument1, double argument2, double argument3, double argument4, double argument5)
        {
            _isValid = false;
            FlumeSize = FlumeSizeType.FLUME_SZ_NUM;

            for (int i = 0; i < (int)FlumeSizeType.FLUME_SZ_NUM; ++i)
            {
                if (CompareFloat(TABLEDATA[i,COL_SIZE], argument1))
                {
                    FlumeSize = (FlumeSizeType)i;
                    _isValid = true;
                    return PrimaryDeviceStatusType.Success;
                }
            }

            return PrimaryDeviceStatusType.Error;
        }

        public override PrimaryDeviceStatusType CalculateFlow(out double flowGallonsPerMinute,
                                                              double levelInches,
                                                              double velocityFeetPerSecond)
        {
            // This sets a value for the out parameter even when the device is not initialized. The
            // constant is in l/s, but it is zero, so the unit makes no difference here.
            flowGallonsPerMinute = MIN_FLOW_LPS;

            if (_isValid)   // We need to be initialized.
            {
                double flowLitersPerSecond;     // Work variables.
                double levelMillimeters = Unit.Convert(levelInches, 
                                                       Unit.UnitType.UM_IN, 
                                                       Unit.UnitType.UM_MM);     // Convert the sensor reading from inches to millimeters for computation purposes.

                // The level is clamped in millimetres to the range 0 to maxlvl for the chosen row.
                // Because of this, the formula below never gets a level above the range the table
                // covers.
                CheckAndCfgLevel(ref levelMillimeters, MIN_LVL_MM, TABLEDATA[(int)FlumeSize, COL_MAXLVL]);

                // Below minlvl the flow runs on a straight line from (0, 0) to the formula's value
                // at minlvl. This keeps zero level at exactly zero flow, while the formula alone
                // gives a positive flow at h = 0 because of K2.
                if ((levelMillimeters >= 0.0) && (levelMillimeters < TABLEDATA[(int)FlumeSize, COL_MINLVL]))   // Interpolate from min level to 0
                {
                    // Compute the flow at minlvl using the formula below.
                    double flowAtMinLevelLps = TABLEDATA[(int)FlumeSize, COL_K1] * Math.Pow((TABLEDATA[(int)FlumeSize, COL_MINLVL] + TABLEDATA[(int)FlumeSize, COL_K2]), TABLEDATA[(int)FlumeSize, COL_U]);

                    // Interpolate from 0 point to min level.
                    flowLitersPerSecond = LinearInterpolate(
                                        /* X1 */ MIN_LVL_MM,
                                        /* Y1 */ MIN_FLOW_LPS,
                                        /* X2 */ TABLEDATA[(int)FlumeSize, COL_MINLVL],
                                        /* Y2 */ flowAtMinLevelLps,
                                        /* X  */ levelMillimeters);
                }
                else
                {
                    flowLitersPerSecond = TABLEDATA[(int)FlumeSize, COL_K1] * Math.Pow((levelMillimeters + TABLEDATA[(int)FlumeSize, COL_K2]), TABLEDATA[(int)FlumeSize, COL_U]);
                }

                if (flowLitersPerSecond < 0.0) // Bound by 0
                {
                    flowLitersPerSecond = MIN_FLOW_LPS;
                }

                flowGallonsPerMinute = Unit.Convert(flowLitersPerSecond, 
                                                    Unit.UnitType.UM_LPS, 
                                                    Unit.UnitType.UM_GPM);
                return PrimaryDeviceStatusType.Success;
           }
            return PrimaryDeviceStatusType.Error;
        }

        /// <summary>
        /// The maximum level is returned in inches, because callers work in inches while the table
        /// is in millimetres. For example, 200 mm becomes about 7.87 in.
        /// </summary>
        public override double GetMaxLevel()
        {
            if (IsValid)
            {
                return (Unit.Convert(TABLEDATA[(int)FlumeSize, COL_MAXLVL], 
                                         Unit.UnitType.UM_MM, 
                                         Unit.UnitType.UM_IN));
            }
            return 0.0; // Invalid
        }

    } // End of class FlumeRBC
}
