/*
 * Starts the application by running frmMain's message loop on an STA thread.
 */
using System;
using System.Windows.Forms;

namespace TalvoDex
{
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            Application.Run(new frmMain());
        }
    }
}
