/*
 * Connects a native backup-scan and restore engine to managed code. Static callbacks take text
 * from the engine, decode it as UTF-8 through StringConverter, and pass the result to handlers
 * held by singletons such as AndroidBackupAnalysisImpl, DataRecoveryApi, AppDataRestoreSingleton
 * and PackageDataAnalysisSingleton. Many of Module1's helpers work on native containers, facets
 * and Json.Value structs by reading or writing a pointer in a struct's first 8 bytes. A second
 * group runs module load and unload: Initialize raises InitializedCount and keeps an error message
 * in a GC handle, and on failure runs Cleanup before it throws ModuleLoadException. OnDomainUnload
 * and DomainExitCallback undo the start-up state, and a reference-counted lock guards the setup of
 * two exit-callback lists.
 */
using TS.Foundation;
using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Diagnostics;
using AppDataRestore;
using System.ComponentModel.Composition;

using System.Runtime.ConstrainedExecution;
using System.Runtime.CompilerServices;
using System.Security.Permissions;
using System.Reflection;
using System.Diagnostics.CodeAnalysis;
using System.Security;
using std;
using CrtImplementationDetails;

internal partial class Module1 {

    /// <summary>
    /// Nothing is forwarded when no managed handler is attached. The text is decoded as UTF-8 (code
    /// page 65001), and 0 is always returned to the engine.
    /// </summary>
    internal static unsafe int ScanCallbackFuction(TSDataPackageCallbackType type, sbyte* info, uint info_len) { AndroidBackupAnalysisImpl cs = AndroidBackupAnalysisImpl.Instance(); if (cs.ScanCallback != null) { cs.ScanCallback(type, StringConverter.ToCSharpString(info, 65001), (int)info_len); } return 0; }
    /// <summary>
    /// _N counts 16-bit chars, so the byte count is _N × 2. For example, 5 chars move 10 bytes.
    /// memmove allows the ranges to overlap.
    /// </summary>
    internal static unsafe char* wmemmove(char* _S1, char* _S2, ulong _N) { return (char*)memmove(_S1, _S2, _N * 2); }
    /// <summary>
    /// The event's result is passed back to the native caller unchanged.
    /// </summary>
    internal static unsafe int AndroidDeviceListenCallback(sbyte* info, int info_len) { return AndroidDeviceManagerSingleton.Instance().RaiseAndroidDeviceListenEvent(info, info_len); }
    /// <summary>
    /// A ControlBlock is used as a MapHeader at the same address. This method and the next two only
    /// cast and delegate, so both structs must keep the same layout for these calls to work.
    /// </summary>
    internal static unsafe void ControlBlockTidy(ControlBlock* self) { MapHeaderTidy((MapHeader*)(self)); }
    internal static unsafe void ControlBlockPush(ControlBlock* self, Json.Value* _Val) { MapHeaderPush((MapHeader*)(self), _Val); }
    internal static unsafe Json.Value* ControlBlockFront(ControlBlock* self) { return MapHeaderFront((MapHeader*)(self)); }
    /// <summary>
    /// Releasing a container only frees its proxy block through ContainerFreeProxy. The container's
    /// elements are not touched here.
    /// </summary>
    internal static unsafe void ContainerRelease(ContainerBase* self) { ContainerFreeProxy(self); }
    internal static unsafe void NodeReleaseInit(NodeRelease* self, Iterator* _Al) { }
    /// <summary>
    /// Returns the iterator argument as it is. self is never read.
    /// </summary>
    internal static unsafe Iterator* IteratorRefGet(IteratorRef* self, Iterator* iterator) { return (iterator); }
    /// <summary>
    /// Assignment is handed to IteratorRefCopy, and its result is returned.
    /// </summary>
    internal static unsafe IteratorRef* IteratorRefAssign(IteratorRef* self, IteratorRef* _Right) { return IteratorRefCopy(self, _Right); }
    internal static unsafe void MapIteratorInit(MapIterator* self) { }
    internal static unsafe void MapIteratorBaseInit(MapIteratorBase* self) { }
    /// <summary>
    /// The cast to MapIteratorBase assumes that the base fields sit at the start of MapIterator, so
    /// the base dereference finds the position.
    /// </summary>
    internal static unsafe Json.Value* MapIteratorDereference(MapIterator* self) { return MapIteratorBaseDereference((MapIteratorBase*)(self)); }
    /// <summary>
    /// The allocator is taken to sit at offset 0 of the container. ContainerGetAllocatorConst,
    /// ContainerGetBlock and ContainerGetProxy return this same address typed differently.
    /// </summary>
    internal static unsafe NodeAllocator* ContainerGetAllocator(ContainerBase* self) { return (NodeAllocator*)(self); }
    internal static unsafe void ContainerInit(ContainerBase* self) { }
    /// <summary>
    /// The first 8 bytes hold the proxy pointer. After the 16-byte block is freed the field is
    /// zeroed, so a second release only sees null.
    /// </summary>
    internal static unsafe void ContainerFreeProxy(ContainerBase* self) { delete((void*)(*(long*)self), 16u); *(long*)self = 0; }
    /// <summary>
    /// _Count is a count of chars, moved as _Count × 2 bytes with overlap allowed.
    /// </summary>
    internal static unsafe char* CharMove(char* _First1, char* _First2, ulong _Count) { return (char*)memmove(_First1, _First2, _Count * 2); }
    /// <summary>
    /// The node pointer's allocator and block accessors also return self under another type. They
    /// add no offset.
    /// </summary>
    internal static unsafe NodeAllocator* NodePointerGetAllocator(NodePointer* self) { return (NodeAllocator*)(self); }
    internal static unsafe BlockBase* ContainerGetBlock(ContainerBase* self) { return (BlockBase*)(self); }
    internal static unsafe BlockBase* ContainerGetBlockConst(ContainerBase* self) { return (BlockBase*)(self); }
    /// <summary>
    /// The proxy pointer is the 8-byte slot at offset 0, the same slot that ContainerFreeProxy
    /// frees and then zeroes.
    /// </summary>
    internal static unsafe _Container_proxy** ContainerGetProxy(ContainerBase* self) { return (_Container_proxy**)(self); }
    /// <summary>
    /// Returns a fixed limit whatever self holds. NodeAllocatorMaxSize returns the same constant,
    /// so both caps agree.
    /// </summary>
    internal static unsafe ulong MapHeaderMaxSize(MapHeader* self) { return 461168601842738790u; }
    internal static unsafe BlockBase* NodePointerGetBlock(NodePointer* self) { return (BlockBase*)(self); }
    internal static unsafe BlockBase* NodePointerGetBlockConst(NodePointer* self) { return (BlockBase*)(self); }
    internal static unsafe ulong NodeAllocatorMaxSize(NodeAllocator* allocator) { return 461168601842738790u; }
    internal static unsafe NodeAllocator* ContainerGetAllocatorConst(ContainerBase* self) { return (NodeAllocator*)(self); }
    internal static unsafe NodeAllocator* NodePointerGetAllocatorConst(NodePointer* self) { return (NodeAllocator*)(self); }
    /// <summary>
    /// The position is copied only when a block is given. A null block leaves the iterator
    /// unchanged.
    /// </summary>
    internal static unsafe void MapIteratorBaseAdopt(MapIteratorBase* self, BlockBase* _Pdeque) { if (_Pdeque != (null)) { *(long*)(self) = *(long*)(_Pdeque); } }
    /// <summary>
    /// Each forward and move helper in this group returns its argument unchanged and has no side
    /// effect.
    /// </summary>
    internal static unsafe IteratorRef* IteratorRefForward(IteratorRef* _Val) { return _Val; }
    internal static unsafe IteratorRef* IteratorRefMove(IteratorRef* _Arg) { return _Arg; }
    /// <summary>
    /// Neither AllocatorRefInit nor AllocatorInit stores the allocator. Each one returns self as it
    /// is.
    /// </summary>
    internal static unsafe AllocatorRef* AllocatorRefInit(AllocatorRef* self, NodeAllocator* allocator) { return self; }
    internal static unsafe Json.Value** ValuePointerForward(Json.Value** _Val) { return _Val; }
    internal static unsafe Json.Value* ValueAddress(Json.Value* _Ptr) { return _Ptr; }
    /// <summary>
    /// Construction copies source into the slot at _Ptr through ValueCopy. The allocator argument
    /// is not used.
    /// </summary>
    internal static unsafe void ConstructValue(NodeAllocator* allocator, Json.Value* _Ptr, Json.Value* source) { ValueCopy(_Ptr, source); }
    /// <summary>
    /// Destruction runs ValueDestroy in place and does not free the 40-byte slot.
    /// ValueScalarDeletingDestructor with bit 1 set is the path that frees it.
    /// </summary>
    internal static unsafe void DestroyValue(NodeAllocator* allocator, Json.Value* _Ptr) { ValueDestroy(_Ptr); }
    internal static unsafe void IteratorVerify(Iterator* _Left, Iterator* _Right) { }
    internal static unsafe Allocator* AllocatorInit(Allocator* self, NodeAllocator* allocator) { return self; }
    /// <summary>
    /// The byte difference between two pointer slots is shifted right by 3, which gives a count of
    /// 8-byte pointers. For example, 24 bytes apart gives 3 elements.
    /// </summary>
    internal static unsafe long ValuePointerDistance(Json.Value*** _First, Json.Value*** _Last) { return (*(long*)_Last - *(long*)_First) >> 3; }
    internal static unsafe void DestroyValueRange(Json.Value** _First, Json.Value** _Last, AllocatorRef* _Al) { }
    internal static unsafe BlockBase* BlockForward(BlockBase* _Val) { return _Val; }
    internal static unsafe Pair* PairForward(Pair* _Val) { return _Val; }
    internal static unsafe Iterator* IteratorForward(Iterator* _Arg) { return _Arg; }
    /// <summary>
    /// Bit 1 of flags asks for the memory to be freed after destruction. 40 bytes matches the size
    /// of Json.Value. Without that bit only the destructor runs, for values held in place.
    /// </summary>
    internal static unsafe void* ValueScalarDeletingDestructor(Json.Value* self, uint flags) { ValueDestroy(self); if ((flags & 1) != 0) { delete(self, 40u); } return self; }
    /// <summary>
    /// Returns its own argument. IteratorSelf below does the same for iterators.
    /// </summary>
    internal static unsafe NodeAllocator* NodeAllocatorSelf(NodeAllocator* self) { return self; }
    internal static unsafe Iterator* IteratorSelf(Iterator* self) { return self; }
    /// <summary>
    /// The result is marshalled as a one-byte boolean. Only the first char at each pointer is
    /// compared, so this tests one character, not a whole string.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool CharEquals(char* _Left, char* _Right) { return *_Left == *_Right; }
    internal static unsafe void IteratorVerify(Iterator* _Left, Iterator* _Right, AllocatorTag tag) { }
    internal static unsafe Iterator* IteratorMove(Iterator* _Arg) { return _Arg; }
    /// <summary>
    /// A raw pointer needs no unwrapping, so it is returned as it is.
    /// </summary>
    internal static unsafe Json.Value** ValuePointerUnfancy(Json.Value** _Ptr) { return _Ptr; }
    /// <summary>
    /// This is the same element count as the two-argument overload: the byte distance divided by 8.
    /// </summary>
    internal static unsafe long ValuePointerDistance(Json.Value*** _First, Json.Value*** _Last, random_access_iterator_tag tag) { return (*(long*)_Last - *(long*)_First) >> 3; }
    internal static unsafe Json.Value** ValuePointerRewrap(Json.Value** _Src, long offset) { return _Src; }
    internal static unsafe _Really_trivial_ptr_iterator_tag* TrivialTagInit(_Really_trivial_ptr_iterator_tag* self, Json.Value*** first, Json.Value*** last) { return self; }
    /// <summary>
    /// Writes the raw address _UIt into the 8-byte slot at _It, which moves that iterator to the
    /// new position.
    /// </summary>
    internal static unsafe void ValuePointerSeek(Json.Value*** _It, Json.Value** _UIt) { *(long*)_It = (long)(_UIt); }
    internal static unsafe void DestroyValueRange(Json.Value** first, Json.Value** last, AllocatorRef* allocator, AllocatorTag tag) { }
    /// <summary>
    /// fgetc returns -1 (EOF) at end of file or on error, and then *_Byte is left as it was.
    /// Otherwise the int is narrowed to a signed byte. For example, a stored 0xFF arrives as _Ch
    /// 255, which is not -1, so the result is true and *_Byte becomes -1.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ReadByte(sbyte* _Byte, _iobuf* _File) { int _Ch = fgetc(_File); if (_Ch == -1) { return false; } *_Byte = (sbyte)(_Ch); return true; }
    /// <summary>
    /// fputc returns the written character as an unsigned value, or EOF. So only -1 counts as
    /// failure: writing a byte of -1 puts out 0xFF and returns 255, which is a success.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool WriteByte(sbyte _Byte, _iobuf* _File) { return fputc(_Byte, _File) != -1; }
    /// <summary>
    /// The byte is cast to unsigned before ungetc. This way a signed -1 is pushed back as 255 and
    /// is not read as EOF, which ungetc would refuse.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool UnreadByte(sbyte* _Byte, _iobuf* _File) { return ungetc((byte)(*_Byte), _File) != -1; }
    /// <summary>
    /// Progress is decoded by the restore singleton. The engine always receives 0.
    /// </summary>
    internal static unsafe int TSProgressCallBackImpl(TSRestoreProgressType progress_type, sbyte* info, int info_size) { AppDataRestoreSingleton.Instance().DecodeProgressInfo(progress_type, info, info_size); return 0; }
    /// <summary>
    /// The data pointer is read from the holder's first 8 bytes and returned without any check.
    /// </summary>
    internal static unsafe sbyte* StringHolderData(StringHolder* self) { return (sbyte*)(*(long*)self); }
    internal static unsafe Facet* FacetForward(Facet* _Val) { return _Val; }
    /// <summary>
    /// Ownership passes to the caller: the stored pointer is returned and the slot is zeroed, so
    /// the holder will not free it again.
    /// </summary>
    internal static unsafe _Facet_base* FacetHolderRelease(FacetHolder* self) { _Facet_base* _Ptr = (_Facet_base*)(*(long*)self); *(long*)self = 0; return _Ptr; }
    /// <summary>
    /// The facet array is treated as its own first slot. Get and GetConst return self as a pointer
    /// to pointers, and Ref returns the same address as a FacetRef. The view accessors below follow
    /// the same pattern.
    /// </summary>
    internal static unsafe _Facet_base** FacetArrayGet(FacetArray* self) { return (_Facet_base**)(self); }
    internal static unsafe FacetRef* FacetArrayRef(FacetArray* self) { return (FacetRef*)(self); }
    /// <summary>
    /// Unlike FacetHolderRelease, this reads the pointer without clearing it, so the holder keeps
    /// ownership.
    /// </summary>
    internal static unsafe _Facet_base* FacetHolderGet(FacetHolder* self) { return (_Facet_base*)(*(long*)self); }
    internal static unsafe _Facet_base** FacetArrayViewGet(FacetArrayView* self) { return (_Facet_base**)(self); }
    internal static unsafe FacetRef* FacetArrayViewRef(FacetArrayView* self) { return (FacetRef*)(self); }
    internal static unsafe _Facet_base** FacetArrayGetConst(FacetArray* self) { return (_Facet_base**)(self); }
    internal static unsafe _Facet_base** FacetArrayViewGetConst(FacetArrayView* self) { return (_Facet_base**)(self); }
    /// <summary>
    /// Stores the facet pointer in the first 8 bytes, where FacetHolderGet and FacetHolderRelease
    /// read it back.
    /// </summary>
    internal static unsafe FacetHolder* FacetHolderInit(FacetHolder* self, _Facet_base* _Ptr) { *(long*)self = (long)(_Ptr); return self; }
    internal static unsafe FacetArray* FacetArrayInit(FacetArray* self, _Facet_base* _Ptr) { *(long*)self = (long)(_Ptr); return self; }
    /// <summary>
    /// Copies the first pointer of the facets array into the view. The tag argument only selects
    /// this overload.
    /// </summary>
    internal static unsafe FacetArrayView* FacetArrayViewInit(FacetArrayView* self, _Zero_then_variadic_args_t tag, _Facet_base** facets) { *(long*)self = *(long*)facets; return self; }
    internal static unsafe _Facet_base** FacetPointerForward(_Facet_base** _Arg) { return _Arg; }

