// Stand-in for the host program's contract library TS.Foundation, which is not part of this
// repository: only the types and members that the plug-in uses, laid out where its usings look.
using System;
using System.Collections.Generic;
using TS.Foundation.Data;
using TS.Foundation.Data.AndroidBackup;
using TS.Foundation.Data.Restore;
using TS.Foundation.Enums;
using TS.Foundation.Message.AndroidDevice;
using TS.Foundation.Message.iOSDevice;

namespace TS.Foundation
{
    public interface IAppDataRestore
    {
        event RestoreProgressStartEvent RestoreProgressEvent_Start;
        event RestoreProgressChangedEvent RestoreProgressEvent_Changed;
        event RestoreProgressEndEvent RestoreProgressEvent_End;
        event RestoreDataDelegate RestoreDataDelegateEvent;
        RestoredFilesInfo RestoreLine();
        RestoredFilesInfo RestoreKik();
        RestoredFilesInfo RestoreViber();
        RestoredFilesInfo RestoreWechat();
        void Stop();
        void SetRestoreParams(RestoreAppDataParams _RestoreParams);
        void CloseDBFiles();
    }

    public interface IAndroidDeviceManager
    {
        event AndroidDeviceStateChangedBaseHandler AndroidDeviceStateChangedEvent;
        void StopListenAndroidDevice();
        int InstallAndroidDeviceDriver();
        int KillAndroidDeviceDriverInstaller();
        int StartAndroidDeviceAdbServer(bool KillOtherAdb);
        int AdbKillOtherADB();
    }

    public interface IAndroidBackupAndRestoreManager
    {
        event AndroidDeviceBackupAndRestoreBaseEventHandler AndroidDeviceBackupAndRestoreBaseEvent;
        void InitBackupAndRestore(string config, string log, string resource);
        void UninitBackupAndRestore();
        int BackupAndroidApp(string serialNum, string localPath, string tempPath, string apkPath, string apkVersion, AppType appType, bool installOrgApk);
        int RestoreAndroidApp(string serialNum, string localPath, string tempPath, string apkPath, string apkVersion, AppType appType, bool installOrgApk);
        int InputBackupPassword(string serialNum, string password);
        void DeviceRestartCompleteNotification(string serialNum);
        bool IsWhatsappActive(AppType appType, string backupFolder);
        int InstallOriginWhatsapp(AppType appType, string serialNum);
        void WhetherContinueCurrentOperation(string serialNum, OperatorTypeAfterFail afterFail);
        void RedisplayBackupRestoreConfirmUI(string serialNum);
        void CancelOperation(string serialNum);
        long GetWhatsappMediaSize(string serialNum);
        int GetWhatsappLastBackupInfo(string serialNum, ref long timestamp, ref long backupSize);
        List<string> GetWhatsappFiles(string serialNum);
    }

    public enum TSDataPackageCallbackType { }

    public enum CallbackTypeExtend { BACKUP_FILE_PATH, FILE_PARSE_FINISHED }

    public enum TSRestoreProgressType { RESTORE_PROGRESS_START, RESTORE_PROGRESS_CHANGED, RESTORE_PROGRESS_END }

    public delegate void StartScanCallBack(TSDataPackageCallbackType type, string info, int info_len);
}

namespace TS.Foundation.Enums
{
    public enum EnumScanType { WhatsApp, Line, Kik, Viber, Wechat }

    public enum AppDataRestoreType { WhatsApp, Line, Kik, Viber, Wechat }

    public delegate void StartScanCallBack(CallbackTypeExtend type, string info, int info_len);
}

namespace TS.Foundation.Message.AndroidDevice
{
    public delegate void AndroidDeviceStateChangedBaseHandler(object sender, AndroidDeviceStateChangedBaseMessage message);

    public delegate void AndroidDeviceBackupAndRestoreBaseEventHandler(object sender, AndroidDeviceBackupAndRestoreBaseMessage message);

    public class AndroidDeviceStateChangedBaseMessage : EventArgs
    {
        public AndroidDeviceStateChangedBaseMessage(string info) { Info = info; }
        public string Info { get; }
    }

    public class AndroidDeviceBackupAndRestoreBaseMessage : EventArgs
    {
        public AndroidDeviceBackupAndRestoreBaseMessage(CallbackType type, string info) { Type = type; Info = info; }
        public CallbackType Type { get; }
        public string Info { get; }
    }
}

namespace TS.Foundation.Message.iOSDevice
{
    public delegate void RestoreProgressStartEvent(object sender, RestoreProgressMessageEventArgs e);

    public delegate void RestoreProgressChangedEvent(object sender, RestoreProgressMessageEventArgs e);

    public delegate void RestoreProgressEndEvent(object sender, RestoreProgressMessageEventArgs e);

    public delegate void RestoreDataDelegate(AppDataRestoreType type, List<RestoredFileInfoWrapper> filesInfo);

    public class RestoreProgressMessageEventArgs : EventArgs
    {
        public RestoreProgressMessageEventArgs(string message) { Message = message; }
        public string Message { get; }
    }
}

namespace TS.Foundation.Data
{
    public class RestoredFilesInfo
    {
        public int restore_status;
    }

    public class RestoredFileInfoWrapper
    {
    }
}

namespace TS.Foundation.Data.Restore
{
    public class RestoreAppDataParams
    {
        public string BackupFolder { get; set; }
    }
}

namespace TS.Foundation.Data.AndroidBackup
{
    public enum AppType { WhatsApp }

    public enum OperatorTypeAfterFail { }

    public enum CallbackType { BACKUP_RESTORE_FILE, BACKUP_RESTORE_FINISHED }
}
