/*
 * Exercises the restore plug-in, the Android device and backup managers and the scan callbacks,
 * against a stub that reads phones from a folder named by the STUB_DEVICES environment variable.
 * Phones builds that folder, and the tests then drive the plug-in through its MEF export or the
 * shared singleton instances. Events and callbacks are gathered into lists and compared with the
 * exact reports expected. Because the environment variable and the singletons are process-wide,
 * each test sets up the phones it needs before touching them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using AppDataRestore;
using TS.Foundation;
using TS.Foundation.Data;
using TS.Foundation.Data.AndroidBackup;
using TS.Foundation.Data.Restore;
using TS.Foundation.Enums;
using Xunit;

// The plug-in keeps its state in singletons and the engine, so these tests run one after another.
public unsafe class RestorePluginTests
{
    static IAppDataRestore Compose()
    {
        // The export comes from a MEF catalog of the plug-in assembly, so the test runs the same
        // lookup a host would.
        return new CompositionContainer(new AssemblyCatalog(typeof(iOSAppDataRestore).Assembly)).GetExportedValue<IAppDataRestore>();
    }

    /// <summary>
    /// A folder of phones for STUB_DEVICES, each file given as "SERIAL/path".
    /// </summary>
    static string Phones(params string[] files)
    {
        // Each call creates a fresh temporary root, so phones left by an earlier test are not
        // seen.
        string devices = Directory.CreateTempSubdirectory().FullName;
        foreach (string file in files)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(devices, file)));
            // Every file's content is its own relative path, so its size is that path's length.
            // "R58M123/WhatsApp/Media/a.jpg" is 28 bytes.
            File.WriteAllText(Path.Combine(devices, file), file);
        }
        // This replaces any earlier folder for the whole process. Calling Phones() with no files
        // leaves no phones connected.
        Environment.SetEnvironmentVariable("STUB_DEVICES", devices);
        return devices;
    }

    [Fact]
    public void RestoreLineReportsEachFileToTheSingletonAndClosesItsData()
    {
        // The backup folder holds two files, which is why progress counts to 2.
        string backup = Directory.CreateTempSubdirectory().FullName;
        File.WriteAllText(Path.Combine(backup, "chat.db"), "x");
        File.WriteAllText(Path.Combine(backup, "photo.jpg"), "y");
        var progress = new List<string>();
        iOSAppDataRestore events = AppDataRestoreSingleton.Instance();
        events.RestoreProgressEvent_Start += (sender, e) => progress.Add("start " + e.Message);
        events.RestoreProgressEvent_Changed += (sender, e) => progress.Add("changed " + e.Message);
        events.RestoreProgressEvent_End += (sender, e) => progress.Add("end " + e.Message);
        IAppDataRestore restore = Compose();

        restore.SetRestoreParams(new RestoreAppDataParams { BackupFolder = backup });
        Assert.Equal(0, restore.RestoreLine().restore_status);
        // Start reports 0 of the total, each file moves the counter with its name, and end repeats
        // the final count.
        Assert.Equal(new[] { "start 0/2", "changed 1/2 chat.db", "changed 2/2 photo.jpg", "end 2/2" }, progress);
        restore.CloseDBFiles();
        // The second CloseDBFiles call checks that closing twice does not throw.
        restore.CloseDBFiles();

        progress.Clear();
        restore.SetRestoreParams(new RestoreAppDataParams { BackupFolder = Path.Combine(backup, "missing") });
        // A folder that does not exist gives a nonzero status, and no progress event is raised.
        Assert.NotEqual(0, restore.RestoreLine().restore_status);
        Assert.Empty(progress);
    }

    [Fact]
    public void RestoredDataReachesSubscribersOfTheSingleton()
    {
        var received = new List<(AppDataRestoreType, int)>();
        AppDataRestoreSingleton.Instance().RestoreDataDelegateEvent += (type, files) => received.Add((type, files.Count));
        ((iOSAppDataRestore)Compose()).OnRestoreData(AppDataRestoreType.Line, new List<RestoredFileInfoWrapper> { new RestoredFileInfoWrapper() });
        // OnRestoreData on the composed export reaches handlers added to the singleton, with the
        // file list's count intact.
        Assert.Equal(new[] { (AppDataRestoreType.Line, 1) }, received);
    }

    [Fact]
    public void DeviceManagerReportsEachPhoneWhileListening()
    {
        Phones("R58M123/WhatsApp/a.txt", "EMU5554/Line/b.txt");
        var states = new List<string>();
        AndroidDeviceManagerImpl devices = AndroidDeviceManagerSingleton.Instance();
        devices.AndroidDeviceStateChangedEvent += (sender, e) => states.Add(e.Info);

        Assert.Equal(0, devices.StartAndroidDeviceAdbServer(true));
        // Each phone is reported as its serial, a tab and "device". They are sorted because
        // arrival order is not fixed.
        Assert.Equal(new[] { "EMU5554\tdevice", "R58M123\tdevice" }, states.OrderBy(state => state));
        Assert.Equal(0, devices.InstallAndroidDeviceDriver());
        Assert.Equal(0, devices.KillAndroidDeviceDriverInstaller());
        devices.StopListenAndroidDevice();
        states.Clear();
        // After StopListenAndroidDevice, starting again reports both phones a second time.
        Assert.Equal(0, devices.StartAndroidDeviceAdbServer(true));
        Assert.Equal(2, states.Count);
        devices.StopListenAndroidDevice();
        Assert.Equal(0, devices.AdbKillOtherADB());
    }

    [Fact]
    public void PackageScanReportsEachTypeAndKeepsTheLastInfo()
    {
        string devices = Phones("R58M123/WhatsApp/a.txt");
        var reports = new List<string>();
        DataRecoveryApi.DataRecoveryApi scan = DataRecoveryApi.DataRecoveryApi.Instance();
        scan.ScanCallback = (type, info, length) => reports.Add($"{type} {info}");
        scan.AddScanType(EnumScanType.WhatsApp);
        scan.AddScanType(EnumScanType.Line);
        scan.AddFileFinish();

        string whatsapp = Path.Combine(devices, "R58M123", "WhatsApp");
        // Each scan type is reported in the order it was added: a found folder gives its path, and
        // a missing one gives "nothing found". A finish report with empty info comes last.
        Assert.Equal(new[] { $"BACKUP_FILE_PATH WhatsApp: {whatsapp}", "BACKUP_FILE_PATH Line: nothing found", "FILE_PARSE_FINISHED " }, reports);
        PackageDataAnalysis analysis = PackageDataAnalysisSingleton.Instance();
        // GetDBInfo and GetInfoSize give the bytes of the last report with info, read here as
        // UTF-8.
        Assert.Equal("Line: nothing found", Marshal.PtrToStringUTF8((IntPtr)analysis.GetDBInfo(), analysis.GetInfoSize()));
        // The finish report sets the exit flag, as CallbackOfAnotherTypeLeavesTheExitFlag also
        // shows.
        Assert.True(analysis.GetExitFlag());
        Assert.Equal(0, scan.StopScan());
        // StopScan clears ScanCallback, so later reports go nowhere.
        Assert.Null(scan.ScanCallback);
        scan.Uninit();
    }

    [Fact]
    public void StopEndsOnlyARunningParse()
    {
        Phones();
        IAppDataRestore restore = Compose();
        PackageDataAnalysis analysis = PackageDataAnalysisSingleton.Instance();
        DataRecoveryApi.DataRecoveryApi scan = DataRecoveryApi.DataRecoveryApi.Instance();
        foreach (bool running in new[] { true, false })
        {
            int reports = 0;
            // Clearing the exit flag before Stop makes the parse look like it is still running.
            // Either way, Stop must leave the flag set.
            scan.ScanCallback = (type, info, length) =>
            {
                reports++;
                analysis.SetExitFlag(!running);
                restore.Stop();
                Assert.True(analysis.GetExitFlag());
            };
            scan.AddScanType(EnumScanType.WhatsApp);
            scan.AddScanType(EnumScanType.Line);
            scan.AddFileFinish();
            // When the parse was running, Stop cuts it short and only two of the three reports
            // arrive. When the flag was already set, all three arrive.
            Assert.Equal(running ? 2 : 3, reports);
            scan.Uninit();
        }
    }

    [Fact]
    public void CallbackOfAnotherTypeLeavesTheExitFlag()
    {
        PackageDataAnalysis analysis = PackageDataAnalysisSingleton.Instance();
        analysis.SetExitFlag(false);
        // A callback type other than FILE_PARSE_FINISHED must leave the exit flag as it was.
        Module1.CallbackFuction_fun((CallbackTypeExtend)7, null, 0);
        Assert.False(analysis.GetExitFlag());
        Module1.CallbackFuction_fun(CallbackTypeExtend.FILE_PARSE_FINISHED, null, 0);
        Assert.True(analysis.GetExitFlag());
    }

    [Fact]
    public void AndroidBackupAnalysisForwardsUntilStopped()
    {
        var reports = new List<string>();
        AndroidBackupAnalysisImpl analysis = AndroidBackupAnalysisImpl.Instance();
        analysis.ScanCallback = (type, info, length) => reports.Add(info);
        // The bytes are pinned and end in a NUL, and the length passed excludes that NUL.
        fixed (byte* info = Encoding.UTF8.GetBytes("ok\0"))
        {
            Module1.ScanCallbackFuction((TSDataPackageCallbackType)0, (sbyte*)info, 2);
            Assert.Equal(0, analysis.StopScan());
            Assert.Null(analysis.ScanCallback);
            // After StopScan this second report has no callback to reach, so reports holds a
            // single "ok".
            Module1.ScanCallbackFuction((TSDataPackageCallbackType)0, (sbyte*)info, 2);
        }
        Assert.Equal(new[] { "ok" }, reports);
    }

    [Fact]
    public void ToCSharpStringDecodesUtf8UpToTheFirstNul()
    {
        fixed (byte* text = Encoding.UTF8.GetBytes("héllo\0rest"))
        {
            // 65001 is the UTF-8 code page. Decoding stops at the first NUL, so "rest" is dropped
            // and the accented character survives.
            Assert.Equal("héllo", StringConverter.ToCSharpString((sbyte*)text, 65001));
        }
        Assert.Null(StringConverter.ToCSharpString(null, 65001));
    }

    [Fact]
    public void ModuleUninitializerRunsNewestHandlerFirst()
    {
        var order = new List<int>();
        Module1.RegisterModuleUninitializer((sender, e) => order.Add(1));
        Module1.RegisterModuleUninitializer((sender, e) => order.Add(2));
        // Invoking the private unload handler on the shared uninitializer stands in for the domain
        // unloading. The handler registered last runs first.
        typeof(CrtImplementationDetails.ModuleUninitializer).GetMethod("SingletonDomainUnload", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
            .Invoke(CrtImplementationDetails.ModuleUninitializer._ModuleUninitializer, new object[] { null, EventArgs.Empty });
        Assert.Equal(new[] { 2, 1 }, order);
    }

    [Fact]
    public void ManagerBacksUpAndRestoresTheAppWithEvents()
    {
        string devices = Phones("R58M123/WhatsApp/Media/a.jpg", "R58M123/WhatsApp/Databases/msgstore.db");
        string local = Directory.CreateTempSubdirectory().FullName;
        var events = new List<string>();
        var manager = new AndroidBackupAndRestoreManagerImpl();
        manager.AndroidDeviceBackupAndRestoreBaseEvent += (sender, e) => events.Add($"{e.Type} {e.Info}");
        // Empty strings are passed to InitBackupAndRestore, and the calls below still succeed.
        manager.InitBackupAndRestore("", "", "");

        Assert.Equal("R58M123/WhatsApp/Media/a.jpg".Length, manager.GetWhatsappMediaSize("R58M123"));
        long time = 0, size = 0;
        Assert.Equal(0, manager.GetWhatsappLastBackupInfo("R58M123", ref time, ref size));
        // The last backup time is msgstore.db's last write time in Unix seconds. Size is filled
        // but not checked.
        Assert.Equal(new DateTimeOffset(File.GetLastWriteTimeUtc(Path.Combine(devices, "R58M123/WhatsApp/Databases/msgstore.db"))).ToUnixTimeSeconds(), time);
        // Files are listed relative to the phone's serial folder, and sorted because their order
        // is not fixed.
        Assert.Equal(new[] { "WhatsApp/Databases/msgstore.db", "WhatsApp/Media/a.jpg" }, manager.GetWhatsappFiles("R58M123").OrderBy(file => file));
        Assert.Equal(0, manager.BackupAndroidApp("R58M123", local, "", "", "", AppType.WhatsApp, false));
        // The copied file keeps the content Phones wrote, so the text shows it came from this
        // phone.
        Assert.Equal("R58M123/WhatsApp/Media/a.jpg", File.ReadAllText(Path.Combine(local, "WhatsApp/Media/a.jpg")));
        Assert.True(manager.IsWhatsappActive(AppType.WhatsApp, local));
        Assert.Equal(3, events.Count);
        // Three events are raised, and the last one reports both files done.
        Assert.Equal("BACKUP_RESTORE_FINISHED 2/2", events[2]);

        File.Delete(Path.Combine(devices, "R58M123/WhatsApp/Media/a.jpg"));
        // Restore copies the local backup back onto the phone, bringing back the file deleted just
        // before.
        Assert.Equal(0, manager.RestoreAndroidApp("R58M123", local, "", "", "", AppType.WhatsApp, false));
        Assert.True(File.Exists(Path.Combine(devices, "R58M123/WhatsApp/Media/a.jpg")));
        manager.UninitBackupAndRestore();
    }

    [Fact]
    public void ManagerRefusesAPhoneThatIsNotConnected()
    {
        Phones("R58M123/WhatsApp/Media/a.jpg");
        string local = Directory.CreateTempSubdirectory().FullName;
        var manager = new AndroidBackupAndRestoreManagerImpl();
        long time = 5, size = 6;
        // "OTHER" has no folder under STUB_DEVICES, so every call for it fails with a nonzero
        // result.
        Assert.NotEqual(0, manager.BackupAndroidApp("OTHER", local, "", "", "", AppType.WhatsApp, false));
        Assert.NotEqual(0, manager.GetWhatsappLastBackupInfo("OTHER", ref time, ref size));
        // On failure the ref arguments keep their values of 5 and 6.
        Assert.Equal((5L, 6L), (time, size));
        Assert.NotEqual(0, manager.InstallOriginWhatsapp(AppType.WhatsApp, "OTHER"));
        // A refused backup writes nothing into the local folder.
        Assert.Empty(Directory.GetFileSystemEntries(local));
    }
}
