// Stand-in for the KSMS client-interface assembly Galtarix.KSMS.Global: the enums that the
// client library names, with the members it uses.
using System;

namespace Galtarix.KSMS.Global
{
	/// <summary>
	/// Request modes a host serves. Hosts are selected by (hostMode &amp; mode) &gt; 0, so ANY holds
	/// every flag: a host added as ANY serves each kind of request.
	/// </summary>
	[Flags]
	public enum eDBExecutionMode
	{
		OCR = 1,
		Query = 2,
		Statistics = 4,
		Validation = 8,
		MASTER = 16,
		SLAVE = 32,
		ANY = OCR | Query | Statistics | Validation | MASTER | SLAVE
	}

	public enum eScriptExecutionMode
	{
		IGN,
		SILENT,
		SEARCH_SERVER,
		SEARCH_SERVER_FAILOVER,
		FAILOVER,
		LOCALONLY,
		SLAVE_PREFERRED,
		SLAVE_ONLY,
		FAILOVER_AND_SLAVE,
		FAILOVER_AND_MASTER
	}

	public enum eExceptionType
	{
		KSMS_ConnectionFailed,
		KSMS_HostConnectionError,
		KSMS_NoneOfTheHostsServersWasReachable
	}
}
