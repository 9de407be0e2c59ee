using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Threading;

using BrariDex.Infrastructure;
using BrariDex.ModbusCommService;

using System.Drawing;
using System.Drawing.Imaging;

namespace BrariDex.ScreenCapture
{
    /// <summary>
    /// Runs one capture pass over the given languages on a worker thread and raises its events on
    /// the dispatcher of the thread that created it.
    /// </summary>
    public class ScreenCaptureThread
    {
        public delegate void ImageCaptureStartHandler(LanguageCheckItem language);
        public delegate void ImageCaptureDoneHandler(LanguageCheckItem language, Image screenCapture);
        public delegate void ErrorHandler(string errorMsg);

        public event ImageCaptureStartHandler OnImageCaptureStart;
        public event ImageCaptureDoneHandler OnImageCaptureDone;
        public event ErrorHandler OnError;

        private IModbusComm _modbusComm;
        private Dispatcher _dispatcher;
        private IEnumerable<LanguageCheckItem> _languages;
        // if non-null, then a worker thread has been created
        private Thread _Thread;
        private readonly Object _StopLock = new Object();
        private bool _Stopped = true;
        private bool _Stopping;

        public ScreenCaptureThread()
        {
            // Events are marshalled to this dispatcher, so the instance must be created on the UI
            // thread.
            _dispatcher = Dispatcher.CurrentDispatcher;
        }

        // true if the thread has been stopped or has yet to have been started, otherwise false.
        public Boolean Stopped
        {
            get
            {
                lock (_StopLock)
                {
                    return _Stopped;
                }
            }
        }

        private Boolean Stopping
        {
            get
            {
                lock (_StopLock)
                {
                    return _Stopping;
                }
            }
        }

        //
        // Start the thread reading the FH device's screen capture data and generating corresponding Images.
        //
        public void Start(IModbusComm modbusComm, IEnumerable<LanguageCheckItem> languages, ThreadPriority threadPriority)
        {
            lock (_StopLock)
            {
                if (!_Stopped)
                {
                    throw new Exception("Thread is already running.");
                }
                _Stopped = false;
            }

            _modbusComm = modbusComm;
            _languages = languages;

            // With no languages, no thread starts, no transfer events are raised, and the device
            // language is left alone.
            if (_languages.Count() == 0)
            {
                lock (_StopLock)
                {
                    _Stopped = true;
                }
            }
            else
            {
                // start off a thread to get the image readings, so as not to block the current GUI thread.
                _Thread = new Thread(ThreadWork);
                _Thread.Priority = threadPriority;
                _Thread.Start();
            }
        }

        public void Stop()
        {
            lock (_StopLock)
            {
                // Honoured only after the current language's image has been delivered, since the
                // flag is checked once per loop.
                _Stopping = true;
            }
        }


        protected virtual void DoImageCaptureStart(LanguageCheckItem language)
        {
            if (OnImageCaptureStart == null) return;

            if (!_dispatcher.CheckAccess())
            {
                Object[] args = { language };
                // Invoke is synchronous: the worker waits here until the UI handler returns, so
                // events arrive in order.
                _dispatcher.Invoke((Delegate)new ImageCaptureStartHandler(DoImageCaptureStart), args);
            }
            else
            {
                OnImageCaptureStart(language);
            }
        }

        protected virtual void DoImageCaptureDone(LanguageCheckItem language, Image screenCapture)
        {
            if (OnImageCaptureDone == null) return;

            if (!_dispatcher.CheckAccess())
            {
                Object[] args = { language, screenCapture };
                _dispatcher.Invoke((Delegate)new ImageCaptureDoneHandler(DoImageCaptureDone), args);
            }
            else
            {
                OnImageCaptureDone(language, screenCapture);
            }
        }

        protected virtual void DoError(string errorMsg)
        {
            if (OnError == null) return;

            if (!_dispatcher.CheckAccess())
            {
                Object[] args = { errorMsg };
                // This calls the event delegate directly instead of re-entering DoError. Either
                // way the handlers run on the UI thread.
                _dispatcher.Invoke((Delegate)new ErrorHandler(OnError), args);
            }
            else
            {
                OnError(errorMsg);
            }
        }


        //
        // Execute the Screen Image collection.  This code is meant to be executed on a non-UI thread.  The results are
        // returned to the UI thread
        //
        private void ThreadWork()
        {
            bool isSuccess = true;

            // Announced before the try block, so the progress display and the shutdown check see
            // the run from its start.
            _modbusComm.DoFileTransferStarting();
            // If reading the active language fails, the finally block writes this default value
            // back.
            FH950Languages.eLanguageID deviceLanguageID = default(FH950Languages.eLanguageID);

            try
            {
                lock (_StopLock)
                {
                    _Stopped = false;
                    _Stopping = false;
                }

                // Get the Active Language ID so that it can be restored at the end.
                if (!_modbusComm.ReadActiveLanguage(out deviceLanguageID))
                {
                    throw new Exception(Resources.ReadDeviceLanguageError);
                }

                // Capture a Screen Image for each language
                foreach (LanguageCheckItem language in _languages)
                {
                    // Notify that capture is starting.
                    DoImageCaptureStart(language);

                    // Set the language on the FH950 and ensure that the process succeeded
                    if (!_modbusComm.WriteActiveLanguage(language.ID))
                    {
                        throw new Exception(Resources.WriteDeviceLanguageError);
                    }

                    // Wait to ensure the language update has finished before trying to read the screen capture
                    Thread.Sleep(3000);

                    // Read the screen capture from the FH950 and ensure that the process succeeded
                    Image screenCapture;
                    if (!_modbusComm.ReadScreenBitmap(out screenCapture))
                    {
                        throw new Exception(Resources.ReadDeviceScreenBitmap);
                    }

                    // Notify that capture is done.
                    DoImageCaptureDone(language, screenCapture);

                    // only do this stuff once per user click
                    if (Stopping) break;
                }
            }
            catch (Exception err)
            {
                // The first failure ends the whole run. Images already delivered stay in the list.
                isSuccess = false;
                DoError(err.Message);
            }
            finally
            {
                try
                {
                    // Errors from restoring the language are swallowed so the stopped flag and the
                    // completion event always follow.
                    _modbusComm.WriteActiveLanguage(deviceLanguageID);
                }
                catch { }
                lock (_StopLock)
                {
                    // Set before DoFileTransferCompleted, so completion handlers see the thread as
                    // stopped and a new Start is accepted.
                    _Stopped = true;
                }
                _modbusComm.DoFileTransferCompleted(isSuccess);
            }
        }
    }
}
