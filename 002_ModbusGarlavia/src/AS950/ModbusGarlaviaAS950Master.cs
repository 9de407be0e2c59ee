using System;
using System.IO;
using System.Threading;
using Modbus.Garlavia.AS950.InstrumentDescriptor;
using IODevice;

namespace Modbus.Garlavia.AS950
{
public class ModbusGarlaviaAS950Master : ModbusGarlaviaMaster
{
    #region Private Member Attributes

    /// <summary>
    /// Fallback transfer block sizes tried in descending order when a block fails and
    /// AutoResizeBuffer is set. GetReducedBufferSize picks the first entry strictly smaller than
    /// the current block, so the list must stay sorted largest first.
    /// </summary>
    private static readonly ushort[] DynamicBufferSizes = new ushort[] { 1072, 536, 268 };

    /// <summary>
    /// Function code of the Read Instrument Descriptor command.
    /// </summary>
    private const byte ReportSlaveIdCommand = 100;

    /// <summary>
    /// Function code of the variable block file read command.
    /// </summary>
    private const byte VarReadFileCommand = 105;

    /// <summary>
    /// Function code of the variable block file write command.
    /// </summary>
    private const byte VarWriteFileCommand = 106;

    /// <summary>
    /// Function code of the custom read holding registers command.
    /// </summary>
    private const byte ReadHoldRegsCommand = 107;

    /// <summary>
    /// Register holding the length of the instrument descriptor response.
    /// </summary>
    private const ushort SlaveIdLengthRegister = 40184;

    /// <summary>
    /// File transfer state: instrument ready for transfer.
    /// </summary>
    private const ushort FileXferStateReady = 3;

    /// <summary>
    /// File transfer state: instrument reports an error.
    /// </summary>
    private const ushort FileXferStateError = 4;

    /// <summary>
    /// Receive buffer for variable block size count.  Allows a Transfer Block
    /// larger than 1008 bytes if target controller supports it.
    /// </summary>
    /// <remarks>
    /// Wrote new byte arrays here instead of using inherited base class byte
    /// arrays because there are situations where we may want to use variable
    /// block transfers and fixed sized block transfers in operational mode.
    /// </remarks>
    protected byte[] VarBlockRx;

    /// <summary>
    /// Transmit buffer for variable block size count.  Allows a Transfer Block
    /// larger than 1008 bytes if target controller supports it.
    /// </summary>
    /// <remarks>
    /// Wrote new byte arrays here instead of using inherited base class byte
    /// arrays because there are situations where we may want to use variable
    /// block transfers and fixed sized block transfers in operational mode.
    /// </remarks>
    protected byte[] VarBlockTx;

    #endregion

    #region Construction

    /// <summary>
    /// Constructor used to initialize the class, TesIODevice must be a valid, opened
    /// IIODevice.
    /// </summary>
    /// <param name="ioDevice">An initialized and open IIODevice</param>
    public ModbusGarlaviaAS950Master(IODevice.IIODevice ioDevice)
        : base(ioDevice)
    {
        // Set default value for property.
        UseModbusProtocolExtensions = false;	// Use base ModbusMaster protocols
        m_PurgeIOBuffersBeforeSendCmd = true;
        // The buffer is sized to the largest fallback block plus 10 header bytes: 1072 + 10 =
        // 1082. In RTU mode a read then yields a 1072-byte transfer block (1082 - 10).
        VarBlockSize = (ushort)(DynamicBufferSizes[0] + 10);
        LastModbusExceptionData = null;
        AutoResizeBuffer = false;
    }

    #endregion

    #region Properties

    /// <summary>
    /// Setting this replaces both the receive and transmit buffers with new zeroed arrays of the
    /// given length. The getter reports the receive buffer length only.
    /// </summary>
    public ushort VarBlockSize
    {
        set
        {
            VarBlockRx = new byte[value];
            VarBlockTx = new byte[value];
        }
        get
        {
            return (ushort)this.VarBlockRx.Length;
        }
    }

    /// <summary>
    /// Specifies whether to use Modbus protocol extensions.  The Modbus protocol
    /// extensions are messages specific to the AS950.  When this property is set
    /// to false (default) this class will only use standard Modbus protocols
    /// (works with any Modbus instrument).  When this property is set to true,
    /// then Modbus protocol extensions will be used because of the increased
    /// speed some operations are performed at.
    /// </summary>
    public bool UseModbusProtocolExtensions { get; set; }

    /// <summary>
    /// These are the raw bytes of the last received Modbus exception response.
    /// The Modbus exception response is usually six bytes in length.  Bytes 3-6
    /// contain the error code and are parsed out by the base class and are
    /// available in the LastModbusException Property.
    /// </summary>
    /// <remarks>
    /// It is recommended that a default width Horizontal Scroll Bar and/or a
    /// Multi-Line text box be used to display all six bytes of data in this
    /// property.
    /// </remarks>
    public byte[] LastModbusExceptionData { get; private set; }

    /// <summary>
    /// The AS950 has limited receive buffer size resources, and the transfer operations
    /// can fail when the buffer is overrun by the transfer data. Setting this property
    /// to <c>true</c> allows the buffer to be reduced when large transfers fail
    /// in the communications, yet allows the inherited buffer size properties to always
    /// be set to their default buffer size setting.
    /// </summary>
    /// <remarks>
    /// If a target AS950 detects a buffer overrun, it will simply not reply and the
    /// receive buffer in the master window will time out.  There are no protocol
    /// exceptions returned to the master in this case.  Therefore, it is best to
    /// perform file transfer operations with a larger transfer block size as the
    /// default, and dynamically reducing the buffer size when the target AS950 has
    /// appeared to have run out of buffer space and has timed out.  If larger block
    /// sized transfers are available, this way they will be utilized.  Then, if it
    /// fails, reduce the amount of requested data until this setting is no longer true.
    /// </remarks>
    public bool AutoResizeBuffer { get; set; }

    #endregion

    #region Events

    public event BufferResizedHandler OnBufferResized;

    #endregion

