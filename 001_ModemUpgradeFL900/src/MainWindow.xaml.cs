/*
 * Runs a modem firmware upgrade for a data logger from a WPF window, first over Modbus on a serial
 * port and then with AT commands over a plain SerialPort. The Upgrade button reads the settings
 * and starts a worker thread running StartCommands. That thread checks the port, reads the serial
 * number, slave ID and instrument descriptor, then runs a program sequence that switches the
 * logger into passthrough. After an 80-second wait, RunCommands drives the modem through its
 * checks, an FTP download and the over-the-air update. The worker and the UI share fields such as
 * lableText, FilesExecuated and TotalFile, and all UI changes go through the Dispatcher.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Shapes;

using IODevice.IOSerial;

using Modbus;

using Modbus.Garlavia;
using Modbus.Garlavia.NBL;
using System.Diagnostics;
using System.Windows.Threading;

namespace ModemUpgradeFL900
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Values match combo box indexes, because StartCommands compares cmbParity.SelectedIndex
        /// with these numbers. The order of the parity items in the combo must therefore be None,
        /// Odd, Even.
        /// </summary>
        private enum EParity { None = 0, Odd = 1, Even = 2, Count = 3 }
        /// <summary>
        /// Compared with cmbStopbits.SelectedIndex in StartCommands, so index 1 means one stop bit,
        /// 2 means two and 3 means one and a half. Index 0, or any other index, gives None.
        /// </summary>
        private enum EStopBits { None = 0, One = 1, Two = 2, OnePointFive = 3, Count = 4 }

        /// <summary>
        /// Version number taken from the AT#CFVR reply by ValidateCommands, with the "#CFVR: "
        /// prefix removed, for example "8". It is the last part of the GetFileName key.
        /// </summary>
        String modemVersion = String.Empty;
        /// <summary>
        /// Model text from the AT+CGMM reply. Both the CFVR version rules and the SGACT argument
        /// depend on whether it contains "NA1".
        /// </summary>
        String modemType = String.Empty;
        /// <summary>
        /// Firmware text from the AT+CGMR reply. ValidateCommands accepts only two exact values for
        /// it, and it forms the middle part of the GetFileName key.
        /// </summary>
        String modemPatch = String.Empty;
        /// <summary>
        /// Status text written by the worker thread and shown by UpdateProgress on the UI thread.
        /// It must be set before each BeginInvoke of UpdateProgress so that the step label matches.
        /// </summary>
        String lableText = String.Empty;
        /// <summary>
        /// Name of the current log file, relative to the executable folder. It is rebuilt by
        /// LogWrite whenever IsNewLog is set, and BtnLog_Click opens it.
        /// </summary>
        String logFileName = String.Empty;
        String comportName = String.Empty;
        /// <summary>
        /// Serial number from the last Modbus read. LogWrite uses it as the prefix of new log file
        /// names, so it is empty on the first run until _ReadSerialNumber succeeds.
        /// </summary>
        String loggerSerailNumber = String.Empty;
        /// <summary>
        /// ExecCommandForString returns this field when every attempt ends with an error or an
        /// empty reply. TestLoggerInPassThruMode treats a value equal to String.Empty as meaning
        /// the modem gave no answer.
        /// </summary>
        String result = String.Empty;

        /// <summary>
        /// Modbus client used for every step before passthrough. RunProgramSequence closes and
        /// disposes it once the logger has been told to switch modes.
        /// </summary>
        TNBLModbusSerial mModbusSerial;
        /// <summary>
        /// Raw serial port that carries the AT command traffic. CheckPortAvaliablity opens it for a
        /// test, RunProgramSequence replaces it with a new instance, and the reset methods close
        /// it.
        /// </summary>
        SerialPort Initialport = new SerialPort();

        /// <summary>
        /// Count of finished progress steps. UpdateProgress divides it by TotalFile, and the reset
        /// methods set it back to 0.
        /// </summary>
        int FilesExecuated;
        /// <summary>
        /// Selects between the two branches in StartCommands. It is set to false there just before
        /// being tested.
        /// </summary>
        bool IsLoggerPassthruMode;
        /// <summary>
        /// When true, the next LogWrite call starts a new log file. It is set by the Upgrade click
        /// and again after the serial number has been read, so the file name picks up that serial
        /// number.
        /// </summary>
        bool IsNewLog;

        /// <summary>
        /// Copied from the UI in btnUpgrade_Click so that the worker thread does not read controls
        /// directly.
        /// </summary>
        int comportBaudRate;
        /// <summary>
        /// Selected index of cmbParity, which maps onto EParity in StartCommands.
        /// </summary>
        int comportParity;
        /// <summary>
        /// Selected index of cmbStopbits, which maps onto EStopBits in StartCommands.
        /// </summary>
        int comportStopBits;
        /// <summary>
        /// Data bits used when the AT port is reopened: 8 in RTU mode and 7 in ASCII mode, as set
        /// in StartCommands.
        /// </summary>
        public int comportDataBits;
        ushort userAddress;
        ushort usDevAddr;
        /// <summary>
        /// Number of send attempts per AT command in ExecCommand and ExecCommandForString.
        /// btnUpgrade_Click rejects values below 10.
        /// </summary>
        int retryCount;
        /// <summary>
        /// Total number of progress steps, used as the divisor in UpdateProgress. A value of 28
        /// covers the 3 steps counted in StartCommands plus the 25 counted in RunCommands, so a
        /// complete run reaches 100%.
        /// </summary>
        int TotalFile;
        /// <summary>
        /// Seconds shown in tbTimer while the logger switches to passthrough. It is incremented by
        /// dispatcherTimer_Tick.
        /// </summary>
        int counter;
        /// <summary>
        /// A new instance is created on each Upgrade click. RunProgramSequence starts it, and
        /// RunCommands stops it after the first AT command.
        /// </summary>
        DispatcherTimer dispatcherTimer;

        /// <summary>
        /// Shows the window, then shuts the application down if another process with the same name
        /// is already running.
        /// </summary>
        public MainWindow()
        {
            this.InitializeComponent();

            // This is to avoid multipla instance of the application opening
            if (Process.GetProcessesByName(Process.GetCurrentProcess().ProcessName).Length > 1)
            {
                MessageBox.Show("Application already running", "Faliure",MessageBoxButton.OK, MessageBoxImage.Hand);

                Application.Current.Shutdown();
            }
        }

        /// <summary>
        /// Shows the assembly version and configures the Modbus client with fixed timeouts, retries
        /// and RTU framing. It then fills the port list.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Getting Application version
            Version applicationVersion = Assembly.GetEntryAssembly().GetName().Version;
            tbVersion.Text = applicationVersion.ToString();

            // These parametes used for connecting to the logger
            mModbusSerial = new TNBLModbusSerial();
            // A short 150 ms read timeout is used for normal Modbus calls. RunProgramSequence
            // raises it to 1000 ms for the program-sequence call and then restores it.
            mModbusSerial.ReadTimeout = 150;
            mModbusSerial.WriteTimeout = 50;
            mModbusSerial.SerialParity = eParity.None;
            mModbusSerial.SerialDataBits = 8;
            mModbusSerial.SerialStopBits = eStopBits.One;
            mModbusSerial.SerialDtrEnable = false;
            mModbusSerial.SerialRtsEnable = false;
            mModbusSerial.SerialDiscardNull = false;
            mModbusSerial.NBLModbus.CommandDelay = 0;
            mModbusSerial.NBLModbus.FileXferCommandDelay = 0;
            mModbusSerial.NBLModbus.RetryDelay = 20;
            // When the client reports that the port list has changed, the drop-down is refilled
            // the next time it opens.
            mModbusSerial.OnPortListChangedEvent += new EventHandler(OnPortListChanged);
            mModbusSerial.NumRetries = 3;
            mModbusSerial.NBLModbus.Mode = ModbusMaster.ModbusMode.RTU;
            mModbusSerial.NBLModbus.UseModbusProtocolExtensions = true;
            // Block size used by the client's variable-length transfers, in whatever unit
            // TNBLModbusSerial defines.
            mModbusSerial.NBLModbus.VarBlockSize = 1024;

            // Adding Port connected to the laptop to the Drop list
            foreach (PortInfo pi in mModbusSerial.PortList)
                cbSerialPort.Items.Add(pi);

            // Setting index 0 on an empty list selects nothing, so cbSerialPort.Text stays empty
            // until a port appears.
            cbSerialPort.SelectedIndex = 0;
        }

        /// <summary>
        /// Adds OnDropDownOpened as a handler each time the port list changes. The refresh
        /// therefore happens lazily, when the user opens the list.
        /// </summary>
        private void OnPortListChanged(object sender, EventArgs e)
        {
            cbSerialPort.DropDownOpened += new EventHandler(OnDropDownOpened);
        }

        /// <summary>
        /// Rebuilds the port drop-down from the current port list and keeps the user's earlier
        /// choice when that port still exists. It matches on PortName because the PortInfo objects
        /// are new after each rebuild.
        /// </summary>
        private void OnDropDownOpened(object sender, EventArgs e)
        {
            try
            {
                String UserSelectPort = String.Empty;

                // The port name is saved before Items.Clear, because clearing the list drops the
                // selection.
                if (cbSerialPort.SelectedValue != null)
                {
                    UserSelectPort = ((PortInfo)cbSerialPort.SelectedItem).PortName;
                }

                // Populate Drop Down List
                cbSerialPort.Items.Clear();
                foreach (PortInfo pi in mModbusSerial.PortList)
                {
                    // Only ports with a device description are offered.
                    if (pi.DeviceDesc != String.Empty)
                    {
                        cbSerialPort.Items.Add(pi);
                    }
                }

                // Select the first Item
                cbSerialPort.SelectedIndex = 0;

                // When nothing was selected before, or the saved port has gone, the first entry
                // chosen above stays selected.
                if (UserSelectPort.Length > 0)
                {
                    foreach (PortInfo pi in cbSerialPort.Items)
                    {
                        if (pi.PortName == UserSelectPort)
                        {
                            cbSerialPort.SelectedItem = pi;
                            break;
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                LogWrite("OnDropDownOpened Method", "", exception.Message.ToString(), exception.StackTrace);

            }

        }

        /// <summary>
        /// Checks the user's settings, switches the UI into progress mode, releases both ports and
        /// starts the upgrade on a new thread. Invalid input restores the controls and returns
        /// without starting the thread.
        /// </summary>
        private void btnUpgrade_Click(object sender, RoutedEventArgs e)
        {
            // Makes the first log entry of this run open a new file.
            IsNewLog = true;
            // Assumes the full path with the Modbus steps: 3 steps before passthrough plus 25 AT
            // steps.
            TotalFile = 28;
            btnUpgrade.IsEnabled = false;
            btnClose.IsEnabled = false;
            btnAdvance.IsEnabled = false;
            btnLog.Visibility = System.Windows.Visibility.Hidden;
            prgPatchBar.Visibility = System.Windows.Visibility.Visible;
            tbPatchPrct.Visibility = System.Windows.Visibility.Visible;

            // A fresh timer is created for each run, so its Tick handler, added later in
            // RunProgramSequence, is attached only once to this instance.
            dispatcherTimer = new DispatcherTimer();

            comportName = cbSerialPort.Text;
            // Convert.ToInt32 throws on text that is not a number, and this call is outside any
            // try block.
            comportBaudRate = Convert.ToInt32(cmbBaudRate.Text.Trim());
            comportParity = cmbParity.SelectedIndex;
            comportStopBits = cmbStopbits.SelectedIndex;

            try //better to test the parse on a button press instead of every time the text changes
            {
                // Parsing as UInt16 limits the address to 0 to 65535. Text that is not a number,
                // or is out of range, goes to the catch.
                userAddress = Convert.ToUInt16(txtAddress.Text.Trim());
            }
            catch
            {
                MessageBox.Show("Invalid \"Device Address\"", "Device Address", MessageBoxButton.OK, MessageBoxImage.Hand);
                ResetControlsForSerialNum();
                return;
            }


            try //better to test the parse on a button press instead of every time the text changes
            {
                // Only a lower bound of 10 is checked here. For example, "9" is rejected, while
                // "10" and "150" are both accepted.
                retryCount = Convert.ToInt16(txtRetry.Text);
                if (retryCount < 10)
                {
                    MessageBox.Show("Retry count should be between 10-99 range.", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                    ResetControlsForSerialNum();
                    return;
                }
            }
            catch
            {
                MessageBox.Show("Retry count should be greater than zero", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                ResetControlsForSerialNum();
                return;
            }


            // SerialOpen is called here, and if it reports success the client's port is closed and
            // the object disposed. The worker then starts with neither port open.
            if (mModbusSerial.SerialOpen())
            {
                mModbusSerial.SerialClose();
                mModbusSerial.Dispose();
            }

            if (Initialport.IsOpen)
            {
                Initialport.Close();
                Initialport.Dispose();
            }

            // The upgrade runs on its own thread because it contains long sleeps and blocking
            // serial reads, including an 80-second wait. The UI stays responsive, and every UI
            // change from that thread goes through the Dispatcher.
            Thread thread = new Thread(StartCommands);
            thread.Start();
        }

        /// <summary>
        /// Runs on the worker thread and carries out the steps before passthrough in a fixed order:
        /// port check, Modbus port setup, serial number, slave ID, instrument descriptor and
        /// program sequence. Each check returns early on failure, after its own method has already
        /// shown a message and reset the UI.
        /// </summary>
        private void StartCommands()
        {
            // First Execuation to check Port is avaliable or not 
            lableText = "Checking port availablity....";
            this.Dispatcher.BeginInvoke(new updatebar(UpdateProgress));
            // Opens and closes Initialport once to confirm that the port can be opened, before the
            // Modbus client takes it over.
            bool IsPortAvaliable = CheckPortAvaliablity();
            if (!IsPortAvaliable)
            {
                return;
            }

            //By default these variables will set to false
            IsLoggerPassthruMode = false;

            LogWrite("btnUpgrade_Click()", "", "Check Logger is already in Passthrough mode", "");

            if (!IsLoggerPassthruMode)
            {
                // C# Serial Port Opening
                try
                {
                    mModbusSerial.SerialPortName = comportName;
                    mModbusSerial.SerialBaudRate = comportBaudRate;

                    // The data bits follow the Modbus mode. Window_Loaded sets RTU, which gives 8
                    // data bits here.
                    if (mModbusSerial.NBLModbus.Mode == ModbusMaster.ModbusMode.ASCII)
                    { mModbusSerial.SerialDataBits = 7; }
                    else
                    { mModbusSerial.SerialDataBits = 8; }
                    // Stored so that RunProgramSequence can reopen the plain serial port with the
                    // same data bits after passthrough.
                    comportDataBits = mModbusSerial.SerialDataBits;

                    switch (comportParity)
                    {
                        case (int)EParity.Odd:
                            mModbusSerial.SerialParity = eParity.Odd;
                            break;
                        case (int)EParity.Even:
                            mModbusSerial.SerialParity = eParity.Even;
                            break;
                        // The no-parity choice sets two stop bits here. The stop-bit switch below
                        // always assigns SerialStopBits, however, so the user's stop-bit choice is
                        // what finally applies.
                        default:
                            if (mModbusSerial.NBLModbus.Mode == ModbusMaster.ModbusMode.ASCII)
                            {
                                throw new Exception("Invalid parity setting for modbus ASCII mode");
                            }
                            mModbusSerial.SerialStopBits = eStopBits.Two;
                            mModbusSerial.SerialParity = eParity.None;
                            break;
                    }

                    switch (comportStopBits)
                    {
                        case (int)EStopBits.One:
                            mModbusSerial.SerialStopBits = eStopBits.One;
                            break;
                        case (int)EStopBits.OnePointFive:
                            mModbusSerial.SerialStopBits = eStopBits.OnePointFive;
                            break;
                        case (int)EStopBits.Two:
                            mModbusSerial.SerialStopBits = eStopBits.Two;
                            break;
                        default:
                            mModbusSerial.SerialStopBits = eStopBits.None;
                            break;
                    }

                    // SerialOpen applies the port name, baud rate and framing set above.
                    if (!mModbusSerial.SerialOpen()) //Open and refreshes our serial configuration, excluding user address byte
                    {
                        throw new Exception("TNBLModbusSerial.SerialOpen() failed.");
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Could not open serial port: " + comportName + "\r\n" + ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                    ResetControls();
                    return;
                }

                // Device Address Checking
                try
                {
                    // A plain assignment from one ushort to another, so the catch below handles
                    // nothing from this line.
                    usDevAddr = userAddress;
                }
                catch
                {
                    MessageBox.Show("Invalid \"Device Address\"", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                    ResetControls();
                    return;
                }

                //Reading Serial Command
                bool Readserialumbercompleted = _ReadSerialNumber(userAddress);
                if (!Readserialumbercompleted) return;

                LogWrite("StartCommand()", "", "Started reading Slave Id", "");
                lableText = "Reading Slave ID...";
                // Each finished stage adds one step before UpdateProgress runs. For example, with
                // TotalFile 28, one step shows 1*100/28 = 3% because the division is integer.
                FilesExecuated = FilesExecuated + 1;
                this.Dispatcher.BeginInvoke(new updatebar(UpdateProgress));

                bool ReadSlaveIdCompleted = _ReadSlaveID(usDevAddr);
                if (!ReadSlaveIdCompleted) return;
                LogWrite("StartCommand()", "", "Successful reading Slave Id", "");

                LogWrite("StartCommand()", "", "Started reading Instrument Descriptor", "");

                lableText = "Reading Instrument Descriptor...";
                FilesExecuated = FilesExecuated + 1;
                this.Dispatcher.BeginInvoke(new updatebar(UpdateProgress));

                bool Instrumentdesclsucess = _ReadInstrumentDescriptor(usDevAddr);
                if (!Instrumentdesclsucess) return;
                LogWrite("StartCommand()", "", "Successful reading Instrument Descriptor", "");

                LogWrite("StartCommand()", "", "Started running program sequence to make logger to passthur mode", "");

                lableText = "Opening port in Passthru mode, this may take a few minutes...";
                FilesExecuated = FilesExecuated + 1;
                this.Dispatcher.BeginInvoke(new updatebar(UpdateProgress));
                // The label above contains "few", so UpdateProgress shows it without a percentage
                // during the long wait.
                RunProgramSequence(usDevAddr);
            }
            else
            //Already logger is is passthru mode
            {
                LogWrite("Running commands", "", "Started runnning commands form StartProgram because already logger is in passthru mode", "");
                bool Readserialumbercompleted = _ReadSerialNumber(userAddress);
                if (!Readserialumbercompleted) { return; }
                // Reuses Initialport as already opened, without reopening it.
                RunCommands(Initialport);
                LogWrite("", "", "Successfully completed runnning commands form StartProgram", "");
            }
        }

        /// <summary>
        /// Runs on the UI thread through the updatebar delegate. It sets the bar from the step
        /// count and builds the status text. For example, 14 of 28 steps gives 50 and "Updating
        /// Patch.. 50% Completed".
        /// </summary>
        private void UpdateProgress()
        {
            // Guards against dividing by zero after a reset has set TotalFile to 0.
            if (TotalFile != 0)
            {
                prgPatchBar.Value = FilesExecuated * 100 / TotalFile;
            }

            // A label containing "few" is the long-wait message, which is shown without a
            // percentage.
            if (!lableText.Contains("few"))
            {
                tbPatchPrct.Text = lableText + " " + prgPatchBar.Value + "% Completed";
            }
            else
            {
                tbPatchPrct.Text = lableText + " ";
            }
        }

        /// <summary>
        /// Opens the AT port and sends "AT" to see whether the modem already answers. Any non-empty
        /// reply counts as passthrough mode and sets TotalFile to 25, because the three Modbus
        /// steps are skipped. Otherwise it closes the port and keeps 28.
        /// </summary>
        private bool TestLoggerInPassThruMode()
        {
            int portdata = 0;

            if (mModbusSerial != null)
            { portdata = mModbusSerial.SerialDataBits; }
            else
            { portdata = comportDataBits; }

            LogWrite("Opening c# Serial port", "", "Opening c# Serial port from TestLoggerInPassThruMode method", "");
            Initialport = OpenPort(comportName, comportBaudRate, portdata, 3000, 3000, Initialport);
            LogWrite("", "", "Successfully completed c# Serial port from TestLoggerInPassThruMode method", "");

            LogWrite("", "", "Sendning AT command from TestLoggerInPassThruMode method to check Logger already is in passthru mode", "");
            var result = ExecCommandForString(Initialport, "AT", 3000);
            if (result != String.Empty)
            {
                LogWrite("TestLoggerInPassThruMode()", "", "Logger already is in passthru mode", "");
                TotalFile = 25;
                return true;
            }
            else
            {
                Initialport.Close();
                Initialport.Dispose();
                LogWrite("TestLoggerInPassThruMode()", "", "Logger not in passthru mode", "");
                TotalFile = 28;
                return false;
            }
        }

        /// <summary>
        /// Opens Initialport with the chosen name, baud rate and data bits, then closes it again.
        /// An open port means success. OpenPort logs and swallows exceptions, so the outcome is
        /// read from IsOpen rather than caught.
        /// </summary>
        private bool CheckPortAvaliablity()
        {
            int portdata = 0;

            if (mModbusSerial != null)
            { portdata = mModbusSerial.SerialDataBits; }
            else
            { portdata = comportDataBits; }

            LogWrite("CheckPortAvaliablity()", "", "Check c# Serial port is Available", "");
            Initialport = OpenPort(comportName, comportBaudRate, portdata, 3000, 3000, Initialport);
            LogWrite("", "", "Successfully completed c# Serial port is Available", "");

            //Return result 
            if (Initialport.IsOpen)
            {
                Initialport.Close();
                Initialport.Dispose();
                return true;
            }

            // Any failure to open, not only access denial, leads to this message.
            MessageBox.Show("Access to the port " + comportName+ " is denied." ,"Access Port", MessageBoxButton.OK, MessageBoxImage.Hand);
            ResetControls();
            return false;
        }
        /// <summary>
        /// Reads the logger's serial number over Modbus and saves it for log file names. An error
        /// result closes and disposes the Modbus client and asks the user to power cycle.
        /// </summary>
        private bool _ReadSerialNumber(ushort usDevAddr)
        {
            #region ReadSerialNumber
            ModbusErrors.ModbusErrorCodes mec = (ModbusErrors.ModbusErrorCodes)0xFFFF;
            String sSerialNumber;

            mec = mModbusSerial.NBLModbus.ReadSerialNumber(usDevAddr, out sSerialNumber);
            var ert = "ReadSerialNumber\r\nFunction Result: " + ModbusErrors.CodeToString(mec) + "\r\n\r\nSerial Number: " + sSerialNumber;

            // Set after the serial number is known, so the next LogWrite starts a file named with
            // it.
            IsNewLog = true;
            loggerSerailNumber = sSerialNumber;

            // Failure is detected from the error code's text: any description containing "error",
            // in any letter case, counts as a failure.
            if (ModbusErrors.CodeToString(mec).ToLower().Contains("error"))
            {
                mModbusSerial.SerialClose();
                mModbusSerial.Dispose();
                MessageBox.Show("Please connect FL900 only, if its connected please power cycle the logger and connect again. ", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                ResetControlsForSerialNum();
                return false;
            }
            #endregion ReadSerialNumber
            return true;
        }
        /// <summary>
        /// Reads the slave ID and boot code version. It accepts only an instrument ID of 38 with a
        /// software version of at least 2.00, and shows a message and resets the UI for anything
        /// else or on an exception.
        /// </summary>
        private bool _ReadSlaveID(ushort usDevAddr)
        {
            try
            {
                string sManufactureID = string.Empty;
                string sInstrumentID = string.Empty;
                #region ReportSlaveID
                ModbusErrors.ModbusErrorCodes mec = (ModbusErrors.ModbusErrorCodes)0xFFFF;
                GarlaviaDeviceInfo deviceInfo = new GarlaviaDeviceInfo();
                byte bVal;
                float flVersion;

                mec = mModbusSerial.NBLModbus.ReportSlaveID(usDevAddr, ref deviceInfo);
                // The boot version is stored as a byte in hundredths. For example, 205 gives 2.05.
                // A failed read gives -1, which is only used in the unused summary text.
                if (mModbusSerial.NBLModbus.ReadUInt8(usDevAddr, Registers.BootCodeVersion, out bVal) == ModbusErrors.ModbusErrorCodes.Success)
                {
                    flVersion = bVal / 100.0F;
                }
                else
                {
                    flVersion = -1f;
                }

                var ert = "ReadSlaveID\r\nFunction Result: " + ModbusErrors.CodeToString(mec) + String.Format(
                    "\r\n\r\nManufactureID: {0}\r\nInstrumentID: {1}\r\nAppCodeVersion: {2:0.00}\r\nBootCodeVer: {3:0.00}\r\nTemplateVersion: {4}\r\nInputBufferSize: {5}\r\nOutputBufferSize: {6}\r\nMaxResponseTime: {7}",
                               deviceInfo.manufactureID, deviceInfo.instrumentID, deviceInfo.softwareVersion,
                               flVersion, deviceInfo.templateVersion,
                               deviceInfo.inputBufferSize, deviceInfo.outputBufferSize, deviceInfo.maxResponseTime);

                #endregion ReportSlaveID

                // Check Instrument ID
                if (deviceInfo.instrumentID != 38) // Instrument ID = FL900_INTRENET
                {
                    LogWrite("Instrument ID", "", deviceInfo.instrumentID.ToString(), "Instrument ID is not equal to 38");
                    MessageBox.Show("Please connect FL900 only.", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                    ResetControls();
                    return false;
                }
                // Check Software Version
                if (deviceInfo.softwareVersion < 2.00f) // Software Version = 2.00 atleast for firmware update
                {
                    LogWrite("Software Version", "", deviceInfo.softwareVersion.ToString(), "Sotware version is not equal to 2.00");
                    MessageBox.Show("This Modem does not require firmware upgrade.", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                    ResetControls();
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                LogWrite("_ReadSlaveID Method", "", ex.Message.ToString(), ex.StackTrace);
                MessageBox.Show("Error in reading slave Id, Please remove the batteries and power cycle the logger to resume logging.", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                ResetControls();
                return false;
            }
        }
        /// <summary>
        /// Reads the custom slave ID and continues only when the modem type is one of the two
        /// listed eModemType values. Any other type, or an exception, shows a message and resets
        /// the UI.
        /// </summary>
        private bool _ReadInstrumentDescriptor(ushort usDevAddr)
        {
            try
            {
                string sManufactureID = string.Empty;
                string sInstrumentID = string.Empty;

                ModbusErrors.ModbusErrorCodes mec = (ModbusErrors.ModbusErrorCodes)0xFFFF;
                NBLCustomSlaveID SlaveId = new NBLCustomSlaveID();
                mec = mModbusSerial.NBLModbus.ReadCustomSlaveID(usDevAddr, ref SlaveId);
                var ert = "ReadInstrumentDescriptor\r\nFunction Result: " + ModbusErrors.CodeToString(mec) + "\r\n" + SlaveId.ToString();
                if (SlaveId.ModemType != eModemType.Lat3_ATT && SlaveId.ModemType != eModemType.Lvw3_Verizon)
                {
                    LogWrite("Instrument ID", "", SlaveId.ModemType.ToString(), "Modem Type is different");
                    MessageBox.Show("This Modem does not require firmware upgrade.  Please remove the batteries and power cycle the logger to resume logging.", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                    ResetControls();
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {

                LogWrite("_ReadInstrumentDescriptor Method", "", ex.Message.ToString(), ex.StackTrace);
                MessageBox.Show("Error in reading instrument id, Please remove the batteries and power cycle the logger to resume logging.", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                ResetControls();
                return false;
            }

        }

        /// <summary>
        /// Adds one per second and shows the count with at least two digits. For example, 7 shows
        /// "07" and 80 shows "80".
        /// </summary>
        void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            counter++;
            tbTimer.Text = counter.ToString("D2");
        }

        /// <summary>
        /// Starts the on-screen timer, asks the logger over Modbus to run a program sequence, and
        /// then releases the Modbus port. After an 80-second wait it reopens the same port as a
        /// plain serial port and runs the AT command stage.
        /// </summary>
        public bool RunProgramSequence(ushort usDevAddr) //FL900 Only
        {
            try
            {
                // Timer setup must run on the UI thread because DispatcherTimer and tbTimer belong
                // to it. This method itself runs on the worker thread.
                Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send, new Action(delegate ()
                {
                    tbTimer.Visibility = System.Windows.Visibility.Visible;
                    tbTimer.Text = "";
                    counter = 0;
                    dispatcherTimer.Interval = TimeSpan.FromSeconds(1);
                    dispatcherTimer.Tick += new EventHandler(dispatcherTimer_Tick);
                    dispatcherTimer.Start();
                }));

                #region RunProgramSequence

                uint ulKeepTimeout;

                ModbusErrors.ModbusErrorCodes mec = (ModbusErrors.ModbusErrorCodes)0xFFFF;
                ushort sReply;
                // The client's read timeout is kept here and raised to 1000 ms for the
                // program-sequence call. It is restored before the port is closed.
                ulKeepTimeout = mModbusSerial.ReadTimeout;
                mModbusSerial.ReadTimeout = 1000;
                int count = 0;
                while (count < 3)
                {
                    LogWrite("RunProgramSequence", "", "Execuating program sequence : " + count, "");
                    // The 5000 argument and the register value are passed as given. A reply value
                    // of 1 means the sequence was accepted.
                    mec = mModbusSerial.NBLModbus.RunProgramSequence(usDevAddr, 0x8035, (ushort)1, 5000, out sReply);
                    LogWrite("Log modbus result", "", mec.ToString(), "");
                    // A reply of 1 leaves the loop. Any other reply ends the method with false, so
                    // at most one attempt is made.
                    if (sReply == 1)
                    {
                        break;
                    }
                    else
                    {
                        LogWrite("Modbus Result for Program sequence", "", mec.ToString(), "Passthru mode is not success");
                        MessageBox.Show("Error in running Program sequence. Please remove the batteries and power cycle the logger to resume logging.", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                        ResetControls();
                        return false;
                    }
                }

                //done with portA
                mModbusSerial.ReadTimeout = ulKeepTimeout;
                // The Modbus client must release the COM port before a new SerialPort can open the
                // same port name.
                mModbusSerial.SerialClose();
                mModbusSerial.Dispose();
                #endregion RunProgramSequence

                //New Serial Port, in passthru mode

                Initialport = null;

                LogWrite("Closing Modbus serail port", "", "Wating 80 sec to make logger to passthru mode", "Passthru mode is started");

                // Blocks the worker thread, not the UI, for 80 seconds while the logger switches
                // to passthrough. The on-screen timer counts through this wait.
                Thread.Sleep(80000);
                GC.Collect();
                LogWrite("", "", "Successfully completed, logger is in passthru mode", "");

                LogWrite("Opening c# Serial port", "", "Opening c# Serial port from RunProgramSequence", "");
                Initialport = new SerialPort();
                // The return value is not checked. If opening fails, the first AT command will
                // throw inside RunCommands and land in its catch block.
                OpenPort(comportName, comportBaudRate, comportDataBits, 3000, 3000, Initialport); 
                LogWrite("", "", "Successfully completed opening c# Serial port from RunProgramSequence", "");

                LogWrite("Running commands", "", "Started runnning commangds form RunProgramSequence", "");
                RunCommands(Initialport);
                LogWrite("", "", "Successfully completed runnning commangds form RunProgramSequence", "");
                return true;
            }
            catch (Exception ex)
            {
                LogWrite("RunProgramSequence Method", "", ex.Message.ToString(), ex.StackTrace);
                MessageBox.Show("Error in running Program sequence", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                ResetControls();
                return false;
            }
        }


        // open port
        public SerialPort OpenPort(string p_strPortName, int p_uBaudRate, int p_uDataBits, int p_uReadTimeout, int p_uWriteTimeout, SerialPort port)
        {
            try
            {
                port.PortName = p_strPortName;
                port.BaudRate = p_uBaudRate;
                port.DataBits = p_uDataBits;
                port.StopBits = System.IO.Ports.StopBits.One;
                port.Parity = System.IO.Ports.Parity.None;
                port.ReadTimeout = p_uReadTimeout;
                port.WriteTimeout = p_uWriteTimeout;
                port.Encoding = System.Text.Encoding.GetEncoding("iso-8859-1");
                port.Open();
                // DTR and RTS are raised after Open, so the modem sees them asserted on an already
                // open line.
                port.DtrEnable = true;
                port.RtsEnable = true;
            }
            catch (Exception ex)
            { 
                LogWrite("OpenPort Method", "", ex.Message.ToString(), ex.StackTrace);
            }

            return port;
        }

        /// <summary>
        /// Runs the AT stage on the worker thread in a fixed order: basic checks, reading and
        /// checking the modem model, firmware and version, then data-context and FTP setup, the
        /// update file download, the update itself and a final version read. It counts 25 progress
        /// steps. A failed required step shows a message, resets the controls and returns.
        /// </summary>
        public void RunCommands(SerialPort port)
        {
            try
            {
                lableText = "Updating Patch..";
                String Data = string.Empty;

                ExecCommand(port, "AT", 3000);
                FilesExecuated = FilesExecuated + 1;
                this.Dispatcher.BeginInvoke(new updatebar(UpdateProgress));

                // The first AT reply means passthrough is working, so the wait timer is stopped
                // and hidden.
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Send, new Action(delegate ()
                {
                    tbTimer.Visibility = System.Windows.Visibility.Hidden;
                    dispatcherTimer.Stop();
                }));

                ExecCommand(port, "ATEO", 3000);
                FilesExecuated = FilesExecuated + 1;
                this.Dispatcher.BeginInvoke(new updatebar(UpdateProgress));

                ExecCommand(port, "AT+CSQ", 3000);
                FilesExecuated = FilesExecuated + 1;
                this.Dispatcher.BeginInvoke(new updatebar(UpdateProgress));

                ExecCommand(port, "AT+CGREG?", 3000);
                FilesExecuated = FilesExecuated + 1;
                this.Dispatcher.BeginInvoke(new updatebar(UpdateProgress));

                // An "error" reply means ExecCommandForString caught an exception, for example
                // because the port is closed.
                var cgmmReply = ExecCommandForString(port, "AT+CGMM", 3000);
                if (cgmmReply == "error") { MessageBox.Show("Port is closed. Please power cycle the logger", "Error", MessageBoxButton.OK, MessageBoxImage.Hand); ResetControls(); return; }
                else
                {
                    // This must run before the CFVR check and the SGACT choice, because it sets
                    // modemType. Its case always returns true, so the result is not needed.
                    ValidateCommands("CGMM", cgmmReply);
                }

                FilesExecuated = FilesExecuated + 1;
                this.Dispatcher.BeginInvoke(new updatebar(UpdateProgress));

                var cgmrReply = ExecCommandForString(port, "AT+CGMR", 3000);
                if (cgmrReply == "error") { MessageBox.Show("Port is closed. Please power cycle the logger", "Error", MessageBoxButton.OK, MessageBoxImage.Hand); ResetControls(); return; }
                // A patch outside the accepted list stops the run here. ValidateCommands has
                // already shown the message and reset the UI.
                bool isvalid = ValidateCommands("CGMR", cgmrReply);
                if (!isvalid) { return; }

                FilesExecuated = FilesExecuated + 1;
                this.Dispatcher.BeginInvoke(new updatebar(UpdateProgress));

                var cfvrReply = ExecCommandForString(port, "AT#CFVR", 3000);
                if (cfvrReply == "error") { MessageBox.Show("Port is closed. Please power cycle the logger", "Error", MessageBoxButton.OK, MessageBoxImage.Hand); ResetControls(); return; }
                // Version 11, or a version outside the allowed list for this model, stops the run.
                // ValidateCommands has already reset the UI.
                isvalid = ValidateCommands("CFVR", cfvrReply);
                if (!isvalid) { return; }

                FilesExecuated = FilesExecuated + 1;
                this.Dispatcher.BeginInvoke(new updatebar(UpdateProgress));

                ExecCommand(port, "AT+CGREG=0", 3000);
                FilesExecuated = FilesExecuated + 1;
                this.Dispatcher.BeginInvoke(new updatebar(UpdateProgress));

                ExecCommand(port, "AT+CGREG?", 3000);
                FilesExecuated = FilesExecuated + 1;
                this.Dispatcher.BeginInvoke(new updatebar(UpdateProgress));

                ExecCommand(port, "AT+CMEE=2", 3000);
                FilesExecuated = FilesExecuated + 1;
                this.Dispatcher.BeginInvoke(new updatebar(UpdateProgress));

                // The first data step. A false result stops the run, and the message tells the
                // user to power cycle.
                bool Sucsess = ExecCommand(port, "AT#SCFG=1,1,1460,90,600,1", 3000);
                if (!Sucsess)
                {
                    MessageBox.Show("Not able to connect to the internet. Please remove the batteries and power cycle the logger before attempting to upgrade the logger again, or to resume logging.", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                    ResetControls();
                    return;
                }
                FilesExecuated = FilesExecuated + 1;
                this.Dispatcher.BeginInvoke(new updatebar(UpdateProgress));

                String Value = String.Empty;
                // The first SGACT argument depends on the model: 1 when modemType contains "NA1",
                // otherwise 3. The 20-second wait allows for the slower context activation.
                if (modemType.Contains("NA1"))
                {
                    Value = "AT#SGACT=1,1";
                }
                else
                {
                    Value = "AT#SGACT=3,1";
                }
                Sucsess = ExecCommand(port, Value, 20000);
                if (!Sucsess)
                {
                    MessageBox.Show("Not able to connect to the internet. Please remove the batteries and power cycle the logger before attempting to upgrade the logger again, or to resume logging.", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                    ResetControls();
                    return;
                }
                FilesExecuated = FilesExecuated + 1;
                this.Dispatcher.BeginInvoke(new updatebar(UpdateProgress));

                ExecCommand(port, "AT#FTPTO=5000", 3000);
                FilesExecuated = FilesExecuated + 1;
                this.Dispatcher.BeginInvoke(new updatebar(UpdateProgress));

                // The 20-second wait is for the FTP login. ExecCommand writes only "AT#FTPOPEN" to
                // the log for this command, so the login arguments are left out of the log.
                Sucsess = ExecCommand(port, "AT#FTPOPEN=\"203.0.113.10\",YOUR_FTP_USER,YOUR_FTP_PASSWORD,1", 20000);
                if (!Sucsess)
                {
                    MessageBox.Show("Not able to connect to the server. Please remove the batteries and power cycle the logger before attempting to upgrade the logger again, or to resume logging.", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                    ResetControls();
                    return;
                }
                FilesExecuated = FilesExecuated + 1;
                this.Dispatcher.BeginInvoke(new updatebar(UpdateProgress));

                ExecCommand(port, "at#ftptype=0", 20000);
                FilesExecuated = FilesExecuated + 1;
                this.Dispatcher.BeginInvoke(new updatebar(UpdateProgress));

                // Builds a key from the model, patch and version joined by underscores. For
                // example, "…NA1" plus "_" plus the patch plus "_8" matches one case in
                // GetFileName. An unmatched key gives an empty name.
                string fileName = GetFileName((modemType + "_" + modemPatch + "_" + modemVersion));
                Sucsess = ExecCommand(port, "AT#ftpgetota=" + fileName + ",1", 20000);
                if (!Sucsess)
                {
                    MessageBox.Show("Not able to connect to obtain the upgrade file. Please remove the batteries and power cycle the logger before attempting to upgrade the logger again, or to resume logging.", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                    ResetControls();
                    return;
                }
                FilesExecuated = FilesExecuated + 1;
                this.Dispatcher.BeginInvoke(new updatebar(UpdateProgress));

                ExecCommand(port, "at#ftpclose", 3000);
                FilesExecuated = FilesExecuated + 1;
                this.Dispatcher.BeginInvoke(new updatebar(UpdateProgress));

                ExecCommand(port, "at#ftpclose", 3000);
                FilesExecuated = FilesExecuated + 1;
                this.Dispatcher.BeginInvoke(new updatebar(UpdateProgress));

                ExecCommand(port, "at#sgact=1,0", 3000);
                FilesExecuated = FilesExecuated + 1;
                this.Dispatcher.BeginInvoke(new updatebar(UpdateProgress));

                ExecCommand(port, "at#cgmm", 3000);
                FilesExecuated = FilesExecuated + 1;
                this.Dispatcher.BeginInvoke(new updatebar(UpdateProgress));

                ExecCommand(port, "at#cgmr", 3000);
                FilesExecuated = FilesExecuated + 1;
                this.Dispatcher.BeginInvoke(new updatebar(UpdateProgress));

                ExecCommand(port, "at#cfvr", 3000);
                FilesExecuated = FilesExecuated + 1;
                this.Dispatcher.BeginInvoke(new updatebar(UpdateProgress));

                // "otaup" gets special handling in ExecCommand: an extra 20-second wait, then
                // reads until an OTAEV event or an error appears.
                Sucsess = ExecCommand(port, "at#otaup=0,1", 3000);
                if (!Sucsess)
                {
                    MessageBox.Show("Modem upgrade failed. Please remove the batteries and power cycle the logger before attempting to upgrade the logger again, or to resume logging.", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                    ResetControls();
                    return;
                }
                FilesExecuated = FilesExecuated + 1;
                this.Dispatcher.BeginInvoke(new updatebar(UpdateProgress));


                // Reads the firmware again after the update. Only the "error" case is checked for
                // this reply.
                var modemPatchResult = ExecCommandForString(port, "at#cgmr", 3000); // CGMR
                if (modemPatchResult == "error") { MessageBox.Show("Port is closed. Please power cycle the logger", "Error", MessageBoxButton.OK, MessageBoxImage.Hand); ResetControls(); return; }
                FilesExecuated = FilesExecuated + 1;
                this.Dispatcher.BeginInvoke(new updatebar(UpdateProgress));

                var modemVersionResult = ExecCommandForString(port, "at#cfvr", 3000); // CFVR
                if (modemVersionResult == "error") { MessageBox.Show("Port is closed. Please power cycle the logger", "Error", MessageBoxButton.OK, MessageBoxImage.Hand); ResetControls(); return; }
                FilesExecuated = FilesExecuated + 1;
                this.Dispatcher.BeginInvoke(new updatebar(UpdateProgress));

                // A version reply containing "11" counts as a successful upgrade. The completion
                // dialog is shown on the UI thread, and the controls are restored only when it
                // returns true.
                if (modemVersionResult.Contains("11"))
                {
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Send, new Action(delegate ()
                    {
                        CustomMessageBox doneBox = new CustomMessageBox();
                        bool? result = doneBox.ShowDialog();
                        if (result == true)
                        {
                            CompletedExecution();
                        }
                    }));
                }
                else
                {
                    MessageBox.Show("Modem upgrade failed.  Please remove the batteries and power cycle the logger before attempting to upgrade the logger again, or to resume logging.", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                    ResetControls();
                }
            }
            catch (Exception ex)
            {
                LogWrite("ExecCommand Method", "", ex.ToString(), ex.StackTrace);
                MessageBox.Show("Modem upgrade failed.  Please remove the batteries and power cycle the logger before attempting to upgrade the logger again, or to resume logging.", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                ResetControls();
            }
        }

        // ExecCommand (Send a command and recieve sucess or failuare)
        public bool ExecCommand(SerialPort port, String command, int threardTime = 3000)
        {
            try
            {
                String logCommand = command.ToUpper().Contains("FTPOPEN") ? "AT#FTPOPEN" : command;

                for (int i = 0; i < retryCount; i++)
                {
                    char[] ch = command.ToCharArray();

                    // Characters are written one at a time, followed by CRLF to end the command
                    // line.
                    for (int c = 0; c < ch.Length; c++)
                    {
                        port.Write(ch[c].ToString());
                    }

                    port.Write("\r\n");
                    // Waits a fixed time before reading rather than waiting on data. For example,
                    // with retryCount 10 and 3000 ms, an unanswered command takes at least 30
                    // seconds.
                    Thread.Sleep(threardTime);

                    String reply = String.Empty;

                    if (command.Contains("otaup"))
                    {
                        Thread.Sleep(20000);
                        do
                        {
                            reply = port.ReadExisting();
                            LogWrite(reply, logCommand, "", "");
                            // Reads until the reply holds an OTAEV event or an error, or the
                            // buffer is empty. Each chunk read replaces the earlier one, so only
                            // the last chunk is tested after the loop.
                            if (reply.Contains("OTAEV") || reply.Contains("ERROR") || reply.Contains("error")) { break; }
                        } while (!reply.Equals(string.Empty));
                    }
                    else
                    {
                        do
                        {
                            reply = port.ReadExisting();
                            LogWrite(reply, logCommand, "", "");
                        } while (!((reply.EndsWith("\r\nOK\r\n") || reply.Equals(string.Empty) || reply.EndsWith("\r\nNO CARRIER\r\n") || reply.Contains("ERROR") || reply.Contains("error"))));
                    }
                    // The failure result is decided only on the last attempt. An error on an
                    // earlier attempt leads to a resend.
                    if (i == retryCount - 1 && reply.ToLower().Contains("error"))
                    {
                        LogWrite("ExecCommand Method", "", "Error in command " + logCommand, reply);
                        if (reply.ToLower().Contains("already"))
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    if (!(reply.Contains("ERROR") || reply.Equals(string.Empty) || reply.Contains("error")))
                    {
                        return true;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                LogWrite("ExecCommand Method", "", ex.ToString(), ex.StackTrace);
                return false;
            }
        }

        // ExecCommand (Send a command and recieve result)
        public String ExecCommandForString(SerialPort port, String command, int threardTime = 3000)
        {
            try
            {
                for (int i = 0; i < retryCount; i++)
                {
                    char[] ch = command.ToCharArray();

                    for (int c = 0; c < ch.Length; c++)
                    {
                        port.Write(ch[c].ToString());
                    }

                    port.Write("\r\n");
                    Thread.Sleep(threardTime);

                    String reply = String.Empty;

                    do
                    {
                        reply = port.ReadExisting();
                        // The command is logged as given, without the FTPOPEN masking that
                        // ExecCommand applies.
                        LogWrite(reply, command, "", "");
                    } while (!((reply.EndsWith("\r\nOK\r\n") || reply.Equals(string.Empty) || reply.EndsWith("\r\nNO CARRIER\r\n") || reply.Contains("ERROR") || reply.Contains("error"))));

                    if (!(reply.Contains("ERROR") || reply.Equals(string.Empty) || reply.Contains("error")))
                    {
                        return reply;
                    }
                }
                return result;
            }
            catch (Exception ex)
            {
                LogWrite("ExecCommand Method", "", ex.ToString(), ex.StackTrace);
                return "error";
            }
        }

        /// <summary>
        /// Pulls a value out of an AT reply, stores it in a field and checks it. The reply's
        /// trailing "\r\n\r\nOK\r\n" is removed and the rest trimmed. For example, "\r\n#CFVR:
        /// 8\r\n\r\nOK\r\n" gives "#CFVR: 8", then "8". Rejected values show a message, reset the
        /// UI and return false.
        /// </summary>
        private bool ValidateCommands(string command, String receivedData)
        {
            switch (command)
            {
                case "CGMM":
                    // The reply ends with a blank line and OK. Removing "\r\n\r\nOK\r\n" and
                    // trimming leaves just the value, such as the model name.
                    // modemType must be set here first, because the CFVR check, the SGACT choice
                    // and the file name in RunCommands all read it.
                    modemType = receivedData.Replace("\r\n\r\nOK\r\n", "").Trim();
                    break;

                case "CGMR":
                    modemPatch = receivedData.Replace("\r\n\r\nOK\r\n", "").Trim();

                    // Only these two exact firmware strings continue, one for each supported model
                    // line. The comparison is exact, so extra text left in the reply fails.
                    if (modemPatch == "20.00.524" || modemPatch == "20.00.014")
                    {
                        return true;
                    }
                    else
                    {
                        LogWrite("Validate Method", "", "Invalid Modem patch, modemPatch : " + modemPatch, "");
                        MessageBox.Show("This Modem does not require firmware upgrade. Please remove the batteries and power cycle the logger to resume logging.", "Information", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        ResetControls();
                        return false;
                    }

                case "CFVR":
                    modemVersion = receivedData.Replace("\r\n\r\nOK\r\n", "").Trim().Replace("#CFVR: ", "");
                    // For a model containing "NA1", version 11 means the upgrade is already done,
                    // and only 0, 8 and 9 can be upgraded. The other model accepts 4 and 10.
                    if (modemType.Contains("NA1"))
                    {
                        if (modemVersion == "11")
                        {
                            LogWrite("Validate Method", "", "No need to update patch, modemVersion : " + modemVersion, "LAT3 Modem");
                            MessageBox.Show("This Modem does not require firmware upgrade. Please remove the batteries and power cycle the logger to resume logging.", "Information", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                            ResetControls();
                            return false;
                        }

                        if ((modemVersion != "0" && modemVersion != "8" && modemVersion != "9"))
                        {
                            LogWrite("Validate Method", "", "Invalid Modem version, ModemVersion : " + modemVersion, "LAT3 Modem");
                            MessageBox.Show("This Modem requires an upgrade but has an invalid patch level.  Please remove the batteries and power cycle the logger to resume logging.  Contact Contoso Technical Support for assistance.", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                            ResetControls();
                            return false;
                        }
                    }
                    else
                    {
                        if (modemVersion == "11")
                        {
                            LogWrite("Validate Method", "", "No need to update patch, modemVersion : " + modemVersion, "LVM Modem");
                            MessageBox.Show("This Modem does not require firmware upgrade. Please remove the batteries and power cycle the logger to resume logging.", "Information", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                            ResetControls();
                            return false;
                        }

                        if ((modemVersion != "4" && modemVersion != "10"))
                        {
                            LogWrite("Validate Method", "", "Invalid Modem version, ModemVersion : " + modemVersion, "LVM Modem");
                            MessageBox.Show("This Modem requires an upgrade but has an invalid patch level.  Please remove the batteries and power cycle the logger to resume logging.  Contact Contoso Technical Support for assistance.", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                            ResetControls();
                            return false;
                        }
                    }
                    // Unknown commands fall through to true.
                    break;
            }
            return true;
        }

        /// <summary>
        /// Maps a model_patch_version key to the quoted update file name for AT#ftpgetota. There is
        /// one case per model and version accepted by ValidateCommands, three for NA1 and two for
        /// the other model. A key with no case returns an empty string.
        /// </summary>
        private string GetFileName(string Name)
        {
            string fileName = string.Empty;
            switch (Name)
            {
                case "LE910-NA1_20.00.524_0":
                    fileName = "\"UpdPkg_LE910_NA1_1G_20.00.524.0_20.00.524.11.bin\"";
                    break;
                case "LE910-NA1_20.00.524_8":
                    fileName = "\"UpdPkg_LE910_NA1_1G_20.00.524.8_20.00.524.11.bin\"";
                    break;
                case "LE910-NA1_20.00.524_9":
                    fileName = "\"UpdPkg_LE910_NA1_1G_20.00.524.9_20.00.524.11.bin\"";
                    break;
                case "LE910-SV1_20.00.014_4":
                    fileName = "\"UpdPkg_LE910_SV1_1G_20.00.014.4_20.00.014.11.bin\"";
                    break;
                case "LE910-SV1_20.00.014_10":
                    fileName = "\"UpdPkg_LE910_SV1_1G_20.00.014.10_20.00.014.11.bin\"";
                    break;
            }
            return fileName;
        }

        /// <summary>
        /// Appends an entry to a text file in the executable's folder, opening and closing the file
        /// for each call. When IsNewLog is set, a new name is built from the serial number and the
        /// current time. For example, with an empty serial number the name starts with "_".
        /// Failures go only to the debug output.
        /// </summary>
        public void LogWrite(string logMessage, string command, string message = "", string errorMsg = "")
        {
            String m_exePath = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            if (IsNewLog)
            {
                // The "hh" format is a 12-hour clock with no AM/PM marker, so two runs 12 hours
                // apart can produce the same name and append to the same file.
                logFileName = loggerSerailNumber + "_" + DateTime.Now.ToString("MMddyyyyhhmmss") + ".txt";
            }
            try
            {
                if (logFileName == string.Empty)
                {
                    logFileName = "General_log.txt";
                }
                // IsNewLog is cleared only after the file opens. If opening throws, the next call
                // builds a new name again.
                using (StreamWriter txtWriter = File.AppendText(m_exePath + "\\" + logFileName))
                {
                    IsNewLog = false;
                    Log(logMessage, command, txtWriter, message, errorMsg);
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine("LogWrite Method: " + ex.Message);
            }
        }

        /// <summary>
        /// Writes one five-line entry: a header with the app version and time, then the command,
        /// log text, message and error text.
        /// </summary>
        public void Log(string logMessage, string command, TextWriter txtWriter, string message = "", string errorMsg = "")
        {
            try
            {
                txtWriter.WriteLine("-----(App Version : " + Assembly.GetEntryAssembly().GetName().Version + ")-------" + DateTime.Now + " -------------");
                txtWriter.WriteLine("Command : {0}", command);
                txtWriter.WriteLine("Log Message : {0}", logMessage);
                txtWriter.WriteLine("Message : {0}", message);
                txtWriter.WriteLine("Error Message : {0}", errorMsg);

            }
            catch (Exception ex)
            {
                LogWrite("Log Method", "", ex.Message.ToString(), ex.StackTrace);
            }
        }

        /// <summary>
        /// Shutdown alone would leave the upgrade thread running, because it is a foreground
        /// thread. Killing the process ends it straight away, even in the middle of an upgrade.
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Shutdown();

            Process currentProc = Process.GetCurrentProcess();
            currentProc.Kill();
        }

        /// <summary>
        /// Shows the three advanced settings rows by giving them height and enlarging the window.
        /// </summary>
        private void BtnAdvance_Checked(object sender, RoutedEventArgs e)
        {
            MainWindow1.Height = 400;
            rowThird.Height = new GridLength(50);
            rowFourth.Height = new GridLength(50);
            rowFifth.Height = new GridLength(50);
        }

        /// <summary>
        /// Hides the advanced rows by setting their heights to zero and shrinking the window back.
        /// </summary>
        private void BtnAdvance_Unchecked(object sender, RoutedEventArgs e)
        {
            MainWindow1.Height = 250;
            rowThird.Height = new GridLength(0);
            rowFourth.Height = new GridLength(0);
            rowFifth.Height = new GridLength(0);
        }

        /// <summary>
        /// Posts the UI reset to the dispatcher, so it can be called from the worker thread. It
        /// re-enables the buttons, clears the progress display and shows the log button. The
        /// counters are zeroed inside the same delegate, so UpdateProgress does not run with
        /// TotalFile 0 in the middle of the reset.
        /// </summary>
        private void ResetControls()
        {
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send, new Action(delegate ()
            {
                btnUpgrade.IsEnabled = true;
                btnClose.IsEnabled = true;
                prgPatchBar.Visibility = System.Windows.Visibility.Hidden;
                tbPatchPrct.Visibility = System.Windows.Visibility.Hidden;
                btnAdvance.IsEnabled = true;
                tbTimer.Visibility = System.Windows.Visibility.Hidden;
                btnLog.Visibility = System.Windows.Visibility.Visible;
                tbPatchPrct.Text = "";
                prgPatchBar.Value = 0;
                TotalFile = 0;
                FilesExecuated = 0;

                Initialport.Dispose();
                Initialport.Close();
            }));
        }

        /// <summary>
        /// The same reset as ResetControls, except that the log button is left as it was. It is
        /// used for input errors and serial-number failures.
        /// </summary>
        private void ResetControlsForSerialNum()
        {
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send, new Action(delegate ()
            {
                btnUpgrade.IsEnabled = true;
                btnClose.IsEnabled = true;
                prgPatchBar.Visibility = System.Windows.Visibility.Hidden;
                tbPatchPrct.Visibility = System.Windows.Visibility.Hidden;
                btnAdvance.IsEnabled = true;
                tbTimer.Visibility = System.Windows.Visibility.Hidden;
                tbPatchPrct.Text = "";
                prgPatchBar.Value = 0;
                TotalFile = 0;
                FilesExecuated = 0;

                Initialport.Dispose();
                Initialport.Close();
            }));
        }

        /// <summary>
        /// Called inside a dispatcher delegate after the completion dialog, so it runs on the UI
        /// thread directly. The progress bar and text stay visible so that the final 100% remains
        /// on screen.
        /// </summary>
        private void CompletedExecution()
        {
            btnUpgrade.IsEnabled = true;
            btnClose.IsEnabled = true;
            btnAdvance.IsEnabled = true;
            prgPatchBar.Visibility = System.Windows.Visibility.Visible;
            tbPatchPrct.Visibility = System.Windows.Visibility.Visible;
            btnLog.Visibility = System.Windows.Visibility.Visible;
            tbTimer.Visibility = System.Windows.Visibility.Hidden;
            TotalFile = 0;
            FilesExecuated = 0;

            Initialport.Dispose();
            Initialport.Close();
        }

        /// <summary>
        /// Opens the current log in its default program through the shell. Before any log name has
        /// been set, it opens General_log.txt instead.
        /// </summary>
        private void BtnLog_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (logFileName != string.Empty)
                {
                    Process.Start(new ProcessStartInfo(System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\" + logFileName) { UseShellExecute = true });
                }
                else
                {
                    Process.Start(new ProcessStartInfo(System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\" + "General_log.txt") { UseShellExecute = true });
                }
            }
            catch (Exception ex)
            {
                LogWrite("BtnLog_Click", "", ex.Message.ToString(), ex.StackTrace);
            }
        }

        /// <summary>
        /// Restores the default settings. The retry count of 10 is the smallest value
        /// btnUpgrade_Click accepts.
        /// </summary>
        private void BtnReset_Click(object sender, RoutedEventArgs e)
        {
            cmbBaudRate.SelectedIndex = 4;
            cmbParity.SelectedIndex = 0;
            txtAddress.Text = "2";
            txtRetry.Text = "10";
        }

        /// <summary>
        /// Signature used with Dispatcher.BeginInvoke to run UpdateProgress on the UI thread.
        /// </summary>
        public delegate void updatebar();
    }
}
