// Stand-in for UnityEngine.Application (Quit asks the host loop to end).
namespace UnityEngine
{
	public static class Application
	{
		public static int targetFrameRate = -1;

		public static void Quit()
		{
			EngineHost.QuitRequested = true;
		}
	}
}
