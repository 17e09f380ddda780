// Stands in for the C runtime heap and memory functions of the mixed assembly: operator new,
// operator delete, free and memmove. The files keep pointers in 4-byte fields, so every block
// comes from one arena mapped below 2 GB.
using System;
using System.Runtime.InteropServices;

internal partial class Module1
{
	[DllImport("libc")]
	private static extern IntPtr mmap(IntPtr addr, UIntPtr length, int prot, int flags, int fd, IntPtr offset);

	[DllImport("libc")]
	private static extern int munmap(IntPtr addr, UIntPtr length);

	private const uint ArenaSize = 64u << 20;

	private static readonly object heapLock = new object();

	private unsafe static byte* heapArena;

	private static uint heapUsed;

	// Free blocks by size class: class n holds blocks of 16 << n bytes, an 8-byte header included.
	private static readonly int[] heapFree = new int[23];

	[return: MarshalAs(UnmanagedType.U1)]
	private unsafe static bool MapArena()
	{
		// PROT_READ | PROT_WRITE, MAP_PRIVATE | MAP_ANONYMOUS | MAP_FIXED_NOREPLACE; a kernel that
		// ignores the last flag takes the address as a hint, hence the check.
		for (long hint = 0x10000000; hint + ArenaSize <= 0x80000000L; hint += 0x10000000)
		{
			IntPtr p = mmap(new IntPtr(hint), new UIntPtr(ArenaSize), 3, 0x100022, -1, IntPtr.Zero);
			if (p == new IntPtr(-1))
				continue;
			if ((ulong)(long)p + ArenaSize <= 0x80000000UL)
			{
				heapArena = (byte*)p.ToPointer();
				return true;
			}
			munmap(p, new UIntPtr(ArenaSize));
		}
		return false;
	}

	internal unsafe static void* @new(uint size)
	{
		int n = 0;
		while ((16u << n) - 8u < size)
		{
			n++;
			if (n == heapFree.Length)
				throw new OutOfMemoryException();
		}
		lock (heapLock)
		{
			byte* block = (byte*)heapFree[n];
			if (block != null)
			{
				heapFree[n] = *(int*)(block + 8);
			}
			else
			{
				if (heapArena == null && !MapArena())
					throw new OutOfMemoryException();
				if (ArenaSize - heapUsed < 16u << n)
					throw new OutOfMemoryException();
				block = heapArena + heapUsed;
				heapUsed += 16u << n;
				*(int*)block = n;
			}
			return block + 8;
		}
	}

	internal unsafe static void free(void* p)
	{
		if (p == null)
			return;
		byte* block = (byte*)p - 8;
		lock (heapLock)
		{
			int n = *(int*)block;
			*(int*)p = heapFree[n];
			heapFree[n] = (int)block;
		}
	}

	internal unsafe static void free(uint p)
	{
		free((void*)p);
	}

	internal unsafe static void delete(void* p, uint size)
	{
		free(p);
	}

	internal unsafe static void* memmove(void* dest, void* src, uint count)
	{
		// Mono's Buffer.MemoryCopy smears overlapping ranges, so the copy runs forward or
		// backward as the ranges lie.
		byte* d = (byte*)dest;
		byte* s = (byte*)src;
		if (d <= s || d >= s + count)
		{
			for (; count >= 8u; count -= 8u, d += 8, s += 8)
				*(long*)d = *(long*)s;
			for (; count > 0u; count--)
				*d++ = *s++;
		}
		else
		{
			d += count;
			s += count;
			for (; count >= 8u; count -= 8u)
			{
				d -= 8;
				s -= 8;
				*(long*)d = *(long*)s;
			}
			for (; count > 0u; count--)
				*--d = *--s;
		}
		return dest;
	}
}
