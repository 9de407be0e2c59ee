/*
 * Converts a level reading into flow for one of five fixed weir sizes, using built-in tables of
 * head in feet against flow in ft^3/s. Initialize matches argument1 to one of the sizes 6, 8, 10,
 * 12 or 15 and stores that entry's index in SizeIndex, which CalculateFlow and GetMaxLevel then
 * read. CalculateFlow converts the level to feet and limits it to between zero and the table's
 * last head. It then scans for the first row at or above that level and takes the stored flow or
 * interpolates between neighbouring rows, returning the result in gallons per minute. Until an
 * Initialize call succeeds, CalculateFlow returns Error with zero flow and GetMaxLevel returns
 * zero.
 */
using System;

namespace Garlavia.Melmedor.PrimaryDevice
{
    /// <summary>
    /// Weir Thel-Mar class
    /// </summary>
    public class WeirThelMar : PrimaryDeviceBase
    {
        // Constants
        private const double MIN_LVL_INCHES = 0.0;		// minimum level in inches
        /// <summary>
        /// Floor applied to the looked-up or interpolated flow before it is converted to gallons
        /// per minute.
        /// </summary>
        private const double MIN_FLOW_CFS = 0.0;		// minimum flow in ft^3/s

        // TBLSIZE is specific to Thelmar and is not to be used for general table size limit!
        private const int TBL_SZ_6IN = 33;
        /// <summary>
        /// Each count equals the number of rows in its matching table (33, 48, 62, 71 and 91).
        /// CalculateFlow and GetMaxLevel use NumParams - 1 as the last row, so a row added to a
        /// table needs its count raised as well.
        /// </summary>
        private const int TBL_SZ_8IN = 48;
        private const int TBL_SZ_10IN = 62;
        private const int TBL_SZ_12IN = 71;
        private const int TBL_SZ_15IN = 91;
        /// <summary>
        /// Upper bound of the size search in Initialize, which indexes DATAINFO from 0 to this
        /// value minus one, so it must stay equal to the length of DATAINFO.
        /// </summary>
        private const int MAX_NUM_TBL = 5;	// The number of total weir tables for this device
        /// <summary>
        /// Column indexes into the two-column rows of every table.
        /// </summary>
        private const int COL_HEAD = 0;		// table column holding the head (level) in feet
        private const int COL_FLOW = 1;		// table column holding the flow in ft^3/s

        /// <summary>
        /// Heads rise strictly from row to row. The scan in CalculateFlow depends on that order to
        /// stop at the first row at or above the level.
        /// </summary>
        private static readonly double[,] TBL6IN = new double[,]
        {
            {0.016, 0.0001},
            {0.023, 0.0002},
            {0.030, 0.0004},
            {0.036, 0.0007},
            {0.043, 0.0011},
            {0.049, 0.0016},
            {0.056, 0.0023},
            {0.062, 0.0030},
            {0.069, 0.0038},
            {0.075, 0.0047},
            {0.082, 0.0057},
            {0.089, 0.0068},
            {0.095, 0.0080},
            {0.102, 0.0086},
            {0.108, 0.0111},
            {0.115, 0.0136},
            {0.121, 0.0163},
            {0.128, 0.0190},
            {0.135, 0.0218},
            {0.141, 0.0247},
            {0.148, 0.0276},
            {0.154, 0.0307},
            {0.161, 0.0338},
            {0.167, 0.0370},
            {0.174, 0.0405},
            {0.180, 0.0440},
            {0.187, 0.0477},
            {0.194, 0.0514},
            {0.200, 0.0552},
            {0.207, 0.0591},
            {0.213, 0.0632},
            {0.220, 0.0673},
            {0.226, 0.0715}
        };


