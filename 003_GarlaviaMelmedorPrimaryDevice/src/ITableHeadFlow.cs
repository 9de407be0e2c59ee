namespace Garlavia.Melmedor.PrimaryDevice
{
    /// <summary>
    /// Interface defining the DERIVED behaviors and properties for Head Flow table.
    /// </summary>
    public interface ITableHeadFlow : ITableBase
    {

        /// <summary>
        /// The flow for a record, at the same index as the level from GetLevel.
        /// </summary>
        double GetFlow(int recordIndex);

        void SetFlow(int recordIndex, double value);

        /// <summary>
        /// Gets the maximum valid flow for this table.
        /// </summary>
        double MaxFlow { get; }
    }   // End interface
}
