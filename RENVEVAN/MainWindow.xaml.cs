/*
 * Main window: on every minimize it shows the target of one DropWindow, which is made in the
 * constructor and reused.
 */
using System;
using System.Windows;
using FirstFloor.ModernUI.Windows.Controls;
using RENVEVAN.Dialogs;

namespace RENVEVAN {
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : ModernWindow {
        private DropWindow dropWindow;

        public MainWindow () {
            InitializeComponent ();
            dropWindow = new DropWindow ();
        }

        private void ModernWindow_StateChanged (object sender, EventArgs e) {
            if (WindowState == WindowState.Minimized) {
                dropWindow.ShowTarget ();
            }
        }
    }
}
