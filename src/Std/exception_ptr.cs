/*
 * Mirrors an 8-byte native exception_ptr struct; copying and destroying forward the raw addresses
 * to Module1's __ExceptionPtrCopy and __ExceptionPtrDestroy.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Std
{
	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 8)]
	internal struct exception_ptr
	{
		[SpecialName]
		public unsafe static void CopyExceptionPtr(exception_ptr* A_0, exception_ptr* A_1)
		{
			Module1.__ExceptionPtrCopy((void*)A_0, (void*)A_1);
		}

		[SpecialName]
		public unsafe static void DestroyExceptionPtr(exception_ptr* A_0)
		{
			Module1.__ExceptionPtrDestroy((void*)A_0);
		}
	}
}
