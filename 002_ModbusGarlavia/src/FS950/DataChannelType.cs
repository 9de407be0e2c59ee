using System.Collections.Generic;
using System.Globalization;
using Modbus.Garlavia.FS950.Enumerations;
using Modbus.Properties;

namespace Modbus.Garlavia.FS950
{
    /// <summary>
    /// Defines a data channel type.
    /// </summary>
    public class DataChannelType
    {
        /// <summary>
        /// The resource prefix for the data channel type
        /// </summary>
        private const string ResourcePrefix = "Modbus_Garlavia_AS950_DataChannelType_";

        /// <summary>
        /// Gets or sets the culture info for obtaining resources.
        /// </summary>
        /// <value>The culture info.</value>
        public static CultureInfo CultureInfo { get; set; }

        /// <summary>
        /// Gets the data channel types by identifier.
        /// </summary>
        /// <value>The data channel types by identifier.</value>
        public static IDictionary<short, DataChannelType> DataChannelTypesById { get; private set; }

        /// <summary>
        /// Gets the data channel types by channel type.
        /// </summary>
        /// <value>The data channel types by channel type.</value>
        public static IDictionary<ChannelType, DataChannelType> DataChannelTypesByChannelType { get; private set; }

        /// <summary>
        /// Gets the abbreviation for the data channel type.
        /// </summary>
        /// <value>The abbreviation.</value>
        public string Abbreviation
        {
            get
            {
                // The resource key is the prefix, the enum name and the property suffix, e.g.
                // Modbus_Garlavia_AS950_DataChannelType_X_Abbreviation for a member named X.
                string resource = ResourcePrefix + ChannelType + PropertyNames.Abbreviation;
                // With CultureInfo unset, the resource manager falls back to the current UI
                // culture.
                return Resources.ResourceManager.GetString(resource, CultureInfo);
            }
        }

        /// <summary>
        /// Gets the type of the channel.
        /// </summary>
        /// <value>The type of the channel.</value>
        public ChannelType ChannelType { get; private set; }

        /// <summary>
        /// Gets the full name for the data channel type
        /// </summary>
        /// <value>The full name.</value>
        public string FullName
        {
            get
            {
                string resource = ResourcePrefix + ChannelType + PropertyNames.FullName;
                return Resources.ResourceManager.GetString(resource, CultureInfo);
            }
        }

        /// <summary>
        /// Gets the identifier for the data channel type.
        /// </summary>
        /// <value>The identifier.</value>
        public short Id { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataChannelType" /> class.
        /// </summary>
        /// <param name="channelType">The channel type used to initialize the data channel type.</param>
        public DataChannelType(ChannelType channelType)
        {
            ChannelType = channelType;

            // The id is the enum value, so it is only as stable as the ChannelType numbering.
            Id = (short)ChannelType;
        }

        /// <summary>
        /// Initializes the channel type static members
        /// </summary>
        static DataChannelType()
        {
            DataChannelTypesById = new Dictionary<short, DataChannelType>();
            DataChannelTypesByChannelType = new Dictionary<ChannelType, DataChannelType>();

            // Dictionary.Add throws on a repeated key, so two ChannelType names with the same
            // value would make this type unusable.
            foreach (ChannelType channelType in System.Enum.GetValues(typeof(ChannelType)))
            {
                var dataChannelType = new DataChannelType(channelType);
                DataChannelTypesById.Add((short)channelType, dataChannelType);
                DataChannelTypesByChannelType.Add(channelType, dataChannelType);
            }
        }

        /// <summary>
        /// Constants used to get the resource keys for the data channel type properties
        /// </summary>
        private static class PropertyNames
        {
            public const string Abbreviation = "_Abbreviation";
            public const string FullName = "_FullName";
        }
    }
}