    #region Overrides

    /// <summary>
    /// Validates responses to the vendor-extended commands. Any other function code goes to the
    /// base class check.
    /// </summary>
    protected override ModbusErrors.ModbusErrorCodes CheckMBResponse(
        byte[] arQuery, ushort wQueryLength, byte[] arResponse,
        ushort wResponseLength)
    {
        // At least two query bytes, address and function code, are needed before arQuery[1] can be
        // read.
        if (wQueryLength <= 1)
            return ModbusErrors.ModbusErrorCodes.BadResponse;
        // Make sure the response is from the right function and node...
        switch (arQuery[1])
        {	// Function code
            // The register word is compared big-endian, high byte at index 2. The response must be
            // longer than 4 bytes so that index 3 exists.
            case ReadHoldRegsCommand:
                {
                    if ((wResponseLength > 4) &&
                        (arQuery[0] == arResponse[0]) && // node address
                        (arQuery[1] == arResponse[1]) && // function code
                        (Utility.MakeWord(arQuery[3], arQuery[2]) ==
                            Utility.MakeWord(arResponse[3], arResponse[2]))) // register address
                        return ModbusErrors.ModbusErrorCodes.Success;
                }
                break;
            case ReportSlaveIdCommand:
                {
                    if ((wResponseLength > 1) &&
                        (arQuery[0] == arResponse[0]) && // node address
                        (arQuery[1] == arResponse[1])) // function code
                        return ModbusErrors.ModbusErrorCodes.Success;
                }
                break;
            // The 32-bit block address is assembled the same way on both sides, bytes 2..5 against
            // 4..7. The response block count at bytes 6..7 must equal the query count at bytes
            // 8..9.
            case VarReadFileCommand:
                {
                    if ((wQueryLength > 8) &&
                        (wResponseLength > 7) &&
                        (arQuery[0] == arResponse[0]) && // node address
                        (arQuery[1] == arResponse[1]) && // function code
                        (Utility.MakeWord(arResponse[7], arResponse[6]) ==
                         Utility.MakeWord(arQuery[9], arQuery[8])) && // block count
                        (Utility.MakeLong(
                            Utility.MakeWord(arResponse[2], arResponse[3]),
                            Utility.MakeWord(arResponse[4], arResponse[5])) ==
                         Utility.MakeLong(
                             Utility.MakeWord(arQuery[4], arQuery[5]),
                             Utility.MakeWord(arQuery[6], arQuery[7])))) // blocK Addr
                        return ModbusErrors.ModbusErrorCodes.Success;
                }
                break;
            // Byte pairs are assembled in a different order here than in the read case. Both sides
            // still use the same ordering, so the response must echo the query's bytes 4..7 as
            // they were sent.
            case VarWriteFileCommand:
                {
                    if ((wQueryLength > 8) && (wResponseLength > 7) &&
                        (arQuery[0] == arResponse[0]) && // node address
                        (arQuery[1] == arResponse[1]) && // function code
                        (Utility.MakeWord(arQuery[9], arQuery[8]) ==
                         Utility.MakeWord(arResponse[7], arResponse[6])) && // block count
                        (Utility.MakeLong(
                            Utility.MakeWord(arResponse[2], arResponse[3]),
                            Utility.MakeWord(arResponse[4], arResponse[5])) ==
                         Utility.MakeLong(
                             Utility.MakeWord(arQuery[7], arQuery[6]),
                             Utility.MakeWord(arQuery[5], arQuery[4])))) // start blck addr
                        return ModbusErrors.ModbusErrorCodes.Success;
                }
                break;
            default:
                // This is not a Modbus protocol extension command and is
                // handled exactly the same as the base class.
                return base.CheckMBResponse(arQuery, wQueryLength,
                                            arResponse, wResponseLength);
        }
        // A known extended function code whose response failed any check lands here.
        return ModbusErrors.ModbusErrorCodes.BadResponse;
    }
    #endregion

    #region Overridables

    /// <summary>
    /// Reading and parsing of an expected response is handled
    /// in the base class.  Along with decoding the Modbus Exception code.
    /// If this protocol has an extended exception, it may be handled here.
    /// </summary>
    /// <param name="arResponse">A byte array containing the exception response</param>
    protected override void DecodeModbusException(byte[] arResponse)
    {	// decode exceptions
        // Byte 2 holds the exception code. The raw copy starts at byte 3 and takes six bytes, so
        // arResponse must be at least 9 bytes long or Array.Copy throws.
        m_LastModbusException = arResponse[2];
        // Resize the last modbus exception data to be 6 bytes (raw).
        LastModbusExceptionData = new byte[6];
        // Copy the exception data to the class object
        Array.Copy(arResponse, 3, LastModbusExceptionData, 0, 6);
    }


