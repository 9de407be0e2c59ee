/*
 * Computes flow through a Kennison nozzle by looking up the head level in per-size rating tables.
 * Each table maps head in inches to flow in million gallons per day, and the result is converted
 * to gallons per minute. Initialize picks either the full table set of nine sizes or the half set
 * with its single 6 in table, and it records which entry matches the diameter. CalculateFlow
 * clamps the level to the chosen table's first and last heads. It then returns the exact row when
 * one matches and otherwise interpolates linearly between the bracketing rows. GetMaxLevel returns
 * the last head of the chosen table.
 */
namespace Garlavia.Melmedor.PrimaryDevice
{
    /// <summary>
    /// Defines the NozzleKennison primary device functionality
    /// </summary>
    public class NozzKen : PrimaryDeviceBase
    {
        #region Constants

        /// <summary>
        /// These are the row count of the half 6 in table and the number of entries in the half
        /// table set.
        /// </summary>
        private const int TBL_SZ_6IN_HALF = 7;
        private const int MAX_NUM_TBL_HALF = 1;

        /// <summary>
        /// These are the row counts of the full-size tables; each must equal the rows in its array
        /// because the last head is read at NumParams - 1. The 24, 30 and 36 in tables all have 25
        /// rows.
        /// </summary>
        private const int TBL_SZ_6IN  = 7;
        private const int TBL_SZ_8IN  = 9;
        private const int TBL_SZ_10IN = 11;
        private const int TBL_SZ_12IN = 13;
        private const int TBL_SZ_16IN = 17;
        private const int TBL_SZ_20IN = 21;
        private const int TBL_SZ_24IN = 25;
        private const int TBL_SZ_30IN = 25;
        private const int TBL_SZ_36IN = 25;

        /// <summary>
        /// This is the number of entries in DATAINFO and the scan limit when the full set is
        /// chosen.
        /// </summary>
        private const int MAX_NUM_TBL = 9;

        /// <summary>
        /// Column 0 of each table row holds the head in inches and column 1 the flow in MGD.
        /// </summary>
        private const int COL_HEAD = 0;
        private const int COL_FLOW = 1;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        public NozzKen()
        {
            _isValid       = false;
            DiameterInches = 0.0;
            Half           = false;
            SizeIndex      = 0;
            TblInfoPtr     = null;
        }

        #endregion

        #region Data and Properties

        /// <summary>
        /// Each entry describes one rating table: the nominal nozzle size it matches, its row
        /// count, and its head/flow rows in ascending head order.
        /// </summary>
        private struct TblInfoStruct
        {
            public double   Size;
            public int      NumParams;
            public double[,] Table;
        }

        public double DiameterInches    { get; private set; }
        public bool   Half              { get; private set; }

        /// <summary>
        /// This indexes TblInfoPtr for the table that matches DiameterInches and is meaningful only
        /// while the device is valid.
        /// </summary>
        private byte SizeIndex         { get; set; }
        /// <summary>
        /// This points to either DATAINFO or DATAINFOHALF, chosen by Initialize, and is null before
        /// then.
        /// </summary>
        private TblInfoStruct[] TblInfoPtr { get; set; }

        public override PrimaryDeviceType Type
        {
            get { return PrimaryDeviceType.NozzleKennison; }
        }
        #endregion
        
        #region Methods

