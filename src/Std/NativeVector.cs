/*
 * Gives a 12-byte native vector struct copy and destroy hooks, which forward to
 * Module1.CopyConstruct and Module1.Tidy respectively.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Std
{
	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 12)]
	public struct NativeVector
	{
		[SpecialName]
		public unsafe static void CopyVectorFrom(NativeVector* A_0, NativeVector* A_1)
		{
			Module1.CopyConstruct(A_0, A_1);
		}

		[SpecialName]
		public unsafe static void DestroyVector(NativeVector* A_0)
		{
			Module1.Tidy(A_0);
		}
	}
}
