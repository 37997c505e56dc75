/*
 * Shows log text in a reusable window. ShowLog replaces the text and either shows the window or
 * brings it to the front. Closing only hides the window, so the same instance can be shown again.
 */
using FirstFloor.ModernUI.Windows.Controls;
using System;
using System.Windows;
using System.Windows.Annotations;
using System.Windows.Controls;

namespace RENVEVAN.Dialogs
{
    /// <summary>
    /// Interaction logic for DialogLog.xaml
    /// </summary>
    public partial class DialogLog : ModernWindow
    {
        public DialogLog()
        {
            InitializeComponent();
        }

        public void ShowLog(String logMsg)
        {
            try
            {
                txtLog.Text = logMsg;
                // An already visible window is only activated, so repeated calls never open a
                // second copy.
                if (this.Visibility == Visibility.Visible)
                    this.Activate();
                else
                    this.Show();
            }
            catch (Exception ex) 
            {
                App.WriteLog("Show log window failed : {0}", ex.Message);
            }
        }

        private void ModernWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Cancelling the close keeps the window object alive; a closed WPF window cannot be
            // shown again.
            e.Cancel = true;
            this.Hide();
        }
    }
}
