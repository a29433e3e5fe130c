// Stand-in for the vendor's native engine and the phones it drives, which are not part of this
// repository: the entry points that the managed half calls, doing plain work on folders.
// The phones: the environment variable STUB_DEVICES names a folder; each subfolder is one connected
// Android phone, named by its serial, and holds what its storage holds. Unset: no phone is connected.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using AppDataRestore;
using TS.Foundation;
using TS.Foundation.Data.AndroidBackup;
using TS.Foundation.Enums;

/// <summary>
/// The parameter block of a restore: the backup folder as UTF-8 and the progress callback.
/// </summary>
internal unsafe struct TSRestoreParams
{
    public sbyte* backup_folder;
    public delegate*<TSRestoreProgressType, sbyte*, int, int> progress_callback;
}

internal static unsafe class NativeMethods
{
    static string Devices => Environment.GetEnvironmentVariable("STUB_DEVICES");

    static string[] Phones()
    {
        return Devices != null && Directory.Exists(Devices) ? Directory.GetDirectories(Devices) : new string[0];
    }

    /// <summary>
    /// The folder of the connected phone with that serial, or null.
    /// </summary>
    static string Phone(string serial)
    {
        return Phones().FirstOrDefault(phone => Path.GetFileName(phone) == serial);
    }

    /// <summary>
    /// The text as a NUL-terminated UTF-8 buffer that the caller frees with FreeCoTaskMem.
    /// </summary>
    static sbyte* Utf8(string text, out int length)
    {
        length = Encoding.UTF8.GetByteCount(text);
        return (sbyte*)Marshal.StringToCoTaskMemUTF8(text);
    }

    /* Restore of Line data: reports start, each file of the backup folder and end. */
    internal static int RestoreLine(TSRestoreParams* pParams)
    {
        string folder = Marshal.PtrToStringUTF8((IntPtr)pParams->backup_folder);
        if (!Directory.Exists(folder))
        {
            return 2;
        }
        string[] files = Directory.GetFiles(folder, "*", SearchOption.AllDirectories);
        Array.Sort(files, StringComparer.Ordinal);
        Progress(pParams, TSRestoreProgressType.RESTORE_PROGRESS_START, $"0/{files.Length}");
        for (int i = 0; i < files.Length; i++)
        {
            Progress(pParams, TSRestoreProgressType.RESTORE_PROGRESS_CHANGED, $"{i + 1}/{files.Length} {Path.GetRelativePath(folder, files[i])}");
        }
        Progress(pParams, TSRestoreProgressType.RESTORE_PROGRESS_END, $"{files.Length}/{files.Length}");
        return 0;
    }

    static void Progress(TSRestoreParams* pParams, TSRestoreProgressType type, string text)
    {
        sbyte* info = Utf8(text, out int length);
        pParams->progress_callback(type, info, length);
        Marshal.FreeCoTaskMem((IntPtr)info);
    }

    /* ADB: no driver is needed on this system, and no other ADB server runs on it. */
    static FileSystemWatcher s_listener;

    internal static int StartAdbServer(bool killOther)
    {
        if (s_listener != null || Devices == null || !Directory.Exists(Devices))
        {
            return 0;
        }
        foreach (string phone in Phones())
        {
            ReportDevice(Path.GetFileName(phone), "device");
        }
        s_listener = new FileSystemWatcher(Devices) { NotifyFilter = NotifyFilters.DirectoryName };
        s_listener.Created += (sender, e) => ReportDevice(e.Name, "device");
        s_listener.Deleted += (sender, e) => ReportDevice(e.Name, "offline");
        s_listener.EnableRaisingEvents = true;
        return 0;
    }

    static void ReportDevice(string serial, string state)
    {
        sbyte* info = Utf8($"{serial}\t{state}", out int length);
        Module1.AndroidDeviceListenCallback(info, length);
        Marshal.FreeCoTaskMem((IntPtr)info);
    }

    internal static void StopListenAndroidDevice()
    {
        s_listener?.Dispose();
        s_listener = null;
    }

    internal static void AdbKillDaemon(long processId) { }

    internal static int InstallAndroidDriver() { return 0; }

    internal static void KillInstallDriver() { }

    /* The package scan: finds each requested app's folder on the phones. */
    static readonly List<EnumScanType> s_scanTypes = new List<EnumScanType>();
    static bool s_stopPackage;
    // The last BACKUP_FILE_PATH text, kept until UninitPackageData: PackageDataAnalysis holds it.
    static sbyte* s_packageInfo;

    internal static int AddTypeNeedScan(EnumScanType type)
    {
        s_scanTypes.Add(type);
        return 0;
    }

    internal static void AddPackageFileFinish()
    {
        s_stopPackage = false;
        foreach (EnumScanType type in s_scanTypes.ToArray())
        {
            if (s_stopPackage)
            {
                break;
            }
            string[] found = Phones().Select(phone => Path.Combine(phone, type.ToString())).Where(Directory.Exists).ToArray();
            Marshal.FreeCoTaskMem((IntPtr)s_packageInfo);
            s_packageInfo = Utf8($"{type}: {(found.Length == 0 ? "nothing found" : string.Join(", ", found))}", out int length);
            PackageReport(CallbackTypeExtend.BACKUP_FILE_PATH, s_packageInfo, length);
        }
        PackageReport(CallbackTypeExtend.FILE_PARSE_FINISHED, null, 0);
    }

