using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct cu
{
}

[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct dk
{
}

[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct dl
{
}

[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 1)]
internal struct dx
{
}

[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct ol
{
}

[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct om
{
}

[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 1)]
internal struct oo
{
}

[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct op
{
}

[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct qi
{
}

[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 1)]
internal struct qj
{
}

[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct qk
{
}

[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 1)]
internal struct ql
{
}

[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 1)]
internal struct qn
{
}

[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 1)]
internal struct qo
{
}

[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 1)]
internal struct qp
{
}

[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 1)]
internal struct qq
{
}

[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct qt
{
}

[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct qu
{
}
