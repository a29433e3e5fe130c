// Stand-in for the native half's C++ types (MSVC STL and runtime) that Module1.cs names: only
// their sizes, in the pattern Module1.cs uses; what lies in them is what its callers show.
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 8)] [NativeCppClass] internal struct _iobuf { private long _data; }

internal enum __scrt_native_startup_state { uninitialized }

namespace std {
    [StructLayout(LayoutKind.Sequential, Size = 8)] [NativeCppClass] internal struct ContainerBase { private long _data; }
    [StructLayout(LayoutKind.Sequential, Size = 16)] [NativeCppClass] internal struct _Container_proxy { private long _data; }
    [StructLayout(LayoutKind.Sequential, Size = 40)] [NativeCppClass] internal struct ControlBlock { private long _data; }
    [StructLayout(LayoutKind.Sequential, Size = 40)] [NativeCppClass] internal struct MapHeader { private long _data; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] [NativeCppClass] internal struct FacetHolder { private long _data; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] [NativeCppClass] internal struct Iterator { private long _data; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] [NativeCppClass] internal struct IteratorRef { private long _data; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] [NativeCppClass] internal struct MapIterator { private long _data; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] [NativeCppClass] internal struct MapIteratorBase { private long _data; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] [NativeCppClass] internal struct BlockBase { private long _data; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] [NativeCppClass] internal struct NodePointer { private long _data; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] [NativeCppClass] internal struct Pair { private long _data; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] [NativeCppClass] internal struct StringHolder { private long _data; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] [NativeCppClass] internal struct FacetArray { private long _data; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] [NativeCppClass] internal struct FacetArrayView { private long _data; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] [NativeCppClass] internal struct FacetRef { private long _data; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] [NativeCppClass] internal struct Facet { private long _data; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] [NativeCppClass] internal struct _Facet_base { private long _data; }
    [StructLayout(LayoutKind.Sequential, Size = 16)] [NativeCppClass] internal struct _Fac_node { private long _data; }
    [NativeCppClass] internal struct NodeAllocator { }
    [NativeCppClass] internal struct Allocator { }
    [NativeCppClass] internal struct AllocatorRef { }
    [NativeCppClass] internal struct AllocatorTag { }
    [NativeCppClass] internal struct random_access_iterator_tag { }
    [NativeCppClass] internal struct _Really_trivial_ptr_iterator_tag { }
    [NativeCppClass] internal struct _Zero_then_variadic_args_t { }
    [NativeCppClass] internal struct NodeRelease { }
    [NativeCppClass] internal struct _Fac_tidy_reg_t { }
}