        /// <summary>
        /// Each larger table repeats the heads of the smaller ones at the same indexes and adds
        /// rows above them, so a larger size reaches a higher maximum head. The flows are identical
        /// across all five tables only up to the 0.082 ft row.
        /// </summary>
        private static readonly double[,] TBL8IN = new double[,]
        {
            {0.016, 0.0001},
            {0.023, 0.0002},
            {0.030, 0.0004},
            {0.036, 0.0007},
            {0.043, 0.0011},
            {0.049, 0.0016},
            {0.056, 0.0023},
            {0.062, 0.0030},
            {0.069, 0.0038},
            {0.075, 0.0047},
            {0.082, 0.0057},
            {0.089, 0.0073},
            {0.095, 0.0085},
            {0.102, 0.0113},
            {0.108, 0.0143},
            {0.115, 0.0175},
            {0.121, 0.0208},
            {0.128, 0.0243},
            {0.135, 0.0280},
            {0.141, 0.0319},
            {0.148, 0.0359},
            {0.154, 0.0400},
            {0.161, 0.0443},
            {0.167, 0.0488},
            {0.174, 0.0534},
            {0.180, 0.0581},
            {0.187, 0.0630},
            {0.194, 0.0680},
            {0.200, 0.0732},
            {0.207, 0.0784},
            {0.213, 0.0838},
            {0.220, 0.0894},
            {0.226, 0.0950},
            {0.233, 0.1008},
            {0.240, 0.1067},
            {0.246, 0.1127},
            {0.253, 0.1188},
            {0.259, 0.1250},
            {0.266, 0.1313},
            {0.272, 0.1377},
            {0.279, 0.1442},
            {0.285, 0.1508},
            {0.292, 0.1575},
            {0.299, 0.1643},
            {0.305, 0.1711},
            {0.312, 0.1781},
            {0.318, 0.1851},
            {0.325, 0.1922}
        };


        /// <summary>
        /// Ends at a head of 0.417 ft, which GetMaxLevel reports as about 5.0 inches.
        /// </summary>
        private static readonly double[,] TBL10IN = new double[,]
        {
            {0.016, 0.0001},
            {0.023, 0.0002},
            {0.030, 0.0004},
            {0.036, 0.0007},
            {0.043, 0.0011},
            {0.049, 0.0016},
            {0.056, 0.0023},
            {0.062, 0.0030},
            {0.069, 0.0038},
            {0.075, 0.0047},
            {0.082, 0.0057},
            {0.089, 0.0078},
            {0.095, 0.0092},
            {0.102, 0.0130},
            {0.108, 0.0173},
            {0.115, 0.0213},
            {0.121, 0.0252},
            {0.128, 0.0297},
            {0.135, 0.0342},
            {0.141, 0.0389},
            {0.148, 0.0440},
            {0.154, 0.0488},
            {0.161, 0.0541},
            {0.167, 0.0595},
            {0.174, 0.0651},
            {0.180, 0.0709},
            {0.187, 0.0768},
            {0.194, 0.0816},
            {0.200, 0.0878},
            {0.207, 0.0941},
            {0.213, 0.1006},
            {0.220, 0.1073},
            {0.226, 0.1140},
            {0.233, 0.1209},
            {0.240, 0.1280},
            {0.246, 0.1352},
            {0.253, 0.1425},
            {0.259, 0.1500},
            {0.266, 0.1576},
            {0.272, 0.1653},
            {0.279, 0.1731},
            {0.285, 0.1810},
            {0.292, 0.1890},
            {0.299, 0.1971},
            {0.305, 0.2069},
            {0.312, 0.2155},
            {0.318, 0.2239},
            {0.325, 0.2335},
            {0.331, 0.2432},
            {0.338, 0.2520},
            {0.344, 0.2609},
            {0.351, 0.2699},
            {0.358, 0.2789},
            {0.364, 0.2881},
            {0.371, 0.2972},
            {0.377, 0.3065},
            {0.384, 0.3158},
            {0.390, 0.3251},
            {0.397, 0.3345},
            {0.404, 0.3440},
            {0.410, 0.3534},
            {0.417, 0.3630}
        };


