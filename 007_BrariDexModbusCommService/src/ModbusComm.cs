/*
 * Wraps one serial Modbus link to a single device address as a shared, exported service. The
 * constructor sets up the ModbusGarlaviaSerial port and hooks its receive, transmit, progress and
 * connection events; public methods then open or close the port and read or write registers,
 * strings, time, files and program sequences. Every bus exchange takes _commLock, so requests from
 * different threads run one at a time, and the register and file methods turn library exceptions
 * into false or an error code instead of throwing. File uploads run WriteFile on a pool task,
 * while progress and completion are marshalled to the Dispatcher of the thread that built the
 * object.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Drawing;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Threading;
using IODevice.IOSerial;
using Modbus;
using Modbus.Garlavia;
using BrariDex.Infrastructure;

namespace BrariDex.ModbusCommService
{
    /// <summary>
    /// MEF hands out one shared instance under IModbusComm. Independently, the constructor refuses
    /// to run a second time through _Instance.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared), Export(typeof(IModbusComm))]
    public class ModbusComm : IModbusComm, INotifyPropertyChanged
    {
        /// <summary>
        /// Set only at the end of the constructor and never cleared. After one successful
        /// construction, any later constructor call in the process throws
        /// InvalidOperationException.
        /// </summary>
        private static ModbusComm _Instance;

        /// <summary>
        /// Signature of XferResult. It lets OnWriteFileComplete hand that method to
        /// Dispatcher.Invoke with a boxed argument array.
        /// </summary>
        private delegate void ResultCallback(ModbusErrors.ModbusErrorCodes errCode);
        /// <summary>
        /// Matches OnXferProgress, so that method can re-post itself to the Dispatcher with the
        /// same four arguments.
        /// </summary>
        private delegate void UpdateXferProgressCallback(object sender, FileTransferState XferState, ulong curBytes, ulong maxBytes);

        /// <summary>
        /// Matches WriteFile. Both start methods wrap WriteFile in it and call it from the pool
        /// task.
        /// </summary>
        private delegate ModbusErrors.ModbusErrorCodes WriteFileMethod(Stream stream, ushort fileID);

        /// <summary>
        /// Held for the whole of each request, including an entire file upload. Any other call
        /// blocks until the current exchange, however long, has finished.
        /// </summary>
        private readonly object _commLock = new object();
        /// <summary>
        /// Guards only the subscriber lists of the custom events. It is separate from _commLock, so
        /// adding or removing a handler never waits on a bus exchange.
        /// </summary>
        private readonly object _EventLock = new object();
        private ModbusGarlaviaSerial _modbusGarlaviaSerial = null;
        /// <summary>
        /// Captured in the constructor and belongs to that thread. Progress and completion events
        /// are raised on this thread.
        /// </summary>
        private Dispatcher _dispatcher = null;

        #region INotifyPropertyChanged Implementation

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Runs on whichever thread sets the property. For IsFileTransferInProgress that is the
        /// start method's caller or, at the end of an upload, the dispatcher thread.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        public ModbusComm()
        {
            if (_Instance != null)
                throw new InvalidOperationException("ModbusComm already exists");

            // Dispatcher.CurrentDispatcher returns the calling thread's dispatcher and creates one
            // if that thread has none. The object must therefore be built on the UI thread for
            // progress and completion events to land there.
            this._dispatcher = Dispatcher.CurrentDispatcher;

            // Fixed line settings: 115200 baud, 8 data bits, no parity, one stop bit, no DTR or
            // RTS, and read and write timeouts of 3000 in the library's units.
            this._modbusGarlaviaSerial = new ModbusGarlaviaSerial();
            this._modbusGarlaviaSerial.SerialBaudRate = 115200;
            this._modbusGarlaviaSerial.SerialParity = eParity.None;
            this._modbusGarlaviaSerial.SerialStopBits = eStopBits.One;
            this._modbusGarlaviaSerial.SerialDataBits = 8;
            this._modbusGarlaviaSerial.ReadTimeout = 3000;
            this._modbusGarlaviaSerial.WriteTimeout = 3000;
            this._modbusGarlaviaSerial.SerialDtrEnable = false;
            this._modbusGarlaviaSerial.SerialRtsEnable = false;
            this._modbusGarlaviaSerial.SerialDiscardNull = false;
            // OnCommRX and OnCommTX call subscribers on whatever thread the library raises them
            // from. OnXferProgress checks the Dispatcher itself, so it is the only one marshalled.
            this._modbusGarlaviaSerial.ModbusGarlavia.OnCommReceiveEvent += new CommEventHandler(OnCommRX);
            this._modbusGarlaviaSerial.ModbusGarlavia.OnCommTransmitEvent += new CommEventHandler(OnCommTX);
            this._modbusGarlaviaSerial.ModbusGarlavia.OnXferProgressEvent += new XferProgressEventHandler(OnXferProgress);
            // Timing values go straight to the library: 5 between ordinary commands, none between
            // file-transfer commands, and 20 between retries.
            this._modbusGarlaviaSerial.ModbusGarlavia.CommandDelay = 5;
            this._modbusGarlaviaSerial.ModbusGarlavia.FileXferCommandDelay = 0;
            this._modbusGarlaviaSerial.ModbusGarlavia.RetryDelay = 20;
            // The serial wrapper's connection changes are forwarded as OnPortStatusChanged.
            this._modbusGarlaviaSerial.OnConnectedChangeEvent += new EventHandler(OnConnectedChanged);

            // Default slave address. Every request casts this byte to ushort for the library.
            this.ModbusAddress = 2;

            // Registered only after all setup, so a constructor that throws earlier records no
            // instance and a later attempt may still succeed.
            _Instance = this;
        }

        public string PortName
        {
            get
            {
                return this._modbusGarlaviaSerial.SerialPortName;
            }
            set
            {
                // Only a real change is written and announced. Setting the same name twice raises
                // PropertyChanged once.
                if (value != this._modbusGarlaviaSerial.SerialPortName)
                {
                    this._modbusGarlaviaSerial.SerialPortName = value;
                    OnPropertyChanged("PortName");
                }
            }
        }

        /// <summary>
        /// Not validated and not announced. Each request reads it when it starts, so a change
        /// applies from the next call on.
        /// </summary>
        public byte ModbusAddress
        { get; set; }

        /// <summary>
        /// Reflects the library's Connected flag directly. No PropertyChanged is raised for it;
        /// changes are signalled through OnPortStatusChanged instead.
        /// </summary>
        public bool IsPortOpen
        {
            get
            {
                return this._modbusGarlaviaSerial.Connected;
            }
        }

        public event EventHandler OnPortStatusChanged;

        /// <summary>
        /// Set true by DoFileTransferStarting and false by DoFileTransferCompleted. The start
        /// methods check it and return quietly if an upload is already running.
        /// </summary>
        private bool _IsFileTransferInProgress = false;
        public bool IsFileTransferInProgress
        {
            get
            {
                return this._IsFileTransferInProgress;
            }
            private set
            {
                if (this._IsFileTransferInProgress != value)
                {
                    this._IsFileTransferInProgress = value;
                    OnPropertyChanged("IsFileTransferInProgress");
                }
            }
        }

        #region OnDataReceive Event

        /// <summary>
        /// Backing delegate for OnDataReceive. The explicit add and remove take _EventLock, so
        /// subscribers can change while the library raises data events on another thread.
        /// </summary>
        private event DataTransferEvent _onDataReceive;
        public event DataTransferEvent OnDataReceive
        {
            add
            {
                lock (_EventLock)
                {
                    _onDataReceive += value;
                }
            }
            remove
            {
                lock (_EventLock)
                {
                    _onDataReceive -= value;
                }
            }
        }

        /// <summary>
        /// Copies the delegate under the lock and invokes the copy outside it. A handler that
        /// unsubscribes, or runs for a long time, therefore doesn't hold _EventLock or miss the
        /// current call.
        /// </summary>
        private void OnCommRX(object sender, int bytes, string data)
        {
            DataTransferEvent de;
            lock (_EventLock)
            {
                de = this._onDataReceive;
            }
            if (de != null)
                de(this, bytes, data);
        }

        #endregion

        #region OnDataSend Event

        private event DataTransferEvent _onDataSend;
        public event DataTransferEvent OnDataSend
        {
            add
            {
                lock (_EventLock)
                {
                    _onDataSend += value;
                }
            }
            remove
            {
                lock (_EventLock)
                {
                    _onDataSend -= value;
                }
            }
        }

        /// <summary>
        /// Same copy-then-invoke pattern as OnCommRX, applied to outgoing traffic.
        /// </summary>
        private void OnCommTX(object sender, int bytes, string data)
        {
            DataTransferEvent de;
            lock (_EventLock)
            {
                de = this._onDataSend;
            }
            if (de != null)
                de(this, bytes, data);
        }

        #endregion

        #region OnFileTransferProgress Event

        private event FileTransferProgressEvent _onFileTransferProgress;
        public event FileTransferProgressEvent OnFileTransferProgress
        {
            add
            {
                lock (_EventLock)
                {
                    _onFileTransferProgress += value;
                }
            }
            remove
            {
                lock (_EventLock)
                {
                    _onFileTransferProgress -= value;
                }
            }
        }

        /// <summary>
        /// Only reached from OnXferProgress on the dispatcher thread, so subscribers always receive
        /// progress on that thread.
        /// </summary>
        private void DoFileTransferProgress(ulong curBytes, ulong maxBytes)
        {
            FileTransferProgressEvent de;
            lock (_EventLock)
            {
                de = this._onFileTransferProgress;
            }
            if (de != null)
                de(this, curBytes, maxBytes);
        }

        #endregion

        #region OnFileTransferCompleted Event

        private event FileTransferCompletedEvent _onFileTransferCompleted;
        public event FileTransferCompletedEvent OnFileTransferCompleted
        {
            add
            {
                lock (_EventLock)
                {
                    _onFileTransferCompleted += value;
                }
            }
            remove
            {
                lock (_EventLock)
                {
                    _onFileTransferCompleted -= value;
                }
            }
        }

        /// <summary>
        /// Clears IsFileTransferInProgress before notifying, so a handler can start another upload
        /// at once. Reached from a start method when the file cannot be opened, and from XferResult
        /// when an upload ends.
        /// </summary>
        public void DoFileTransferCompleted(bool success)
        {
            this.IsFileTransferInProgress = false;
            FileTransferCompletedEvent de;
            lock (_EventLock)
            {
                de = this._onFileTransferCompleted;
            }
            if (de != null)
                de(this, success);
        }
        #endregion

        #region OnFileTransferStarting Event
        private event FileTransferStartingEvent _onFileTransferStarting;
        public event FileTransferStartingEvent OnFileTransferStarting
        {
            add
            {
                lock (_EventLock)
                {
                    _onFileTransferStarting += value;
                }
            }
            remove
            {
                lock (_EventLock)
                {
                    _onFileTransferStarting -= value;
                }
            }
        }

        /// <summary>
        /// Sets the busy flag before subscribers run, so handlers already see
        /// IsFileTransferInProgress as true.
        /// </summary>
        public void DoFileTransferStarting()
        {
            this.IsFileTransferInProgress = true;
            FileTransferStartingEvent de;
            lock (_EventLock)
            {
                de = this._onFileTransferStarting;
            }
            if (de != null)
                de(this);
        }
        #endregion

        private void OnConnectedChanged(object sender, EventArgs args)
        {
            this.DoPortStatusChanged(this, new EventArgs());
        }

        /// <summary>
        /// Returns immediately if already connected. Otherwise it opens under _commLock and judges
        /// success by Connected afterwards, not by whether SerialOpen threw.
        /// </summary>
        public void OpenPort()
        {
            if (this._modbusGarlaviaSerial.Connected)
                return;

            try
            {
                lock (_commLock)
                {
                    this._modbusGarlaviaSerial.SerialOpen();
                }
            }
            catch
            {
                // just eat exception from port already open (which is checked above)
            }

            // If the open failed, whether by exception or silently, Connected is still false and
            // the caller gets an IOException naming PortName.
            if (!this._modbusGarlaviaSerial.Connected)
                throw new IOException(String.Format("Could not open {0}", this.PortName));
        }

        /// <summary>
        /// Mirror of OpenPort: it does nothing when already closed, and success is judged by
        /// Connected after SerialClose.
        /// </summary>
        public void ClosePort()
        {
            if (!this._modbusGarlaviaSerial.Connected)
                return;

            try
            {
                lock (_commLock)
                {
                    this._modbusGarlaviaSerial.SerialClose();
                }
            }
            catch
            {
                // just eat exception from failure to close port
            }
            // Still connected after the attempt means the close did not take effect, and the
            // caller gets an IOException naming PortName.
            if (this._modbusGarlaviaSerial.Connected)
                throw new IOException(String.Format("Could not close {0}", this.PortName));
        }

        /// <summary>
        /// Called from OnConnectedChanged, so handlers run on the thread the library raised the
        /// connection change on, not necessarily the dispatcher thread.
        /// </summary>
        protected virtual void DoPortStatusChanged(object sender, EventArgs e)
        {
            if (OnPortStatusChanged != null)
                OnPortStatusChanged(this, e);
        }

        /// <summary>
        /// Shared pattern for the read methods below. Each holds _commLock, presets the out value,
        /// calls the library with the current ModbusAddress, and maps Success to true and any other
        /// code or any exception to false.
        /// </summary>
        public bool ReadSerialNumber(out string serialNumber)
        {
            lock (_commLock)
            {
                // Preset so the caller still gets string.Empty if the library throws before
                // assigning serialNumber.
                serialNumber = string.Empty;

                try
                {
                    return this._modbusGarlaviaSerial.ModbusGarlavia.ReadSerialNumber((ushort)this.ModbusAddress, out serialNumber) == ModbusErrors.ModbusErrorCodes.Success;
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Reads one 16-bit register that holds the version multiplied by 100.
        /// </summary>
        public bool ReadBootVersion(out float version)
        {
            lock (_commLock)
            {
                UInt16 temp;
                version = 0;
                try
                {
                    if (this._modbusGarlaviaSerial.ModbusGarlavia.ReadUInt16((ushort)this.ModbusAddress, Registers.BootCodeVersion, out temp) == ModbusErrors.ModbusErrorCodes.Success)
                    {
                        // For example, a register value of 123 gives 1.23. Casting to float first
                        // keeps the fraction; integer division would give 1.
                        version = (float)temp / 100;
                        return true;
                    }
                    else
                        return false;
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Same scaling as ReadBootVersion, but read from the AppCodeVersion register.
        /// </summary>
        public bool ReadAppVersion(out float version)
        {
            lock (_commLock)
            {
                UInt16 temp;
                version = 0;
                try
                {
                    if (this._modbusGarlaviaSerial.ModbusGarlavia.ReadUInt16((ushort)this.ModbusAddress, Registers.AppCodeVersion, out temp) == ModbusErrors.ModbusErrorCodes.Success)
                    {
                        version = (float)temp / 100;
                        return true;
                    }
                    else
                        return false;
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// On any failure instrumentClock is left at DateTime.MinValue, so callers should check the
        /// return value rather than the date.
        /// </summary>
        public bool ReadTime(out DateTime instrumentClock)
        {
            lock (_commLock)
            {
                instrumentClock = DateTime.MinValue;
                try
                {
                    return this._modbusGarlaviaSerial.ModbusGarlavia.ReadTime((ushort)this.ModbusAddress, Registers.ControllerTime, false, ref instrumentClock) == ModbusErrors.ModbusErrorCodes.Success;
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Returns false both when the device reports an error and when the library throws.
        /// </summary>
        public bool WriteTime(DateTime value)
        {
            lock (_commLock)
            {
                try
                {
                    return this._modbusGarlaviaSerial.ModbusGarlavia.WriteTime((ushort)this.ModbusAddress, Registers.ControllerTime, false, value) == ModbusErrors.ModbusErrorCodes.Success;
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Does nothing if an upload is already running. The busy flag and OnFileTransferStarting
        /// fire before the file is opened, so a missing or locked file still produces a matching
        /// OnFileTransferCompleted(false).
        /// </summary>
        public void StartAppFirmwareUpdate(string fileName)
        {
            if (this.IsFileTransferInProgress)
                return;

            this.DoFileTransferStarting();
            Stream stream = null;
            try
            {
                stream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
            }
            catch
            {
                this.DoFileTransferCompleted(false);
                return;
            }

            // WriteFile is wrapped in the delegate so the pool task can call it with the stream
            // and target file ID.
            WriteFileMethod c = new WriteFileMethod(this.WriteFile);
            // Carries the delegate and the stream, for closing, into OnWriteFileComplete as the
            // task's state.
            object[] args = new object[2] { c, stream };
            // The lambda ignores its state and uses the captured c and stream; args travels only
            // as the task's AsyncState. The method returns at once, and the continuation runs
            // after WriteFile finishes, whatever its result.
            Task.Factory.StartNew(state => c(stream, FileID.AppFlash), args).ContinueWith(t => OnWriteFileComplete(t));
            return;
        }

        /// <summary>
        /// Identical to StartAppFirmwareUpdate except the stream is written to FileID.SmartSensor.
        /// </summary>
        public void StartSensorFirmwareUpdate(string fileName)
        {
            if (this.IsFileTransferInProgress)
                return;

            this.DoFileTransferStarting();
            Stream stream = null;
            try
            {
                stream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
            }
            catch
            {
                this.DoFileTransferCompleted(false);
                return;
            }
            
            WriteFileMethod c = new WriteFileMethod(this.WriteFile);
            object[] args = new object[2] { c, stream };
            Task.Factory.StartNew(state => c(stream, FileID.SmartSensor), args).ContinueWith(t => OnWriteFileComplete(t));
            return;
        }

        /// <summary>
        /// Runs on the pool task and holds _commLock for the entire transfer, so every other
        /// request waits until the upload finishes.
        /// </summary>
        private ModbusErrors.ModbusErrorCodes WriteFile(Stream stream, ushort fileID)
        {
            // UnknownError stands for any exception thrown during the transfer.
            ModbusErrors.ModbusErrorCodes rc = ModbusErrors.ModbusErrorCodes.UnknownError;

            // The lock is taken inside the task, so a request already in progress delays the start
            // of the upload instead of failing it.
            lock (this._commLock)
            {
                try
                {
                    rc = this._modbusGarlaviaSerial.ModbusGarlavia.WriteFile((ushort)this.ModbusAddress, fileID, false, stream);
                }
                catch
                {
                    rc = ModbusErrors.ModbusErrorCodes.UnknownError;
                }
            }
            return rc;
        }

        /// <summary>
        /// The library may raise this off the dispatcher thread, for example from the upload task.
        /// In that case it re-posts itself with the same arguments; on the dispatcher thread only
        /// write or read progress states reach OnFileTransferProgress, and other states are
        /// dropped.
        /// </summary>
        private void OnXferProgress(object sender, FileTransferState XferState, ulong curBytes, ulong maxBytes)
        {
            // Dispatcher.BeginInvoke is asynchronous, so the transfer thread does not wait while
            // the UI handles each progress report.
            if (!this._dispatcher.CheckAccess())
            {
                object[] args = new object[4] { sender, XferState, curBytes, maxBytes };
                this._dispatcher.BeginInvoke(new UpdateXferProgressCallback(this.OnXferProgress), args);
            }
            else
            {
                // Other FileTransferState values pass through here without raising any event.
                if (XferState == FileTransferState.FileWriteProgress || XferState == FileTransferState.FileReadProgress)
                    DoFileTransferProgress(curBytes, maxBytes);
            }
        }

        /// <summary>
        /// Continuation of the upload task. ar is that task, so its AsyncState is the two-element
        /// args array built by the start method.
        /// </summary>
        private void OnWriteFileComplete(IAsyncResult ar)
        {
            object[] args = (object[])ar.AsyncState;
            // The finished task holds the result code. WriteFile catches its own exceptions, so this
            // returns a code rather than throwing.
            ModbusErrors.ModbusErrorCodes rc = ((Task<ModbusErrors.ModbusErrorCodes>)ar).Result;

            // Closing the stream after the task ends releases the file whatever the result code
            // was.
            Stream stream = args[1] as Stream;
            stream.Close();

            // Dispatcher.Invoke is synchronous, so the continuation thread waits until the
            // completion handlers have run on the dispatcher thread.
            if (!this._dispatcher.CheckAccess())
            {
                object[] cb_args = new object[1] { rc };
                this._dispatcher.Invoke(new ResultCallback(this.XferResult), cb_args);
            }
            else
            {
                XferResult(rc);
            }
        }

        /// <summary>
        /// Any code other than Success counts as failure, including UnknownError from a caught
        /// exception.
        /// </summary>
        private void XferResult(ModbusErrors.ModbusErrorCodes errCode)
        {
            DoFileTransferCompleted(errCode == ModbusErrors.ModbusErrorCodes.Success);
        }

        public bool ReadModel(out eFH950Models value)
        {
            lock (_commLock)
            {
                // Unknown is the fallback when the read fails.
                value = eFH950Models.Unknown;
                UInt16 temp;
                try
                {
                    // The raw register is cast directly, so a value the enum does not name is
                    // still returned with true.
                    if (this._modbusGarlaviaSerial.ModbusGarlavia.ReadUInt16((ushort)this.ModbusAddress, FH950Registers.Model, out temp) == ModbusErrors.ModbusErrorCodes.Success)
                    {
                        value = (eFH950Models)temp;
                        return true;
                    }
                }
                catch
                { }
                return false;
            }
        }

        public bool ReadActiveLanguage(out FH950Languages.eLanguageID value)
        {
            lock (_commLock)
            {
                // English is the fallback value when the read fails or throws.
                value = FH950Languages.eLanguageID.English;
                UInt16 temp;
                try
                {
                    if (this._modbusGarlaviaSerial.ModbusGarlavia.ReadUInt16((ushort)this.ModbusAddress, FH950Registers.Language, out temp) == ModbusErrors.ModbusErrorCodes.Success)
                    {
                        value = (FH950Languages.eLanguageID)temp;
                        return true;
                    }
                }
                catch
                { }
                return false;
            }
        }

        public bool WriteActiveLanguage(FH950Languages.eLanguageID value)
        {
            lock (_commLock)
            {
                try
                {
                    // The enum value is cast to a 16-bit register value and written without any
                    // range check.
                    return this._modbusGarlaviaSerial.ModbusGarlavia.WriteUInt16((ushort)this.ModbusAddress, FH950Registers.Language, (UInt16)value) == ModbusErrors.ModbusErrorCodes.Success;
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Reads a file from the device into memory and decodes it as an image. A failed read
        /// leaves screenCapture null and returns false, and so does data that Image.FromStream
        /// cannot decode, because that path also ends in the catch.
        /// </summary>
        public bool ReadScreenBitmap(out Image screenCapture)
        {
            lock (_commLock)
            {
                screenCapture = null;
                // Passed by ref, so the library may replace it. Seek and FromStream then use
                // whatever stream the variable refers to after the call.
                Stream stream = new MemoryStream();
                try
                {
                    if (this._modbusGarlaviaSerial.ModbusGarlavia.ReadFile((ushort)this.ModbusAddress, FH950FileNumbers.ScreenBitmap, false, ref stream) == ModbusErrors.ModbusErrorCodes.Success)
                    {
                        // The read leaves the stream at its end; the image is read from the start.
                        stream.Seek(0, SeekOrigin.Begin);
                        // The decoded Image is returned to the caller, who then owns it.
                        screenCapture = Image.FromStream(stream);
                        return true;
                    }
                }
                catch
                {
                }
                return false;
            }
        }

        /// <summary>
        /// The register address and count are forwarded unchanged; value stays string.Empty if the
        /// call throws.
        /// </summary>
        public bool ReadString(ushort regAddr, ushort numRegisters, out string value)
        {
            lock (_commLock)
            {
                value = string.Empty;

                try
                {
                    return this._modbusGarlaviaSerial.ModbusGarlavia.ReadString((ushort)this.ModbusAddress, regAddr, numRegisters, out value) == ModbusErrors.ModbusErrorCodes.Success;
                }
                catch
                {
                    return false;
                }
            }
        }

        public bool WriteString(ushort regAddr, ushort numRegisters, string value)
        {
            lock (_commLock)
            {
                try
                {
                    return this._modbusGarlaviaSerial.ModbusGarlavia.WriteString((ushort)this.ModbusAddress, regAddr, numRegisters, value) == ModbusErrors.ModbusErrorCodes.Success;
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// The overloads differ by value type: the out or argument type selects ReadUInt8,
        /// ReadUInt16, ReadUInt32, ReadFloat32 or ReadFloat64, each starting at regAddr.
        /// </summary>
        public bool ReadSingleRegister(UInt16 regAddr, out Byte value)
        {
            lock (_commLock)
            {
                value = 0;

                try
                {
                    return this._modbusGarlaviaSerial.ModbusGarlavia.ReadUInt8((ushort)this.ModbusAddress, regAddr, out value) == ModbusErrors.ModbusErrorCodes.Success;
                }
                catch
                {
                    return false;
                }
            }
        }

        public bool WriteSingleRegister(UInt16 regAddr, Byte value)
        {
            lock (_commLock)
            {
                try
                {
                    return this._modbusGarlaviaSerial.ModbusGarlavia.WriteUInt8((ushort)this.ModbusAddress, regAddr, value) == ModbusErrors.ModbusErrorCodes.Success;
                }
                catch
                {
                    return false;
                }
            }
        }

        public bool ReadSingleRegister(UInt16 regAddr, out UInt16 value)
        {
            lock (_commLock)
            {
                value = 0;

                try
                {
                    return this._modbusGarlaviaSerial.ModbusGarlavia.ReadUInt16((ushort)this.ModbusAddress, regAddr, out value) == ModbusErrors.ModbusErrorCodes.Success;
                }
                catch
                {
                    return false;
                }
            }
        }

        public bool WriteSingleRegister(UInt16 regAddr, UInt16 value)
        {
            lock (_commLock)
            {
                try
                {
                    return this._modbusGarlaviaSerial.ModbusGarlavia.WriteUInt16((ushort)this.ModbusAddress, regAddr, value) == ModbusErrors.ModbusErrorCodes.Success;
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// A 32-bit value spans two 16-bit registers starting at regAddr. reverseWordOrder is
        /// passed to the library to choose which of the two comes first.
        /// </summary>
        public bool ReadSingleRegister(UInt16 regAddr, Boolean reverseWordOrder, out UInt32 value)
        {
            lock (_commLock)
            {
                value = 0;

                try
                {
                    return this._modbusGarlaviaSerial.ModbusGarlavia.ReadUInt32((ushort)this.ModbusAddress, regAddr, reverseWordOrder, out value) == ModbusErrors.ModbusErrorCodes.Success;
                }
                catch
                {
                    return false;
                }
            }
        }

        public bool WriteSingleRegister(UInt16 regAddr, Boolean reverseWordOrder, UInt32 value)
        {
            lock (_commLock)
            {
                try
                {
                    return this._modbusGarlaviaSerial.ModbusGarlavia.WriteUInt32((ushort)this.ModbusAddress, regAddr, reverseWordOrder, value) == ModbusErrors.ModbusErrorCodes.Success;
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Same two-register layout as the UInt32 overload, with the bits read as a float.
        /// </summary>
        public bool ReadSingleRegister(UInt16 regAddr, Boolean reverseWordOrder, out float value)
        {
            lock (_commLock)
            {
                value = 0f;

                try
                {
                    return this._modbusGarlaviaSerial.ModbusGarlavia.ReadFloat32((ushort)this.ModbusAddress, regAddr, reverseWordOrder, out value) == ModbusErrors.ModbusErrorCodes.Success;
                }
                catch
                {
                    return false;
                }
            }
        }

        public bool WriteSingleRegister(UInt16 regAddr, Boolean reverseWordOrder, float value)
        {
            lock (_commLock)
            {
                try
                {
                    return this._modbusGarlaviaSerial.ModbusGarlavia.WriteFloat32((ushort)this.ModbusAddress, regAddr, reverseWordOrder, value) == ModbusErrors.ModbusErrorCodes.Success;
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// A 64-bit double spans four 16-bit registers from regAddr, with reverseWordOrder
        /// forwarded unchanged.
        /// </summary>
        public bool ReadSingleRegister(UInt16 regAddr, Boolean reverseWordOrder, out double value)
        {
            lock (_commLock)
            {
                value = 0.0;

                try
                {
                    return this._modbusGarlaviaSerial.ModbusGarlavia.ReadFloat64((ushort)this.ModbusAddress, regAddr, reverseWordOrder, out value) == ModbusErrors.ModbusErrorCodes.Success;
                }
                catch
                {
                    return false;
                }
            }
        }

        public bool WriteSingleRegister(UInt16 regAddr, Boolean reverseWordOrder, double value)
        {
            lock (_commLock)
            {
                try
                {
                    return this._modbusGarlaviaSerial.ModbusGarlavia.WriteFloat64((ushort)this.ModbusAddress, regAddr, reverseWordOrder, value) == ModbusErrors.ModbusErrorCodes.Success;
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// regValues is passed by ref, so the library may fill or replace the caller's array;
        /// numRegisters is forwarded as given.
        /// </summary>
        public bool ReadMultipleValues(UInt16 regAddr, UInt16 numRegisters, ref UInt16[] regValues)
        {
            lock (_commLock)
            {
                try
                {
                    return this._modbusGarlaviaSerial.ModbusGarlavia.ReadHoldingRegisters((ushort)this.ModbusAddress, regAddr, numRegisters, ref regValues) == ModbusErrors.ModbusErrorCodes.Success;
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Writes numRegisters values from regValues starting at regAddr in one request, under the
        /// same lock as every other call.
        /// </summary>
        public bool WriteMultipleValues(UInt16 regAddr, UInt16 numRegisters, UInt16[] regValues)
        {
            lock (_commLock)
            {
                try
                {
                    return this._modbusGarlaviaSerial.ModbusGarlavia.PresetMultipleRegisters((ushort)this.ModbusAddress, regAddr, numRegisters, regValues) == ModbusErrors.ModbusErrorCodes.Success;
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Typed variant of the bulk read: the library converts the registers into floats, applying
        /// reverseWordOrder to each value.
        /// </summary>
        public bool ReadMultipleValues(UInt16 regAddr, UInt16 numRegisters, Boolean reverseWordOrder, ref float[] regValues)
        {
            lock (_commLock)
            {
                try
                {
                    return this._modbusGarlaviaSerial.ModbusGarlavia.ReadHoldingRegisters((ushort)this.ModbusAddress, regAddr, numRegisters, ref regValues, reverseWordOrder) == ModbusErrors.ModbusErrorCodes.Success;
                }
                catch
                {
                    return false;
                }
            }
        }

        public bool WriteMultipleValues(UInt16 regAddr, UInt16 numRegisters, Boolean reverseWordOrder, float[] regValues)
        {
            lock (_commLock)
            {
                try
                {
                    return this._modbusGarlaviaSerial.ModbusGarlavia.PresetMultipleRegisters((ushort)this.ModbusAddress, regAddr, numRegisters, regValues, reverseWordOrder) == ModbusErrors.ModbusErrorCodes.Success;
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// As the float variant, but each value is read as a 64-bit double.
        /// </summary>
        public bool ReadMultipleValues(UInt16 regAddr, UInt16 numRegisters, Boolean reverseWordOrder, ref double[] regValues)
        {
            lock (_commLock)
            {
                try
                {
                    return this._modbusGarlaviaSerial.ModbusGarlavia.ReadHoldingRegisters((ushort)this.ModbusAddress, regAddr, numRegisters, ref regValues, reverseWordOrder) == ModbusErrors.ModbusErrorCodes.Success;
                }
                catch
                {
                    return false;
                }
            }
        }

        public bool WriteMultipleValues(UInt16 regAddr, UInt16 numRegisters, Boolean reverseWordOrder, double[] regValues)
        {
            lock (_commLock)
            {
                try
                {
                    return this._modbusGarlaviaSerial.ModbusGarlavia.PresetMultipleRegisters((ushort)this.ModbusAddress, regAddr, numRegisters, regValues, reverseWordOrder) == ModbusErrors.ModbusErrorCodes.Success;
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Holds _commLock for as long as the library waits, bounded by waitForResultTimeout, so
        /// every other request blocks meanwhile. progSeqResult stays 0 if the call throws.
        /// </summary>
        public bool RunProgramSequence(ushort progSeqCode, ushort progSeqParam, ulong waitForResultTimeout, bool wakeController, out ushort progSeqResult)
        {
            lock (_commLock)
            {
                progSeqResult = 0;

                try
                {
                    return this._modbusGarlaviaSerial.ModbusGarlavia.RunProgramSequence((ushort)this.ModbusAddress, progSeqCode, progSeqParam, waitForResultTimeout, out progSeqResult, wakeController) == ModbusErrors.ModbusErrorCodes.Success;
                }
                catch
                {
                    return false;
                }
            }
        }

    }
}
