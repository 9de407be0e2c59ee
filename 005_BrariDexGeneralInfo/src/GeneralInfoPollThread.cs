/*
 * Runs the periodic Modbus read loop on its own thread. Each cycle reads the serial number, boot
 * version, application version, active language and instrument time into one GeneralInfoData,
 * raises OnDataEvent with it, and sleeps for the interval. _StopLock guards the Stopped and
 * Stopping flags shared with the calling thread: Stop only sets Stopping, and the loop sets
 * Stopped when it begins and again when it ends. A read that returns false ends the thread and
 * raises OnCommErrorEvent.
 */
using System;
using System.Threading;
using BrariDex.Infrastructure;
using BrariDex.ModbusCommService;


namespace BrariDex.GeneralInfo
{
    public class GeneralInfoPollThread
    {
        #region Private Fields
        private readonly IModbusComm _modbusComm;
        #endregion

        #region Public Delegates
        public delegate void DataEventHandler(GeneralInfoData data);
        #endregion

        #region Public Events
        #region OnDataEvent
        /// <summary>
        /// Each handler list is touched only under its own lock. The Do methods copy the delegate
        /// under the lock and invoke it outside, so a handler can subscribe or unsubscribe without
        /// deadlock.
        /// </summary>
        private readonly object _onDataEventLock = new object();
        private event DataEventHandler _onDataEvent;

        public event DataEventHandler OnDataEvent
        {
            add
            {
                lock(_onDataEventLock)
                {
                    _onDataEvent += value;
                }
            }
            remove
            {
                lock(_onDataEventLock)
                {
                    _onDataEvent -= value;
                }
            }
        }
        #endregion

        #region OnCommErrorEvent
        private readonly object _onCommErrorEventLock = new object();
        private event EventHandler _onCommErrorEvent;

        public event EventHandler OnCommErrorEvent
        {
            add
            {
                lock (_onCommErrorEventLock)
                {
                    _onCommErrorEvent += value;
                }
            }
            remove
            {
                lock (_onCommErrorEventLock)
                {
                    _onCommErrorEvent -= value;
                }
            }
        }
        #endregion
        #endregion

        #region Private Fields
        private readonly object _StopLock = new object();
        private int _intervalMs;
        private Thread _Thread;
        /// <summary>
        /// Starts true, so a fresh instance reads as stopped and Start is allowed.
        /// </summary>
        private bool _Stopped = true;
        private bool _Stopping;
        #endregion

        #region Constructor
        public GeneralInfoPollThread(IModbusComm modbusComm)
        {
            this._modbusComm = modbusComm;
        }
        #endregion

        #region Public Methods
        public bool Stopped
        {
            get
            {
                lock (_StopLock)
                {
                    return _Stopped;
                }
            }
        }

        private bool Stopping
        {
            get
            {
                lock (_StopLock)
                {
                    return _Stopping;
                }
            }
        }

        /// <summary>
        /// Throws if the previous thread has not finished. Each call builds a new Thread object,
        /// which is a foreground thread because IsBackground is left unset.
        /// </summary>
        public void Start(ThreadPriority threadPriority, int intervalMs)
        {
            if (!Stopped)
            {
                throw new Exception("Thread is already running.");
            }
            _intervalMs = intervalMs;
            // Any earlier stop request is cleared here, before the thread runs, so the same
            // instance can be started again after Stop and a Stop that follows at once is kept.
            lock (_StopLock)
            {
                _Stopping = false;
            }
            _Thread = new Thread(ThreadWork);
            _Thread.Priority = threadPriority;
            _Thread.Start();
        }

        /// <summary>
        /// Sets the flag only and returns at once; callers poll Stopped to learn when the loop has
        /// exited.
        /// </summary>
        public void Stop()
        {
            lock (_StopLock)
            {
                _Stopping = true;
            }
        }
        #endregion

        #region Event_Handlers
        #region OnDataEvent
        protected virtual void DoDataEvent(GeneralInfoData data)
        {
            DataEventHandler dataEventHandler;
            lock (_onDataEventLock)
            {
                dataEventHandler = _onDataEvent;
            }
            if (dataEventHandler != null)
            {
                dataEventHandler(data);
            }
        }
        #endregion

        #region OnCommErrorEvent
        protected virtual void DoErrorEvent(EventArgs e)
        {
            EventHandler onErrorEvent;
            lock (_onCommErrorEventLock)
            {
                onErrorEvent = _onCommErrorEvent;
            }
            if (onErrorEvent != null)
            {
                onErrorEvent(this, e);
            }
        }
        #endregion
        #endregion

        #region Private Methods
        private void ThreadWork()
        {
            GeneralInfoData data = new GeneralInfoData();
            var comErr = false;
            try
            {
                // Stopped is cleared here rather than in Start, so it turns false only once this
                // thread is actually running.
                lock (_StopLock)
                {
                    _Stopped = false;
                }
                while (!Stopping)
                {
                    try
                    {
                        // A false return from any read marks a communication error and leaves the
                        // loop; the finally below still sleeps one interval first, because
                        // Stopping is not set.
                        if (!_modbusComm.ReadSerialNumber(out data.SerialNumber))
                        {
                            comErr = true;
                            break;
                        }
                        
                        // Stopping is checked again before each later read, so a stop request
                        // skips the rest of the cycle.
                        if (!Stopping)
                        {
                            if (!_modbusComm.ReadBootVersion(out data.BootVersion))
                            {
                                comErr = true;
                                break;
                            }
                        }

                        if (!Stopping)
                        {
                            if (!_modbusComm.ReadAppVersion(out data.FirmwareVersion))
                            {
                                comErr = true;
                                break;
                            }
                        }

                        if (!Stopping)
                        {
                            FH950Languages.eLanguageID language;
                            if (_modbusComm.ReadActiveLanguage(out language))
                            {
                                data.InstrumentLanguageID = (Int16)language;
                            }
                            else
                            {
                                comErr = true;
                                break;
                            }
                        }

                        if (!Stopping)
                        {
                            if(!_modbusComm.ReadTime(out data.InstrumentTime))
                            {
                                comErr = true;
                                break;
                            }
                        }

                        // Reached even when a stop request skipped later reads. Fields not read
                        // this cycle then keep their values from the previous cycle, or their
                        // defaults on the first cycle.
                        DoDataEvent(data);
                    }

                    catch { }
                    finally
                    {
                        // Exceptions from reads or from data handlers are caught just above and do
                        // not end the loop. The sleep is skipped once a stop is requested, but a
                        // stop that arrives during the sleep waits out the rest of it, which is up
                        // to 1000 ms with the model's interval.
                        if (!Stopping)
                        {
                            Thread.Sleep(_intervalMs);
                        }
                    }
                }
            }
            finally
            {
                // Runs on every exit from the loop, including a break for comErr, so Stopped is
                // set back before the error event is raised.
                lock (_StopLock)
                {
                    _Stopped = true;
                }
                
                if(comErr)
                    DoErrorEvent(EventArgs.Empty);

            }

        }
        #endregion
    }
}
