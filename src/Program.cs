/*
 * Runs the skeleton capture form as the application's main window, after enabling visual styles
 * and GDI-based text rendering for controls.
 */
using System;
using System.Windows;
using System.Windows.Forms;

namespace WindowsFormsApplication1 {
    static class Program {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main() {
            System.Windows.Forms.Application.EnableVisualStyles();
            System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(false);
            System.Windows.Forms.Application.Run(new FormSkeletonCapture());
        }
    }
}
