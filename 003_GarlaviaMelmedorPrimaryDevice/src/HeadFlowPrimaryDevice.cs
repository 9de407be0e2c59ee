using System;

namespace Garlavia.Melmedor.PrimaryDevice
{
    /// <summary>
    /// Flow is read from a user-supplied table of 60 rows, each with a level and a flow in gpm, and
    /// interpolated linearly between rows.
    /// </summary>
    public class HeadFlowPrimaryDevice : PrimaryDeviceBase
    {
        private const int PD_TABLE_LEN = 60;
        private const double MIN_LVL_INCHES = 0.0;

        private ITableHeadFlow Table { get; set; }

        // Constructor.
        public HeadFlowPrimaryDevice()
        {
            _isValid = false;
        }

        public override PrimaryDeviceType Type
        {
            get { return PrimaryDeviceType.HeadFlow; }
        }

        public override PrimaryDeviceStatusType Initialize(ITableBase table)
        {
            _isValid = false;

            Table = (ITableHeadFlow)(table);

            // The length must be exactly 60. Table shapes other than that one row count are
            // rejected.
            if ((Table == null) || (Table.RecordCount != PD_TABLE_LEN))
            {
                return PrimaryDeviceStatusType.Error;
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

            // Clamping to 0 to MaxHeight makes sure the search below always finds a row.
            CheckAndCfgLevel(ref levelInches,
                             MIN_LVL_INCHES,
                             GetMaxLevel());

            // Now we need to do some inverse interpolation work.  We need to know what level to find, these
            // tables allow setup of which gallons per minute at each level.  We use this data to work backwards to flow
            // based on level.
            double targetLevel = 0.0;
            int index = 0;
            double maxLevel = GetMaxLevel();

            // Now we need to know which index (row) we are searching for.
            for (int i = 0; i < Table.RecordCount; ++i)
            {
                index = i;
                // The row levels are assumed to be evenly spaced as MaxHeight/(RecordCount-1)*i.
                // The search uses this computed spacing, not the stored GetLevel values. For
                // example, with MaxHeight 59 in, row i is at i in.
                targetLevel = (maxLevel / (Table.RecordCount - 1)) * i;

                if (targetLevel >= levelInches)
                {
                    break;
                }
            }

            // An exact match also covers a level of 0, which stops at index 0. Without it, the
            // else branch would read row -1.
            if (targetLevel == levelInches)
            {
                flowGallonsPerMinute = Table.GetFlow(index);
            }
            else
            {
                // The else branch relies on index being 1 or more. That holds because index 0 is
                // only reached when the level equals 0, which the exact-match branch takes.
                double lvlLow = Table.GetLevel(index - 1); // Go to the one below, because our index is one above where we want.
                double lvlHigh = Table.GetLevel(index); 
                double flowLow = Table.GetFlow(index - 1);
                double flowHigh = Table.GetFlow(index);

                flowGallonsPerMinute = LinearInterpolate(
                                      /* X1 */ lvlLow,
                                      /* Y1 */ flowLow,
                                      /* X2 */ lvlHigh,
                                      /* Y2 */ flowHigh,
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
    }
}