        /// <summary>
        /// Ends at a head of 0.476 ft, reported by GetMaxLevel as about 5.71 inches.
        /// </summary>
        private static readonly double[,] TBL12IN = new double[,]
        {
            {0.016, 0.0001},
            {0.023, 0.0002},
            {0.030, 0.0004},
            {0.036, 0.0007},
            {0.043, 0.0011},
            {0.049, 0.0016},
            {0.056, 0.0023},
            {0.062, 0.0030},
            {0.069, 0.0038},
            {0.075, 0.0047},
            {0.082, 0.0057},
            {0.089, 0.0087},
            {0.095, 0.0105},
            {0.102, 0.0149},
            {0.108, 0.0197},
            {0.115, 0.0243},
            {0.121, 0.0287},
            {0.128, 0.0339},
            {0.135, 0.0389},
            {0.141, 0.0443},
            {0.148, 0.0502},
            {0.154, 0.0556},
            {0.161, 0.0616},
            {0.167, 0.0678},
            {0.174, 0.0742},
            {0.180, 0.0808},
            {0.187, 0.0876},
            {0.194, 0.0930},
            {0.200, 0.1001},
            {0.207, 0.1073},
            {0.213, 0.1147},
            {0.220, 0.1212},
            {0.226, 0.1289},
            {0.233, 0.1355},
            {0.240, 0.1434},
            {0.246, 0.1514},
            {0.253, 0.1596},
            {0.259, 0.1680},
            {0.266, 0.1765},
            {0.272, 0.1851},
            {0.279, 0.1938},
            {0.285, 0.2045},
            {0.292, 0.2155},
            {0.299, 0.2267},
            {0.305, 0.2400},
            {0.312, 0.2521},
            {0.318, 0.2642},
            {0.325, 0.2778},
            {0.331, 0.2918},
            {0.338, 0.3050},
            {0.344, 0.3183},
            {0.351, 0.3320},
            {0.358, 0.3459},
            {0.364, 0.3575},
            {0.371, 0.3692},
            {0.377, 0.3809},
            {0.384, 0.3925},
            {0.390, 0.4041},
            {0.397, 0.4158},
            {0.404, 0.4275},
            {0.410, 0.4393},
            {0.417, 0.4512},
            {0.423, 0.4637},
            {0.430, 0.4757},
            {0.436, 0.4877},
            {0.443, 0.4997},
            {0.449, 0.5117},
            {0.456, 0.5237},
            {0.463, 0.5357},
            {0.469, 0.5478},
            {0.476, 0.5599}
        };


