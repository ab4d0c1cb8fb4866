/*
 * Holds at most one splash form in a static field and forwards show, status and close calls to it,
 * ignoring calls made when none exists or one already does.
 */
using TalvoDex.Support;

namespace TalvoDex
{
    [System.ComponentModel.Browsable(false)]
    public static class SplashScreen
    {
        private static frmSplash splash;

        public static void ShowSplashScreen()
        {
            if (splash == null)
            {
                splash = new frmSplash();
                // Blocks until the splash closes, because the form runs its own message loop here.
                splash.ShowSplashScreen();
            }
        }

        public static void CloseSplashScreen()
        {
            if (splash != null)
            {
                splash.CloseSplashScreen();
                splash = null;
            }
        }

        public static void UpdateSplashScreenStatus(string text)
        {
            if (splash != null)
            {
                splash.UpdateStatusText(text);
            }
        }
    }
}