    /// <summary>
    /// Sends Modbus protocol command 100 - Read Instrument Descriptor.  The
    /// response contains binary serialized data for all AS950 models.
    /// </summary>
    /// <param name="usDevAddr">
    /// The device address of the target AS950.
    /// </param>
    /// <param name="instrumentDescriptor">
    /// This property will contain the requested information about the
    /// target AS950 only if this function returns ModbusErrorCodes.Success.
    /// </param>
    /// <returns>Modbus Master success or error code</returns>
    /// <remarks>
    /// If ReadInstrumentDescriptor succeeds, the returned object may be queried for
    /// actual instrument type that responded; cast it to that type in order to access its
    /// complete properties.
    /// </remarks>
    public ModbusErrors.ModbusErrorCodes ReadInstrumentDescriptor(
        ushort usDevAddr, out IInstrumentDescriptor instrumentDescriptor)
    {
        // Cleared first so callers see null on every failure path.
        instrumentDescriptor = null;

        ushort responseLength;
        // The instrument publishes the size of its descriptor reply in a register. That size is
        // read first so MBMessage knows how many bytes to expect.
        ModbusErrors.ModbusErrorCodes err = ReadUInt16(usDevAddr, SlaveIdLengthRegister,
                                        out responseLength);
        if (err != ModbusErrors.ModbusErrorCodes.Success)
            return err;

        // Guards the unsigned subtraction below. A value of 0 or 1 would wrap around to a huge
        // ushort.
        if (responseLength < 2)
            return ModbusErrors.ModbusErrorCodes.BadResponse;
        // Example: a register value of 50 makes MBMessage wait for 48 bytes.
        responseLength -= 2; // omit data added by serial converters
        // Rejected before sending so the fixed-size BufferRX is never overrun.
        if (responseLength > BufferRX.Length)
            return ModbusErrors.ModbusErrorCodes.BufferOverflow;

        BufferTX[0] = (byte)usDevAddr;
        BufferTX[1] = ReportSlaveIdCommand;
        err = MBMessage(BufferTX, 2, ref BufferRX, responseLength);
        // If the response is ok, return values...
        if (err == ModbusErrors.ModbusErrorCodes.Success)
        {
            // Success!
            try
            {
                InstrumentDescriptor.InstrumentDescriptor newDevice =
                    new Garlavia.AS950.InstrumentDescriptor.InstrumentDescriptor();

                // The stream covers the whole of BufferRX, not just responseLength bytes.
                // LoadFromStream must therefore stop at the end of its own data.
                using (Stream resp = new MemoryStream(BufferRX))
                {
                    newDevice.LoadFromStream(resp);
                }
                instrumentDescriptor = newDevice;
            }
            catch
            {
                // Any parse failure is reported as an error code and never thrown.
                // instrumentDescriptor stays null in that case.
                err = ModbusErrors.ModbusErrorCodes.UnknownError;
            }
        }
        return err;
    }

    #endregion

    #region File Transfer functions

    /// <summary>
    /// Performs the low level function for File Transfer Variable File Block Read
    /// </summary>
    /// <param name="deviceAddress">Modbus Device address of the client instrument</param>
    /// <param name="fileNumber">
    /// The file number on the destination instrument to read from
    /// </param>
    /// <param name="startAddress">
    /// The byte offset from the start of the file (0 based)
    /// </param>
    /// <param name="byteCount">
    /// The number of bytes to return in the variable block file read.
    /// </param>
    /// <param name="data">
    /// An array of data atleast large enough to hold the requested data.
    /// </param>
    /// <returns>ModbusErrors</returns>
    /// <remarks>
    /// byteCount refers to the size of the requested block.  byteCount + 8
    /// bytes will be returned.  data should be large enough to hold at least
    /// byteCount worth of data.
    /// </remarks>
    private ModbusErrors.ModbusErrorCodes ReadVarFileBlock(ushort deviceAddress,
        ushort fileNumber, uint startAddress, ushort byteCount, ref byte[] data)
    {	// Variable Block File Read
        // The caller's array must hold the whole requested block, because the payload is copied
        // into it from offset 0.
        if (data.Length < byteCount)
            return ModbusErrors.ModbusErrorCodes.BadParameter;
        // 8 header bytes are expected before the payload. Example: byteCount 1072 needs
        // responseLength 1080, which fits the default 1082-byte buffer.
        ushort responseLength = (ushort)(byteCount + 8);
        if (responseLength > this.VarBlockRx.Length)
            return ModbusErrors.ModbusErrorCodes.BufferOverflow;

        this.VarBlockTx[0] = (byte)deviceAddress;
        VarBlockTx[1] = VarReadFileCommand;	// function code
        // All multi-byte fields go out big-endian: file number in 2 bytes, start address in 4,
        // byte count in 2.
        VarBlockTx[2] = (byte)(fileNumber >> 8); // File Number high
        VarBlockTx[3] = (byte)fileNumber; // File Number Low
        VarBlockTx[4] = (byte)(startAddress >> 24); // block start address High
        VarBlockTx[5] = (byte)(startAddress >> 16); // block start address lo
        VarBlockTx[6] = (byte)(startAddress >> 8); // block address start high
        VarBlockTx[7] = (byte)startAddress; // block address start low
        VarBlockTx[8] = (byte)(byteCount >> 8); // byte count high (byteCount includes ptr)
        VarBlockTx[9] = (byte)byteCount; // byte count low

        // Only the payload past the 8-byte header is copied out, and only on success.
        ModbusErrors.ModbusErrorCodes err =
            MBMessage(this.VarBlockTx, 10, ref this.VarBlockRx, responseLength);
        // If the response is ok, return values...
        if (err == ModbusErrors.ModbusErrorCodes.Success)
            // Success!
            Array.Copy(VarBlockRx, 8, data, 0, responseLength - 8);
        return err;
    }