        /// <summary>
        /// Ends at a head of 0.607 ft, the highest of the five tables, reported by GetMaxLevel as
        /// about 7.28 inches.
        /// </summary>
        private static readonly double[,] TBL15IN = new double[,]
        {
            {0.016, 0.0001},
            {0.023, 0.0002},
            {0.030, 0.0004},
            {0.036, 0.0007},
            {0.043, 0.0011},
            {0.049, 0.0016},
            {0.056, 0.0023},
            {0.062, 0.0030},
            {0.069, 0.0038},
            {0.075, 0.0047},
            {0.082, 0.0057},
            {0.089, 0.0094},
            {0.095, 0.0115},
            {0.102, 0.0171},
            {0.108, 0.0223},
            {0.115, 0.0266},
            {0.121, 0.0336},
            {0.128, 0.0396},
            {0.135, 0.0456},
            {0.141, 0.0519},
            {0.148, 0.0587},
            {0.154, 0.0651},
            {0.161, 0.0721},
            {0.167, 0.0794},
            {0.174, 0.0868},
            {0.180, 0.0946},
            {0.187, 0.1025},
            {0.194, 0.1088},
            {0.200, 0.1171},
            {0.207, 0.1255},
            {0.213, 0.1342},
            {0.220, 0.1418},
            {0.226, 0.1508},
            {0.233, 0.1585},
            {0.240, 0.1678},
            {0.246, 0.1772},
            {0.253, 0.1868},
            {0.259, 0.1965},
            {0.266, 0.2065},
            {0.272, 0.2166},
            {0.279, 0.2270},
            {0.285, 0.2397},
            {0.292, 0.2529},
            {0.299, 0.2666},
            {0.305, 0.2827},
            {0.312, 0.2975},
            {0.318, 0.3123},
            {0.325, 0.3290},
            {0.331, 0.3461},
            {0.338, 0.3623},
            {0.344, 0.3788},
            {0.351, 0.3957},
            {0.358, 0.4130},
            {0.364, 0.4272},
            {0.371, 0.4384},
            {0.377, 0.4556},
            {0.384, 0.4694},
            {0.390, 0.4833},
            {0.397, 0.4969},
            {0.404, 0.5113},
            {0.410, 0.5254},
            {0.417, 0.5396},
            {0.423, 0.5546},
            {0.430, 0.5689},
            {0.436, 0.5832},
            {0.443, 0.5976},
            {0.449, 0.6119},
            {0.456, 0.6263},
            {0.463, 0.6407},
            {0.469, 0.6552},
            {0.476, 0.6698},
            {0.482, 0.6843},
            {0.489, 0.6987},
            {0.495, 0.7132},
            {0.502, 0.7276},
            {0.509, 0.7421},
            {0.515, 0.7566},
            {0.522, 0.7710},
            {0.528, 0.7855},
            {0.535, 0.8000},
            {0.541, 0.8145},
            {0.548, 0.8290},
            {0.554, 0.8435},
            {0.561, 0.8580},
            {0.568, 0.8725},
            {0.574, 0.8870},
            {0.581, 0.9015},
            {0.587, 0.9161},
            {0.594, 0.9306},
            {0.600, 0.9451},
            {0.607, 0.9597}
        };

        /// <summary>
        /// Default constructor
        /// </summary>
        public WeirThelMar()
            : base()
        {
            // Initialize the base
            _isValid = false;

            // Initialize this device
            WeirSize = 0.0;
            // Index 0 is the 6-inch entry, but lookups only read SizeIndex after the validity
            // checks in CalculateFlow and GetMaxLevel.
            SizeIndex = 0;
            TblInfoPtr = null;
        }

        /// <summary>
        /// The weir size (Input Argument 1)
        /// </summary>
        public double WeirSize
        {
            get;
            private set;
        }

        /// <summary>
        /// Position in DATAINFO chosen by Initialize. With five entries, a byte covers every index.
        /// </summary>
        private byte SizeIndex
        {
            get;
            set;
        }

        private TblInfoStruct[] TblInfoPtr
        {
            get;
            set;
        }

        /// <summary>
        /// The type of primary device for this instance.
        /// </summary>
        public override PrimaryDeviceType Type
        {
            get
            {
                return (PrimaryDeviceType.WeirThelMar);
            }
        }

        /// <summary>
        /// Initializes this instance with the indicated arguments.
        /// Argument 1 is required.
        /// </summary>
        /// <param name="argument1">The weir size.</param>
        /// <param name="argument2">n/u</param>
        /// <param name="argument3">n/u</param>
        /// <param name="argument4">n/u</param>
        /// <param name="argument5">n/u</param>
        public override PrimaryDeviceStatusType Initialize(double argument1, double argument2, double argument3, double argument4, double argument5)
        {
            // Everything is reset first, so a failed call leaves the instance invalid even if an
            // earlier call had succeeded.
            _isValid = false;
            WeirSize = 0.0;
            SizeIndex = 0;
            TblInfoPtr = null;

            // Loop through each data info structure until we find a size that matches the argument.
            for (byte index = 0; index < MAX_NUM_TBL; index++)
            {
                // Sizes are matched through CompareFloat rather than with ==. For example, an
                // argument1 of 10.0 selects index 2 and TBL10IN. A value matching none of the five
                // sizes ends the loop and returns Error with the instance still invalid.
                if (true == CompareFloat(DATAINFO[index].Size, argument1))
                {
                    SizeIndex = index;						// found it...save the index
                    _isValid = true;
                    return (PrimaryDeviceStatusType.Success);
                }
            }	// end for

            return (PrimaryDeviceStatusType.Error);
        }

