// Stand-in for UnityEngine.Screen, Resolution and FullScreenMode (engine, plain): a 1920x1080
// screen whose size and mode SetResolution changes; a fixed list of resolutions.
namespace UnityEngine
{
    /// <summary>How the game window fills the display (values as saved by settings).</summary>
    public enum FullScreenMode
    {
        ExclusiveFullScreen = 0,
        FullScreenWindow = 1,
        MaximizedWindow = 2,
        Windowed = 3
    }

    /// <summary>A display mode.</summary>
    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }

        public override string ToString()
        {
            return width + " x " + height + " @ " + refreshRate + "Hz";
        }
    }

    /// <summary>The simulated display.</summary>
    public static class Screen
    {
        private static int s_width;
        private static int s_height;
        private static int s_refreshRate;
        private static FullScreenMode s_mode;

        static Screen()
        {
            StandInReset();
            EngineLoop.Resetting += StandInReset;
        }

        public static int width
        {
            get { return s_width; }
        }

        public static int height
        {
            get { return s_height; }
        }

        public static Resolution currentResolution
        {
            get { return new Resolution { width = s_width, height = s_height, refreshRate = s_refreshRate }; }
        }

        /// <summary>The modes the display offers, smallest first.</summary>
        public static Resolution[] resolutions
        {
            get
            {
                int[,] sizes = { { 1280, 720 }, { 1366, 768 }, { 1600, 900 }, { 1920, 1080 }, { 2560, 1440 }, { 3840, 2160 } };
                Resolution[] list = new Resolution[sizes.GetLength(0)];
                for (int i = 0; i < list.Length; i++)
                {
                    list[i] = new Resolution { width = sizes[i, 0], height = sizes[i, 1], refreshRate = 60 };
                }
                return list;
            }
        }

        public static FullScreenMode fullScreenMode
        {
            get { return s_mode; }
            set { s_mode = value; }
        }

        /// <summary>A refresh rate of 0 keeps the current one.</summary>
        public static void SetResolution(int width, int height, FullScreenMode fullscreenMode, int preferredRefreshRate)
        {
            s_width = width;
            s_height = height;
            s_mode = fullscreenMode;
            if (preferredRefreshRate > 0)
            {
                s_refreshRate = preferredRefreshRate;
            }
        }

        /// <summary>Stand-in only: back to 1920x1080 at 60 Hz, full-screen window.</summary>
        public static void StandInReset()
        {
            s_width = 1920;
            s_height = 1080;
            s_refreshRate = 60;
            s_mode = FullScreenMode.FullScreenWindow;
        }
    }
}
