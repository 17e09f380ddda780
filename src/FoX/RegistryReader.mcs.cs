using Microsoft.Win32;

namespace FoX
{
	public class RegistryReader
	{
	}
}
