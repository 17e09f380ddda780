// Stands in for the support types that the C++/CLI runtime puts in a mixed assembly: the
// uninitializer that runs the registered unload handlers, the module load exceptions, the type
// that names this module, and the native holders of the load code (LanguageSupport,
// NativeHandleHolder), plus the Windows _GUID.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace AppDomainSupport
{
	internal sealed class ModuleUninitializer
	{
		internal static readonly ModuleUninitializer _ModuleUninitializer = new ModuleUninitializer();

		private readonly Stack<EventHandler> handlers = new Stack<EventHandler>();

		private ModuleUninitializer()
		{
			AppDomain.CurrentDomain.DomainUnload += SingletonDomainUnload;
			AppDomain.CurrentDomain.ProcessExit += SingletonDomainUnload;
		}

		internal void AddHandler(EventHandler handler)
		{
			lock (handlers)
			{
				handlers.Push(handler);
			}
		}

		// Whichever event comes first runs each handler once, the last added first.
		private void SingletonDomainUnload(object source, EventArgs arguments)
		{
			lock (handlers)
			{
				while (handlers.Count > 0)
					handlers.Pop()(source, arguments);
			}
		}
	}

	internal class ModuleLoadException : Exception
	{
		internal ModuleLoadException(string message) : base(message)
		{
		}

		internal ModuleLoadException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}

	internal class ModuleLoadExceptionHandlerException : ModuleLoadException
	{
		internal ModuleLoadExceptionHandlerException(string message, Exception innerException, Exception nestedException) : base(message, innerException)
		{
			NestedException = nestedException;
		}

		internal Exception NestedException { get; }
	}

	internal static class ThisModule
	{
	}

	/// <summary>
	/// Size 4: the NativeHandleHolder at offset 0.
	/// </summary>
	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 4)]
	internal struct LanguageSupport
	{
	}

	/// <summary>
	/// Size 4: one GCHandle kept as a 4-byte int.
	/// </summary>
	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 4)]
	internal struct NativeHandleHolder
	{
	}
}

/// <summary>
/// Size 16: Data1 (4 bytes), Data2 and Data3 (2 each), Data4 (8), as ConvertGuid reads them.
/// </summary>
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 16)]
internal struct _GUID
{
}
