using System;
using System.Collections.Generic;
using System.Net;
using System.Runtime.InteropServices;
using FoX;
using FoX.Care2;
using FoX.KSMS;
using Galtarix.KSMS.ClientInterface;
using Galtarix.KSMS.Global;
using Std;

/// <summary>
/// The members of mxRemoteRecordSearch: each reads the mRemoteRecordSearch through the
/// RemoteSearchHandle at offset 0 of the 24-byte object and calls its method of the same purpose.
/// </summary>
internal partial class Module1
{
	private unsafe static string ReadString(WideString* s)
	{
		return new string(GetStringData(s), 0, *(int*)((byte*)s + 16));
	}

	/// <summary>
	/// Appends s to the vector of wide strings: an empty string is pushed, then filled in place, in
	/// a heap buffer of exactly its length once it passes the inline capacity of 7, as Assign does.
	/// </summary>
	private unsafe static void PushString(WideStringVector* v, string s)
	{
		WideString empty;
		*(int*)((byte*)&empty + 20) = 7;
		SetStringLength(&empty, 0u);
		PushBack(v, &empty);
		WideString* r = At(v, Size(v) - 1u);
		uint size = (uint)s.Length;
		if (7u < size)
		{
			*(int*)r = (int)AllocateWideCharBuffer((UShortAllocator*)r, size + 1u);
			*(int*)((byte*)r + 20) = (int)size;
		}
		fixed (char* ptr = s)
			memmove(GetStringData(r), ptr, size * 2u);
		SetStringLength(r, size);
	}

	/// <summary>
	/// Makes room for count more 12-byte lines, moving the lines into a block grown by the rule of
	/// GrowRecordCapacity.
	/// </summary>
	private unsafe static void ReserveLines(NativeLineList* v, uint count)
	{
		uint size = RecordCount(v);
		if (RecordCapacity(v) - size >= count)
			return;
		uint capacity = GrowRecordCapacity(v, size + count);
		WideStringVector* block = AllocateRecordBlock((RecordAllocator*)v, capacity);
		MoveRecordRange(v, (WideStringVector*)*(int*)v, (WideStringVector*)*(int*)((byte*)v + 4), block);
		Tidy((void*)v);
		*(int*)v = (int)block;
		*(int*)((byte*)v + 4) = (int)block + (int)size * 12;
		*(int*)((byte*)v + 8) = (int)block + (int)capacity * 12;
	}

	private unsafe static void ReserveFieldTypes(NativeTypeList* v, uint count)
	{
		uint size = FieldCount(v);
		if (FieldCapacity(v) - size >= count)
			return;
		uint capacity = GrowFieldCapacity(v, size + count);
		eDatabaseFieldType* block = AllocateFieldBlock((FieldTypeAllocator*)v, capacity);
		MoveFieldRange(v, (eDatabaseFieldType*)*(int*)v, (eDatabaseFieldType*)*(int*)((byte*)v + 4), block);
		Tidy((void*)v);
		*(int*)v = (int)block;
		*(int*)((byte*)v + 4) = (int)block + (int)size * 4;
		*(int*)((byte*)v + 8) = (int)block + (int)capacity * 4;
	}

	/// <summary>
	/// Disposes the mRemoteRecordSearch and frees the GCHandle, so a second call finds a zero
	/// handle and does nothing.
	/// </summary>
	internal unsafe static void DestroyRecordSearchCore(mxRemoteRecordSearch* r)
	{
		if (*(int*)r != 0)
		{
			ReadRemoteSearchHandle((RemoteSearchHandle*)r).Dispose();
			IntPtr intPtr = new IntPtr(*(int*)r);
			GCHandle gCHandle = (GCHandle)intPtr;
			gCHandle.Free();
			*(int*)r = 0;
		}
	}

