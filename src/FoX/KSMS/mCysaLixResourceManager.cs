/*
 * Looks up localized strings in the CysaLix.CysaLix_lng resources of this assembly, creating the
 * ResourceManager on the first request.
 */
using System.Resources;

namespace FoX.KSMS
{
	internal static class mCysaLixResourceManager
	{
		private static ResourceManager _gcResourceManager = null;

		public static string GetString(string resourceStringName)
		{
			if (_gcResourceManager == null)
			{
				_gcResourceManager = new ResourceManager("CysaLix.CysaLix_lng", typeof(mCysaLixResourceManager).Assembly);
			}
			// ResourceManager.GetString returns null when no resource has this name.
			return _gcResourceManager.GetString(resourceStringName);
		}
	}
}
