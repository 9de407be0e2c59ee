using System;

namespace Garlavia.Melmedor.PrimaryDevice
{
    /// <summary>
    /// Area-velocity device. The area and a velocity correction multiplier are both read from a
    /// 60-row level table, and flow is area times corrected velocity.
    /// </summary>
    public class LevelAreaPrimaryDevice : PrimaryDeviceBase
    {
        private const int PD_TABLE_LEN = 60;
        private const double MIN_LVL_INCHES = 0.0;

        private ITableLevelArea Table { get; set; }

        // Constructor.
        public LevelAreaPrimaryDevice()
        {
            _isValid = false;
        }

        public override PrimaryDeviceType Type
        {
            get { return PrimaryDeviceType.AreaVelocityLevelArea; }
        }

        public override PrimaryDeviceStatusType Initialize(ITableBase table)
        {
            _isValid = false;

            Table = (ITableLevelArea)(table);

            if ((Table == null) || (Table.RecordCount != PD_TABLE_LEN))
            {
                return PrimaryDeviceStatusType.Error;
            }

            for (int i = 1; i < Table.RecordCount; ++i)
            {
                // Area must not decrease from one row to the next. Equal areas in neighbouring
                // rows are allowed.
                if (Table.GetArea(i) < Table.GetArea(i - 1))
                {
                    return PrimaryDeviceStatusType.Error;
                }
            }

            // Row 0 is skipped, so only rows 1 to 59 need a positive multiplier. The !(x > 0) form
            // also rejects NaN.
            for (int i = 1; i < Table.RecordCount; ++i)
            {
                if (!(Table.GetVelocityMultiplier(i) > 0.0))
                {
                    return PrimaryDeviceStatusType.Error;
                }
            }     

            _isValid = true;

            return PrimaryDeviceStatusType.Success;
        }

        public override PrimaryDeviceStatusType CalculateFlow(out double flowGallonsPerMinute,
                                                              double levelInches,
                                                              double velocityFeetPerSecond)
        {
            flowGallonsPerMinute = 0.0;

            if (!IsValid)
            {
                return PrimaryDeviceStatusType.Error;
            }

            // Clamping comes first so the lookups below stay inside the table, and the same
            // clamped level is used for both the area and the multiplier.
            CheckAndCfgLevel(ref levelInches,
                                MIN_LVL_INCHES,
                                GetMaxLevel());

            velocityFeetPerSecond *= GetVelocityMultiplier(levelInches);

            double areaInches;
            if (CalculateArea(levelInches,
                              out areaInches) == PrimaryDeviceStatusType.Success)
            {
                double areaFeetSqr = Unit.Convert(areaInches,
                                                  Unit.UnitType.UM_IN2,
                                                  Unit.UnitType.UM_FT2);

                // A negative velocity is not clamped, so reverse flow comes out as a negative gpm.
                double flowCubicFeetPerSec = areaFeetSqr * velocityFeetPerSecond;

                flowGallonsPerMinute = Unit.Convert(flowCubicFeetPerSec,
                                                    Unit.UnitType.UM_FT3PS,
                                                    Unit.UnitType.UM_GPM);
                return PrimaryDeviceStatusType.Success;
            }

            return PrimaryDeviceStatusType.Error;
        }

        /// <summary>
        /// Unlike CalculateFlow, this method does not clamp. A level above MaxHeight leaves index
        /// at the last row and extrapolates from the top two rows. A negative level extrapolates
        /// from the bottom two rows.
        /// </summary>
        public override PrimaryDeviceStatusType CalculateArea(double levelInches,
                                                              out double areaSquareInches)
        {
            areaSquareInches = 0.0;

            if (!IsValid)
            {
                return PrimaryDeviceStatusType.Error;
            }

            // Now we need to do some inverse interpolation work.  We need to know what level to find, these
            // tables allow setup of which area at each level.  We use this data to work backwards to area
            // based on level.
            double targetLevel = 0.0;
            int index = 0;
            double maxLevel = GetMaxLevel();

            // Now we need to know which index (row) we are searching for.
            for (int i = 0; i < Table.RecordCount; ++i)
            {
                index = i;
                // This uses the same evenly spaced row search as HeadFlowPrimaryDevice. A level of
                // 0 gives an exact match; a negative level stops at index 0 and is handled below.
                targetLevel = (maxLevel / (Table.RecordCount - 1)) * i;

                if (targetLevel >= levelInches)
                {
                    break;
                }
            }

            if (targetLevel == levelInches)
            {
                areaSquareInches = Table.GetArea(index);
            }
            else
            {
                // Below row 0 there is no lower row, so extrapolate from rows 0 and 1.
                if (index == 0)
                {
                    index = 1;
                }
                double lvlLow = Table.GetLevel(index - 1); // Go to the one below, because our index is one above where we want.
                double lvlHigh = Table.GetLevel(index);
                double areaLow = Table.GetArea(index - 1);
                double areaHigh = Table.GetArea(index);

                areaSquareInches = LinearInterpolate(
                                      /* X1 */ lvlLow,
                                      /* Y1 */ areaLow,
                                      /* X2 */ lvlHigh,
                                      /* Y2 */ areaHigh,
                                      /* X  */ levelInches);
            }

            return PrimaryDeviceStatusType.Success;
        }

        public override double GetMaxLevel()
        {
            if (!IsValid)
            {
                return 0.0;
            }

            return Table.MaxHeight;
        }

        /// <summary>
        /// When the device is not initialized this returns 1.0, which leaves the velocity
        /// unchanged. The level should already be clamped by the caller.
        /// </summary>
        public double GetVelocityMultiplier(double levelInches)
        {
            if (!IsValid)
            {
                return 1.0;
            }

            // Now we need to do some inverse interpolation work.  We need to know what level to find, these
            // tables allow setup of which velocity multiplier at each level.  We use this data to work backwards to
            // the multiplier based on level.
            double velocityMultiplier;
            double targetLevel = 0.0;
            int index = 0;
            double maxLevel = GetMaxLevel();

            // Now we need to know which index (row) we are searching for.
            for (int i = 0; i < Table.RecordCount; ++i)
            {
                index = i;
                targetLevel = (maxLevel / (Table.RecordCount - 1)) * i;

                if (targetLevel >= levelInches)
                {
                    break;
                }
            }

            if (targetLevel == levelInches)
            {
                velocityMultiplier = Table.GetVelocityMultiplier(index);
            }
            else
            {
                double lvlLow = Table.GetLevel(index - 1); // Go to the one below, because our index is one above where we want.
                double lvlHigh = Table.GetLevel(index);
                double lowVelocityMultiplier = Table.GetVelocityMultiplier(index - 1);
                double highVelocityMultiplier = Table.GetVelocityMultiplier(index);

                velocityMultiplier = LinearInterpolate(
                                      /* X1 */ lvlLow,
                                      /* Y1 */ lowVelocityMultiplier,
                                      /* X2 */ lvlHigh,
                                      /* Y2 */ highVelocityMultiplier,
                                      /* X  */ levelInches);
            }

            return velocityMultiplier;
        }
    }
}