    /// <summary>
    /// This mirrors the other scan callback, but routes to DataRecoveryApi. It also always returns
    /// 0.
    /// </summary>
    internal static unsafe int ScanCallbackFuction(CallbackTypeExtend type, sbyte* info, int info_len) { DataRecoveryApi.DataRecoveryApi cs = DataRecoveryApi.DataRecoveryApi.Instance(); if (cs.ScanCallback != null) { cs.ScanCallback(type, StringConverter.ToCSharpString(info, 65001), info_len); } return 0; }
    /// <summary>
    /// The exit flag is cleared before CreateDBInfo, so parsing counts as running while the
    /// database info is built. FILE_PARSE_FINISHED sets it again. All other callback types are
    /// ignored.
    /// </summary>
    internal static unsafe int CallbackFuction_fun(CallbackTypeExtend type, sbyte* info, int info_len) { switch (type) { case CallbackTypeExtend.BACKUP_FILE_PATH: { PackageDataAnalysisSingleton.Instance().SetExitFlag(false); PackageDataAnalysisSingleton.Instance().CreateDBInfo(info, info_len); break; } case CallbackTypeExtend.FILE_PARSE_FINISHED: { PackageDataAnalysisSingleton.Instance().SetExitFlag(true); break; } } return 0; }

    /// <summary>
    /// The int count is widened to ulong and passed to the overload that takes a ulong count. Size
    /// and destructor are passed through unchanged.
    /// </summary>
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [SecurityCritical]
    internal static unsafe void __ehvec_dtor(void* ptr, ulong size, int count, delegate*<void*, void> destructor) { __ehvec_dtor(ptr, size, (ulong)(count), destructor); }

