/*
 * Bundles a Host and its logging settings into one object, both readable and replaceable through
 * properties.
 */
namespace Galtarix.KSMS
{
	using FoX.KSMS;
	using Galtarix.KSMS;

	public class mPingThreadParameter
	{
		private Host m_KsmsHost;
		private mLoggingSettings m_LoggingSettings;

		public Host KsmsHost
		{
			get => m_KsmsHost;
			set => m_KsmsHost = value;
		}
		
		public mLoggingSettings LoggingSettings
		{
			get => m_LoggingSettings;
			set => m_LoggingSettings = value;
		}
		
		/// <summary>
		/// Stores both arguments as given, without null checks.
		/// </summary>
		public mPingThreadParameter(Host host, mLoggingSettings loggingSettings)
		{
			m_KsmsHost = host;
			this.m_LoggingSettings = loggingSettings;
		}
	}
}