	/// <summary>
	/// Frees the GCHandle of the LoggingSettingsHandle that a RemoteRecordSearch holds at offset 12.
	/// </summary>
	internal static void FreeLoggingSettingsHandle(int handle)
	{
		if (handle != 0)
		{
			IntPtr intPtr = new IntPtr(handle);
			GCHandle gCHandle = (GCHandle)intPtr;
			gCHandle.Free();
		}
	}

	/// <summary>
	/// The hits replace the content of the query's own ResultsStore (offset 84), which is returned;
	/// the score of a hit, a share of 0..1, is stored on the 1/50000 scale of ResItem64. No field of
	/// CareQuery that the files read holds a string type, so the query goes as free text. The
	/// priority has no counterpart in SearchQuery.
	/// </summary>
	internal unsafe static ResultsStore* SearchRecords(mxRemoteRecordSearch* r, WideString* sDatabaseName, CareQuery* pQuery, [MarshalAs(UnmanagedType.U1)] bool bHighPrioritySearch)
	{
		SearchQuery query = new SearchQuery();
		query.QueryText = new string((char*)*(int*)((byte*)pQuery + 128), 0, (int)GetQueryLength(pQuery));
		query.StringType = ConvertStringType(eStrType.Free);
		SearchResult result = ReadRemoteSearchHandle((RemoteSearchHandle*)r).SearchForRecord(ReadString(sDatabaseName), query);
		ResultsStore* store = GetResultsStore(pQuery);
		ClearResultsStore(store);
		foreach (SearchResultItem hit in result.Results)
		{
			ResItem64 item = default(ResItem64);
			SetResItem64(&item, (ushort)(hit.Score * 50000f), hit.RecordId);
			AddResultsStoreItem(store, &item);
		}
		return store;
	}

	internal unsafe static void RemoveRecord(mxRemoteRecordSearch* r, WideString* sDatabaseName, WideString* sRecord, ulong RecordID)
	{
		ReadRemoteSearchHandle((RemoteSearchHandle*)r).RemoveRecord(ReadString(sDatabaseName), ReadString(sRecord), RecordID);
	}

	/// <summary>
	/// The records the database holds now, counted off its lines.
	/// </summary>
	internal unsafe static uint GetRecordCount(mxRemoteRecordSearch* r, WideString* sDatabaseName)
	{
		return (uint)ReadRemoteSearchHandle((RemoteSearchHandle*)r).GetFirstLines(ReadString(sDatabaseName), int.MaxValue).Count;
	}

	internal unsafe static void GetFieldNames(mxRemoteRecordSearch* r, WideString* sDatabaseName, WideStringVector* vFieldNames)
	{
		foreach (string name in ReadRemoteSearchHandle((RemoteSearchHandle*)r).GetFieldNames(ReadString(sDatabaseName)))
			PushString(vFieldNames, name);
	}

	/// <summary>
	/// eDatabaseFieldType names no members; a field's type is its column mask, 1 for masked.
	/// </summary>
	internal unsafe static void GetFieldTypes(mxRemoteRecordSearch* r, WideString* sDatabaseName, NativeTypeList* vFieldTypes)
	{
		List<bool> masks = ReadRemoteSearchHandle((RemoteSearchHandle*)r).GetFieldTypes(ReadString(sDatabaseName));
		ReserveFieldTypes(vFieldTypes, (uint)masks.Count);
		foreach (bool mask in masks)
		{
			*(int*)*(int*)((byte*)vFieldTypes + 4) = mask ? 1 : 0;
			*(int*)((byte*)vFieldTypes + 4) += 4;
		}
	}

	internal unsafe static void GetDatabaseNames(mxRemoteRecordSearch* r, WideStringVector* vDatabaseNames)
	{
		foreach (string name in ReadRemoteSearchHandle((RemoteSearchHandle*)r).GetDatabaseNames())
			PushString(vDatabaseNames, name);
	}

	internal unsafe static void GetDatabaseNames(mxRemoteRecordSearch* r, int nHostIndex, WideStringVector* vDatabaseNames)
	{
		foreach (string name in ReadRemoteSearchHandle((RemoteSearchHandle*)r).GetDatabaseNames(nHostIndex))
			PushString(vDatabaseNames, name);
	}

