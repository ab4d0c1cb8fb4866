using TalvoDex.Support;

namespace TalvoDex
{
    [System.ComponentModel.Browsable(false)]
    public static class SplashScreen
    {
        /// <summary>
        /// Holds only one splash at a time. It is reset to null on close so that ShowSplashScreen
        /// can create a new one.
        /// </summary>
        private static frmSplash splash;

        public static void ShowSplashScreen()
        {
            if (splash == null)
            {
                splash = SharedInstanceHolder097.CreateSplash();
                SharedInstanceHolder076.ShowSplash(splash);
            }
        }

        public static void CloseSplashScreen()
        {
            if (splash != null)
            {
                SharedInstanceHolder055.CloseSplash(splash);
                splash = null;
            }
        }

        /// <summary>
        /// Calls made before show or after close are ignored.
        /// </summary>
        public static void UpdateSpashScreenStatus(string text)
        {
            if (splash != null)
            {
                SharedInstanceHolder144.UpdateStatus(splash, text);
            }
        }
    }
}