    /// <summary>
    /// Performs local coordination for File Transfer Variable File Block Read
    /// </summary>
    /// <param name="deviceAddress">Modbus Device address of the client instrument</param>
    /// <param name="fileNumber">
    /// The file number on the destination instrument to read from
    /// </param>
    /// <param name="useReverseWord">Use LSW first for 32 bits values</param>
    /// <param name="stream">Output stream to hold read data</param>
    /// <param name="dataLogSize">
    /// The exact size of the data log in bytes if operation successful.
    /// </param>
    private ModbusErrors.ModbusErrorCodes ReadVarBlockFile(ushort deviceAddress,
        ushort fileNumber, bool useReverseWord, ref Stream stream, out uint dataLogSize)
    {	// Read large file blocks
        // Runs the extended read protocol. Reset the control register, select the file, request a
        // read (1), poll until ready, read the size, pull the blocks, and always reset the control
        // register to 0 at the end.
        ushort TransferBlockSize;
        int TimeoutTicks;
        bool Cancel = false;
        dataLogSize = 0;

        // Find the largest transfer size that the buffers will hold...
        int bufferSize = this.VarBlockSize;
        // The block size leaves room for the frame overhead. In ASCII mode each byte travels as
        // two characters, hence the halving. Example, RTU: 1082 - 10 = 1072. ASCII: (1082 - 12) /
        // 2 = 535, rounded down to 534.
        if (Mode == ModbusMode.ASCII)
            TransferBlockSize = (ushort)((bufferSize - 12) / 2);
        else
            TransferBlockSize = (ushort)(bufferSize - 10);

        // Transfer block size must be even
        if ((TransferBlockSize % 2) != 0)
            TransferBlockSize--;

        // Writing 0 first clears any transfer left over before the file number is selected.
        ModbusErrors.ModbusErrorCodes err = WriteUInt16(deviceAddress,
                                                    Registers.LargeFileXferCtrl, 0);
        if (err != ModbusErrors.ModbusErrorCodes.Success)
            return err;

        err = WriteUInt16(deviceAddress, Registers.LargeFileNumber, fileNumber);
        if (err != ModbusErrors.ModbusErrorCodes.Success)
            return err;

        err = WriteUInt16(deviceAddress, Registers.LargeFileXferCtrl, 1);
        if (err != ModbusErrors.ModbusErrorCodes.Success)
            return err;

        // The finally block below runs on every exit path from here on, so the instrument is
        // always told the transfer has ended.
        try
        {
            // Wait for the instrument to be ready...
            TimeoutTicks = Environment.TickCount + FileRead_XferStart_Timeout;
            // Polls for up to 10 seconds. Any state other than Ready leaves err non-success, so
            // the loop keeps polling until the timeout. A read error stops it at once. On timeout
            // err keeps the last state mapping.
            while (TimeoutTicks > Environment.TickCount)
            {
                ushort FileXferState;
                err = ReadUInt16(deviceAddress, Registers.LargeFileXferCtrl,
                                 out FileXferState);
                if (err != ModbusErrors.ModbusErrorCodes.Success)
                    break;

                switch (FileXferState)
                {
                    case FileXferStateReady:			// Ready for transfer
                        err = ModbusErrors.ModbusErrorCodes.Success;
                        break;
                    case FileXferStateError:
                        err = ModbusErrors.ModbusErrorCodes.FileXfer;
                        break;
                    default:
                        err = ModbusErrors.ModbusErrorCodes.UnknownError;
                        break;
                }
                if (err == ModbusErrors.ModbusErrorCodes.Success)
                    break;
            }

            // Start reading once the instrument is ready
            if (err == ModbusErrors.ModbusErrorCodes.Success)
            {
                err = ReadUInt32(deviceAddress, Registers.LargeFileSize, useReverseWord,
                                 out dataLogSize);
                // A zero-length file skips the block loop entirely. The progress events are not
                // raised in that case.
                if ((err == ModbusErrors.ModbusErrorCodes.Success) && (dataLogSize > 0))
                {
                    byte[] cData = new byte[this.VarBlockSize]; // Xfer buffer
                    uint currAddress = 0;
                    uint DataLogSize_Size = dataLogSize;

                    DoXferProgress(FileTransferState.FileReadInit, currAddress, DataLogSize_Size);
                    TimeoutTicks = Environment.TickCount;

                    while (currAddress < DataLogSize_Size)
                    {
                        ushort currSize;
                        // The last block carries only the remainder. Example: a 2500-byte file
                        // with 1072-byte blocks is read as 1072, 1072, 356.
                        if ((DataLogSize_Size - currAddress) > TransferBlockSize)
                            currSize = TransferBlockSize;
                        else
                            currSize = (ushort)(DataLogSize_Size - currAddress);

                        // currAddress is a byte offset, sent as the 32-bit block start address.
                        err = ReadVarFileBlock(deviceAddress, fileNumber, currAddress, currSize, ref cData);
                        // An optional pause after every block command, successful or not, which
                        // paces the instrument.
                        if (m_FileXferCmdDelay > 0)
                            Thread.Sleep(m_FileXferCmdDelay);
                        if (err == ModbusErrors.ModbusErrorCodes.Success)
                        {
                            try
                            {
                                // Write data to the stream
                                stream.Write(cData, 0, currSize);
                            }
                            catch
                            {
                                err = ModbusErrors.ModbusErrorCodes.StreamWrite;
                            }
                        }

                        if (err == ModbusErrors.ModbusErrorCodes.Success)
                        {
                            currAddress += currSize; // get next block size

                            // Call this just incase GUI looks
                            DoXferCancelQuery(currAddress,
                                              ref Cancel);

                            if (Cancel)
                            {
                                err = ModbusErrors.ModbusErrorCodes.XferCancelled;
                                break;
                            }

                            // Progress is reported at most once per Xfer_Progress_Interval
                            // milliseconds, not once per block.
                            if ((Environment.TickCount - TimeoutTicks) >
                                Xfer_Progress_Interval)
                            {
                                DoXferProgress(FileTransferState.FileReadProgress,
                                    currAddress, DataLogSize_Size);
                                TimeoutTicks = Environment.TickCount;
                            }
                        }
                        else if (err == ModbusErrors.ModbusErrorCodes.StreamWrite)
                            break;	// can't do anything more

                        else
                        {
                            // On a communication failure, the same address is retried with a
                            // smaller block. currAddress has not moved, so no data is skipped or
                            // duplicated.
                            if (!AutoResizeBuffer)
                                break;	// no retry without resizing

                            // Figure out a smaller buffer to request for next go-round
                            ushort newBufferSize = GetReducedBufferSize(TransferBlockSize);
                            // Once the smallest size has already failed, GetReducedBufferSize
                            // returns the same value and the loop stops.
                            if (newBufferSize == TransferBlockSize)
                                break;	// new buffer size is same as before; quit

                            // Notify any subscribers to this event that we resized ourselves
                            if (OnBufferResized != null)
                                OnBufferResized(this, TransferBlockSize, newBufferSize);

                            // Set new buffer to local block size and go for the next one
                            TransferBlockSize = newBufferSize;
                        }
                    }
                    DoXferProgress(FileTransferState.FileReadDone, currAddress, DataLogSize_Size);
                }
            }
        }
        finally
        {
            // Signal the end of the transfer...
            TimeoutTicks = Environment.TickCount + FileRead_XferStart_Timeout;
            // The end-of-transfer write is retried for up to 10 seconds. Its result never changes
            // err.
            while (TimeoutTicks > Environment.TickCount)
            {
                // Writing 0 to the control register signals the end of the transfer.
                if (WriteUInt16(deviceAddress, Registers.LargeFileXferCtrl, 0) ==
                    ModbusErrors.ModbusErrorCodes.Success)
                    break;
            }

            // Convert communications error to file IO error if final length didn't get written
            if ((err == ModbusErrors.ModbusErrorCodes.Success) &&
                (dataLogSize != (uint)stream.Length))
                err = ModbusErrors.ModbusErrorCodes.FileXfer;
        }
        return err;
    }

