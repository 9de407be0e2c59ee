/*
 * Holds unit choices, a level, velocity and flow unit ID, for four ports and converts them to and
 * from a 12-byte block, three bytes per port in port order. The four PortUnitPreferences objects
 * are created once in the constructor and never replaced; Clear, load and save all work on those
 * same instances, so references taken from the port properties stay current. Only layout version 1
 * is handled; any other version returns false.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Modbus.Garlavia.NBL.RPTemplate
{
    /// <summary>
    /// UnitPreferenceSettings - Unit Preference settings class for NBL devices
    /// </summary>
    public class UnitPreferenceSettings
    {
        #region Implementation

        private readonly List<PortUnitPreferences> _portUnitPreferences;

        public UnitPreferenceSettings()
        {
            // Always exactly four entries; the fixed indexes 0 to 3 in the port properties,
            // ToString and both byte loops depend on this count.
            _portUnitPreferences = new List<PortUnitPreferences>
                                                   {
                                                       new PortUnitPreferences(),
                                                       new PortUnitPreferences(),
                                                       new PortUnitPreferences(),
                                                       new PortUnitPreferences()
                                                   };
        }
        #endregion

        #region Interface

        /// <summary>
        /// Four ports times three one-byte unit IDs.
        /// </summary>
        public const byte ByteSize_V1 = 4 * 3;

        /// <summary>
        /// Read-only list of the unit preferences of all ports
        /// </summary>
        public IList<PortUnitPreferences> PortUnitPreferenceses
        {
            // The wrapper stops callers from adding or removing ports, but the port objects it
            // returns are the live ones and can still be changed.
            get { return this._portUnitPreferences.AsReadOnly(); }
        }

        /// <summary>
        /// Helper property for PortUnitPreferences[0]
        /// </summary>
        public PortUnitPreferences Port1UnitPreferences
        {
            get { return this._portUnitPreferences[0]; }
        }
        /// <summary>
        /// Helper property for PortUnitPreferences[1]
        /// </summary>
        public PortUnitPreferences Port2UnitPreferences
        {
            get { return this._portUnitPreferences[1]; }
        }
        /// <summary>
        /// Helper property for PortUnitPreferences[2]
        /// </summary>
        public PortUnitPreferences Port3UnitPreferences
        {
            get { return this._portUnitPreferences[2]; }
        }
        /// <summary>
        /// Helper property for PortUnitPreferences[3]
        /// </summary>
        public PortUnitPreferences Port4UnitPreferences
        {
            get { return this._portUnitPreferences[3]; }
        }

        /// <inheritdoc />
        public void Clear()
        {
            foreach (PortUnitPreferences preferences in _portUnitPreferences)
            {
                preferences.Clear();
            }
        }

        /// <inheritdoc />
        public override String ToString()
        {
            StringBuilder builder = new StringBuilder();
            // Ports are shown numbered 1 to 4, and the text starts with a line break.
            for (int i = 0; i < 4; i++)
            {
                PortUnitPreferences preferences = _portUnitPreferences[i];
                builder.AppendFormat("\r\nPort{0}:\r\n\tLevel: {1}\r\n\tVelocity: {2}\r\n\tFlow: {3}",
                    new Object[] { i + 1, preferences.LevelUnitId, preferences.VelocityUnitId, preferences.FlowUnitId });
            }
            return builder.ToString();
        }

        /// <inheritdoc />
        internal Boolean LoadFromBytes(byte[] data, UInt16 dataPos, byte version)
        {
            switch (version)
            {
                case 1:
                    return LoadFromBytes1(data, dataPos);
                default:
                    return false;
            }
        }

        /// <inheritdoc />
        internal Boolean SaveToBytes(byte[] data, UInt16 dataPos, byte version)
        {
            switch (version)
            {
                case 1:
                    return SaveToBytes1(data, dataPos);
                default:
                    return false;
            }
        }
        #endregion

        #region Implementation

        /// <summary>
        /// Load bytes when the version number is 1
        /// </summary>
        /// <returns>True if the data is loaded; otherwise, false</returns>
        private Boolean LoadFromBytes1(byte[] data, UInt16 dataPos)
        {
            // Clearing first means a buffer that is too short leaves every port cleared instead of
            // keeping earlier values.
            Clear();
            if (data.Length < dataPos + ByteSize_V1)
                return false;

            try
            {
                // dataPos is a local copy advanced one byte per field, so for example the flow
                // unit of the third port (index 2) comes from the original dataPos + 8, and the
                // caller's offset is unchanged.
                for (int i = 0; i < 4; ++i)
                {
                    PortUnitPreferences preferences = this._portUnitPreferences[i];
                    // Bytes are cast to eNBLUnitID without a range check, so a byte with no
                    // matching member still loads as that raw value.
                    preferences.LevelUnitId = (TNBLUnits.eNBLUnitID)data[dataPos++];
                    preferences.VelocityUnitId = (TNBLUnits.eNBLUnitID)data[dataPos++];
                    preferences.FlowUnitId = (TNBLUnits.eNBLUnitID)data[dataPos++];
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        private Boolean SaveToBytes1(byte[] data, UInt16 dataPos)
        {
            if (data.Length < dataPos + ByteSize_V1)
                return false;

            try
            {
                for (int i = 0; i < 4; ++i)
                {
                    PortUnitPreferences preferences = this._portUnitPreferences[i];
                    // Each unit ID is narrowed to a single byte, written in the same level,
                    // velocity, flow order that LoadFromBytes1 reads.
                    data[dataPos++] = (byte)preferences.LevelUnitId;
                    data[dataPos++] = (byte)preferences.VelocityUnitId;
                    data[dataPos++] = (byte)preferences.FlowUnitId;
                }
                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion
    }
}
