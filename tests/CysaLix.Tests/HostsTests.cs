/*
 * Tests Hosts and Host directly against local Site servers and unused ports: how GetHost ranks
 * hosts by server role and ping, how CanTry and TryFailed record failures and tag exceptions, how
 * Demote and Reset change a host, and the refusal of a server whose interface version differs.
 */
using System;
using System.ServiceModel;
using FoX.KSMS;
using Galtarix.KSMS.ClientInterface;
using Galtarix.KSMS.Global;
using Xunit;

/// <summary>Hosts and Host used directly: selection, failure bookkeeping, versions.</summary>
public class HostsTests
{
	const eDBExecutionMode Query = eDBExecutionMode.Query;

	/// <summary>
	/// Adds a localhost host serving every mode and returns it, taking the new host to be the last
	/// one, at GetHostCount() - 1.
	/// </summary>
	static Host Add(Hosts hosts, int port, ServerRole role = ServerRole.SERVERROLE_INACTIVE)
	{
		hosts.AddHost("localhost", port, eDBExecutionMode.ANY, "Default", null, role, null);
		return hosts.GetHost(hosts.GetHostCount() - 1);
	}

	[Fact]
	public void GetHost_TakesActivatedFirst_ThenTheShorterPing_InactiveLast()
	{
		using var site = new Site();
		using var hosts = new Hosts(null);
		Host inactive = Add(hosts, site.Start(ServerRole.SERVERROLE_INACTIVE));
		Host slow = Add(hosts, site.Start());
		Host fast = Add(hosts, site.Start());
		Host activated = Add(hosts, site.Start(ServerRole.SERVERROLE_ACTIVATED));
		hosts.GetHost(Query); // pings every host and polls the roles
		// With the pings set after the first poll, the order is activated (ping 90), then fast
		// (5), then slow (50), and inactive last despite its ping of 1; each Demote takes the
		// chosen host out of the choice.
		inactive.SetPing(1);
		slow.SetPing(50);
		fast.SetPing(5);
		activated.SetPing(90);
		Assert.Same(activated, hosts.GetHost(Query));
		activated.Demote();
		Assert.Same(fast, hosts.GetHost(Query));
		fast.Demote();
		Assert.Same(slow, hosts.GetHost(Query));
		slow.Demote();
		Assert.Same(inactive, hosts.GetHost(Query));
	}

	[Theory]
	[InlineData("fault", eExceptionType.KSMS_ConnectionFailed)]
	[InlineData("derived fault", eExceptionType.KSMS_HostConnectionError)]
	[InlineData("none", eExceptionType.KSMS_NoneOfTheHostsServersWasReachable)]
	public void CanTry_OnceTheLastHostFailed_IsFalse_AndTagsWhy(string given, eExceptionType expected)
	{
		using var hosts = new Hosts(null);
		Host host = Add(hosts, Site.FreePort());
		// The given exception decides the tag once no host is left: a plain FaultException, a
		// FaultException<int>, or none, in which case ex.Data is read from the exception CanTry
		// puts in its place.
		Exception ex = given == "fault" ? new FaultException("f") : given == "derived fault" ? new FaultException<int>(1) : null;
		Assert.True(hosts.CanTry(Query, ref ex));
		hosts.TryFailed(host, new Exception());
		Assert.False(hosts.CanTry(Query));
		Assert.False(hosts.CanTry(Query, ref ex));
		Assert.Equal(expected, ex.Data["KSMS_eExceptionType"]);
	}

	[Fact]
	public void CanTry_WithNoHosts_IsFalse()
	{
		using var hosts = new Hosts(null);
		Exception ex = null;
		Assert.False(hosts.CanTry(Query));
		Assert.False(hosts.CanTry(Query, ref ex));
		// With no hosts, CanTry puts an exception with this message into the null ex.
		Assert.Equal("No hosts defined", ex.Message);
	}

	[Fact]
	public void TryFailed_ReplacesTheHostnameTag_AndDemotesTheHost()
	{
		using var hosts = new Hosts(null);
		hosts.AddHost("db-one", 1, eDBExecutionMode.ANY, "Default", null, ServerRole.Regular, null);
		var ex = new Exception();
		ex.Data["KSMS_hostname"] = "earlier";
		// The existing KSMS_hostname entry is overwritten with the failed host's name, and
		// TryFailed alone marks the host dead.
		hosts.TryFailed(hosts.GetHost(0), ex);
		Assert.Equal("db-one", ex.Data["KSMS_hostname"]);
		Assert.True(hosts.GetHost(0).IsDead());
	}

	[Fact]
	public void Demote_ClosesTheProxy_KeepingThePing_Reset_HasTheHostMeasuredAgain()
	{
		using var site = new Site();
		using var hosts = new Hosts(null);
		Host host = Add(hosts, site.Start());
		Assert.Same(host, hosts.GetHost(Query));
		KsmsQueryProxy proxy = host.GetProxy();
		host.SetPing(42);
		// Demote closes the proxy that GetHost opened but keeps the measured ping; with the only
		// host demoted, CanTry is false until Reset sets the ping back to -1 and the next GetHost
		// measures it again.
		host.Demote();
		Assert.Equal(CommunicationState.Closed, proxy.State);
		Assert.Equal(42, host.GetPing());
		Assert.False(hosts.CanTry(Query));
		host.Reset();
		Assert.Equal(-1, host.GetPing());
		Assert.Same(host, hosts.GetHost(Query));
		Assert.InRange(host.GetPing(), 0, 5000);
	}

	[Theory]
	[InlineData(2, 0)]
	[InlineData(1, 1)]
	public void AServerOfAnotherInterfaceVersion_IsRefusedWithTheHostsAddress(int major, int minor)
	{
		using var site = new Site();
		using var hosts = new Hosts(null);
		// A changed major version and a changed minor version are both refused, and the message
		// names the server's host and port.
		int port = site.Start(version: new Version(major, minor));
		Add(hosts, port);
		var ex = Assert.ThrowsAny<Exception>(() => hosts.GetHost(Query));
		Assert.Equal($"The KSMS server localhost:{port} runs a client interface version that is not compatible with this client.", ex.Message);
	}
}
