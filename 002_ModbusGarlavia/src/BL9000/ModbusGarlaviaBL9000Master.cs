using System;
using System.Linq;
using Modbus.Garlavia.BL9000.Diagnostics;
using IODevice;
using static Modbus.ModbusErrors;
using System.IO;
using IODevice.IOSerial;
using Modbus.Garlavia.BL9000;

namespace Modbus.Garlavia.BL9000
{
    public class ModbusGarlaviaBL9000Master : ModbusGarlaviaMaster
    {
        #region Constructors

        public ModbusGarlaviaBL9000Master(IIODevice IODevice) : base(IODevice)
        {
            // Stale bytes in the port buffers would otherwise corrupt the reply to the next
            // command.
            m_PurgeIOBuffersBeforeSendCmd = true;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Reads the BL9000 Diagnostics File from the device
        /// </summary>
        /// <param name="usDevAddr">Device address to read diagnostics from</param>
        /// <param name="diagFile">Diagnostics file read from the device</param>
        /// <returns>Successful or error code</returns>
        public ModbusErrorCodes ReadDiagnostics(ushort usDevAddr, out BL9000DiagnosticFile diagFile)
        {
            // Stays null unless the read succeeds, so callers must check the returned code.
            diagFile = null;

            System.IO.Stream diagStream = new System.IO.MemoryStream();

            //Attempt to read the device's diagnostics file;
            ModbusErrorCodes nErr = ReadFile(usDevAddr, BL9000FileID.Diagnostics, false, ref diagStream);

            if (nErr == ModbusErrorCodes.Success)
            {
                //Set diagnostics file to front of stream
                diagStream.Seek(0, System.IO.SeekOrigin.Begin);

                //Load the diagnostics from the read stream
                diagFile = new BL9000DiagnosticFile();
                // A parse error is not caught here and reaches the caller.
                diagFile.LoadStream(diagStream);
            }

            return nErr;
        }

        /// <summary>
        /// Triggers a new measurement to be taken and then reads the new diagnostic file from the device
        /// </summary>
        /// <param name="usDevAddr">Device address to read diagnostics from</param>
        /// <param name="triggerMeasurementFirst">True if new measurement should be triggered</param>
        /// <param name="timeoutMs">Length in milliseconds to wait for new measurement to complete</param>
        /// <param name="diagFile">Diagnostics file read from the device</param>
        /// <returns>Successful or error code</returns>
        public ModbusErrorCodes ReadDiagnostics(ushort usDevAddr, bool triggerMeasurementFirst, int timeoutMs, out BL9000DiagnosticFile diagFile)
        {
            diagFile = null;
            ModbusErrorCodes nErr;

            if (triggerMeasurementFirst)
            {
                //Start a new flow measurement
                ushort usResult;
                // The start command must succeed before polling; its result value is not checked,
                // only the transport error.
                nErr = RunProgramSequence(usDevAddr, ProgramSequenceCodes.MeasureFlow.Code, ProgramSequenceCodes.MeasureFlow.Param_Start, 5000, out usResult, true);
                if (nErr != ModbusErrorCodes.Success)
                {
                    return nErr;
                }

                //Query the flow measurement status as long as it is in progress or timeout occurs
                int nTimeout = Environment.TickCount + timeoutMs;
                // The status is queried at least once even when timeoutMs is zero or negative.
                do
                {
                    // Any communication error during polling aborts at once instead of retrying
                    // until the timeout.
                    nErr = RunProgramSequence(usDevAddr, ProgramSequenceCodes.MeasureFlow.Code, ProgramSequenceCodes.MeasureFlow.Param_QueryStatus, 5000, out usResult, true);
                    if (nErr != ModbusErrorCodes.Success)
                    {
                        return nErr;
                    }
                }
                while (usResult != ProgramSequenceCodes.MeasureFlow.Result_Successful && Environment.TickCount < nTimeout);

                //Check last return value from query status to determine if measurement succeeded
                if (usResult != ProgramSequenceCodes.MeasureFlow.Result_Successful)
                {
                    return ModbusErrorCodes.BadResponse;
                }
            }


            // Reached with no measurement when triggerMeasurementFirst is false, so this reads the
            // file the device already holds.
            System.IO.Stream diagStream = new System.IO.MemoryStream();

            //Read the diagnostics file
            nErr = ReadFile(usDevAddr, BL9000FileID.Diagnostics, false, ref diagStream);
            
            if (nErr == ModbusErrorCodes.Success)
            {
                //Set diagnostics file to front of stream
                diagStream.Seek(0, System.IO.SeekOrigin.Begin);

                //Load the diagnostics from the read stream
                diagFile = new BL9000DiagnosticFile();
                diagFile.LoadStream(diagStream);
            }

            return nErr;
        }

        #endregion
    }
}