    /// <summary>
    /// Overload for callers that do not need the announced file size.
    /// </summary>
    private ModbusErrors.ModbusErrorCodes VarBlockReadFile(ushort deviceAddress,
        ushort fileNumber, bool useReverseWord, ref Stream stream)
    {
        uint dummy;
        return VarBlockReadFile(deviceAddress, fileNumber, useReverseWord, ref stream,
                                out dummy);
    }

    private ModbusErrors.ModbusErrorCodes VarBlockReadFile(ushort deviceAddress,
        ushort fileNumber, bool useReverseWord, ref Stream stream, out uint dataLogSize)
    {
        dataLogSize = 0;
        // Validate stream
        if (stream == null)
            return ModbusErrors.ModbusErrorCodes.BadParameter;
        if (!stream.CanWrite)
            return ModbusErrors.ModbusErrorCodes.StreamWrite;

        return ReadVarBlockFile(deviceAddress, fileNumber, useReverseWord, ref stream,
                                out dataLogSize);
    }

    /// <summary>
    /// FileMode.Create truncates an existing file. Any exception, from opening the file or from the
    /// transfer, becomes BadParameter.
    /// </summary>
    private ModbusErrors.ModbusErrorCodes VarBlockReadFile(ushort deviceAddress,
        ushort fileNumber, bool useReverseWord, string filename)
    {	// Read a file from the server to a local file
        ModbusErrors.ModbusErrorCodes err;

        try
        {
            FileStream localFile =
                new FileStream(filename, FileMode.Create);
            Stream strm = localFile;
            using (localFile)
            {
                err = VarBlockReadFile(deviceAddress, fileNumber, useReverseWord,
                                       ref strm);
            }
        }
        catch
        {
            err = ModbusErrors.ModbusErrorCodes.BadParameter;
        }
        return err;
    }

    /// <summary>
    /// Without protocol extensions the base class fixed-block transfer is used. This works with any
    /// Modbus instrument.
    /// </summary>
    public override ModbusErrors.ModbusErrorCodes ReadFile(ushort deviceAddress,
        ushort fileNumber, bool useReverseWord, string filename)
    {
        if (!UseModbusProtocolExtensions)
            return base.ReadFile(deviceAddress, fileNumber, useReverseWord, filename);
        return VarBlockReadFile(deviceAddress, fileNumber, useReverseWord, filename);
    }

    public override ModbusErrors.ModbusErrorCodes ReadFile(ushort deviceAddress,
        ushort fileNumber, bool useReverseWord, ref Stream stream)
    {
        if (!UseModbusProtocolExtensions)
            return base.ReadFile(deviceAddress, fileNumber, useReverseWord, ref stream);
        return VarBlockReadFile(deviceAddress, fileNumber, useReverseWord, ref stream);
    }


    //****************************************************
    //
    // WRITE FILE
    //
    //****************************************************
    private ModbusErrors.ModbusErrorCodes WriteVarFileBlock(ushort deviceAddress,
        ushort fileNumber, uint startAddress, ushort byteCount, byte[] data)
    {	// Variable Block File Write
        // The frame is a 10-byte header plus the payload, which must fit VarBlockTx. Example: 1070
        // payload bytes + 10 = 1080, under the default 1082.
        if (data.Length < byteCount)
            return ModbusErrors.ModbusErrorCodes.BadParameter;
        ushort BufferLength = (ushort)(byteCount + 10);
        if (BufferLength > this.VarBlockTx.Length)
            return ModbusErrors.ModbusErrorCodes.BufferOverflow;


        /*
		             send:
					      node addr (1)
					      function code (1)
					      file number (2)
		                  block start address (4)
		                  block count (2)
		                  data (variable)
		             recv:
					      node addr (1)
					      function code (1)
					      file number (2)
		                  block start address (4)
		                  block count (2)
			*/

        this.VarBlockTx[0] = (byte)deviceAddress;
        this.VarBlockTx[1] = VarWriteFileCommand;
        this.VarBlockTx[2] = (byte)(fileNumber >> 8);
        this.VarBlockTx[3] = (byte)fileNumber;
        this.VarBlockTx[4] = (byte)(startAddress >> 24);
        this.VarBlockTx[5] = (byte)(startAddress >> 16);
        this.VarBlockTx[6] = (byte)(startAddress >> 8);
        this.VarBlockTx[7] = (byte)startAddress;
        this.VarBlockTx[8] = (byte)(byteCount >> 8);
        this.VarBlockTx[9] = (byte)byteCount;
        // Copying the payload after the header fields means only the first byteCount bytes of data
        // are sent.
        Array.Copy(data, 0, this.VarBlockTx, 10, byteCount);

        // The reply echoes only the 8 header bytes, with no data.
        ModbusErrors.ModbusErrorCodes err =
            MBMessage(this.VarBlockTx, BufferLength, ref this.VarBlockRx, 8);

        return err;
    }

