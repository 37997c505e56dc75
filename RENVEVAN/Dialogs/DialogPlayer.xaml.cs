/*
 * Plays one YTItem's media file with play, pause and a seek slider. InitPlayer sets the source.
 * When the media opens, the slider range is set from the duration, and a one-second timer starts
 * copying the playback position into the slider. Pressing the mouse on the slider sets
 * sliderDragging so the timer stops overwriting it. Releasing the button seeks to the slider value
 * and clears the flag.
 */
using FirstFloor.ModernUI.Windows.Controls;
using System;
using System.Windows;
using System.Windows.Annotations;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace RENVEVAN.Dialogs
{
    /// <summary>
    /// Interaction logic for DialogPlayer.xaml
    /// </summary>
    public partial class DialogPlayer : ModernWindow
    {
        public YTItem item;

        public DialogPlayer()
        {
            InitializeComponent();
            // The position timer stops with the window, so a closed player is not kept alive.
            Closed += (s, e) => timer.Stop();
        }

        public void InitPlayer(YTItem _item)
        {
            item = _item;
            this.Title = item.title;
            // new Uri throws UriFormatException unless GetFileAbsPath("") returns an absolute
            // path.
            mediaPlayer.Source = new Uri(item.GetFileAbsPath(""));
        }

        DispatcherTimer timer = new DispatcherTimer();
        /// <summary>
        /// True while the left button is held on the slider, from PreviewMouseLeftButtonDown until
        /// PreviewMouseLeftButtonUp.
        /// </summary>
        Boolean sliderDragging = false;

        private void mediaPlayer_MediaOpened(object sender, RoutedEventArgs e)
        {
            // Slider units are whole seconds, so a 3 min 20 s file gives Maximum 200.
            sliderPosition.Maximum = mediaPlayer.NaturalDuration.TimeSpan.TotalSeconds;
            // Play and Pause only control a MediaElement whose LoadedBehavior is Manual.
            mediaPlayer.LoadedBehavior = MediaState.Manual;
            mediaPlayer.Play();

            timer.Interval = new TimeSpan(0, 0, 1);
            timer.Tick += (s, ea) =>
                {
                    // Skipped while dragging, so the thumb follows the mouse instead of jumping
                    // back to the playback position.
                    if (!sliderDragging)
                        sliderPosition.Value = mediaPlayer.Position.TotalSeconds;
                };
            timer.Start();
        }

        private void btnPlay_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                mediaPlayer.Play();
            }
            catch(Exception ex)
            {
                App.WriteLog("Media play error, id : {0}, title : {1}, error : {2}", item.id, item.title, ex.Message);
            }
        }

        private void btnStop_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Pauses rather than stops, so Play resumes from the same position.
                mediaPlayer.Pause();
            }
            catch (Exception ex)
            {
                App.WriteLog("Media stop error, id : {0}, title : {1}, error : {2}", item.id, item.title, ex.Message);
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void sliderPosition_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            sliderDragging = true;
        }

        private void sliderPosition_PreviewMouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                // Seconds are truncated: a slider value of 42.7 seeks to 0:00:42.
                mediaPlayer.Position = new TimeSpan(0, 0, (int)sliderPosition.Value);
                sliderDragging = false;
            }
            catch (Exception ex)
            {
                App.WriteLog("Media position change error, id : {0}, title : {1}, error : {2}", item.id, item.title, ex.Message);
            }
        }
    }
}
