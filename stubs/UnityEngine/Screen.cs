// Stand-in for the Unity engine's Screen, Resolution, SleepTimeout, Cursor and LayerMask (UnityEngine), written for this project: plain settable holders.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
        public static Resolution currentResolution { get; set; } = new Resolution { width = 1920, height = 1080 };
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public struct Resolution
    {
        public int width { get; internal set; }
        public int height { get; internal set; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public enum CursorMode { Auto }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { }
    }

    public static class LayerMask
    {
        // Only the engine's built-in layers are known here; the project's own layers come from its
        // editor settings, which this stand-in lacks, so they answer -1 like an undefined layer.
        public static int NameToLayer(string layerName)
        {
            switch (layerName)
            {
                case "Default": return 0;
                case "TransparentFX": return 1;
                case "Ignore Raycast": return 2;
                case "Water": return 4;
                case "UI": return 5;
                default: return -1;
            }
        }
    }
}
