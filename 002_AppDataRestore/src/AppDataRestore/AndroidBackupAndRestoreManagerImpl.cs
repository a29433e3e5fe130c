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
    /// Android messaging-app backup and restore manager. Most members throw
    /// NotImplementedException, so callers must not reach them; only the event, the native callback
    /// entry, the two size/info getters and Dispose return normally.
    /// </summary>
    public class AndroidBackupAndRestoreManagerImpl : RestoreManagerBase, IAndroidBackupAndRestoreManager, IDisposable
    {

        /* EVENT RAISE */
        public virtual event TS.Foundation.Message.AndroidDevice.AndroidDeviceBackupAndRestoreBaseEventHandler AndroidDeviceBackupAndRestoreBaseEvent;
        /// <summary>
        /// Raises the event only when a handler is attached. The field is read twice, so a handler
        /// removed between the check and the call on another thread can leave it null.
        /// </summary>
        protected virtual void raise_AndroidDeviceBackupAndRestoreBaseEvent(object value0, AndroidDeviceBackupAndRestoreBaseMessage value1)
        {
            if (AndroidDeviceBackupAndRestoreBaseEvent != null)
            {
                AndroidDeviceBackupAndRestoreBaseEvent(value0, value1);
            }
        }

        /// <summary>
        /// Native callback entry point. It ignores the type and the buffer and always returns 0, so
        /// no event is raised from here.
        /// </summary>
        unsafe public int RaiseBackupAndRestoreEvent(CallbackType type, sbyte* info, int info_len)
        {
            return 0;
        }


        public virtual void InitBackupAndRestore(string config, string log, string resource)
        {
            throw new NotImplementedException();
        }

        public virtual void UninitBackupAndRestore()
        {
            throw new NotImplementedException();
        }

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
            throw new NotImplementedException();
        }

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
            throw new NotImplementedException();
        }

        public virtual int InputBackupPassword(
                string serialNum,
                string password
            )
        {
            throw new NotImplementedException();
        }

        public virtual void DeviceRestartCompleteNotification(string serialNum)
        {
            throw new NotImplementedException();
        }

        public virtual bool IsWhatsappActive(AppType appType, string backupFolder)
        {
            throw new NotImplementedException();
        }

        public virtual int InstallOriginWhatsapp(AppType appType, string serialNum)
        {
            throw new NotImplementedException();
        }

        public virtual void WhetherContinueCurrentOperation(string serialNum, OperatorTypeAfterFail afterFail)
        {
            throw new NotImplementedException();
        }


        public virtual void RedisplayBackupRestoreConfirmUI(string serialNum)
        {
            throw new NotImplementedException();
        }

        public virtual void CancelOperation(string serialNum)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Always reports 0 bytes, whatever the serial number.
        /// </summary>
        public virtual long GetWhatsappMediaSize(string serialNum)
        {
            return 0;
        }

        /// <summary>
        /// Leaves timestamp and backupSize as the caller passed them and always returns 0.
        /// </summary>
        public virtual int GetWhatsappLastBackupInfo(string serialNum, ref long timestamp, ref long backupSize)
        {
            return 0;
        }

        public virtual List<string> GetWhatsappFiles(string serialNum)
        {
            throw new NotImplementedException();
        }

    #region IDisposeable
        /// <summary>
        /// Holds nothing to release, so both disposing paths do nothing.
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


    /// <summary>
    /// Node in a file tree. Parent is a plain reference and is not kept in step with any child
    /// list. A null Parent is taken to mean a root.
    /// </summary>
    public class FileSystemInfo
    {
        private string _name;
        private string _time;
        private FileSystemInfo _parent;

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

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
        private long _size;

        public long Size
        {
            get { return _size; }
            set { _size = value; }
        }
    }

    /// <summary>
    /// ChildDirectories and ChildFiles start out null until assigned. TotalSize is stored as set
    /// and is never worked out from the children.
    /// </summary>
    public class AndroidDirectoryInfo : FileSystemInfo
    {
        private List<AndroidDirectoryInfo> _childDirectories;
        private List<AndroidFileInfo> _childFiles;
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
