//-----------------------------------------------------------------------------
// Name        : DataChannelType
//-----------------------------------------------------------------------------
// 
// Description: 
// This is a static class containing information about the Data Channel Types
// parameters.
//
// NOTE: This class depends on a number of string and format strings that
//       need to be localized: Properties.Resources.xxx.
//-----------------------------------------------------------------------------

using System.Collections.Generic;
using System.Globalization;
using Modbus.Garlavia.AS950.Enumerations;

namespace Modbus.Garlavia.AS950
{
	public class DataChannelType
	{
        #region Constants
        /// <summary>
        /// Every resource key starts with this prefix, followed by the enum name and a suffix, for
        /// example "Modbus_Garlavia_AS950_DataChannelType_&lt;name&gt;_FullName".
        /// </summary>
        private const string ResourcePrefix = "Modbus_Garlavia_AS950_DataChannelType_";
        #endregion
        #region Properties

        // When getting a localized string from Modbus.Properties.Resources, this is 
        // the culture to use
        public static CultureInfo CultureInfo { get; set; }

		// A lookup table containing all of the data channel types by their unique
		// code used in the AS950 and many modbus addressess.
        public static IDictionary<short, DataChannelType> DataChannelTypesById { get; private set; }

        // A lookup table containing all of the data channel types using the 
        // ChannelType enumeration as the key
        public static 
            IDictionary<ChannelType, DataChannelType> DataChannelTypesByChannelType { get; private set; }

        // String representing the short name, or, abbreviation
        public string Abbreviation 
        { 
            get
            {
                // The key is built from the enum name, so renaming a ChannelType member requires
                // renaming its resource entries too, or the lookup returns null.
                string resourceKey = ResourcePrefix + ChannelType + "_Abbreviation";
                return Properties.Resources.ResourceManager.GetString(resourceKey, CultureInfo);
            }
        }

        // An enumeration representing this object itself
		public ChannelType ChannelType { get; private set; }

        // String representing the long or full name.
        public string FullName 
        { 
            get
            {
                // This uses the same key pattern as Abbreviation, with "_FullName" on the end;
                // when CultureInfo is null, the current UI culture is used.
                string resourceKey = ResourcePrefix + ChannelType + "_FullName";
                return Properties.Resources.ResourceManager.GetString(resourceKey, CultureInfo);
            }
        }
       
        // This data channel type's unique identifier
		public short Id  { get; private set; }
        #endregion

        #region Constructors

        public DataChannelType(ChannelType channelType)
		{
			ChannelType = channelType;
			// The Id is the numeric value of the enum cast to short, so enum values must fit in a
			// short.
			Id = (short)ChannelType;
		}

        static DataChannelType()
        {
            // Initialize to an empty dictionary
            DataChannelTypesById = new Dictionary<short, DataChannelType>();
            DataChannelTypesByChannelType = new Dictionary<ChannelType, DataChannelType>();

            // One instance is built for each ChannelType value. If two enum names share a value,
            // Add throws a duplicate-key error and type initialization fails.
            foreach (ChannelType channelType in 
                     System.Enum.GetValues(typeof (Enumerations.ChannelType)))
            {
                var dataChannelType = new DataChannelType(channelType);
                DataChannelTypesById.Add((short)channelType, dataChannelType);
                DataChannelTypesByChannelType.Add(channelType, dataChannelType);
            }
        }

        #endregion
	}
}