    /// <summary>
    /// Mirrors the read sequence, but the file size is written before transfer mode 2 is requested.
    /// The stream must be seekable, because its length comes from seeking to the end.
    /// </summary>
    private ModbusErrors.ModbusErrorCodes WriteVarBlockFile(ushort deviceAddress,
        ushort fileNumber, bool useReverseWord, Stream stream)
    {	// Write large file blocks
        ushort TransferBlockSize;
        int TimeoutTicks;
        bool Cancel = false;
        // Positions beyond uint range would be truncated by this cast.
        uint DataLogSize_Size = (uint)stream.Seek(0, SeekOrigin.End);
        stream.Seek(0, SeekOrigin.Begin);

        // Find the largest transfer size that the buffers will hold...
        int bufferSize = this.VarBlockSize;
        // The write frame carries 2 more header bytes than a read frame, hence the larger
        // overhead. Example, RTU: 1082 - 12 = 1070. ASCII: (1082 - 25) / 2 = 528.
        if (Mode == ModbusMode.ASCII)
            TransferBlockSize = (ushort)((bufferSize - 25) / 2);
        else
            TransferBlockSize = (ushort)(bufferSize - 12);

        // Transfer block size must be even
        if ((TransferBlockSize % 2) != 0)
            TransferBlockSize--;

        // Start the Xfer
        ModbusErrors.ModbusErrorCodes err = WriteUInt16(deviceAddress,
                                                    Registers.LargeFileXferCtrl, 0);
        if (err != ModbusErrors.ModbusErrorCodes.Success)
            return err;

        err = WriteUInt16(deviceAddress, Registers.LargeFileNumber, fileNumber);
        if (err != ModbusErrors.ModbusErrorCodes.Success)
            return err;

        // The instrument must know the full size before the transfer starts.
        err = WriteUInt32(deviceAddress, Registers.LargeFileSize, useReverseWord,
                          DataLogSize_Size);
        if (err != ModbusErrors.ModbusErrorCodes.Success)
            return err;

        err = WriteUInt16(deviceAddress, Registers.LargeFileXferCtrl, 2);
        if (err != ModbusErrors.ModbusErrorCodes.Success)
            return err;

        try
        {
            // Wait for the instrument to be ready...
            TimeoutTicks = Environment.TickCount + FileWrite_XferStart_Timeout;
            while (TimeoutTicks > Environment.TickCount)
            {
                ushort FileXferState;
                err = ReadUInt16(deviceAddress, Registers.LargeFileXferCtrl,
                                 out FileXferState);
                if (err != ModbusErrors.ModbusErrorCodes.Success)
                    break;

                switch (FileXferState)
                {
                    case FileXferStateReady:			// Ready for transfer
                        err = ModbusErrors.ModbusErrorCodes.Success;
                        break;
                    case FileXferStateError:
                        err = ModbusErrors.ModbusErrorCodes.FileXfer;
                        break;
                    default:
                        err = ModbusErrors.ModbusErrorCodes.UnknownError;
                        break;
                }
                if (err == ModbusErrors.ModbusErrorCodes.Success)
                    break;
            }

            // Start writing once the instrument is ready
            if (err == ModbusErrors.ModbusErrorCodes.Success)
            {
                // The buffer is sized to the whole VarBlockSize, which is larger than any
                // TransferBlockSize.
                byte[] cData = new byte[bufferSize];
                uint currAddress = 0;
                uint FileByteCount = DataLogSize_Size;

                DoXferProgress(FileTransferState.FileWriteInit, currAddress, FileByteCount);
                TimeoutTicks = Environment.TickCount;

                while (currAddress < FileByteCount)
                {
                    ushort currSize;
                    if ((FileByteCount - currAddress) > TransferBlockSize)
                        currSize = TransferBlockSize;
                    else
                        currSize = (ushort)(FileByteCount - currAddress);

                    // The position is saved so a failed block can be re-read from the same place
                    // after the block size shrinks.
                    long previousPosition = stream.Position; // save current pos in case of resize
                    // A short read, even at the end of the stream, ends the transfer as
                    // StreamRead.
                    if (stream.Read(cData, 0, currSize) != currSize)
                        err = ModbusErrors.ModbusErrorCodes.StreamRead;
                    else
                    {
                        err = WriteVarFileBlock(deviceAddress, fileNumber, currAddress,
                                                currSize, cData);
                        if (m_FileXferCmdDelay > 0)
                            Thread.Sleep(m_FileXferCmdDelay);
                    }

                    if (err == ModbusErrors.ModbusErrorCodes.Success)
                    {
                        currAddress += currSize; // get next block size

                        // Call this just incase GUI looks
                        DoXferCancelQuery(currAddress,
                                          ref Cancel);

                        if (Cancel)
                        {
                            err = ModbusErrors.ModbusErrorCodes.XferCancelled;
                            break;
                        }

                        if ((Environment.TickCount - TimeoutTicks) >
                            Xfer_Progress_Interval)
                        {
                            DoXferProgress(FileTransferState.FileWriteProgress,
                                    currAddress, FileByteCount);
                            TimeoutTicks = Environment.TickCount;
                        }
                    }
                    else if (err == ModbusErrors.ModbusErrorCodes.StreamRead)
                        break;	// can't do anything more

                    else
                    {
                        // A retry requires both auto-resize and a successful rewind of the stream
                        // to the start of the failed block.
                        if (!AutoResizeBuffer || (stream.Seek(previousPosition,
                                                        SeekOrigin.Begin) != previousPosition))
                            break;	// no retry possible

                        // Figure out a smaller buffer to request for next go-round
                        ushort newBufferSize = GetReducedBufferSize(TransferBlockSize);
                        if (newBufferSize == TransferBlockSize)
                            break;   // new buffer size is same as before; quit

                        // Notify any subscribers to this event that we resized ourselves
                        if (OnBufferResized != null)
                            OnBufferResized(this, TransferBlockSize, newBufferSize);

                        // Set new buffer to local block size and go for the next one
                        TransferBlockSize = newBufferSize;
                    }
                }
                DoXferProgress(FileTransferState.FileWriteDone, currAddress, FileByteCount);
            }
        }
        finally
        {
            // Signal the end of the transfer...
            TimeoutTicks = Environment.TickCount + FileWrite_XferStart_Timeout;
            // The control register is reset exactly as in the read path. There is no length check
            // afterwards.
            while (TimeoutTicks > Environment.TickCount)
            {
                if (WriteUInt16(deviceAddress, Registers.LargeFileXferCtrl, 0) ==
                    ModbusErrors.ModbusErrorCodes.Success)
                    break;
            }
        }
        return err;
    }

