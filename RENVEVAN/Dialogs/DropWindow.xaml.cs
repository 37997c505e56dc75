/*
 * A drop-target window that accepts dragged text, passes it to App.parseList.PasteAddresses and
 * plays a logo storyboard as feedback. Closing only hides the window, and ShowTarget shows it
 * again when the app's conditions allow.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace RENVEVAN.Dialogs
{
    /// <summary>
    /// Interaction logic for DropWindow.xaml
    /// </summary>
    public partial class DropWindow : Window
    {
        Storyboard sb;

        public DropWindow()
        {
            InitializeComponent();
            sb = (Storyboard)this.FindResource("sbDropLogo");
        }

        private void Window_Drop(object sender, DragEventArgs e)
        {
            // Either text format is accepted, with conversion allowed, but the Unicode form is
            // read below; as yields null if that data is not a string.
            bool isText = e.Data.GetDataPresent(DataFormats.Text, true) || e.Data.GetDataPresent(DataFormats.UnicodeText, true);
            if (!isText) return;
            var content = e.Data.GetData(DataFormats.UnicodeText) as string;
            App.parseList.PasteAddresses(content, true);
            if (sb != null)
                sb.Begin();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            e.Cancel = true;
            this.Hide();
        }

        public void ShowTarget()
        {
            // Shown only while a project is open, the MinimizeShowDropWindow setting is on and the
            // window is not already visible.
            if (App.project.projectOpen && App.config.MinimizeShowDropWindow && Visibility != Visibility.Visible) 
                Show();
        }

        private void Window_MouseUp(object sender, MouseButtonEventArgs e)
        {
            Console.WriteLine("Test");
        }
    }
}
