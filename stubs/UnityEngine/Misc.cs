// Stand-in for the engine's quality settings, system information and web requests: plain values that name the
// stand-in, and no network.
namespace UnityEngine
{
	public enum QualityLevel { Fastest, Fast, Simple, Good, Great, Best }

	public static class QualitySettings
	{
		public static QualityLevel currentLevel = QualityLevel.Good;
	}

	public static class SystemInfo
	{
		public static string graphicsDeviceName { get { return "Stand-in"; } }
		public static string graphicsDeviceVendor { get { return "Stand-in"; } }
		public static string graphicsDeviceVersion { get { return "Stand-in renderer (draws nothing)"; } }
		public static int graphicsMemorySize { get { return 256; } }
		public static bool supportsShadows { get { return false; } }
		public static bool supportsImageEffects { get { return true; } }
		public static bool supportsRenderTextures { get { return true; } }
	}

	public class WWW
	{
		public WWW(string url) { this.url = url; }

		public string url { get; private set; }
		/// <summary>
		/// This always reports a failure: Unity's WWW fetches the URL and leaves error null on
		/// success.
		/// </summary>
		public string error { get { return "Couldn't connect to " + url + ": the stand-in has no network"; } }
	}

	public static partial class Host
	{
		static void ResetEngineStatics()
		{
			Physics.Reset();
			AudioListener.Reset();
			QualitySettings.currentLevel = QualityLevel.Good;
		}
	}
}
