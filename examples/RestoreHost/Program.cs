// The host's part: composes the plug-in through MEF and runs its jobs in turn, printing each event
// and each result.
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Runtime.InteropServices;
using AppDataRestore;
using TS.Foundation;
using TS.Foundation.Data;
using TS.Foundation.Data.AndroidBackup;
using TS.Foundation.Data.Restore;
using TS.Foundation.Enums;

// Anything other than exactly three arguments prints usage and exits with 2.
if (args.Length != 3)
{
    Console.Error.WriteLine("usage: BACKUP_DIR SERIAL LOCAL_DIR");
    return 2;
}
string backupDir = args[0], serial = args[1], localDir = args[2];

// Restore of Line data; the plug-in sends its events to the singleton.
var container = new CompositionContainer(new AssemblyCatalog(typeof(iOSAppDataRestore).Assembly));
// GetExportedValue throws unless the plug-in assembly exports exactly one IAppDataRestore.
IAppDataRestore restore = container.GetExportedValue<IAppDataRestore>();
iOSAppDataRestore events = AppDataRestoreSingleton.Instance();
events.RestoreProgressEvent_Start += (sender, e) => Console.WriteLine($"restore start: {e.Message}");
events.RestoreProgressEvent_Changed += (sender, e) => Console.WriteLine($"restore progress: {e.Message}");
events.RestoreProgressEvent_End += (sender, e) => Console.WriteLine($"restore end: {e.Message}");
events.RestoreDataDelegateEvent += (type, files) => Console.WriteLine($"restored data: {type}, {files.Count} files");
// The parameters are set before RestoreLine, so the backup folder is in place when the run builds
// its parameter block.
restore.SetRestoreParams(new RestoreAppDataParams { BackupFolder = backupDir });
Console.WriteLine($"RestoreLine status: {restore.RestoreLine().restore_status}");
((iOSAppDataRestore)restore).OnRestoreData(AppDataRestoreType.Line, new List<RestoredFileInfoWrapper> { new RestoredFileInfoWrapper(), new RestoredFileInfoWrapper() });
restore.Stop();
restore.CloseDBFiles();
Console.WriteLine("restore stopped, DB files closed");

// The Android device manager.
AndroidDeviceManagerImpl devices = AndroidDeviceManagerSingleton.Instance();
// Tabs in the device text are printed as spaces.
devices.AndroidDeviceStateChangedEvent += (sender, e) => Console.WriteLine($"device: {e.Info.Replace('\t', ' ')}");
// true is passed as KillOtherAdb.
Console.WriteLine($"StartAndroidDeviceAdbServer: {devices.StartAndroidDeviceAdbServer(true)}");
Console.WriteLine($"InstallAndroidDeviceDriver: {devices.InstallAndroidDeviceDriver()}");
Console.WriteLine($"KillAndroidDeviceDriverInstaller: {devices.KillAndroidDeviceDriverInstaller()}");
devices.StopListenAndroidDevice();
Console.WriteLine($"AdbKillOtherADB: {devices.AdbKillOtherADB()}");

// The backup-package scan.
DataRecoveryApi.DataRecoveryApi scan = DataRecoveryApi.DataRecoveryApi.Instance();
// The callback is set before any type is added or the scan is finished, so reports produced during
// AddFileFinish reach it.
scan.ScanCallback = (type, info, length) => Console.WriteLine($"scan: {type} {info} ({length} bytes)");
Console.WriteLine($"AddScanType WhatsApp: {scan.AddScanType(EnumScanType.WhatsApp)}");
Console.WriteLine($"AddScanType Line: {scan.AddScanType(EnumScanType.Line)}");
// Both scan types must already be added at this point, since this call closes the list of what to
// scan.
scan.AddFileFinish();
PackageDataAnalysis analysis = PackageDataAnalysisSingleton.Instance();
unsafe
{
    // GetDBInfo returns a raw pointer, which is why the unsafe block is needed. PtrToStringUTF8
    // reads exactly GetInfoSize bytes instead of stopping at a terminator.
    Console.WriteLine($"DB info: {Marshal.PtrToStringUTF8((IntPtr)analysis.GetDBInfo(), analysis.GetInfoSize())} ({analysis.GetInfoSize()} bytes), exit flag {analysis.GetExitFlag()}");
}
Console.WriteLine($"StopScan: {scan.StopScan()}");
// Uninit follows StopScan, so the scan is stopped before its state is released.
scan.Uninit();
Console.WriteLine($"Android backup analysis StopScan: {AndroidBackupAnalysisImpl.Instance().StopScan()}");

// Backup and restore of the phone's WhatsApp.
var manager = new AndroidBackupAndRestoreManagerImpl();
manager.AndroidDeviceBackupAndRestoreBaseEvent += (sender, e) => Console.WriteLine($"backup/restore: {e.Type} {e.Info}");
// Init comes before every other manager call, and UninitBackupAndRestore below pairs with it.
manager.InitBackupAndRestore(AppContext.BaseDirectory, Path.GetTempPath(), AppContext.BaseDirectory);
Console.WriteLine($"WhatsApp media size: {manager.GetWhatsappMediaSize(serial)} bytes");
// Both start at 0 and keep that value if the call leaves them unset, so a failed lookup prints the
// start of the Unix epoch.
long time = 0, size = 0;
int result = manager.GetWhatsappLastBackupInfo(serial, ref time, ref size);
Console.WriteLine($"last backup: result {result}, time {time} ({DateTimeOffset.FromUnixTimeSeconds(time):u}), size {size} bytes");
Console.WriteLine($"WhatsApp files: {string.Join(", ", manager.GetWhatsappFiles(serial))}");
// Empty strings are passed for the apk path and version, and false for installOrgApk. Restore then
// uses the same localDir and temp path as backup.
Console.WriteLine($"BackupAndroidApp: {manager.BackupAndroidApp(serial, localDir, Path.GetTempPath(), "", "", AppType.WhatsApp, false)}");
Console.WriteLine($"RestoreAndroidApp: {manager.RestoreAndroidApp(serial, localDir, Path.GetTempPath(), "", "", AppType.WhatsApp, false)}");
manager.UninitBackupAndRestore();
return 0;
