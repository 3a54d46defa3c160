/*
 * Declares an empty internal Initialize method and a private static flag.
 */
namespace DTMBase
{
	internal class ModuleInitializer
	{
		internal static void Initialize()
		{
		}

		private static bool initialized;
	}
}
