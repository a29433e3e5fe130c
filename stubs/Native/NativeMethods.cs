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
using TS.Foundation;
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
    static string[] Phones()
    {
        string devices = Environment.GetEnvironmentVariable("STUB_DEVICES");
        return devices != null && Directory.Exists(devices) ? Directory.GetDirectories(devices) : new string[0];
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
        string devices = Environment.GetEnvironmentVariable("STUB_DEVICES");
        if (s_listener != null || devices == null || !Directory.Exists(devices))
        {
            return 0;
        }
        foreach (string phone in Phones())
        {
            ReportDevice(Path.GetFileName(phone), "device");
        }
        s_listener = new FileSystemWatcher(devices) { NotifyFilter = NotifyFilters.DirectoryName };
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
}