        /// <summary>
        /// Calculates the flow for the provided level and velocity.
        /// </summary>
        /// <param name="flowGallonsPerMinute">Output parameter that recieves the flow.</param>
        /// <param name="levelInches">The level in inches.</param>
        /// <param name="velocityFeetPerSecond">The velocity in feet per second. NOT USED</param>
        /// <returns>The status of this call.</returns>
        public override PrimaryDeviceStatusType CalculateFlow(out double flowGallonsPerMinute, double levelInches, double velocityFeetPerSecond)
        {
            // The output is set before the validity check, so an invalid instance reports zero
            // flow together with Error.
            flowGallonsPerMinute = 0.0;
            if (true == _isValid)
            {
                double flowFt3PS;

                //Find the last element in list which represe;ts the max height..
                int lastElem = DATAINFO[SizeIndex].NumParams - 1;

                //Now get the value at the max level so we can compare the level...
                double tblmaxLevelFt = DATAINFO[SizeIndex].Table[lastElem, COL_HEAD];

                // get the level and convert it to ft...and the min in ft..
                double levelFt = Unit.Convert(levelInches, Unit.UnitType.UM_IN, Unit.UnitType.UM_FT);
                // The lower limit is zero inches expressed in feet. Both limits are in feet
                // because the level is limited after conversion, matching the head column of the
                // table.
                double tblLevelMinFt = Unit.Convert(MIN_LVL_INCHES, Unit.UnitType.UM_IN, Unit.UnitType.UM_FT);

                //Limit the level...level is ref passed and may be modified..
                this.CheckAndCfgLevel(ref levelFt, tblLevelMinFt, tblmaxLevelFt);

                // Linear scan from row 0 for the first head at or above levelFt. The scan assumes
                // levelFt is no greater than the last head; the limit call above is given exactly
                // that head as its maximum.
                byte nTblIndex = 0;
                do
                {
                    // Example: 1.2 inches is 0.1 ft. In TBL6IN the index moves past the 0.095 row
                    // and stops at index 13, whose head is 0.102.
                    if (DATAINFO[SizeIndex].Table[nTblIndex, COL_HEAD] < levelFt)
                    {
                        ++nTblIndex;
                    }
                    else
                    {
                        break;  //got it...
                    }
                } while (nTblIndex <= lastElem);

                // Exact equality covers a level that lands on a stored head, such as a level set
                // to the last head by the limit. The stored flow is then used directly with no
                // interpolation.
                if (DATAINFO[SizeIndex].Table[nTblIndex, COL_HEAD] == levelFt)    //found it set the level
                {
                    flowFt3PS = DATAINFO[SizeIndex].Table[nTblIndex, COL_FLOW];
                }
                else
                {   // levels are in ft...convert if needed...
                    double headLow = 0.0;
                    double flowLow = 0.0;
                    double headHigh = 0.0;
                    double flowHigh = 0.0;

                    // A level below the first head of 0.016 ft (about 0.19 inch) stops at index 0.
                    // The lower point is then zero head and zero flow instead of a row before the
                    // table. For example, 0.12 inch is 0.01 ft and is interpolated between (0, 0)
                    // and (0.016, 0.0001).
                    if (nTblIndex == 0)
                    {
                        headLow = 0.0;
                        flowLow = 0.0;
                        headHigh = DATAINFO[SizeIndex].Table[nTblIndex, COL_HEAD];
                        flowHigh = DATAINFO[SizeIndex].Table[nTblIndex, COL_FLOW];
                    }
                    else
                    {
                        // Otherwise the previous row and the stopping row bracket the level. For
                        // 0.1 ft in TBL6IN they are (0.095, 0.0080) and (0.102, 0.0086).
                        headLow = DATAINFO[SizeIndex].Table[nTblIndex - 1, COL_HEAD];
                        flowLow = DATAINFO[SizeIndex].Table[nTblIndex - 1, COL_FLOW];
                        headHigh = DATAINFO[SizeIndex].Table[nTblIndex, COL_HEAD];
                        flowHigh = DATAINFO[SizeIndex].Table[nTblIndex, COL_FLOW];
                    }

                    //interpolate the flow
                    flowFt3PS = this.LinearInterpolate(headLow, flowLow, headHigh, flowHigh, levelFt);
                }

                // Keeps the reported flow from going below MIN_FLOW_CFS before the unit
                // conversion.
                if (flowFt3PS < MIN_FLOW_CFS)
                {
                    flowFt3PS = MIN_FLOW_CFS;
                }

                // Table flows are in ft^3/s, so the result is converted to the gallons per minute
                // the output parameter carries.
                flowGallonsPerMinute = Unit.Convert(flowFt3PS, Unit.UnitType.UM_FT3PS, Unit.UnitType.UM_GPM);

                return (PrimaryDeviceStatusType.Success);

            } 

            return (PrimaryDeviceStatusType.Error);
        }

