/*
 * Runs the launcher's content-slide carousel. A background loop downloads the slides at a fixed
 * interval and sorts them. Only when the result differs from the slides already shown does it
 * rebuild the radio-button strip and show the first slide, on the UI thread. A second loop moves
 * to the next slide on a timer while autoplay is on and slides exist, reusing the Next button
 * handler. `_slideNumber` is the index shared by `_contentSlides` and `_slideRadioButtonsList`;
 * each navigation path sets it first and then calls `ChangeSlideImage` and
 * `ChangeSlideRadioButtonsState`, which both read it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using MIVIRA.Launcher.Wpf.Models;
using MIVIRA.Launcher.Wpf.Utilities;
using MIVIRA.Launcher.Wpf.WebServiceObjects;

namespace MIVIRA.Launcher.Wpf.Windows
{
    public partial class MainWindow
    {
        /// <summary>
        /// Wait between automatic slide changes. `CreateSettings` sets it to 10 seconds.
        /// </summary>
        private TimeSpan _changeSlideEvery;
        /// <summary>
        /// Zero-based index of the shown slide in `_contentSlides`. The Previous and Next handlers
        /// wrap it around at both ends.
        /// </summary>
        private int _slideNumber;
        /// <summary>
        /// One button per slide, in the same order as `_contentSlides`, so a button's index is its
        /// slide's index. A new list is built on every refill.
        /// </summary>
        private List<System.Windows.Controls.RadioButton> _slideRadioButtonsList;
        /// <summary>
        /// How long the refill loop sleeps after each attempt, whether it succeeded or failed.
        /// </summary>
        private TimeSpan _checkForSlideContentRequestEvery;
        /// <summary>
        /// Set by the mouse enter and leave handlers. Navigation and autoplay controls are visible
        /// only while this is true.
        /// </summary>
        private bool _mouseOverSlide;

        /// <summary>
        /// Never returns. Each pass downloads the slides and rebuilds the carousel if they changed.
        /// Any exception is logged and the loop goes on, so a failed download only delays the next
        /// try by one interval.
        /// </summary>
        public async Task RefillContentSlidesForCurrentCulture()
        {
            while (true)
            {
                try
                {
                    var downloadedContentSlides = await App.ClientService.GetContentSlides();
                    // Sorted with the same default ordering that `_contentSlides` is kept in, so a
                    // server that only reorders the slides is not seen as a change.
                    Array.Sort(downloadedContentSlides);

                    // A rebuild happens only when the sequence differs. An unchanged download
                    // therefore leaves the current slide and its checked button alone.
                    if (!downloadedContentSlides.SequenceEqual(_contentSlides))
                    {
                        // This loop runs on a thread-pool task started in the constructor, so all
                        // control changes go through the UI dispatcher.
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            // Saved before `ResetSliderUIElements`, which forces autoplay off. It
                            // is restored at the end, so a refill keeps the user's play/pause
                            // choice.
                            bool autoPlayStatus = _autoPlayEnable;

                            ResetSliderUIElements();

                            // The list is emptied before the length check. An empty download
                            // therefore leaves an empty carousel.
                            _contentSlides = new List<ContentSlide>();
                            _slideNumber = 0;
                            // With no slides this hides the controls; the second call below shows
                            // them again only if two or more slides arrived.
                            UpdateSlideControlsVisibility();

                            if (downloadedContentSlides.Length != 0)
                            {
                                _contentSlides.AddRange(downloadedContentSlides);
                                _contentSlides.Sort();

                                _slideRadioButtonsList = new List<System.Windows.Controls.RadioButton>();

                                for (int i = 0; i < _contentSlides.Count; i++)
                                {
                                    var slideRadioButton = new System.Windows.Controls.RadioButton();
                                    // All buttons share one handler, which finds its slide from
                                    // the sender's position in `_slideRadioButtonsList`.
                                    slideRadioButton.Checked += SlideRadioButton_Checked;

                                    _slideRadioButtonsList.Add(slideRadioButton);
                                    RadioButtonStackPanel.Children.Add(slideRadioButton);
                                }

                                // Checks the button for slide 0, since `_slideNumber` was reset
                                // above. The `Checked` event this raises is ignored by
                                // `SlideRadioButton_Checked` because the index already matches.
                                ChangeSlideRadioButtonsState();

                                NextImgButton.IsEnabled = PrevImgButton.IsEnabled = true;

                                UpdateSlideControlsVisibility();
                                ChangeSlideImage();
                            }

                            // Restores the saved state whether or not any slides arrived.
                            ToggleAutoPlayState(autoPlayStatus);
                        });
                    }
                }
                catch (Exception e)
                {
                    _context.Logger.Error(e, "Could not retrieve content slides.");
                }

                // Reached after both success and logged failure.
                await Task.Delay(_checkForSlideContentRequestEvery);
            }
        }

        /// <summary>
        /// Puts the carousel in its empty state: autoplay off, a blank image, no buttons,
        /// navigation disabled, and the arrow cursor. The hand cursor is set again only for a slide
        /// with a link.
        /// </summary>
        private void ResetSliderUIElements()
        {
            ToggleAutoPlayState(false);
            SlideImage.Source = new System.Windows.Media.Imaging.BitmapImage();
            RadioButtonStackPanel.Children.Clear();
            NextImgButton.IsEnabled = PrevImgButton.IsEnabled = false;
            SlideGrid.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Sleeps before each step, so the first automatic change comes one full interval after
        /// start. The interval is not restarted by manual navigation. Ticks with no slides or with
        /// autoplay paused do nothing.
        /// </summary>
        private async Task AutoPlayContentSlider()
        {
            while (true)
            {
                await Task.Delay(_changeSlideEvery);

                try
                {
                    if (_contentSlides.Count > 0 && _autoPlayEnable)
                    {
                        // Passing null for sender and args is fine because
                        // `NextSlideButton_OnClick` uses neither.
                        Application.Current.Dispatcher.Invoke(() => NextSlideButton_OnClick(null, null));
                    }
                }
                catch (Exception e)
                {
                    _context.Logger.Error(e, "Could not auto change content slider.");
                }
            }
        }

        private void SlideGrid_OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // `ElementAtOrDefault` yields null for an empty list or an out-of-range index, so a
            // click before any slides load does nothing.
            ContentSlide contentSlide = _contentSlides.ElementAtOrDefault(_slideNumber);

            if (contentSlide == null)
            {
                return;
            }

            // The click is reported even for slides that have no link.
            Telemetry.SlideClicked(contentSlide.Id, AdvertisementDestination.Launcher.ToString());

            if (!String.IsNullOrEmpty(contentSlide.Link))
            {
                System.Diagnostics.Process.Start(_contentSlides[_slideNumber].Link);
            }
        }

        private void PreviousSlideButton_OnClick(object sender, RoutedEventArgs e)
        {
            // Moves back with wrap-around. With 3 slides, index 0 becomes -1 and is then set to 2.
            _slideNumber--;

            if (_slideNumber < 0)
            {
                _slideNumber = _contentSlides.Count - 1;
            }

            ChangeSlideImage();
            ChangeSlideRadioButtonsState();
        }

        private void NextSlideButton_OnClick(object sender, RoutedEventArgs e)
        {
            // Moves forward with wrap-around. With 3 slides, index 2 becomes 3, which is >= 3, so
            // it resets to 0.
            _slideNumber++;

            if (_slideNumber >= _contentSlides.Count)
            {
                _slideNumber = 0;
            }

            ChangeSlideImage();
            ChangeSlideRadioButtonsState();
        }

        private void ChangeSlideRadioButtonsState()
        {
            // Clears every button, then checks only the current one, so exactly one stays checked.
            // Checking it raises `Checked`, which `SlideRadioButton_Checked` ignores because the
            // index equals `_slideNumber`.
            foreach (var slideRadioButton in _slideRadioButtonsList)
            {
                slideRadioButton.IsChecked = false;
            }

            _slideRadioButtonsList[_slideNumber].IsChecked = true;
        }

        private void ChangeSlideImage()
        {
            SlideImage.Dispatcher.Invoke(async () =>
            {
                // The slide is captured before the await, so it can be compared with whatever is
                // current once its image arrives.
                ContentSlide contentSlide = _contentSlides[_slideNumber];

                try
                {
                    // The image is awaited from the slide's `Image.Value`. A slow load does not
                    // block other navigation; the check below discards stale results.
                    var image = await contentSlide.Image.Value;

                    // Another slide was shown while this one was loading.
                    if (contentSlide != _contentSlides.ElementAtOrDefault(_slideNumber))
                    {
                        return;
                    }

                    SlideImage.Source = image;
                    // The hand cursor marks a clickable slide. `SlideGrid_OnPreviewMouseDown` only
                    // opens links that are not empty.
                    SlideGrid.Cursor = String.IsNullOrEmpty(contentSlide.Link) ? Cursors.Arrow : Cursors.Hand;
                }
                catch (Exception e)
                {
                    // Load failures are logged only. The previous image stays on screen.
                    _context.Logger.Error(e, "Could not load the content slide image.");
                }
            });
        }

        private void SlideRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            // Finds the sender by `Equals` over the button list; its index is the slide it stands
            // for.
            var slideRadioButtonNumber = _slideRadioButtonsList.FindIndex(item => Equals(item, sender));

            // Filters out the `Checked` events that `ChangeSlideRadioButtonsState` raises for the
            // current slide, so only real user picks are counted and acted on.
            if (slideRadioButtonNumber == _slideNumber)
            {
                return;
            }
            
            foreach (var slideRadioButton in _slideRadioButtonsList)
            {
                slideRadioButton.IsChecked = false;
            }

            // Telemetry is sent only for a button that differs from the shown slide.
            Telemetry.ActionInvoked("SlideRadioButtonClicked");
            _slideNumber = slideRadioButtonNumber;
            ChangeSlideImage();
            ChangeSlideRadioButtonsState();
        }

        private void AutoPlayNextSlidePlayButton_OnClick(object sender, RoutedEventArgs e)
        {
            ToggleAutoPlayState(true);
        }
        
        private void AutoPlayNextSlidePauseButton_OnClick(object sender, RoutedEventArgs e)
        {
            ToggleAutoPlayState(false);
        }

        /// <summary>
        /// Play and Pause are never visible at once: while autoplay is on only Pause shows,
        /// otherwise only Play.
        /// </summary>
        private void ToggleAutoPlayState(bool autoPlayEnable)
        {
            _autoPlayEnable = autoPlayEnable;
            AutoPlayNextSlidePlayButton.Visibility = autoPlayEnable ? Visibility.Hidden : Visibility.Visible;
            AutoPlayNextSlidePauseButton.Visibility = autoPlayEnable ? Visibility.Visible : Visibility.Hidden;
        }

        private void DisplaySlideControls(object sender, MouseEventArgs e)
        {
            _mouseOverSlide = true;
            UpdateSlideControlsVisibility();
        }

        private void HideSlideControls(object sender, MouseEventArgs e)
        {
            _mouseOverSlide = false;
            UpdateSlideControlsVisibility();
        }

        private void UpdateSlideControlsVisibility()
        {
            // Controls need both hover and at least two slides. With one slide, hovering leaves
            // them hidden, since Previous and Next would land on the same slide.
            Visibility slideControlsVisibility = _mouseOverSlide && _contentSlides.Count >= 2 ? Visibility.Visible : Visibility.Hidden;
            NextImgButton.Visibility = slideControlsVisibility;
            PrevImgButton.Visibility = slideControlsVisibility;
            AutoPlayButtonsContainer.Visibility = slideControlsVisibility;
        }
    }
}
