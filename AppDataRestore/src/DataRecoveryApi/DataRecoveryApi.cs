/*
 * A lazily created, lock-guarded single DataRecoveryApi whose methods forward scan setup and
 * teardown to NativeMethods. The private constructor makes Instance() the only way to get one.
 */
using System;
using System.Threading;

using TS.Foundation.Enums;

namespace DataRecoveryApi
{
    public class DataRecoveryApi
    {
        private static object _objLock = new object();

        private static DataRecoveryApi _instance;

        public String LogFolder;
        public String TmpFolder;
        public StartScanCallBack ScanCallback;

        public void Uninit()
        {
            NativeMethods.UninitPackageData();
        }

        public int StopScan()
        {
            int nRet = NativeMethods.StopPackage();
            // Cleared only after StopPackage returns, so the callback stays set while the engine
            // stops. nRet is passed back unchanged.
            Instance().ScanCallback = null;
            return nRet;
        }

        public int AddScanType(EnumScanType third_type)
        {
            return NativeMethods.AddTypeNeedScan(third_type);
        }

        public void AddFileFinish()
        {
            NativeMethods.AddPackageFileFinish();
        }

        public static DataRecoveryApi Instance()
        {
            if (_instance == null)
            {
                // Monitor on _objLock does the job the Mutex does in the other singletons; the
                // inner null check prevents a second creation by a racing caller.
                Monitor.Enter(_objLock);
                try
                {
                    if(_instance == null)
                    {
                        _instance = new DataRecoveryApi();
                    }
                }
                finally
                {
                    Monitor.Exit(_objLock);
                }
            }
            return _instance;
        }

        private DataRecoveryApi()
        {

        }
    }
}