        /// <summary>
        /// The diameter is stored before the search, so it keeps the requested value even when no
        /// table matches and Error is returned. The second argument selects the table set: a value
        /// within 0.0001 of zero picks the full set, and anything else picks the half set, which
        /// holds only the 6 in table.
        /// </summary>
        public override PrimaryDeviceStatusType Initialize(
            double argument1, //DiameterInches
            double argument2, //NOT USED
            double argument3, //NOT USED
            double argument4, //NOT USED
            double argument5) //NOT USED
        {
            _isValid = false;

            DiameterInches = argument1;
            SizeIndex = 0;
            TblInfoPtr = null;
            byte maxIndexForDia;

            if (CompareFloat(0.0, argument2))
            {
                TblInfoPtr = DATAINFO;
                maxIndexForDia = MAX_NUM_TBL;
                Half = false;
            }
            else
            {
                TblInfoPtr = DATAINFOHALF;
                maxIndexForDia = MAX_NUM_TBL_HALF;
                Half = true;
            }

            // Sizes match within 0.0001, so 8.0 or 8.00005 selects the 8 in table, while 7.5
            // matches nothing and returns Error.
            for (byte i = 0; i < maxIndexForDia; i++)
            {
                if (CompareFloat(TblInfoPtr[i].Size, argument1))
                {
                    SizeIndex = i;
                    _isValid  = true;
                    return PrimaryDeviceStatusType.Success;
                }
            }

            return PrimaryDeviceStatusType.Error;
        }

        public override PrimaryDeviceStatusType CalculateFlow(out double flowGallonsPerMinute, double levelInches, double velocityFeetPerSecond)
        {
            flowGallonsPerMinute = 0;

            if (_isValid)
            {                              
                // The level range comes from the table itself; for the 8 in table it runs from 0
                // to 7.284091 in.
                double levelMin = TblInfoPtr[SizeIndex].Table[0, COL_HEAD];
                int    TblMax   = TblInfoPtr[SizeIndex].NumParams-1;
                double levelMax = TblInfoPtr[SizeIndex].Table[TblMax, COL_HEAD];
                CheckAndCfgLevel(ref levelInches, levelMin, levelMax);
               
                //Find data point before our flow in the table
                byte i = 0;
                // The loop stops at the first row whose head is not below the level. Because the
                // level was clamped to the last head, that row lies within the table. A level at
                // or below the first head was clamped to exactly that head, so the loop stops at
                // row 0 on an exact match and the interpolation never reads row -1.
                while ((TblInfoPtr[SizeIndex].Table[i, COL_HEAD] < levelInches) && (i <= TblMax))
                {
                    i++;
                }

                double flowMgd = 0.0;
                if (TblInfoPtr[SizeIndex].Table[i, COL_HEAD] == levelInches)
                {
                    //We found our exact head level in the table
                    flowMgd = TblInfoPtr[SizeIndex].Table[i, COL_FLOW];
                }
                else
                {
                    //We have to interpolate
                    double xLow  = TblInfoPtr[SizeIndex].Table[i-1, COL_HEAD];
                    double yLow  = TblInfoPtr[SizeIndex].Table[i-1, COL_FLOW];
                    double xHigh = TblInfoPtr[SizeIndex].Table[i, COL_HEAD];
                    double yHigh = TblInfoPtr[SizeIndex].Table[i, COL_FLOW];                   

                    // For example, the 8 in table at 2.5 in stops at row 3 (3.0, 0.135) with
                    // previous row (2.0, 0.07), giving 0.07 + 0.065 × 0.5 = 0.1025 MGD.
                    flowMgd = LinearInterpolate(xLow, yLow, xHigh, yHigh, levelInches);
                }

                if (flowMgd < 0.0)
                {
                    flowMgd = 0;
                }
                
                // The table flows are in million gallons per day, and the conversion gives gallons
                // per minute.
                flowGallonsPerMinute = Unit.Convert(flowMgd, Unit.UnitType.UM_MGD, Unit.UnitType.UM_GPM);
                return PrimaryDeviceStatusType.Success;
            }

            return PrimaryDeviceStatusType.Error;
        }

        /// <summary>
        /// This is the highest head in the selected table, such as 34.75933 in for the 36 in size,
        /// or 0 before a successful Initialize.
        /// </summary>
        public override double GetMaxLevel()
        {
            if (IsValid)
            {
                int lastIndex = TblInfoPtr[SizeIndex].NumParams-1;
                return TblInfoPtr[SizeIndex].Table[lastIndex, COL_HEAD];
            }

            return 0;
        }
        #endregion
        
        
        #region Simple Data Table Arrays

