/*
 * Managed front for a native Android app backup and restore engine. Each operation passes its
 * arguments to NativeMethods and returns the native result unchanged, with serialNum naming the
 * device. Messages flow the other way: the engine calls RaiseBackupAndRestoreEvent, which
 * republishes them as AndroidDeviceBackupAndRestoreBaseEvent. Nothing is buffered, so a handler
 * attached later misses earlier messages, and UninitBackupAndRestore closes the session. The three
 * info classes at the end form a parent-linked tree of files and folders with sizes and time
 * strings, filled in by whoever builds them.
 */
using System;
using System.Collections.Generic;

using System.IO;

using System.ComponentModel.Composition;

namespace AppDataRestore
{
    using TS.Foundation;
    using TS.Foundation.Message;
    using TS.Foundation.Message.iOSDevice;
    using TS.Foundation.Message.AndroidDevice;
    using TS.Foundation.Data;
    using TS.Foundation.Data.AndroidBackup;

    /// <summary>
    /// Android messaging-app backup and restore manager: each member calls into the engine, which
    /// reports back through RaiseBackupAndRestoreEvent once InitBackupAndRestore has handed it this
    /// manager.
    /// </summary>
    public class AndroidBackupAndRestoreManagerImpl : RestoreManagerBase, IAndroidBackupAndRestoreManager, IDisposable
    {

        /* EVENT RAISE */
        public virtual event TS.Foundation.Message.AndroidDevice.AndroidDeviceBackupAndRestoreBaseEventHandler AndroidDeviceBackupAndRestoreBaseEvent;
        /// <summary>
        /// With no subscriber the message is dropped, not queued. The method is virtual, so a
        /// subclass can intercept or filter messages before they reach handlers.
        /// </summary>
        protected virtual void raise_AndroidDeviceBackupAndRestoreBaseEvent(object sender, AndroidDeviceBackupAndRestoreBaseMessage e)
        {
            if (AndroidDeviceBackupAndRestoreBaseEvent != null)
            {
                AndroidDeviceBackupAndRestoreBaseEvent(sender, e);
            }
        }

        /// <summary>
        /// Native callback entry point: raises AndroidDeviceBackupAndRestoreBaseEvent with the type
        /// and the decoded text, and returns 0.
        /// </summary>
        unsafe public int RaiseBackupAndRestoreEvent(CallbackType type, sbyte* info, int info_len)
        {
            // info_len is not passed on, so how much of the buffer becomes text is left to
            // StringConverter.ToCSharpString. The sender seen by handlers is this manager, not the
            // engine.
            raise_AndroidDeviceBackupAndRestoreBaseEvent(this, new AndroidDeviceBackupAndRestoreBaseMessage(type, StringConverter.ToCSharpString(info, 65001)));
            // The engine gets 0 back in every case, whether or not any handler listened.
            return 0;
        }


        /// <summary>
        /// The config, log and resource paths go to the engine as given; nothing here checks them
        /// for null or existence.
        /// </summary>
        public virtual void InitBackupAndRestore(string config, string log, string resource)
        {
            NativeMethods.InitBackupAndRestore(config, log, resource, this);
        }

        /// <summary>
        /// Dispose does not call this, so code ending a session has to call it itself.
        /// </summary>
        public virtual void UninitBackupAndRestore()
        {
            NativeMethods.UninitBackupAndRestore();
        }

        /// <summary>
        /// Takes the same seven arguments as RestoreAndroidApp, in the same order. The engine's int
        /// is returned as is; localPath and tempPath are neither created nor checked here.
        /// </summary>
        public virtual int BackupAndroidApp(
            string serialNum,
            string localPath,
            string tempPath,
            string apkPath,
            string apkVersion,
            AppType appType,
            bool installOrgApk
            )
        {
            return NativeMethods.BackupAndroidApp(serialNum, localPath, tempPath, apkPath, apkVersion, appType, installOrgApk);
        }

        /// <summary>
        /// Mirror of BackupAndroidApp in the other direction; a failure comes back only as the
        /// engine's int, never as an exception.
        /// </summary>
        public virtual int RestoreAndroidApp(
            string serialNum,
            string localPath,
            string tempPath,
            string apkPath,
            string apkVersion,
            AppType appType,
            bool installOrgApk
            )
        {
            return NativeMethods.RestoreAndroidApp(serialNum, localPath, tempPath, apkPath, apkVersion, appType, installOrgApk);
        }

        /// <summary>
        /// The password string reaches the engine unaltered, paired with the device named by
        /// serialNum.
        /// </summary>
        public virtual int InputBackupPassword(
                string serialNum,
                string password
            )
        {
            return NativeMethods.InputBackupPassword(serialNum, password);
        }

