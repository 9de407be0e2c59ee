namespace Garlavia.Melmedor.PrimaryDevice
{
    /// <summary>
    /// Interface defining the DERIVED behaviors and properties for Level-Area table.
    /// </summary>
    public interface ITableLevelArea : ITableBase
    {
        /// <summary>
        /// The area for a record, at the same index as the level from GetLevel.
        /// </summary>
        double GetArea(int recordIndex);

        void SetArea(int recordIndex, double value);

        /// <summary>
        /// A per-record velocity factor, stored at the same index as the area.
        /// </summary>
        double GetVelocityMultiplier(int recordIndex);

        void SetVelocityMultiplier(int recordIndex, double value);

        /// <summary>
        /// Gets the maximum valid area for this table.
        /// </summary>
        double MaxArea { get; }

        /// <summary>
        /// Gets the maximum valid velocity multiplier for this table.
        /// </summary>
        double MaxVelocityMultiplier { get; }
    }   // End interface
}
