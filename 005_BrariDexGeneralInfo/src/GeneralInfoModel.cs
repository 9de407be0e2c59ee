/*
 * Wraps a GeneralInfoPollThread and an IModbusComm for the general-info screen. It forwards the
 * thread's data event as DataUpdated. It turns port status events into Connected, which raises
 * ConnectedChanged only when the value flips. The start and stop methods wait up to ten seconds
 * for the thread's Stopped flag to follow, and the write methods pause a running poll thread
 * around their Modbus write.
 */
using System;
using System.Threading;
using BrariDex.Infrastructure;
using BrariDex.Infrastructure.ConfigFile;
using BrariDex.ModbusCommService;


namespace BrariDex.GeneralInfo
{
    #region Public Structs
    /// <summary>
    /// One snapshot of instrument values, filled during a poll cycle; because it is a struct, each
    /// DataUpdated handler receives its own copy.
    /// </summary>
    public struct GeneralInfoData
    {
        public string SerialNumber;

        public float BootVersion;

        public float FirmwareVersion;

        /// <summary>
        /// An FH950Languages.eLanguageID stored as Int16; readers cast it back to the enum.
        /// </summary>
        public Int16 InstrumentLanguageID;

        public DateTime InstrumentTime;
    }
    #endregion

    #region Public Classes
    public class GeneralInfoModel : ModelBase
    {
      #region Private Fields
        private readonly IModbusComm _modbusComm;
        private readonly IConfigFile _configFile;

        /// <summary>
        /// Created once here and reused for every start and stop cycle.
        /// </summary>
        private GeneralInfoPollThread _thread;

        /// <summary>
        /// False until the first port status event arrives.
        /// </summary>
        private bool _connected;
      #endregion

      #region Constructor
        public GeneralInfoModel(IModbusComm modbusComm, IConfigFile configFile)
        {
            _configFile = configFile;
            _modbusComm = modbusComm;
            _modbusComm.OnPortStatusChanged += OnPortStatusChanged;

            _thread = new GeneralInfoPollThread(_modbusComm);
            _thread.OnDataEvent += OnDataUpdated;
            _thread.OnCommErrorEvent += OnThreadCommError;
        }
      #endregion

      #region Public Methods
        /// <summary>
        /// Start marks the thread as running only once ThreadWork begins, so this spins on
        /// Environment.TickCount for up to 10000 ms until Stopped turns false, then reports that.
        /// Polling runs at BelowNormal priority, 1000 ms apart, and an exception from Start is
        /// swallowed.
        /// </summary>
        public Boolean StartPollThread()
        {
            if(_thread.Stopped)
            {
                try
                {
                    _thread.Start(ThreadPriority.BelowNormal,1000);
                    int dieMs = Environment.TickCount + 10000;
                    while(Environment.TickCount < dieMs)
                    {
                        if(!_thread.Stopped)
                            break;
                    }
                }
                catch
                {
                }
            }
            return !_thread.Stopped;
        }

        /// <summary>
        /// Stop only sets a flag, which the thread sees between reads or after its current sleep,
        /// so this spins for up to 10000 ms until Stopped turns true. It returns true at once when
        /// the thread was not running.
        /// </summary>
        public Boolean StopPollThread()
        {
            try
            {
                _thread.Stop();
                Int32 dieMs = Environment.TickCount + 10000;
                while (Environment.TickCount < dieMs)
                {
                    if (_thread.Stopped)
                        break;
                }
            }
            catch
            {            
            }
            return _thread.Stopped;
        }

        public bool Connected
        {
            get
            {
                return _connected;
            }
            private set
            {
                if(_connected != value)
                {
                    _connected = value;
                    OnConnectedChanged();
                }
            }
        }
        #endregion

        #region OnModbusComm_EventHandlers
        /// <summary>
        /// Connected follows IsPortOpen as read when the event fires; repeated events with no
        /// change raise nothing.
        /// </summary>
        void OnPortStatusChanged(object sender, EventArgs evt)
        {
            var portOpen = _modbusComm.IsPortOpen;
            Connected = _modbusComm.IsPortOpen;
        }

        /// <summary>
        /// Returns false without writing when a running thread does not stop in time; otherwise it
        /// returns the WriteTime result. StartPollThread runs again whenever polling was on,
        /// whether or not the write succeeded.
        /// </summary>
        public Boolean SetDeviceTime(DateTime dt)
        {
            var rc = false;
            var running = !_thread.Stopped;
            if(running)
            {
                if(StopPollThread())
                {
                    rc = _modbusComm.WriteTime(dt);
                }

                StartPollThread();
            }
            else
            {
                rc = _modbusComm.WriteTime(dt);
            }
            
            return rc;
        }

        /// <summary>
        /// Same stop, write and restart sequence as SetDeviceTime, using WriteActiveLanguage.
        /// </summary>
        public Boolean SetInstLanguage(FH950Languages.eLanguageID languageID)
        {
            var rc = false;
            var running = !_thread.Stopped;
            if (running)
            {
                if (StopPollThread())
                {
                    rc = _modbusComm.WriteActiveLanguage(languageID);
                }

                StartPollThread();
            }
            else
            {
                rc = _modbusComm.WriteActiveLanguage(languageID);
            }

            return rc;
        }
        #endregion

        #region OnDataUpdated
        public event Action<GeneralInfoData> DataUpdated;

        /// <summary>
        /// Invoked from the poll thread, so DataUpdated handlers run there and not on the thread
        /// that created the model.
        /// </summary>
        protected virtual void OnDataUpdated(GeneralInfoData data)
        {
            if (DataUpdated != null)
            {
                DataUpdated(data);    
            }
        }
        #endregion

        #region OnThreadCommError
        private void OnThreadCommError(object sender, EventArgs e)
        {
        }
        #endregion

        #region OnConnectedChanged
        public event Action ConnectedChanged;

        protected virtual void OnConnectedChanged()
        {
            if (ConnectedChanged != null)
            {
                ConnectedChanged();
            }
        }
        #endregion
    } 
    #endregion
}
