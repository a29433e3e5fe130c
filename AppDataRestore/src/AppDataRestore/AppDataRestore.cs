/*
 * Exposes app-data restore through lazily built process-wide singletons.
 * AppDataRestoreSingleton.Instance() creates one iOSAppDataRestore under a static mutex, and
 * PackageDataAnalysisSingleton does the same for PackageDataAnalysis. iOSAppDataRestore keeps the
 * caller's RestoreAppDataParams, runs RestoreLine through the engine, and republishes progress and
 * data through its events. Stop reaches the shared PackageDataAnalysis, whose exit flag decides
 * whether the engine's package work is actually stopped. PackageDataAnalysis also holds a pointer
 * and a length handed over by the engine for later readers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;

using System.Threading;

using DataRecoveryApi;



namespace AppDataRestore
{
    using TS.Foundation;
    using TS.Foundation.Enums;
    using TS.Foundation.Message.iOSDevice;
	using TS.Foundation.Data;
    using TS.Foundation.Data.Restore;

    public class AppDataRestoreSingleton
    {
        /// <summary>
        /// Shared by every caller of Instance(); it stays null until the first call.
        /// </summary>
        protected static iOSAppDataRestore _instance = null;
        protected static Mutex _mut = new Mutex();

        protected AppDataRestoreSingleton()
        {

        }

        public static iOSAppDataRestore Instance()
        {
            // The outer test skips the mutex once the instance exists. The second test inside the
            // lock stops two racing first callers from each building an object.
            if (_instance == null)
            {
                _mut.WaitOne();
                try
                {
                    if (_instance == null)
                    {
                        _instance = new iOSAppDataRestore();
                    }
                }
                finally
                {
                    // Sits in finally so the mutex is released even if the constructor throws.
                    _mut.ReleaseMutex();
                }
            }

            return _instance;
        }
    }

    [Export(typeof(IAppDataRestore))]
 
    public partial class iOSAppDataRestore : AppDataRestoreSingleton, IAppDataRestore, IDisposable
    {
        public virtual event RestoreProgressStartEvent RestoreProgressEvent_Start;
        /// <summary>
        /// Each raise_ helper drops its message when no handler is attached.
        /// </summary>
        protected virtual void raise_RestoreProgressEvent_Start(object sender, RestoreProgressMessageEventArgs e)
        {
            if (RestoreProgressEvent_Start != null)
            {
                RestoreProgressEvent_Start(sender, e);
            }
        }

        public virtual event RestoreProgressChangedEvent RestoreProgressEvent_Changed;
        protected virtual void raise_RestoreProgressEvent_Changed(object sender, RestoreProgressMessageEventArgs e)
        {
            if (RestoreProgressEvent_Changed != null)
            {
                RestoreProgressEvent_Changed(sender, e);
            }
        }

        public virtual event RestoreProgressEndEvent RestoreProgressEvent_End;
        protected virtual void raise_RestoreProgressEvent_End(object sender, RestoreProgressMessageEventArgs e)
        {
            if (RestoreProgressEvent_End != null)
            {
                RestoreProgressEvent_End(sender, e);
            }
        }

        public virtual event RestoreDataDelegate RestoreDataDelegateEvent;

        public void OnRestoreData(AppDataRestoreType appDataRestore, List<RestoredFileInfoWrapper> FilesInfo)
        {
            // The message always goes to the object from Instance(), not to this one. Handlers on
            // the singleton therefore receive it even when this method is called on another
            // instance.
            iOSAppDataRestore.Instance().raise_RestoreDataDelegateEvent(appDataRestore, FilesInfo);
        }

        private RestoreAppDataParams m_restoreAppDataParams;

        /// <summary>
        /// Holds the native parameter block from the latest RestoreLine call; each call overwrites
        /// it.
        /// </summary>
        unsafe private TSRestoreParams* m_pTSRestoreParams;

        unsafe public virtual RestoredFilesInfo RestoreLine()
        {
            RestoredFilesInfo _restoredFilesInfo = null;

            TSRestoreParams* pTSRestoreParams = CreateRestoreParams();
            // The engine's int status is the only result taken from this call.
            int nRestoreStatus = NativeMethods.RestoreLine(pTSRestoreParams);

            _restoredFilesInfo = new RestoredFilesInfo();
            // The returned RestoredFilesInfo has only restore_status set, whatever that status is.
            _restoredFilesInfo.restore_status = nRestoreStatus;

            // Stored only after the engine returns, so a throwing call leaves the previous pointer
            // in place.
            m_pTSRestoreParams = pTSRestoreParams;

            return _restoredFilesInfo;
        }

        public virtual RestoredFilesInfo RestoreKik()
        {
            return null; //Because we won't implement kik app data restore
        }

        public virtual RestoredFilesInfo RestoreViber()
        {
            return null; //Because we won't implement viber app data restore
        }

        public virtual RestoredFilesInfo RestoreWechat()
        {
            return null; //Because we won't implement wechat app data restore
        }

        public virtual void Stop()
        {
            // Acts on the shared PackageDataAnalysis; StopPackage runs only if its exit flag is
            // false.
            PackageDataAnalysis.Instance().OnStop();
        }

        public virtual void SetRestoreParams(RestoreAppDataParams _RestoreParams)
        {
            m_restoreAppDataParams = _RestoreParams;
        }

        public virtual void CloseDBFiles()
        {
            FreeRestoreData();
        }

        #region IDisposeable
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

    public class PackageDataAnalysisSingleton
    {
        protected static PackageDataAnalysis _instance = null;
        protected static Mutex _mut = new Mutex();

        protected PackageDataAnalysisSingleton()
        {

        }

        public static PackageDataAnalysis Instance()
        {
            if(_instance == null)
            {
		        _mut.WaitOne();
                try 
                {
				   if(_instance == null) 
                   {
					   _instance = new PackageDataAnalysis();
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

    public class PackageDataAnalysis : PackageDataAnalysisSingleton, IDisposable
    {
        /// <summary>
        /// True means there is nothing to stop. It is set true at construction and after
        /// StopPackage, so OnExit calls StopPackage at most once per SetExitFlag(false).
        /// </summary>
        bool m_ExitFlag;

        /// <summary>
        /// Points at memory supplied through CreateDBInfo. This class never allocates or frees it,
        /// so the buffer has to stay valid while callers of GetDBInfo use it.
        /// </summary>
        unsafe sbyte* m_pDBInfo;
        int m_InfoSize;

        /// <summary>
        /// The constructor is public, so objects besides the Instance() one can exist, each with
        /// its own flag and buffer pointer.
        /// </summary>
        public PackageDataAnalysis()
        {
            m_ExitFlag = true;
        }
       
        #region IDisposeable
        protected virtual void Dispose(bool disposing)
        {
            // Only the explicit Dispose path touches the engine; with disposing false nothing
            // happens.
            if (disposing)
            {
                // OnExit runs first, so pending package work is stopped before UninitPackageData.
                OnExit();
                NativeMethods.UninitPackageData();
            }      
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        public virtual void OnStop()
        {
            OnExit();
        }

        public void SetExitFlag(Boolean bExitFlag)
        {
            m_ExitFlag = bExitFlag;
        }

        public Boolean GetExitFlag()
        {
            return m_ExitFlag;
        }

        unsafe public sbyte* GetDBInfo()
        {
            return m_pDBInfo;
        }

        public int GetInfoSize()
        {
            return m_InfoSize;
        }

        /// <summary>
        /// Keeps the engine's buffer and its size as given, for GetDBInfo and GetInfoSize.
        /// </summary>
        unsafe public void CreateDBInfo(sbyte* info, int info_len)
        {
            m_pDBInfo = info;
            m_InfoSize = info_len;
        }
        protected virtual void OnExit()
        {
            // Example: after SetExitFlag(false), a first OnStop calls StopPackage and sets the
            // flag. A second OnStop, or a later Dispose, finds the flag true and skips the call.
            if (m_ExitFlag == false)
            {
                NativeMethods.StopPackage();
                m_ExitFlag = true;
            }
        }
    }
}