    /// <summary>
    /// Both exceptions are attached, so a failure during cleanup does not hide the exception that
    /// stopped loading in the first place.
    /// </summary>
    internal static void ThrowNestedModuleLoadException(Exception innerException, Exception nestedException) { throw new ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException); }

    /// <summary>
    /// The two overloads differ only in whether an inner exception is attached.
    /// </summary>
    internal static void ThrowModuleLoadException(string errorMessage) { throw new ModuleLoadException(errorMessage); }

    internal static void ThrowModuleLoadException(string errorMessage, Exception innerException) { throw new ModuleLoadException(errorMessage, innerException); }

    /// <summary>
    /// InitializeUninitializer uses this to attach OnDomainUnload to the module's unload events.
    /// </summary>
    internal static void RegisterModuleUninitializer(EventHandler handler) { ModuleUninitializer._ModuleUninitializer.AddHandler(handler); }

    /// <summary>
    /// True only when the stored reason value is greater than 1. The values 0 and 1 give false.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool __scrt_is_safe_for_managed_code() { return __scrt_native_dllmain_reason > 1u; }

    /// <summary>
    /// Returns 0 to its caller. The only other work it does is the GC.KeepAlive call.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe int DefaultDomainCallback(void* cookie) { GC.KeepAlive(int.MaxValue); return 0; }

    /// <summary>
    /// Initialization is needed in two cases. The first is when the per-process part exists and is
    /// not yet done. The second is when the native part exists, is not done, and native start-up is
    /// still uninitialized. For example, if the per-process part is done and native start-up has
    /// already left the uninitialized state, the result is false.
    /// </summary>
    [SecuritySafeCritical]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool ShouldInitialize() { return (DefaultDomainHasPerProcess() && !(DefaultDomainInitializedPerProcess)) || (DefaultDomainHasNative() && !(DefaultDomainInitializedNative) && __scrt_current_native_startup_state == __scrt_native_startup_state.uninitialized); }

    /// <summary>
    /// Returns the DllInitialized flag as it is.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsDllInitialized() { return DllInitialized; }

    /// <summary>
    /// Each Reset method clears exactly one flag or progress value and leaves the others alone, so
    /// a caller must reset every part it needs.
    /// </summary>
    internal static void ResetProcessInitialized() { ProcessInitialized = 0; }

    internal static void ResetUninitialized() { Uninitialized = 0; }

    internal static void ResetNativeInitialized() { NativeInitialized = false; }

    internal static void ResetNativeProgress() { NativeProgress = Progress.NotStarted; }

    internal static void ResetProcessProgress() { ProcessProgress = Progress.NotStarted; }

    internal static void ResetDomainProgress() { DomainProgress = Progress.NotStarted; }

    internal static void ResetVtablesProgress() { VtablesProgress = Progress.NotStarted; }

    /// <summary>
    /// The message is stored before the work starts. If InitializeDefaultDomainPerProcess throws,
    /// the catch in Initialize reads this text back and reports the failing step.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe void InitializeDefaultDomain(LanguageSupport* self) { SetHandleString((GcHandleHolder*)(self), "The C++ module failed to load while attempting to initialize the default appdomain.\n"); InitializeDefaultDomainPerProcess(); }

    /// <summary>
    /// As with the default domain, the message is stored first, so a failure while registering
    /// OnDomainUnload is reported with this text.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void InitializeUninitializer(LanguageSupport* self) { SetHandleString((GcHandleHolder*)(self), "The C++ module failed to load during registration for the unload events.\n"); RegisterModuleUninitializer(OnDomainUnload); }

    /// <summary>
    /// Runs the registered app exit callback. OnDomainUnload and Cleanup both call it before they
    /// decide whether to tear down the default domain.
    /// </summary>
    [SecurityCritical]
    internal static void RunAppExitCallback() { _app_exit_callback(); }


    /// <summary>
    /// _exit_callback runs first, and then the per-process flag is cleared. _cexit and the reset of
    /// native start-up run only if the native runtime had been started. The native-initialized flag
    /// is cleared in every case, and 0 is returned.
    /// </summary>
    [SecurityCritical]
    internal static unsafe int DomainExitCallback(void* cookie) { _exit_callback(); DefaultDomainInitializedPerProcess = false; if (NativeRuntimeStarted) { _cexit(); __scrt_current_native_startup_state = __scrt_native_startup_state.uninitialized; NativeRuntimeStarted = false; } DefaultDomainInitializedNative = false; return 0; }

    /// <summary>
    /// Interlocked.Exchange sets Uninitialized to 1 and returns the old value, so only the first
    /// unload after a process initialization does any work. Later calls see 1 and skip everything.
    /// The app exit callback always runs on that path, but the default domain is torn down only
    /// when InitializedCount drops to 0. For example, if the count goes from 2 to 1, the callbacks
    /// run and the domain stays.
    /// </summary>
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [SecurityCritical]
    [PrePrepareMethod]
    internal static void OnDomainUnload(object sender, EventArgs e) { if (ProcessInitialized != 0 && System.Threading.Interlocked.Exchange(ref Uninitialized, 1) == 0) { bool flag = (System.Threading.Interlocked.Decrement(ref InitializedCount)) == 0; RunAppExitCallback(); if (flag) { UninitializeDefaultDomain(); } } }

    /// <summary>
    /// Uses the same counting as OnDomainUnload but has no once-only guard. Any failure during
    /// cleanup is wrapped together with the original load failure. The bare catch covers throws
    /// that are not Exception objects and passes null in their place.
    /// </summary>
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void Cleanup(LanguageSupport* self, Exception innerException) { try { bool flag = (System.Threading.Interlocked.Decrement(ref InitializedCount)) == 0; RunAppExitCallback(); if (flag) { UninitializeDefaultDomain(); } } catch (Exception exception) { ThrowNestedModuleLoadException(innerException, exception); } catch { ThrowNestedModuleLoadException(innerException, null); } }

    /// <summary>
    /// Allocates the GC handle that holds the load-error message. LanguageSupportDestroy frees it,
    /// so the two calls must be paired.
    /// </summary>
    [SecurityCritical]
    internal static unsafe LanguageSupport* LanguageSupportInit(LanguageSupport* self) { AllocHandle((GcHandleHolder*)(self)); return self; }

    [SecurityCritical]
    internal static unsafe void LanguageSupportDestroy(LanguageSupport* self) { FreeHandle((GcHandleHolder*)(self)); }

    /// <summary>
    /// The increment and the flag are set in a finally inside a constrained region, so an
    /// asynchronous abort cannot split them apart. flag tells the catch blocks whether Cleanup must
    /// undo the increment. If the first SetHandleString fails, flag is still false and only
    /// ModuleLoadException is thrown. The thrown message is whichever step text was stored last.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    internal static unsafe void Initialize(LanguageSupport* self) { bool flag = default(bool); RuntimeHelpers.PrepareConstrainedRegions(); try { SetHandleString((GcHandleHolder*)(self), "The C++ module failed to load.\n"); RuntimeHelpers.PrepareConstrainedRegions(); try { } finally { System.Threading.Interlocked.Increment(ref InitializedCount); flag = true; } InitializeCore(self); } catch (Exception exception) { if (flag) { Cleanup(self, exception); } ThrowModuleLoadException(GetHandleString((GcHandleHolder*)(self)), exception); } catch { if (flag) { Cleanup(self, null); } ThrowModuleLoadException(GetHandleString((GcHandleHolder*)(self)), null); } }

    /// <summary>
    /// The handle is kept as a raw 64-bit value in the holder's first 8 bytes. It is turned back
    /// into a GCHandle to read the target string.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe string GetHandleString(GcHandleHolder* self) { System.IntPtr intPtr = new System.IntPtr(*((long*)self)); System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)intPtr; return (string)(gCHandle.Target); }

    /// <summary>
    /// Replaces the target of the existing handle. The handle value in the holder does not change.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe GcHandleHolder* SetHandleString(GcHandleHolder* self, string text) { System.IntPtr intPtr = new System.IntPtr(*((long*)self)); System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)intPtr; gCHandle.Target = text; return self; }

    /// <summary>
    /// The handle is freed and then the slot is zeroed, so the holder no longer refers to a freed
    /// handle.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void FreeHandle(GcHandleHolder* self) { System.IntPtr intPtr = new System.IntPtr(*((long*)self)); System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)intPtr; gCHandle.Free(); *((long*)self) = 0; }

    /// <summary>
    /// GCHandle.Alloc(null) creates a handle with no target yet. SetHandleString fills in the text
    /// later.
    /// </summary>
    [DebuggerStepThrough]
    [SecuritySafeCritical]
    internal static unsafe GcHandleHolder* AllocHandle(GcHandleHolder* self) { System.IntPtr intPtr = (System.IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(null); *((long*)self) = (long)intPtr.ToPointer(); return self; }

    /// <summary>
    /// The int count is widened to ulong for the overload that takes a ulong count. The constructor
    /// and destructor pointers are passed through unchanged.
    /// </summary>
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    internal static unsafe void __ehvec_ctor(void* ptr, ulong size, int count, delegate*<void*, void> constructor, delegate*<void*, void> destructor) { __ehvec_ctor(ptr, size, (ulong)(count), constructor, destructor); }

    /// <summary>
    /// When _lock is zero, null is returned. Otherwise the stored value is turned back into a
    /// GCHandle, which is boxed because the return type is ValueType.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe System.ValueType GetLockHandle() { if (_lock != 0) { System.IntPtr intPtr = new System.IntPtr(_lock); return System.Runtime.InteropServices.GCHandle.FromIntPtr(intPtr); } return null; }

    /// <summary>
    /// _lock is cleared before SetLockObject stores the new object.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void CreateLock(object value) { _lock = 0; SetLockObject(value); }

    /// <summary>
    /// The lock counts as created whenever GetLockObject returns non-null.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsLockCreated() { return GetLockObject() != null; }

    /// <summary>
    /// The first reference creates the lock and sets the count to 0 before the increment, so the
    /// count is 1 after that call. Each later call only adds one.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [SecurityCritical]
    internal static void AddLockRef() { if (!IsLockCreated()) { CreateLock(new object()); _ref_count = 0; } _ref_count++; }

    /// <summary>
    /// The lock is destroyed when the count reaches 0. For example, two AddLockRef calls followed
    /// by two RemoveLockRef calls go 2, 1, 0, and the second removal destroys it.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void RemoveLockRef() { _ref_count--; if (0 == _ref_count) DestroyLock(); }

    /// <summary>
    /// Blocks until the lock object's monitor is acquired. The same thread must later call
    /// ExitLock.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void EnterLock() { System.Threading.Monitor.Enter(GetLockObject()); }

    /// <summary>
    /// Must run on the thread that entered, or Monitor.Exit throws.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void ExitLock() { System.Threading.Monitor.Exit(GetLockObject()); }

    /// <summary>
    /// The lock is entered only if it exists. The result tells the caller whether a matching exit
    /// is needed.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool TryEnterLock() { bool result = false; if (IsLockCreated()) { EnterLock(); result = true; } return result; }

    /// <summary>
    /// Exits only if the lock exists. The result reports whether it did.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool TryExitLock() { bool result = false; if (IsLockCreated()) { ExitLock(); result = true; } return result; }

    /// <summary>
    /// Adds a reference and then reports whether the lock exists. The exit-list setups below
    /// allocate only when this returns true.
    /// </summary>
    [SecurityCritical]
    [return: MarshalAs(UnmanagedType.U1)]
    [DebuggerStepThrough]
    internal static bool AddRefAndCheckLock() { AddLockRef(); return IsLockCreated(); }

    /// <summary>
    /// Drops one reference. The last one destroys the lock through RemoveLockRef.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static void ReleaseLockRef() { RemoveLockRef(); }

    /// <summary>
    /// Allocates 256 unmanaged bytes and stores the encoded pointer as both the begin and the end,
    /// which makes an empty list. It records room for 32 entries, because 256 bytes divided by
    /// 8-byte function pointers gives 32. Returns 1 when the list is set up and 0 otherwise.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe int _initatexit_m() { const bool locked = true; int status_code = 0; unchecked { if (AddRefAndCheckLock() == locked) { System.IntPtr hglobalNew = System.Runtime.InteropServices.Marshal.AllocHGlobal(256); __onexitbegin_m = (delegate*<void>*)(EncodePointer(hglobalNew.ToPointer())); __onexitend_m = __onexitbegin_m; __exit_list_size = 32; status_code = (1); } } return status_code; }

    /// <summary>
    /// Sets up the app-domain exit list in the same way, with 256 bytes and 32 entries. It returns
    /// 1 whether or not the lock check passed.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe int _initatexit_app_domain() { const bool locked = true; unchecked { if (AddRefAndCheckLock() == locked) { System.IntPtr newPtr = System.Runtime.InteropServices.Marshal.AllocHGlobal(256); __onexitbegin_app_domain = (delegate*<void>*)(EncodePointer(newPtr.ToPointer())); __onexitend_app_domain = __onexitbegin_app_domain; __exit_list_size_app_domain = 32; } } return (1); }

    /// <summary>
    /// The first 8 bytes of each node hold the next link. The head is advanced before the old node
    /// is destroyed and freed, so the walk never reads freed memory. The loop ends with _Fac_head set to
    /// null.
    /// </summary>
    internal static unsafe void TidyFacetRegistry(_Fac_tidy_reg_t* self) { if (_Fac_head != null) do { _Fac_node* node = _Fac_head; _Fac_head = (_Fac_node*)(*(long*)_Fac_head); FacetNodeDestroy(node); delete(node, 16u); } while (_Fac_head != null); }

    /// <summary>
    /// The node is always destroyed. It is freed with its 16-byte size only when bit 1 of flags is
    /// set.
    /// </summary>
    internal static unsafe void* FacetNodeDeletingDestructor(_Fac_node* self, uint flags) { FacetNodeDestroy(self); if ((flags & 1) != 0) { delete(self, 16u); } return self; }

    /// <summary>
    /// Registers TidyFacetsAtExit through _atexit_m, so the facet cleanup runs with the module's
    /// managed exit callbacks.
    /// </summary>
    internal static unsafe void RegisterExitCallback() { _atexit_m(&TidyFacetsAtExit); }
    /// <summary>
    /// ThisModule's Module supplies the handle that ResolveMethodPointer uses to resolve tokens.
    /// </summary>
    [DebuggerStepThrough]
    internal static ModuleHandle GetThisModuleHandle() { return typeof(ThisModule).Module.ModuleHandle; }

    /// <summary>
    /// The argument carries a metadata token, not an address. Its low 32 bits are resolved against
    /// this module to a method handle, and that method's entry point is returned.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe delegate*<void*> ResolveMethodPointer(delegate*<void*> methodToken) { System.IntPtr tokenPtr; tokenPtr = new System.IntPtr((void*)(methodToken)); System.ModuleHandle moduleHandle = Module1.GetThisModuleHandle(); System.RuntimeMethodHandle methodHandle; methodHandle = moduleHandle.ResolveMethodHandle((int)((long)tokenPtr)); System.IntPtr functionPtr; functionPtr = methodHandle.GetFunctionPointer(); return (delegate*<void*>)(functionPtr.ToPointer()); }


}

