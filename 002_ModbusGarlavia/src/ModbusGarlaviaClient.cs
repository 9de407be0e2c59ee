/*
 * Defines register addresses and file identifiers for one Modbus device family, plus a client that
 * builds on ModbusClient over an IIODevice. The client adds only a file-transfer command delay,
 * which the constructor sets from a default.
 */
using IODevice;

namespace Modbus.Garlavia
{
    /// <summary>
    /// The fields are static but not readonly, so assigning one changes that address for every user
    /// in the process.
    /// </summary>
    public static class Registers
    {
        public static ushort AppCodeVersion = 49924;   
        public static ushort BootCodeVersion = 49925;
        public static ushort LargeFileXferCtrl = 49926;
        public static ushort LargeFileSize = 49927;
        public static ushort LargeFileNumber = 49929;
        public static ushort ProgramSequenceResult = 49935;
        public static ushort ProgramSequenceParameter = 49936;
        public static ushort ProgramSequenceCode = 49937;
        public static ushort Location = 49939;
        /// <summary>
        /// Register count for Location, so 49939 plus 8 gives 49947.
        /// </summary>
        public static ushort LocationSize = 8;
        public static ushort SmallFileXferCtrl = 49957;
        public static ushort SmallFileSize = 49958;
        public static ushort SmallFileNumber = 49959;
        public static ushort GatewayMap = 49965;
        /// <summary>
        /// 49965 plus 16 gives 49981, so the gateway map ends directly before ControllerTime.
        /// </summary>
        public static ushort GatewayMapSize = 16;
        public static ushort ControllerTime = 49981;
        public static ushort SerialNumber = 49993;
        /// <summary>
        /// Three registers from 49993 cover 49993 to 49995, ending just before InstrumentID at
        /// 49996.
        /// </summary>
        public static ushort SerialNumberRegisterCount = 3;
        public static ushort InstrumentID = 49996;
        public static ushort ManufactureID = 49997; 
    }

    /// <summary>
    /// These values are file codes, not register addresses; codes 0x0008 to 0x0023 have no name
    /// here.
    /// </summary>
    public static class FileID
    {
        public static ushort RegisterSetup = 0x0000;            
        public static ushort SensorDeviceDriver = 0x0001;      
        public static ushort DataLog = 0x0002;                 
        public static ushort EventLog = 0x0003;                
        public static ushort AppFlash = 0x0004;                
        public static ushort BootCode = 0x0005;                
        public static ushort DataLogRangeInfo = 0x0006;        
        public static ushort EventLogRangeInfo = 0x0007;       
        public static ushort FileLog = 0x0024;                 
        public static ushort FileLogRangeInfo = 0x0025;        
        public static ushort SampleLog = 0x0026;               
        public static ushort SmartSensor = 0x0029;             
    }

    public class ModbusGarlaviaClient : ModbusClient
    {
        protected const int DefaultFileXferCmdDelay = 50;
        /// <summary>
        /// Protected, so subclasses can read or change the delay after construction.
        /// </summary>
        protected int m_FileXferCmdDelay;

        public ModbusGarlaviaClient(IIODevice IODevice): base(IODevice)
        {
            // The base constructor runs first, then the delay takes its default of 50.
            m_FileXferCmdDelay = DefaultFileXferCmdDelay;
        }
    }
}