        /// <summary>
        /// Each row is {head in inches, flow in MGD}, with heads increasing from 0 and the last row
        /// giving that size's maximum head. Not every table steps in whole inches: the 30 in table
        /// goes from 0 to 2 and the 36 in table jumps from 24 to 30, so interpolation spans those
        /// wider gaps.
        /// </summary>
        static readonly double[,] TBL6INHALF = new double[TBL_SZ_6IN_HALF, 2]
        {
            {0.0, 0.0},
            {1.0, 0.007},
            {2.0, 0.03},
            {3.0, 0.057},
            {4.0, 0.084},
            {5.0, 0.113},
            {5.586207, 0.13}
        };

        static readonly double[,] TBL6IN = new double[TBL_SZ_6IN, 2]
        {
            {0.0, 0.0},
            {1.0, 0.023},
            {2.0, 0.065},
            {3.0, 0.118},
            {4.0, 0.171},
            {5.0, 0.231},
            {5.785714, 0.275}
        };

            static readonly double[,] TBL8IN = new double[TBL_SZ_8IN, 2]
        {
            {0.0, 0.0},
            {1.0, 0.02},
            {2.0, 0.07},
            {3.0, 0.135},
            {4.0, 0.205},
            {5.0, 0.27},
            {6.0, 0.34},
            {7.0, 0.425},
            {7.284091, 0.450}
        };

        static readonly double[,] TBL10IN = new double[TBL_SZ_10IN, 2]
        {
            {0.0, 0.0},
            {1.0, 0.023},
            {2.0, 0.081},
            {3.0, 0.165},
            {4.0, 0.267},
            {5.0, 0.369},
            {6.0, 0.471},
            {7.0, 0.573},
            {8.0, 0.675},
            {9.0, 0.778},
            {9.211538, 0.800}
        };

        static readonly double[,] TBL12IN = new double[TBL_SZ_12IN, 2]
        {
            {0.0, 0.0},
            {1.0, 0.025},
            {2.0, 0.105},
            {3.0, 0.217},
            {4.0, 0.328},
            {5.0, 0.439},
            {6.0, 0.551},
            {7.0, 0.662},
            {8.0, 0.785},
            {9.0, 0.908},
            {10.0, 1.031},
            {11.0, 1.183},
            {11.50658, 1.26}
        };

        static readonly double[,] TBL16IN = new double[TBL_SZ_16IN, 2]
        {
            {0.0, 0.0},
            {1.0, 0.032},
            {2.0, 0.107},
            {3.0, 0.229},
            {4.0, 0.394},
            {5.0, 0.566},
            {6.0, 0.737},
            {7.0, 0.911},
            {8.0, 1.078},
            {9.0, 1.251},
            {10.0, 1.435},
            {11.0, 1.609},
            {12.0, 1.674},
            {13.0, 2.017},
            {14.0, 2.281},
            {15.0, 2.553},
            {15.54044, 2.7}
        };

        static readonly double[,] TBL20IN = new double[TBL_SZ_20IN, 2]
        {
            {0.0, 0.0},
            {1.0, 0.039},
            {2.0, 0.103},
            {3.0, 0.207},
            {4.0, 0.388},
            {5.0, 0.608},
            {6.0, 0.853},
            {7.0, 1.106},
            {8.0, 1.370},
            {9.0, 1.603},
            {10.0, 1.913},
            {11.0, 2.102},
            {12.0, 2.353},
            {13.0, 2.611},
            {14.0, 2.883},
            {15.0, 3.141},
            {16.0, 3.4},
            {17.0, 3.71},
            {18.0, 4.059},
            {19.0, 4.421},
            {19.21944, 4.5}
        };