namespace std {
    /// <summary>
    /// The struct is 16 bytes in total, but only the first 8 are named. Size pads the rest, so
    /// copies move the whole native object.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 16)]
    [NativeCppClass]
    internal struct exception_ptr {

        /// <summary>
        /// Copy and Destroy forward to the Module1 exception_ptr helpers.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public static unsafe void Copy(exception_ptr* destination, exception_ptr* source) { Module1.__ExceptionPtrCopy(destination, source); }

        [System.Runtime.CompilerServices.SpecialName]
        public static unsafe void Destroy(exception_ptr* value) { Module1.__ExceptionPtrDestroy(value); }

        private long _data;

    }

    /// <summary>
    /// ElementAllocator has no fields, and its Assign has nothing to copy.
    /// </summary>
    [NativeCppClass]
    internal struct ElementAllocator {

        [System.Runtime.CompilerServices.SpecialName]
        public static unsafe void Assign(ElementAllocator* left, ElementAllocator* right) { }

    }

}

namespace Json {
    /// <summary>
    /// Json.Value is 40 bytes, the same size that ValueScalarDeletingDestructor frees. Only the
    /// first 8 bytes are named, and the rest is opaque padding.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 40)]
    [NativeCppClass]
    internal struct Value {

        /// <summary>
        /// CopyFrom and Destroy use ValueCopy and ValueDestroy, the same helpers that
        /// ConstructValue and DestroyValue call.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public static unsafe void CopyFrom(Value* destination, Value* source) { Module1.ValueCopy(destination, source); }

