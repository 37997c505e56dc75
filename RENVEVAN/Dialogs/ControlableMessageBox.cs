/*
 * Builds and shows a modal ModernUI dialog whose body renders the text as BBCode, and passes the
 * dialog out to the caller through dialogRef.
 */
using FirstFloor.ModernUI.Windows.Controls;
using System.Windows;
using System.Windows.Controls;

namespace RENVEVAN.Dialogs
{
    public class ControlableMessageBox
    {
        public static void ShowMessage(string text, string title, out ModernDialog dialogRef)
        {
            // The size caps keep long text within 640x480. MinHeight and MinWidth of 0 let a short
            // message shrink the window.
            dialogRef = new ModernDialog
            {
                Title = title,
                Content = new BBCodeBlock
                {
                    BBCode = text,
                    Margin = new Thickness(0, 0, 0, 8)
                },
                MinHeight = 0,
                MinWidth = 0,
                MaxHeight = 480,
                MaxWidth = 640
            };
            dialogRef.Buttons = new Button[] { dialogRef.OkButton };
            dialogRef.ShowDialog();
        }
    }
}
