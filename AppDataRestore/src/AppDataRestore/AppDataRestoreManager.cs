/*
 * Provides one shared AndroidDeviceManagerImpl through a mutex-guarded lazy singleton and wraps
 * native ADB and driver calls behind IAndroidDeviceManager. Device-state changes arrive from the
 * engine through RaiseAndroidDeviceListenEvent and go out as AndroidDeviceStateChangedEvent. Some
 * calls also write a line through _TSLog.TSLog_Write.
 */
using System;
using System.Threading;
using System.ComponentModel.Composition;

namespace AppDataRestore 
{
	using TS.Foundation;
	using TS.Foundation.Message.iOSDevice;

    public class AndroidDeviceManagerSingleton
    {
        /// <summary>
        /// Null until the first Instance() call; the double null check around _mut builds it only
        /// once.
        /// </summary>
        protected static AndroidDeviceManagerImpl _instance = null;
        protected static Mutex _mut = new Mutex();

        protected AndroidDeviceManagerSingleton()
        {

        }

        public static AndroidDeviceManagerImpl Instance()
        {
            if (_instance == null)
            {
                _mut.WaitOne();
                try
                {
                    if (_instance == null)
                    {
                        _instance = new AndroidDeviceManagerImpl();
                    }
                }
                finally
                {
                    _mut.ReleaseMutex();
                }
            }

            return _instance;
        }
    }

    /// <summary>
    /// Wraps the native Android device calls, logging through _TSLog.
    /// </summary>
    public class AndroidDeviceManagerImpl : AndroidDeviceManagerSingleton, TS.Foundation.IAndroidDeviceManager, IDisposable
    {
        /// <summary>
        /// A per-instance logger, created along with the object.
        /// </summary>
        private TSLog _TSLog = new TSLog();
        public virtual event TS.Foundation.Message.AndroidDevice.AndroidDeviceStateChangedBaseHandler AndroidDeviceStateChangedEvent;
        /// <summary>
        /// Drops the message when no handler is attached; the method is virtual so a subclass can
        /// filter it.
        /// </summary>
        protected virtual void raise_AndroidDeviceStateChangedEvent(object sender, TS.Foundation.Message.AndroidDevice.AndroidDeviceStateChangedBaseMessage e)
        {
             if (AndroidDeviceStateChangedEvent != null)
            {
                AndroidDeviceStateChangedEvent(sender, e);
            }
        }

        /// <summary>
        /// The engine's device-state callback: raises AndroidDeviceStateChangedEvent with the
        /// decoded text and returns 0.
        /// </summary>
        public unsafe int RaiseAndroidDeviceListenEvent(sbyte* info, int info_len)
        {
            raise_AndroidDeviceStateChangedEvent(this, new TS.Foundation.Message.AndroidDevice.AndroidDeviceStateChangedBaseMessage(StringConverter.ToCSharpString(info, 65001)));
            // The engine gets a constant 0, whatever the subscribers do.
            return 0;
        }

        /**  接口实现  **/
        public virtual void StopListenAndroidDevice()
        {
                _TSLog.TSLog_Write("AndroidDeviceManagerImpl::StopListenAndroidDevice() call ::AndStopListenDevice");
                // The log line is written before the native call, so it appears even if that call
                // fails.
                NativeMethods.StopListenAndroidDevice();
        }

        public virtual int InstallAndroidDeviceDriver()
        {
            return NativeMethods.InstallAndroidDriver();
        }

        public virtual int KillAndroidDeviceDriverInstaller()
        {
            // The result is fixed at 0; any outcome of the native call is not reported.
            NativeMethods.KillInstallDriver();
            return 0;
        }

       // 启动Android Adb Server，内部实现
        public virtual int StartAndroidDeviceAdbServer(bool KillOtherAdb)
        {
            // KillOtherAdb is forwarded unchanged, and the engine's int is returned.
            return NativeMethods.StartAdbServer(KillOtherAdb);
        }

        public virtual unsafe int AdbKillOtherADB()
        {
            // AdbKillDaemon gets 0L as its only argument. The method's result is fixed at 0, and
            // the log line records "void" as the return.
            NativeMethods.AdbKillDaemon(0L);
            _TSLog.TSLog_Write(string.Format("AndroidDeviceManagerImpl::AdbKillOtherADB() call ::AdbKillOtherADB, Fun return {0}", "void"));
            return 0;
        }

 

        #region IDisposeable
        /// <summary>
        /// Empty and virtual, left for subclasses to release their own resources.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }

}