        [System.Runtime.CompilerServices.SpecialName]
        public static unsafe void Destroy(Value* value) { Module1.ValueDestroy(value); }

        /// <summary>
        /// CZString takes 16 bytes with one named long. Each nested struct below is a single 4-byte
        /// int at offset 0.
        /// </summary>
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 16)]
        [NativeCppClass]
        internal struct CZString {

            /// <summary>
            /// Each of these explicit-layout structs places its only int at offset 0 and fixes the
            /// size at 4 bytes.
            /// </summary>
            [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Explicit, Size = 4)]
            [NativeCppClass]
            internal struct CZStringFlagsLow {

                [System.Runtime.InteropServices.FieldOffset(0)]
                private int _value;

            }

            [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Explicit, Size = 4)]
            [NativeCppClass]
            internal struct CZStringIdValue {

                [System.Runtime.InteropServices.FieldOffset(0)]
                private int _value;

            }

            [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Explicit, Size = 4)]
            [NativeCppClass]
            internal struct CZStringIndexValue {

                [System.Runtime.InteropServices.FieldOffset(0)]
                private int _value;

            }

            [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Explicit, Size = 4)]
            [NativeCppClass]
            internal struct CZStringKeyValue {

                [System.Runtime.InteropServices.FieldOffset(0)]
                private int _value;

            }

            [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Explicit, Size = 4)]
            [NativeCppClass]
            internal struct CZStringOwnerValue {

                [System.Runtime.InteropServices.FieldOffset(0)]
                private int _value;

            }

            [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Explicit, Size = 4)]
            [NativeCppClass]
            internal struct CZStringTypeValue {

                [System.Runtime.InteropServices.FieldOffset(0)]
                private int _value;

            }

            [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Explicit, Size = 4)]
            [NativeCppClass]
            internal struct CZStringExtraValue {

                [System.Runtime.InteropServices.FieldOffset(0)]
                private int _value;

            }

            [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Explicit, Size = 4)]
            [NativeCppClass]
            internal struct CZStringRawValue {

                [System.Runtime.InteropServices.FieldOffset(0)]
                private int _value;

            }

            /// <summary>
            /// Uses sequential layout, unlike its siblings, but it is also one 4-byte int.
            /// </summary>
            [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 4)]
            [NativeCppClass]
            internal struct StringStorage {

                private int _data;

            }

            private long _data;

        }

        /// <summary>
        /// An opaque 8-byte block held as one long.
        /// </summary>
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 8)]
        [NativeCppClass]
        internal struct CommentInfo {

            private long _data;

        }

        /// <summary>
        /// Explicit layout with its one long at offset 0, for a total of 8 bytes.
        /// </summary>
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Explicit, Size = 8)]
        [NativeCppClass]
        internal struct ValueHolder {

            [System.Runtime.InteropServices.FieldOffset(0)]
            private long _data;

        }

        private long _data;

    }

}