        static readonly double[,] TBL24IN = new double[TBL_SZ_24IN, 2]
        {
            {0.0, 0.0},
            {1.0, 0.032},
            {2.0, 0.097},
            {3.0, 0.226},
            {4.0, 0.404},
            {5.0, 0.646},
            {6.0, 0.961},
            {7.0, 1.289},
            {8.0, 1.616},
            {9.0, 1.944},
            {10.0, 2.272},
            {11.0, 2.600},
            {12.0, 2.928},
            {13.0, 3.255},
            {14.0, 3.583},
            {15.0, 3.911},
            {16.0, 4.239},
            {17.0, 4.567},
            {18.0, 4.895},
            {19.0, 5.222},
            {20.0, 5.597},
            {21.0, 6.011},
            {22.0, 6.444},
            {23.0, 6.941},
            {24.12702, 7.500}
        };

        static readonly double[,] TBL30IN = new double[TBL_SZ_30IN, 2]
        {
            {0.0, 0.0},
            {2.0, 0.129},
            {3.0, 0.259},
            {4.0, 0.472},
            {5.0, 0.730},
            {6.0, 1.067},
            {7.0, 1.441},
            {8.0, 1.912},
            {9.0, 2.382},
            {10.0, 2.855},
            {11.0, 3.326},
            {12.0, 3.797},
            {13.0, 4.268},
            {14.0, 4.739},
            {15.0, 5.211},
            {16.0, 5.682},
            {17.0, 6.154},
            {18.0, 6.625},
            {19.0, 7.096},
            {20.0, 7.567},
            {21.0, 8.038},
            {22.0, 8.510},
            {23.0, 8.981},
            {24.0, 9.507},
            {27.97909, 11.600}
        };

        static readonly double[,] TBL36IN = new double[TBL_SZ_36IN, 2]
        {
        {0.0, 0.0},
        {3.0, 0.194},
        {4.0, 0.481},
        {5.0, 0.808},
        {6.0, 1.163},
        {7.0, 1.583},
        {8.0, 2.068},
        {9.0, 2.585},
        {10.0, 3.204},
        {11.0, 3.791},
        {12.0, 4.377},
        {13.0, 4.924},
        {14.0, 5.549},
        {15.0, 6.135},
        {16.0, 6.731},
        {17.0, 7.326},
        {18.0, 7.922},
        {19.0, 8.517},
        {20.0, 9.113},
        {21.0, 9.759},
        {22.0, 10.406},
        {23.0, 11.052},
        {24.0, 11.698},
        {30.0, 15.770},
        {34.75933, 19.000}
        };

        /// <summary>
        /// The half set is searched only when Initialize receives a nonzero second argument.
        /// </summary>
        static readonly TblInfoStruct[] DATAINFOHALF = new TblInfoStruct[]
        {
            new TblInfoStruct {Size = 6.0, NumParams = TBL_SZ_6IN_HALF, Table = TBL6INHALF}
        };

        /// <summary>
        /// The full set is in ascending size order, and Initialize stores the position of the
        /// matching size as SizeIndex.
        /// </summary>
        static readonly TblInfoStruct[] DATAINFO = new TblInfoStruct[MAX_NUM_TBL]
        {
            new TblInfoStruct {Size = 6.0, NumParams = TBL_SZ_6IN, Table = TBL6IN},
            new TblInfoStruct {Size = 8.0, NumParams =TBL_SZ_8IN, Table =TBL8IN},
            new TblInfoStruct {Size = 10.0, NumParams = TBL_SZ_10IN, Table = TBL10IN},
            new TblInfoStruct {Size = 12.0, NumParams =TBL_SZ_12IN, Table = TBL12IN},
            new TblInfoStruct {Size = 16.0, NumParams = TBL_SZ_16IN, Table = TBL16IN},
            new TblInfoStruct {Size = 20.0, NumParams =TBL_SZ_20IN, Table = TBL20IN},
            new TblInfoStruct {Size =24.0, NumParams = TBL_SZ_24IN, Table = TBL24IN},
            new TblInfoStruct {Size =30.0, NumParams = TBL_SZ_30IN, Table = TBL30IN},
            new TblInfoStruct {Size =36.0, NumParams = TBL_SZ_36IN, Table = TBL36IN}
        };

        #endregion
    }
}