	/// <summary>
	/// Each line is built as a vector of its field strings, then moved into the list.
	/// </summary>
	internal unsafe static void GetFirstLines(mxRemoteRecordSearch* r, NativeLineList* vFirstLines, WideString* sDatabaseName, int nNumberOfLines)
	{
		List<List<string>> lines = ReadRemoteSearchHandle((RemoteSearchHandle*)r).GetFirstLines(ReadString(sDatabaseName), nNumberOfLines);
		ReserveLines(vFirstLines, (uint)lines.Count);
		foreach (List<string> fields in lines)
		{
			WideStringVector line = default(WideStringVector);
			foreach (string field in fields)
				PushString(&line, field);
			AppendRecordFromPtr((RecordPair*)vFirstLines, &line);
		}
	}

	/// <summary>
	/// Every record number the database has given out, the removed records included.
	/// </summary>
	internal unsafe static uint GetRecordTotal(mxRemoteRecordSearch* r, WideString* sDatabaseName)
	{
		return (uint)ReadRemoteSearchHandle((RemoteSearchHandle*)r).GetDatabaseProperties(ReadString(sDatabaseName)).RecordTotal;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool HasDatabase(mxRemoteRecordSearch* r, WideString* sDatabaseName)
	{
		return ReadRemoteSearchHandle((RemoteSearchHandle*)r).GetDatabaseNames().Contains(ReadString(sDatabaseName));
	}

	internal unsafe static void SetCredentials(mxRemoteRecordSearch* r, int index, WideString* user, WideString* password)
	{
		ReadRemoteSearchHandle((RemoteSearchHandle*)r).SetHostCredentials(index, new NetworkCredential(ReadString(user), ReadString(password)));
	}

	internal unsafe static void SetHostCredentials(mxRemoteRecordSearch* r, int hostIndex, WideString* user, WideString* password)
	{
		ReadRemoteSearchHandle((RemoteSearchHandle*)r).SetHostCredentials(hostIndex, new NetworkCredential(ReadString(user), ReadString(password)));
	}

	internal unsafe static void SetHostname(mxRemoteRecordSearch* r, int nIndex, WideString* sHostname)
	{
		ReadRemoteSearchHandle((RemoteSearchHandle*)r).SetHostname(nIndex, ReadString(sHostname));
	}

	internal unsafe static int GetHostPort(mxRemoteRecordSearch* r, int nIndex)
	{
		return ReadRemoteSearchHandle((RemoteSearchHandle*)r).GetDBPort(nIndex);
	}

	internal unsafe static void SetHostPort(mxRemoteRecordSearch* r, int nIndex, int nPort)
	{
		ReadRemoteSearchHandle((RemoteSearchHandle*)r).SetDBPort(nIndex, nPort);
	}

	internal unsafe static int GetHostCount(mxRemoteRecordSearch* r)
	{
		return ReadRemoteSearchHandle((RemoteSearchHandle*)r).GetHostCount();
	}

	internal unsafe static int AddHost(mxRemoteRecordSearch* r, WideString* sHostname, int nPort, eDBExecutionMode eMode, WideString* sInstance, WideString* user, WideString* password)
	{
		return ReadRemoteSearchHandle((RemoteSearchHandle*)r).AddHost(ReadString(sHostname), nPort, eMode, ReadString(sInstance), new NetworkCredential(ReadString(user), ReadString(password)), ServerRole.Regular);
	}

	internal unsafe static void RemoveHost(mxRemoteRecordSearch* r, int nIndex)
	{
		ReadRemoteSearchHandle((RemoteSearchHandle*)r).RemoveHost(nIndex);
	}

	internal unsafe static void MoveHost(mxRemoteRecordSearch* r, int nHostIndex, int nNewIndex)
	{
		ReadRemoteSearchHandle((RemoteSearchHandle*)r).MoveHost(nHostIndex, nNewIndex);
	}

	/// <summary>
	/// Hosts are probed (pinged) when a request first needs them; a live host not measured yet
	/// still awaits its probe.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsProbing(mxRemoteRecordSearch* r)
	{
		mRemoteRecordSearch search = ReadRemoteSearchHandle((RemoteSearchHandle*)r);
		for (int i = 0; i < search.GetHostCount(); i++)
		{
			if (GetProbeResult(r, i) == (eProbeResult)0)
				return true;
		}
		return false;
	}

	/// <summary>
	/// The best result over all hosts: reached if one is, else not probed yet if one is, else failed.
	/// </summary>
	internal unsafe static eProbeResult GetProbeResult(mxRemoteRecordSearch* r)
	{
		mRemoteRecordSearch search = ReadRemoteSearchHandle((RemoteSearchHandle*)r);
		eProbeResult result = (eProbeResult)2;
		for (int i = 0; i < search.GetHostCount(); i++)
		{
			eProbeResult host = GetProbeResult(r, i);
			if (host == (eProbeResult)1 || result == (eProbeResult)2)
				result = host;
		}
		return result;
	}

	/// <summary>
	/// eProbeResult names no members: 0 not probed yet, 1 reached (a ping was measured), 2 failed
	/// (the host is dead until reset).
	/// </summary>
	internal unsafe static eProbeResult GetProbeResult(mxRemoteRecordSearch* r, int nHostIndex)
	{
		Host host = ReadRemoteSearchHandle((RemoteSearchHandle*)r).GetHost(nHostIndex);
		if (host.IsDead())
			return (eProbeResult)2;
		return host.GetPing() == -1 ? (eProbeResult)0 : (eProbeResult)1;
	}

	/// <summary>
	/// Asks the hosts for their databases: reached when the name is among them, failed when it is
	/// not or no host answers.
	/// </summary>
	internal unsafe static eProbeResult GetDatabaseProbeResult(mxRemoteRecordSearch* r, WideString* sDBName)
	{
		try
		{
			return HasDatabase(r, sDBName) ? (eProbeResult)1 : (eProbeResult)2;
		}
		catch (Exception)
		{
			return (eProbeResult)2;
		}
	}

	internal unsafe static void ClearHosts(mxRemoteRecordSearch* r)
	{
		mRemoteRecordSearch search = ReadRemoteSearchHandle((RemoteSearchHandle*)r);
		for (int i = search.GetHostCount() - 1; i >= 0; i--)
			search.RemoveHost(i);
	}

	internal unsafe static void SetScriptExecutionMode(mxRemoteRecordSearch* r, eScriptExecutionMode eMode)
	{
		ReadRemoteSearchHandle((RemoteSearchHandle*)r).SetScriptExecutionMode(eMode);
	}

	internal unsafe static eScriptExecutionMode GetScriptExecutionMode(mxRemoteRecordSearch* r)
	{
		return ReadRemoteSearchHandle((RemoteSearchHandle*)r).GetScriptExecutionMode();
	}

	internal unsafe static eDBExecutionMode GetDbExecutionMode(mxRemoteRecordSearch* r, int nIndex)
	{
		return ReadRemoteSearchHandle((RemoteSearchHandle*)r).GetDBMode(nIndex);
	}

	internal unsafe static void SetDbExecutionMode(mxRemoteRecordSearch* r, int nIndex, eDBExecutionMode eMode)
	{
		ReadRemoteSearchHandle((RemoteSearchHandle*)r).SetDBMode(nIndex, eMode);
	}

	internal unsafe static void SetInstanceName(mxRemoteRecordSearch* r, int nIndex, WideString* sInstanceName)
	{
		ReadRemoteSearchHandle((RemoteSearchHandle*)r).SetInstanceName(nIndex, ReadString(sInstanceName));
	}

	internal unsafe static void ResetInstances(mxRemoteRecordSearch* r)
	{
		ReadRemoteSearchHandle((RemoteSearchHandle*)r).ResetHosts();
	}
}