    static void PackageReport(CallbackTypeExtend type, sbyte* info, int length)
    {
        Module1.CallbackFuction_fun(type, info, length);
        Module1.ScanCallbackFuction(type, info, length);
    }

    internal static int StopPackage()
    {
        s_stopPackage = true;
        return 0;
    }

    internal static void UninitPackageData()
    {
        s_scanTypes.Clear();
        Marshal.FreeCoTaskMem((IntPtr)s_packageInfo);
        s_packageInfo = null;
    }

    /* App backup and restore: the app's folder, named by its AppType, copied between the phone and
       a local folder. The phone's screen (password, restart, confirmation) is not rebuilt. */
    static AndroidBackupAndRestoreManagerImpl s_manager;
    static string s_cancelSerial;

    internal static void InitBackupAndRestore(string config, string log, string resource, AndroidBackupAndRestoreManagerImpl manager)
    {
        s_manager = manager;
    }

    internal static void UninitBackupAndRestore()
    {
        s_manager = null;
    }

    internal static int BackupAndroidApp(string serial, string localPath, string tempPath, string apkPath, string apkVersion, AppType appType, bool installOrgApk)
    {
        string phone = Phone(serial);
        return phone == null ? 1 : CopyApp(serial, Path.Combine(phone, appType.ToString()), Path.Combine(localPath, appType.ToString()));
    }

    internal static int RestoreAndroidApp(string serial, string localPath, string tempPath, string apkPath, string apkVersion, AppType appType, bool installOrgApk)
    {
        string phone = Phone(serial);
        return phone == null ? 1 : CopyApp(serial, Path.Combine(localPath, appType.ToString()), Path.Combine(phone, appType.ToString()));
    }

    /// <summary>
    /// Copies every file, reporting each and the end; CancelOperation for the serial stops it.
    /// </summary>
    static int CopyApp(string serial, string from, string to)
    {
        if (!Directory.Exists(from))
        {
            return 2;
        }
        s_cancelSerial = null;
        string[] files = Directory.GetFiles(from, "*", SearchOption.AllDirectories);
        Array.Sort(files, StringComparer.Ordinal);
        int copied = 0;
        for (; copied < files.Length && s_cancelSerial != serial; copied++)
        {
            string name = Path.GetRelativePath(from, files[copied]);
            Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(to, name)));
            File.Copy(files[copied], Path.Combine(to, name), true);
            ReportBackup(CallbackType.BACKUP_RESTORE_FILE, $"{copied + 1}/{files.Length} {name}");
        }
        ReportBackup(CallbackType.BACKUP_RESTORE_FINISHED, $"{copied}/{files.Length}");
        return copied == files.Length ? 0 : 3;
    }

    static void ReportBackup(CallbackType type, string text)
    {
        if (s_manager != null)
        {
            sbyte* info = Utf8(text, out int length);
            s_manager.RaiseBackupAndRestoreEvent(type, info, length);
            Marshal.FreeCoTaskMem((IntPtr)info);
        }
    }

    internal static void CancelOperation(string serial)
    {
        s_cancelSerial = serial;
    }

    internal static int InputBackupPassword(string serial, string password)
    {
        return Phone(serial) == null ? 1 : 0;
    }

    internal static void DeviceRestartCompleteNotification(string serial) { }

    internal static void WhetherContinueCurrentOperation(string serial, OperatorTypeAfterFail afterFail) { }

    internal static void RedisplayBackupRestoreConfirmUI(string serial) { }

    internal static bool IsWhatsappActive(AppType appType, string backupFolder)
    {
        string folder = Path.Combine(backupFolder, appType.ToString());
        return Directory.Exists(folder) && Directory.EnumerateFiles(folder, "*", SearchOption.AllDirectories).Any();
    }

    internal static int InstallOriginWhatsapp(AppType appType, string serial)
    {
        return Phone(serial) == null ? 1 : 0;
    }

    /// <summary>
    /// The files under a folder of the phone; none when the phone or the folder is not there.
    /// </summary>
    static IEnumerable<FileInfo> PhoneFiles(string serial, string folder)
    {
        string phone = Phone(serial);
        return phone != null && Directory.Exists(Path.Combine(phone, folder)) ? new DirectoryInfo(Path.Combine(phone, folder)).EnumerateFiles("*", SearchOption.AllDirectories) : new FileInfo[0];
    }

    internal static long GetWhatsappMediaSize(string serial)
    {
        return PhoneFiles(serial, "WhatsApp/Media").Sum(file => file.Length);
    }

    internal static int GetWhatsappLastBackupInfo(string serial, ref long timestamp, ref long backupSize)
    {
        FileInfo newest = PhoneFiles(serial, "WhatsApp/Databases").OrderByDescending(file => file.LastWriteTimeUtc).FirstOrDefault();
        if (newest == null)
        {
            return 1;
        }
        timestamp = new DateTimeOffset(newest.LastWriteTimeUtc).ToUnixTimeSeconds();
        backupSize = newest.Length;
        return 0;
    }

    internal static List<string> GetWhatsappFiles(string serial)
    {
        return PhoneFiles(serial, "WhatsApp").Select(file => Path.GetRelativePath(Phone(serial), file.FullName)).ToList();
    }
}