    private ModbusErrors.ModbusErrorCodes VarBlockWriteFile(ushort deviceAddress,
        ushort fileNumber, bool useReverseWord, Stream stream)
    {
        // Validate stream...
        if (stream == null)
            return ModbusErrors.ModbusErrorCodes.BadParameter;
        // Seek support is needed both to get the length and to rewind on a resize.
        if (!stream.CanRead || !stream.CanSeek)
            return ModbusErrors.ModbusErrorCodes.StreamRead;

        return WriteVarBlockFile(deviceAddress, fileNumber, useReverseWord, stream);
    }

    private ModbusErrors.ModbusErrorCodes VarBlockWriteFile(ushort deviceAddress,
        ushort fileNumber, bool useReverseWord, string filename)
    {
        // Write a local file to the instrument
        ModbusErrors.ModbusErrorCodes err;

        try
        {
            // FileShare.Read lets other readers open the file while it is being sent.
            FileStream localFile = new FileStream(filename, FileMode.Open,
                FileAccess.Read, FileShare.Read);
            using (localFile)
            {
                err = VarBlockWriteFile(deviceAddress, fileNumber, useReverseWord, localFile);
            }
        }
        catch
        {
            err = ModbusErrors.ModbusErrorCodes.BadParameter;
        }
        return err;
    }

    public override ModbusErrors.ModbusErrorCodes WriteFile(ushort deviceAddress,
        ushort fileNumber, bool useReverseWord, Stream stream)
    {
        if (!UseModbusProtocolExtensions)
            return base.WriteFile(deviceAddress, fileNumber, useReverseWord, stream);
        return VarBlockWriteFile(deviceAddress, fileNumber, useReverseWord, stream);
    }

    public override ModbusErrors.ModbusErrorCodes WriteFile(ushort deviceAddress,
        ushort fileNumber, bool useReverseWord, string filename)
    {
        if (!UseModbusProtocolExtensions)
            return base.WriteFile(deviceAddress, fileNumber, useReverseWord, filename);
        return VarBlockWriteFile(deviceAddress, fileNumber, useReverseWord, filename);
    }
    #endregion

    #region Custom Register functions

    /*****************************************
		Read custom holding registers:
		send:
			node addr (1)
			function code (1)
			register_number high (1)
			register_number low (1)
			count high (1)
			count low (1) number of consecutive registers to read
		recv:
			node addr (1)
			function code (1)  - same as in the query.
			count (1)
			register_number high (1) - first reg number
			register_number low (1) 
			reg_val_1 high (1)
			reg_val_1 low (1)
			reg_val_2 high (1)
			reg_val_2 low (1)
			.
			.
			reg_val_n high
			reg_val_n low

	*****************************************/
    /// <summary>
    /// Reads instructmnet holding registers
    /// </summary>
    /// <param name="deviceAddress">
    /// Modbus device address of the instrument
    /// </param>
    /// <param name="startRegister">
    /// Hex or base 10 starting register address of
    /// the data to return in the registerData array.
    /// </param>
    /// <param name="registerCount">
    /// Number of registers to return in the registerData
    /// array starting at the startRegister.
    /// </param>
    /// <param name="registerData">
    /// array of ushort words to return data at the
    /// startRegester address
    /// </param>
    private ModbusErrors.ModbusErrorCodes ReadCustomHoldingRegisters(ushort deviceAddress,
        ushort startRegister, ushort registerCount, ref ushort[] registerData)
    {
        // Only 4xxxx numbering is accepted. Example: 40184 becomes wire address 183, computed as
        // (40184 % 40000) - 1.
        if ((startRegister < 40001) || (startRegister > 49999))
            return ModbusErrors.ModbusErrorCodes.InvalidRegisterAddress;

        // The reply is a 5-byte header followed by 2 bytes per register. Example: 10 registers
        // give 25 bytes. A count above 32765 overflows the ushort.
        ushort responseLength = (ushort)(5 + (registerCount << 1));
        ushort startRegisterAddr = (ushort)((startRegister % 40000) - 1);
        // The shared fixed buffers are used here, not the variable-block ones.
        BufferTX[0] = (byte)deviceAddress;
        BufferTX[1] = ReadHoldRegsCommand;
        BufferTX[2] = (byte)(startRegisterAddr >> 8);
        BufferTX[3] = (byte)startRegisterAddr;
        BufferTX[4] = (byte)(registerCount >> 8);
        BufferTX[5] = (byte)registerCount;

        ModbusErrors.ModbusErrorCodes err =
            MBMessage(BufferTX, 6, ref BufferRX, responseLength);
        // If the response is ok, return values...
        if (err == ModbusErrors.ModbusErrorCodes.Success)
        {
            // Success!
            Array.Resize(ref registerData, registerCount);
            Array.Clear(registerData, 0, registerCount);
            startRegisterAddr = 0;
            // Register values start after the address, function, count and register bytes...
            for (ushort i = 5; i < responseLength; i += 2)
            {
                // Each value is big-endian, high byte first. startRegisterAddr is reused here as
                // the output index.
                registerData[startRegisterAddr++] = Utility.MakeWord(BufferRX[i + 1],
                                                                     BufferRX[i]);
            }
        }
        return err;
    }


    /// <summary>
    /// Reads instructmnet holding registers
    /// </summary>
    /// <param name="deviceAddress">
    /// Modbus device address of the instrument
    /// </param>
    /// <param name="startRegister">
    /// Hex or base 10 starting register address of
    /// the data to return in the registerData array.
    /// </param>
    /// <param name="registerCount">
    /// Number of registers to return in the registerData
    /// array starting at the startRegister.
    /// </param>
    /// <param name="registerData">
    /// array of floats to return data at the
    /// startRegester address
    /// </param>
    private ModbusErrors.ModbusErrorCodes ReadCustomHoldingRegisters(ushort deviceAddress,
        ushort startRegister, ushort registerCount, ref float[] registerData,
        bool use32_16_layout)
    {
        // This is a placeholder array. The ushort overload resizes it to registerCount.
        ushort[] uShortData = new ushort[1];
        ModbusErrors.ModbusErrorCodes err = ReadCustomHoldingRegisters(deviceAddress,
                                                startRegister, registerCount,
                                                ref uShortData);
        if (err == ModbusErrors.ModbusErrorCodes.Success)
        {
            // use32_16_layout picks the word order used when register pairs are combined into
            // 32-bit values.
            Utility.WordArrayToSingleArray(uShortData,
                                           ref registerData, use32_16_layout);
        }
        return err;
    }