        /// <summary>
        /// Tells the engine that this device has finished restarting; nothing is returned to the
        /// caller.
        /// </summary>
        public virtual void DeviceRestartCompleteNotification(string serialNum)
        {
            NativeMethods.DeviceRestartCompleteNotification(serialNum);
        }

        /// <summary>
        /// Asks about an app type and a backup folder only; no device serial is involved.
        /// </summary>
        public virtual bool IsWhatsappActive(AppType appType, string backupFolder)
        {
            return NativeMethods.IsWhatsappActive(appType, backupFolder);
        }

        public virtual int InstallOriginWhatsapp(AppType appType, string serialNum)
        {
            return NativeMethods.InstallOriginWhatsapp(appType, serialNum);
        }

        /// <summary>
        /// Hands the caller's OperatorTypeAfterFail choice for this device to the engine.
        /// </summary>
        public virtual void WhetherContinueCurrentOperation(string serialNum, OperatorTypeAfterFail afterFail)
        {
            NativeMethods.WhetherContinueCurrentOperation(serialNum, afterFail);
        }


        public virtual void RedisplayBackupRestoreConfirmUI(string serialNum)
        {
            NativeMethods.RedisplayBackupRestoreConfirmUI(serialNum);
        }

        /// <summary>
        /// Names only the operation for serialNum; work on other devices is not addressed by this
        /// call.
        /// </summary>
        public virtual void CancelOperation(string serialNum)
        {
            NativeMethods.CancelOperation(serialNum);
        }

        /// <summary>
        /// The bytes of the WhatsApp media on the phone.
        /// </summary>
        public virtual long GetWhatsappMediaSize(string serialNum)
        {
            return NativeMethods.GetWhatsappMediaSize(serialNum);
        }

        /// <summary>
        /// Fills in the time and size of the phone's last WhatsApp backup and returns 0; when there
        /// is none, leaves them as the caller passed them and returns non-zero.
        /// </summary>
        public virtual int GetWhatsappLastBackupInfo(string serialNum, ref long timestamp, ref long backupSize)
        {
            return NativeMethods.GetWhatsappLastBackupInfo(serialNum, ref timestamp, ref backupSize);
        }

        public virtual List<string> GetWhatsappFiles(string serialNum)
        {
            // The list comes straight from NativeMethods, with no copy or null check here.
            return NativeMethods.GetWhatsappFiles(serialNum);
        }

    #region IDisposeable
        /// <summary>
        /// Empty and virtual, so a subclass can release its own resources while Dispose keeps the
        /// same call pattern.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        }

        public void Dispose()
        {
            Dispose(true);
            // Stops the runtime from running a finalizer for this object after an explicit
            // Dispose.
            GC.SuppressFinalize(this);
        }
    #endregion
    }


    /// <summary>
    /// Inside namespace AppDataRestore this type takes precedence over System.IO.FileSystemInfo,
    /// even with using System.IO at the top. Code that imports both namespaces has to qualify the
    /// name.
    /// </summary>
    public class FileSystemInfo
    {
        private string _name;
        private string _time;
        /// <summary>
        /// Link up the tree; it stays null for a root, because nothing here sets it.
        /// </summary>
        private FileSystemInfo _parent;

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// A string, so its format is whatever the producer writes.
        /// </summary>
        public string Time
        {
            get { return _time; }
            set { _time = value; }
        }

        public FileSystemInfo Parent
        {
            get { return _parent; }
            set { _parent = value; }
        }
        
    }

    public class AndroidFileInfo : FileSystemInfo
    {
        /// <summary>
        /// Size of this one file, as set by the producer.
        /// </summary>
        private long _size;

        public long Size
        {
            get { return _size; }
            set { _size = value; }
        }
    }

    public class AndroidDirectoryInfo : FileSystemInfo
    {
        /// <summary>
        /// Both child lists start null, not empty, until they are assigned, so readers need a null
        /// check before iterating.
        /// </summary>
        private List<AndroidDirectoryInfo> _childDirectories;
        private List<AndroidFileInfo> _childFiles;
        /// <summary>
        /// A stored value only. It is not summed from ChildFiles or ChildDirectories, so it stays 0
        /// unless someone sets it.
        /// </summary>
        private long _totalSize;

        public List<AndroidDirectoryInfo> ChildDirectories
        {
            get { return _childDirectories; }
            set { _childDirectories = value; }
        }

        public List<AndroidFileInfo> ChildFiles
        {
            get { return _childFiles; }
            set { _childFiles = value; }
        }

        public long TotalSize
        {
            get { return _totalSize; }
            set { _totalSize = value; }
        }
    }

}
