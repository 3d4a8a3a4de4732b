/*
 * Forwards Begin to whichever provider was registered last, and returns null when none was.
 */
namespace dormeTix.Core.Utilities;

public static class WaitCursorService
{
	public static void RegisterProvider(IWaitCursorProvider provider)
	{
		WaitCursorService.Provider = provider;
	}

	public static IDisposable? Begin()
	{
		return Provider?.Begin();
	}

	private static IWaitCursorProvider? Provider;
}
