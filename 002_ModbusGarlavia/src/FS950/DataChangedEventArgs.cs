using System;

namespace Modbus.Garlavia.FS950
{
    /// <summary>
    /// Defines the event arguments for when the instrument data has been read/refreshed.
    /// </summary>
    public class DataChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DataChangedEventArgs" /> class.
        /// </summary>
        /// <param name="dataName">The name of the data that was changed.</param>
        public DataChangedEventArgs(string dataName)
        {
            // The name is stored as given, without checking it.
            DataName = dataName;
        }

        /// <summary>
        /// Represents the name of the data element that was updated.  This value can only be
        /// equal to the value defined in the MELMEDOR.Server.FS950.ClientDataName class.
        /// </summary>
        public string DataName { get; private set; }
    }
}
