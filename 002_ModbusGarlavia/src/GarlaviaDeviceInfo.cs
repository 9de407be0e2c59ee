/*
 * Mutable struct of public fields for a device's ids, software and template versions, buffer sizes
 * and maximum response time.
 */
namespace Modbus.Garlavia
{
    public struct GarlaviaDeviceInfo
    {
        public byte manufactureID;
        public ushort instrumentID;
        public float softwareVersion;
        public byte templateVersion;
        public byte inputBufferSize;
        public byte outputBufferSize;
        public byte maxResponseTime;
    }
}
