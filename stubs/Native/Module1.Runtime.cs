// Stand-in for the native half's runtime (the MSVC C/C++ runtime, STL and JsonCpp that were linked
// into the module): the functions and globals that Module1.cs calls, doing their plain work here.
using System;
using System.Runtime.InteropServices;
using std;
using CrtImplementationDetails;

internal partial class Module1 {
    // The module's startup state.
    internal static bool DefaultDomainInitializedPerProcess, DefaultDomainInitializedNative, DllInitialized, NativeInitialized, NativeRuntimeStarted;
    internal static int ProcessInitialized, Uninitialized, InitializedCount;
    internal static Progress NativeProgress, ProcessProgress, DomainProgress, VtablesProgress;
    internal static __scrt_native_startup_state __scrt_current_native_startup_state;
    // No native DllMain call is under way in a managed process.
    internal static uint __scrt_native_dllmain_reason = uint.MaxValue;

    internal static bool DefaultDomainHasPerProcess() { return AppDomain.CurrentDomain.IsDefaultAppDomain(); }
    internal static bool DefaultDomainHasNative() { return __scrt_is_safe_for_managed_code(); }
    internal static unsafe void InitializeDefaultDomainPerProcess() { DefaultDomainCallback(null); DefaultDomainInitializedPerProcess = true; }
    internal static unsafe void InitializeCore(LanguageSupport* self) { if (ShouldInitialize()) { InitializeDefaultDomain(self); } InitializeUninitializer(self); ProcessInitialized = 1; DllInitialized = true; }
    internal static void UninitializeDefaultDomain() { _exit_callback(); }

    // The lock: a GCHandle to the lock object and its reference count.
    internal static long _lock;
    internal static int _ref_count;
    internal static void SetLockObject(object value) { _lock = (long)GCHandle.ToIntPtr(GCHandle.Alloc(value)); }
    internal static object GetLockObject() { return _lock == 0 ? null : GCHandle.FromIntPtr(new IntPtr(_lock)).Target; }
    internal static void DestroyLock() { GCHandle.FromIntPtr(new IntPtr(_lock)).Free(); _lock = 0; }

    // The at-exit lists of the module and of the domain, each of a fixed capacity.
    internal static unsafe delegate*<void>* __onexitbegin_m, __onexitend_m, __onexitbegin_app_domain, __onexitend_app_domain;
    internal static int __exit_list_size, __exit_list_size_app_domain;
    internal static unsafe void* EncodePointer(void* ptr) { return ptr; }
    internal static unsafe int _atexit_m(delegate*<void> function) { if (__onexitbegin_m == null) { _initatexit_m(); } if (__onexitend_m - __onexitbegin_m >= __exit_list_size) { return -1; } *__onexitend_m++ = function; return 0; }
    internal static unsafe void _exit_callback() { RunExitList(ref __onexitbegin_m, ref __onexitend_m); }
    internal static unsafe void _app_exit_callback() { RunExitList(ref __onexitbegin_app_domain, ref __onexitend_app_domain); }
    /// <summary>
    /// Runs the functions newest first, then frees the list.
    /// </summary>
    static unsafe void RunExitList(ref delegate*<void>* begin, ref delegate*<void>* end) { if (begin == null) { return; } while (end > begin) { delegate*<void> function = *--end; function(); } Marshal.FreeHGlobal((IntPtr)begin); begin = end = null; }
    internal static void _cexit() { fflush(IntPtr.Zero); }

    [DllImport("libc")] static extern int fflush(IntPtr file);
    [DllImport("libc")] internal static extern unsafe int fgetc(_iobuf* file);
    [DllImport("libc")] internal static extern unsafe int fputc(int c, _iobuf* file);
    [DllImport("libc")] internal static extern unsafe int ungetc(int c, _iobuf* file);

    internal static unsafe void delete(void* ptr, ulong size) { Marshal.FreeHGlobal((IntPtr)ptr); }
    internal static unsafe void* memmove(void* destination, void* source, ulong count) { Buffer.MemoryCopy(source, destination, count, count); return destination; }

    internal static unsafe void __ehvec_ctor(void* ptr, ulong size, ulong count, delegate*<void*, void> constructor, delegate*<void*, void> destructor) { ulong built = 0; try { for (; built < count; built++) { constructor((byte*)ptr + built * size); } } catch { __ehvec_dtor(ptr, size, built, destructor); throw; } }
    internal static unsafe void __ehvec_dtor(void* ptr, ulong size, ulong count, delegate*<void*, void> destructor) { while (count > 0) { destructor((byte*)ptr + --count * size); } }
    internal static unsafe void __ExceptionPtrCopy(void* destination, void* source) { memmove(destination, source, 16); }
    internal static unsafe void __ExceptionPtrDestroy(void* value) { new Span<byte>(value, 16).Clear(); }

    // Json.Value: 40 bytes, copied and cleared as a whole.
    internal static unsafe void ValueCopy(Json.Value* destination, Json.Value* source) { memmove(destination, source, 40); }
    internal static unsafe void ValueDestroy(Json.Value* value) { new Span<byte>(value, 40).Clear(); }

    // The queue of Json.Value behind ControlBlock: its array, count and capacity.
    internal static unsafe void MapHeaderPush(MapHeader* self, Json.Value* value) { long* header = (long*)self; if (header[1] == header[2]) { header[2] = header[2] * 2 + 1; header[0] = (long)Marshal.ReAllocHGlobal((IntPtr)header[0], (IntPtr)(header[2] * 40)); } ValueCopy((Json.Value*)header[0] + header[1]++, value); }
    internal static unsafe Json.Value* MapHeaderFront(MapHeader* self) { return (Json.Value*)((long*)self)[0]; }
    internal static unsafe void MapHeaderTidy(MapHeader* self) { long* header = (long*)self; for (long i = 0; i < header[1]; i++) { ValueDestroy((Json.Value*)header[0] + i); } Marshal.FreeHGlobal((IntPtr)header[0]); header[0] = header[1] = header[2] = 0; }

    internal static unsafe IteratorRef* IteratorRefCopy(IteratorRef* self, IteratorRef* right) { *(long*)self = *(long*)right; return self; }
    internal static unsafe Json.Value* MapIteratorBaseDereference(MapIteratorBase* self) { return (Json.Value*)(*(long*)self); }

    // The facet registry: a list of 16-byte nodes, each the next link and the facet it holds.
    internal static unsafe _Fac_node* _Fac_head;
    internal static unsafe void FacetNodeDestroy(_Fac_node* node) { void* facet = (void*)((long*)node)[1]; if (facet != null) { delete(facet, 8); } ((long*)node)[1] = 0; }
    internal static unsafe void TidyFacetsAtExit() { TidyFacetRegistry(null); }

    /// <summary>
    /// Stops the backup analysis that the engine is running.
    /// </summary>
    internal static int TSDataPackageStop() { return NativeMethods.StopPackage(); }
}
