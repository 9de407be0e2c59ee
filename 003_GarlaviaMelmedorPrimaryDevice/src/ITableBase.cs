namespace Garlavia.Melmedor.PrimaryDevice
{
    /// <summary>
    /// Enumerartion specifying the types of tables supported.
    /// </summary>
    public enum TableType : int
    {
        /// <summary>
        /// None is 0, the default value of the enum.
        /// </summary>
        None = 0,
        LevelArea,
        HeadFlow,
    }


    /// <summary>
    /// Interface defining the behaviors and properties for table base.
    /// </summary>
    public interface ITableBase
    {
        /// <summary>
        /// The table kind.
        /// </summary>
        TableType TableKind { get; }

        void Clear();

        double MaxHeight { get; set;  }

        double GetLevel(int recordIndex);

        int RecordCount { get; }

        /// <summary>
        /// Converts a value to a 16-bit word scaled against maxRange. ScaledWordToValue does the
        /// reverse with the same range.
        /// </summary>
        ushort ValueToScaledWord(double value, double maxRange);

        double ScaledWordToValue(ushort scaledValue, double maxRange);

        byte[] GetBytes();
    }   // End interface
}