    /// <summary>
    /// Reads instructmnet holding registers
    /// </summary>
    /// <param name="deviceAddress">
    /// Modbus device address of the instrument
    /// </param>
    /// <param name="startRegister">
    /// Hex or base 10 starting register address of
    /// the data to return in the registerData array.
    /// </param>
    /// <param name="registerCount">
    /// Number of registers to return in the registerData
    /// array starting at the startRegister.
    /// </param>
    /// <param name="registerData">
    /// array of doubles to return data at the
    /// startRegester address
    /// </param>
    private ModbusErrors.ModbusErrorCodes ReadCustomHoldingRegisters(ushort deviceAddress,
        ushort startRegister, ushort registerCount, ref double[] registerData,
        bool use32_16_layout)
    {
        ushort[] uShortData = new ushort[1];
        ModbusErrors.ModbusErrorCodes err = ReadCustomHoldingRegisters(deviceAddress,
                                                startRegister, registerCount,
                                                ref uShortData);
        if (err == ModbusErrors.ModbusErrorCodes.Success)
        {
            Utility.WordArrayToDoubleArray(uShortData,
                                           ref registerData, use32_16_layout);
        }
        return err;
    }

    #endregion

    /// <summary>
    /// Reads Holding registers using extended function codes if it is
    /// enabled, and using standard function codes of extended function
    /// codes are disabled.
    /// </summary>
    /// <param name="deviceAddress">
    /// Modbus device address of the instrument
    /// </param>
    /// <param name="startRegister">
    /// Hex or base 10 starting register address of
    /// the data to return in the registerData array.
    /// </param>
    /// <param name="registerCount">
    /// Number of registers to return in the registerData
    /// array starting at the startRegister.
    /// </param>
    /// <param name="registerData">
    /// array of ushort words to return data at the
    /// startRegester address
    /// </param>
    public override ModbusErrors.ModbusErrorCodes ReadHoldingRegisters(
        ushort deviceAddress, ushort startRegister, ushort registerCount,
        ref ushort[] registerData)
    {
        // Extended mode uses function code 107. Otherwise the standard base-class read is used.
        if (UseModbusProtocolExtensions)
            return ReadCustomHoldingRegisters(deviceAddress, startRegister,
                                  registerCount, ref registerData);
        else
            return base.ReadHoldingRegisters(deviceAddress, startRegister,
                                  registerCount, ref registerData);
    }


    /// <summary>
    /// Reads Holding registers using extended function codes if it is
    /// enabled, and using standard function codes of extended function
    /// codes are disabled.
    /// </summary>
    /// <param name="deviceAddress">
    /// Modbus device address of the instrument
    /// </param>
    /// <param name="startRegister">
    /// Hex or base 10 starting register address of
    /// the data to return in the registerData array.
    /// </param>
    /// <param name="registerCount">
    /// Number of registers to return in the registerData
    /// array starting at the startRegister.
    /// </param>
    /// <param name="registerData">
    /// array of floats to return data at the
    /// startRegester address
    /// </param>
    public override ModbusErrors.ModbusErrorCodes ReadHoldingRegisters(
        ushort deviceAddress, ushort startRegister, ushort registerCount,
        ref float[] registerData, bool useReverseWord)
    {
        if (UseModbusProtocolExtensions)
            return ReadCustomHoldingRegisters(deviceAddress, startRegister,
                          registerCount, ref registerData, useReverseWord);
        else
            return base.ReadHoldingRegisters(deviceAddress, startRegister,
                                  registerCount, ref registerData,
                                  useReverseWord);
    }


    /// <summary>
    /// Reads Holding registers using extended function codes if it is
    /// enabled, and using standard function codes of extended function
    /// codes are disabled.
    /// </summary>
    /// <param name="deviceAddress">
    /// Modbus device address of the instrument
    /// </param>
    /// <param name="startRegister">
    /// Hex or base 10 starting register address of
    /// the data to return in the registerData array.
    /// </param>
    /// <param name="registerCount">
    /// Number of registers to return in the registerData
    /// array starting at the startRegister.
    /// </param>
    /// <param name="registerData">
    /// array of doubles to return data at the
    /// startRegester address
    /// </param>
    public override ModbusErrors.ModbusErrorCodes ReadHoldingRegisters(
        ushort deviceAddress, ushort startRegister, ushort registerCount,
        ref double[] registerData, bool useReverseWord)
    {
        if (UseModbusProtocolExtensions)
            return ReadCustomHoldingRegisters(deviceAddress, startRegister,
                          registerCount, ref registerData, useReverseWord);
        else
            return base.ReadHoldingRegisters(deviceAddress, startRegister,
                                  registerCount, ref registerData,
                                  useReverseWord);
    }

    /// <summary>
    /// In case of communications lockups, reduce buffer size, which can help recover
    /// </summary>
    /// <param name="curBufSize">Current buffer size in bytes</param>
    private static ushort GetReducedBufferSize(ushort curBufSize)
    {
        ushort resultSize = curBufSize;

        // Returns the first fallback size strictly below the current one. Example: 1072 becomes
        // 536. 268 and anything smaller stay unchanged.
        for (ushort i = 0; i < DynamicBufferSizes.Length; i++)
            if (resultSize > DynamicBufferSizes[i])
            {
                resultSize = DynamicBufferSizes[i];
                break;
            }

        return resultSize;
    }
}
}
