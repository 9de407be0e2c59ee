/*
 * Keeps unit preferences for four ports in a fixed list built by the constructor, and packs them
 * into a 12-byte version-1 record of three bytes per port in the order level, velocity, flow. The
 * Port1 to Port4 getters and the read-only list hand out the same PortUnitPreferences objects, so
 * callers change settings through those objects rather than replacing them. Unlike the totalizer
 * and US9000 settings, load and save report an unsupported version or a short buffer by returning
 * false instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Modbus.Garlavia.FS950.Enumerations;

namespace Modbus.Garlavia.FS950.ProgramSettings
{
    public class UnitPreferenceSettings
    {
        #region Row Size (and Max Size) Constants

        /// <summary>
        /// Byte Size of the unit preferences record (4 ports) in Version1 of the FS950.
        /// </summary>
        public const byte ByteSize_V1 = 12;

        #endregion Row Size (and Max Size) Constants

        /// <summary>
        /// Always holds exactly four entries, with index 0 for port 1; nothing adds or removes
        /// items after construction.
        /// </summary>
        private readonly List<PortUnitPreferences> _portUnitPreferences;

        /// <summary>
        /// Creates a class with default Unit Preferences for Port1-4
        /// </summary>
        public UnitPreferenceSettings()
        {
            _portUnitPreferences = new List<PortUnitPreferences>()
            {
                new PortUnitPreferences(),
                new PortUnitPreferences(),
                new PortUnitPreferences(),
                new PortUnitPreferences()
            };
        }

        public IList<PortUnitPreferences> PortUnitPreferenceses
        {
            // AsReadOnly returns a new wrapper over the live list on each call, so adding or
            // removing through it throws NotSupportedException, but the port objects inside can
            // still be modified.
            get { return _portUnitPreferences.AsReadOnly(); }
        }

        /// <summary>
        /// Return the preferences of the individual Ports
        /// </summary>
        public PortUnitPreferences Port1UnitPreferences
        {
            get { return _portUnitPreferences[0]; }
        }
        public PortUnitPreferences Port2UnitPreferences
        {
            get { return _portUnitPreferences[1]; }
        }
        public PortUnitPreferences Port3UnitPreferences
        {
            get { return _portUnitPreferences[2]; }
        }
        public PortUnitPreferences Port4UnitPreferences
        {
            get { return _portUnitPreferences[3]; }
        }

        public void Clear()
        {
            foreach (var port in _portUnitPreferences)
            {
                port.Clear();
            }
        }

        public override string ToString()
        {
            var buf = new StringBuilder();
            // Emits one block per port, numbered from 1, with tab-indented Level, Velocity and
            // Flow lines; each block starts with a CR LF pair, so the result begins with a line
            // break.
            for (var i = 0; i < 4; i++)
            {
                var portUnitPreferences = _portUnitPreferences[i];
                buf.AppendFormat("\r\nPort{0}:\r\n\tLevel: {1}\r\n\tVelocity: {2}\r\n\tFlow: {3}",
                    i +1, portUnitPreferences.LevelUnitId, portUnitPreferences.VelocityUnitId, portUnitPreferences.FlowUnitId);
            }
            return buf.ToString();
        }

        #region Load/Save to bytes

        /// <summary>
        /// Only version 1 is recognized; any other version returns false without touching the
        /// ports.
        /// </summary>
        internal bool LoadFromBytes(byte[] data, UInt16 dataPos, byte version)
        {
            switch (version)
            {
                case 1:
                    return LoadFromBytes1(data, dataPos);
                default:
                    return false;
            }
        }

        internal bool SaveToBytes(byte[] data, UInt16 dataPos, byte version)
        {
            switch (version)
            {
                case 1:
                    return SaveToBytes1(data, dataPos);
                default:
                    return false;
            }
        }

        /// <summary>
        /// Clears before the size check, so even a false return leaves all four ports reset.
        /// dataPos is a local copy, so the increments below don't move the caller's position.
        /// </summary>
        private bool LoadFromBytes1(byte[] data, UInt16 dataPos)
        {
            Clear();
            // dataPos + 12 is computed as an int, so a UInt16 position cannot wrap; e.g. dataPos
            // 100 needs a buffer of at least 112 bytes.
            if (data.Length < dataPos + 12)
            {
                return false;
            }

            try
            {
                for (var i = 0; i < 4; i++)
                {
                    var preferences = _portUnitPreferences[i];
                    // Port i's bytes sit at dataPos + 3i, 3i + 1 and 3i + 2; the cast accepts any
                    // byte value, whether or not UnitType defines it.
                    preferences.LevelUnitId = (UnitType) data[dataPos++];
                    preferences.VelocityUnitId = (UnitType) data[dataPos++];
                    preferences.FlowUnitId = (UnitType) data[dataPos++];
                }
                return true;
            }
            catch
            {
                // Any exception in the loop becomes false, and ports read before it keep their
                // loaded values.
                return false;
            }
        }

        /// <summary>
        /// Writes the layout that LoadFromBytes1 reads; a short buffer is reported before any byte
        /// is written, and the ports themselves are never changed.
        /// </summary>
        private bool SaveToBytes1(byte[] data, UInt16 dataPos)
        {
            if (data.Length < dataPos + 12)
            {
                return false;
            }

            try
            {
                for (var i = 0; i < 4; i++)
                {
                    var preferences = _portUnitPreferences[i];
                    data[dataPos++] = (byte) preferences.LevelUnitId;
                    data[dataPos++] = (byte) preferences.VelocityUnitId;
                    data[dataPos++] = (byte) preferences.FlowUnitId;
                }
                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion Load/Save to bytes
    }
}