namespace AppDataRestore {
    /// <summary>
    /// A process-wide singleton. Callers set ScanCallback here, and Module1.ScanCallbackFuction
    /// reads it on every scan event from the engine.
    /// </summary>
    public class AndroidBackupAnalysisImpl {
        /// <summary>
        /// While this is null, scan events are decoded but then dropped. StopScan resets it to
        /// null.
        /// </summary>
        public StartScanCallBack ScanCallback;
        /// <summary>
        /// The engine is stopped before the callback is cleared, so late scan events are dropped
        /// and do not reach a stale handler.
        /// </summary>
        public int StopScan() { Module1.TSDataPackageStop(); Instance().ScanCallback = null; return 0; }
        /// <summary>
        /// Double-checked creation under _objLock ensures that only one instance is ever built,
        /// even with concurrent callers.
        /// </summary>
        public static AndroidBackupAnalysisImpl Instance() { if (_instance == null) { System.Threading.Monitor.Enter(_objLock); try { if (_instance == null) { _instance = new AndroidBackupAnalysisImpl(); } } finally { System.Threading.Monitor.Exit(_objLock); } }; return _instance; }
        /// <summary>
        /// Because the constructor is private, every instance must come from Instance.
        /// </summary>
        private AndroidBackupAnalysisImpl() { }
        private static AndroidBackupAnalysisImpl _instance;
        /// <summary>
        /// Created by the static initializer, so the lock exists before the first Instance call.
        /// </summary>
        private static object _objLock = new object();
    }
}


/// <summary>
/// Finds the terminating zero byte itself and then decodes only that many bytes.
/// </summary>
internal class StringConverter {
    /// <summary>
    /// Decodes the NUL-terminated native text in the given code page (65001 is UTF-8); a null
    /// pointer gives null.
    /// </summary>
    internal static unsafe string ToCSharpString(sbyte* text, int codePage) { if (text == null) { return null; } int length = 0; while (text[length] != 0) { length++; } return new string(text, 0, length, System.Text.Encoding.GetEncoding(codePage)); }
}
namespace AppDataRestore {
    /// <summary>
    /// A base class that holds a shared static AndroidBackupAndRestoreManagerImpl slot and a Mutex.
    /// Its protected constructor lets only derived classes create instances.
    /// </summary>
    public class RestoreManagerBase {
        protected static AndroidBackupAndRestoreManagerImpl _instance;
        protected RestoreManagerBase() { }
        /// <summary>
        /// A single Mutex is created when the type loads and is shared by every derived class. The
        /// parameterless constructor leaves it unowned at first.
        /// </summary>
        protected static System.Threading.Mutex mutex = new System.Threading.Mutex();
    }
}