        /// <summary>
        /// Gets the maximum allowable in inches level for this instance.
        /// </summary>
        /// <returns>The maximum level for this instance; zero if it is not valid.</returns>
        public override double GetMaxLevel()
        {
            // The maximum is read from the selected table each time rather than stored. It
            // therefore matches the upper limit that CalculateFlow applies to the level.
            if (true == IsValid)
            {
                //Find the last element in list which represe;ts the max height..
                int lastElem = DATAINFO[SizeIndex].NumParams - 1;

                //Now get the value at the max level so we can compare the level...
                double tblmaxLevelFt = DATAINFO[SizeIndex].Table[lastElem, COL_HEAD];

                // Heads are stored in feet and reported in inches. The 6-inch table's last head of
                // 0.226 ft gives 2.712 inches, and the 15-inch table's 0.607 ft gives 7.284
                // inches.
                return(Unit.Convert(tblmaxLevelFt, Unit.UnitType.UM_FT, Unit.UnitType.UM_IN));
            }

            return (0.0);
        }
        
        /// <summary>
        /// Ties a weir size to its table. NumParams sets which row the lookups treat as the last
        /// one.
        /// </summary>
        private struct TblInfoStruct
        {
            public double Size;
            /// <summary>
            /// Must equal the row count of Table, because the last-row index is derived from it
            /// rather than from the array's length.
            /// </summary>
            public int NumParams;
            public double[,] Table;
        }

        /// <summary>
        /// Static field initializers run in textual order, so this array must stay below the TBL
        /// arrays it references; placed above them, each Table would be captured as null. The entry
        /// order also fixes the SizeIndex values: 6, 8, 10, 12 and 15 inches map to indexes 0 to 4.
        /// </summary>
        private static readonly TblInfoStruct[] DATAINFO = new TblInfoStruct[]
        {
            new TblInfoStruct{Size=6.0,		NumParams=TBL_SZ_6IN,		Table=TBL6IN},
            new TblInfoStruct{Size=8.0,		NumParams=TBL_SZ_8IN,		Table=TBL8IN},
            new TblInfoStruct{Size=10.0,    NumParams=TBL_SZ_10IN,		Table=TBL10IN},
            new TblInfoStruct{Size=12.0,	NumParams=TBL_SZ_12IN,		Table=TBL12IN},
            new TblInfoStruct{Size=15.0,	NumParams=TBL_SZ_15IN,		Table=TBL15IN}
        };

    }   // End class
}
