/*
 * Builds the native parameter block that a restore run passes to the engine, frees it afterwards,
 * and turns the engine's progress reports into the class's Start, Changed and End events.
 * CreateRestoreParams copies the configured backup folder into unmanaged memory and attaches the
 * progress callback. FreeRestoreData releases both allocations and clears m_pTSRestoreParams, so
 * calling it again does nothing. DecodeProgressInfo converts each report's text once and chooses
 * the event from its progress type.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace AppDataRestore
{
    using TS.Foundation;
    using TS.Foundation.Enums;
    using TS.Foundation.Message.iOSDevice;
    using TS.Foundation.Data;

    /// <summary>
    /// The part of iOSAppDataRestore that builds and frees the engine's parameter block and turns
    /// the engine's progress reports into events.
    /// </summary>
    public partial class iOSAppDataRestore
    {
        protected virtual void raise_RestoreDataDelegateEvent(AppDataRestoreType appDataRestore, List<RestoredFileInfoWrapper> FilesInfo)
        {
            // The subscriber check means a report that arrives with no listener attached is
            // dropped instead of throwing NullReferenceException.
            if (RestoreDataDelegateEvent != null)
            {
                RestoreDataDelegateEvent(appDataRestore, FilesInfo);
            }
        }

        /// <summary>
        /// A native block holding the backup folder as UTF-8 and the progress callback that the
        /// engine reports through.
        /// </summary>
        unsafe private TSRestoreParams* CreateRestoreParams()
        {
            // The block comes from the HGlobal heap and the folder string from the COM task heap,
            // so FreeRestoreData must release each with its matching call.
            TSRestoreParams* pTSRestoreParams = (TSRestoreParams*)Marshal.AllocHGlobal(sizeof(TSRestoreParams));
            pTSRestoreParams->backup_folder = (sbyte*)Marshal.StringToCoTaskMemUTF8(m_restoreAppDataParams.BackupFolder);
            pTSRestoreParams->progress_callback = &Module1.TSProgressCallBackImpl;
            return pTSRestoreParams;
        }

        unsafe private void FreeRestoreData()
        {
            if (m_pTSRestoreParams != null)
            {
                // The string is freed first because its pointer is read from inside the block, and
                // the block is unusable once it has been freed.
                Marshal.FreeCoTaskMem((System.IntPtr)m_pTSRestoreParams->backup_folder);
                Marshal.FreeHGlobal((System.IntPtr)m_pTSRestoreParams);
                m_pTSRestoreParams = null;
            }
        }

        unsafe internal void DecodeProgressInfo(TSRestoreProgressType progress_type, sbyte* info, int info_size)
        {
            // 65001 is the Windows code page for UTF-8, the same encoding used for the folder on
            // the way in. A progress type outside the three cases raises no event.
            RestoreProgressMessageEventArgs args = new RestoreProgressMessageEventArgs(StringConverter.ToCSharpString(info, 65001));
            switch (progress_type)
            {
                case TSRestoreProgressType.RESTORE_PROGRESS_START: raise_RestoreProgressEvent_Start(this, args); break;
                case TSRestoreProgressType.RESTORE_PROGRESS_CHANGED: raise_RestoreProgressEvent_Changed(this, args); break;
                case TSRestoreProgressType.RESTORE_PROGRESS_END: raise_RestoreProgressEvent_End(this, args); break;
            }
        }
    }
}
