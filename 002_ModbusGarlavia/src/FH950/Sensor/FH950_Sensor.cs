using System.Linq;
using IODevice;
using ModbusErrors;
using Modbus.Garlavia.FH950.Sensor.Calibration;
using IODevice.IOSerial;

namespace Modbus.Garlavia.FH950.Sensor
{
    /// <summary>
    /// File number the device uses for its calibration file in ReadFile and WriteFile.
    /// </summary>
    public static class FH950SensorFileID
    {
        public static byte Calibration = 0x18;
    }

    /// <summary>
    /// Provides protocol commands to communicate with connected FH950 Sensors
    /// </summary>
    public class FH950SensorModbusMaster : ModbusGarlaviaMaster
    {
        /// <summary>
        /// Creates a new instance of the protocol command provider using the given communication device.
        /// </summary>
        /// <param name="IODevice">communication device to be used to send and receive protocol device bytes</param>
        public FH950SensorModbusMaster(IIODevice IODevice)
            : base(IODevice)
        {
            // Stale bytes left in the port buffers would otherwise be read as part of the reply to
            // the next command.
            m_PurgeIOBuffersBeforeSendCmd = true;
        }

        /// <summary>
        /// Attempts to upload and read the current calibration file from the given sensor device.
        /// </summary>
        /// <param name="usDevAddr">Destination slave device address</param>
        /// <param name="calFile">Controller calibration file read from device</param>
        /// <returns>success status of the command</returns>
        public ModbusErrorCodes ReadCalibrationFile(ushort usDevAddr, out FH950SensorCalFile calFile)
        {
            ModbusErrorCodes nErr;
            // The stream is passed by ref, so ReadFile may replace it; the seek below applies to
            // whatever stream comes back.
            System.IO.Stream calStream = new System.IO.MemoryStream();

            // Stays null on any read failure, so callers must check the returned code before using
            // calFile.
            calFile = null;

            //Attempt to read the device's calibration file
            nErr = ReadFile(usDevAddr, FH950SensorFileID.Calibration, false, ref calStream);

            // The file is parsed only after a successful transfer; a LoadException from parsing is
            // not caught here.
            if (nErr == ModbusErrorCodes.OK)
            {
                //Set calibration file to front of stream
                calStream.Seek(0, System.IO.SeekOrigin.Begin);

                //Load the calibration from the read stream
                calFile = new FH950SensorCalFile();
                calFile.LoadFromStream(calStream);
            }

            return nErr;
        }

        /// <summary>
        /// Attempts to save and write the calibration file provided to the desired sensor device.
        /// </summary>
        /// <param name="usDevAddr">Destination slave device address</param>
        /// <param name="calFile">Controller calibration file to send</param>
        /// <returns>success status of the command</returns>
        public ModbusErrorCodes WriteCalibrationFile(ushort usDevAddr, FH950SensorCalFile calFile)
        {
            ModbusErrorCodes nErr;
            FH950SensorCalFile currentCalFile;
            // Stays empty until SaveToStream fills it; nothing is sent if the read below fails.
            System.IO.Stream calStream = new System.IO.MemoryStream();

            // Read the current calibration file
            nErr = ReadCalibrationFile(usDevAddr, out currentCalFile);
            // The device is read first so the new file is written in the body format it already
            // uses; a failed read aborts the write with that error.
            if (nErr != ModbusErrorCodes.OK)
            {
                return nErr;
            }

            //Save calFile to the stream using the format that we last read
            calFile.SaveToStream(calStream, currentCalFile.BodyFormat);

            //Reset stream to allow for file transfer
            calStream.Seek(0, System.IO.SeekOrigin.Begin);

            //Transfer given stream to the slave device
            return WriteFile(usDevAddr, FH950SensorFileID.Calibration, false, calStream);
        }
    }
}
