/*
 * Holds the state of one media player panel and passes the user's actions to the static ViewerSdk
 * media calls. Values reported by the player (state, position, duration, rate) go into properties
 * that mostly update backing fields and raise change notifications. Properties the UI sets, the
 * play check box and the slider position, call the SDK to start, pause or seek. The owner model in
 * vwvm receives the rate and is told to uncheck the player when playback stops or the panel
 * closes, so it must be set before any of those paths run.
 */
using GalaSoft.MvvmLight;
using System;
using System.Windows;
using System.Windows.Input;
using ViewerSDK;
using GarbeLia.Core.Ebook.Engine;

namespace ValviZo
{
    public class MediaPlayerViewModel : ViewModelBase
    {
        /// <summary>
        /// Must be non-null before MediaPlayState is set to Stopped, before MediaPlayRate is set
        /// and before the close command runs, because each of these dereferences it.
        /// </summary>
        public ViewerWindow.ViewerWindowViewModel vwvm;

        #region Source

        public ICommand PlayBackCommand
        {
            // Created on first read and cached, so every binding shares one command instance.
            get { return _playBackCommand ?? (_playBackCommand = new RelayCommand3(CommandPlayBack)); }
        }

        public ICommand CloseCommand
        {
            get { return _closeCommand ?? (_closeCommand = new RelayCommand3(CommandClose)); }
        }
        #endregion

        #region CommandAction
        private void ActPlayBack()
        {
            // Seeks three units back from the truncated slider position, and the time text reads
            // these units as seconds, so from 75 it seeks to 72. No lower clamp is applied here,
            // so a position below 3 gives a negative value.
            ViewerSdk.MediaPlay_SetPos(MediaPlaySliderPosition - 3);
        }

        private void ActClose()
        {
            // The only close action this model takes is unchecking the player on the owner model;
            // it also runs when the player reports Stopped.
            vwvm.MediaPlayerIsChecked = false;
        }

        #endregion

        #region PlayState
        public bool PlayStartCheckBoxIsChecked
        {
            get
            {
                return _playStartCheckBoxIsChecked;
            }
            set
            {
                _playStartCheckBoxIsChecked = value;

                // Every write reaches the SDK: false pauses and true starts, even when the value
                // did not change.
                if (_playStartCheckBoxIsChecked == false)
                {
                    ViewerSdk.MediaPlay_Pause();
                }
                else
                {
                    ViewerSdk.MediaPlay_Start();
                    // Records that playback has begun; IsMediaPlaying overwrites this flag
                    // whenever it is set.
                    if (_isMediaPlayedFirst == false)
                        _isMediaPlayedFirst = true;
                }
                RaisePropertyChanged(() => PlayStartCheckBoxIsChecked);
            }
        }

        public bool IsMediaPlaying
        {
            get { return _isMediaPlaying; }
            set
            {
                _isMediaPlaying = value;
                // Writes the check box field directly instead of going through its setter, so
                // mirroring the player's state never sends another start or pause to the SDK.
                _playStartCheckBoxIsChecked = _isMediaPlaying;
                RaisePropertyChanged(() => IsMediaPlaying);
                RaisePropertyChanged(() => PlayStartCheckBoxIsChecked);
                //一時停止中でも初回再生してるかどうか見ないと、一時停止中に再生ボタンが押せなくなる
                _isMediaPlayedFirst = _isMediaPlaying;
            }
        }

        #endregion

        #region Timing
        public float MediaPlayPosition
        {
            get
            {
                return _mediaPlayPosition;
            }
            set
            {
                _mediaPlayPosition = value;
                // Updates the slider field rather than the MediaPlaySliderPosition property,
                // because that setter seeks; a reported 12.9 becomes 12 without moving playback.
                _mediaPlaySliderPosition = (int)_mediaPlayPosition;


                RaisePropertyChanged(() => MediaPlayPosition);
                RaisePropertyChanged(() => MediaPlaySliderPosition);
                // Both time strings are computed from the slider field, so they are notified here
                // together with the slider.
                RaisePropertyChanged(() => MediaPlayingTimeCountUp);
                RaisePropertyChanged(() => MediaPlayingTimeCountDown);
            }
        }

        public MEDIAPLAY_STATE MediaPlayState
        {
            get
            {
                return _mediaPlayState;
            }
            set
            {
                _mediaPlayState = value;

                // Only Running counts as playing; every other state sets IsMediaPlaying to false,
                // and that also clears the play check box.
                IsMediaPlaying = _mediaPlayState == MEDIAPLAY_STATE.Running ? true : false;
                switch(value)
                {
                    case MEDIAPLAY_STATE.Stopped:
                        ActClose();
                        break;
                }

            }
        }

        public float MediaPlayDuration
        {
            get
            {
                return _mediaPlayDuration;
            }
            set
            {
                _mediaPlayDuration = value;
                // Goes through the property so that the slider maximum is notified; 95.7 becomes
                // 95.
                MediaPlaySliderDuration = (int)_mediaPlayDuration;

                RaisePropertyChanged(() => MediaPlayDuration);
            }
        }

        public MediaPlayingRate MediaPlayRate
        {
            get
            {
                return _mediaPlayRate;
            }
            set
            {
                _mediaPlayRate = value;
                SetPlayRateComboBox(_mediaPlayRate);

                // The owner receives the enum's integer value; because the constructor casts from
                // int, any number is stored, whether or not it is a named member.
                vwvm.MediaPlayRate = (int)_mediaPlayRate;
                RaisePropertyChanged(() => MediaPlayRate);
            }
        }

        private void SetPlayRateComboBox(MediaPlayingRate rate)
        {
            switch (rate)
            {
                case MediaPlayingRate.Rate_05:
                    break;
                case MediaPlayingRate.Rate_06:
                    break;
                case MediaPlayingRate.Rate_07:
                    break;
                case MediaPlayingRate.Rate_08:
                    break;
                case MediaPlayingRate.Rate_09:
                    break;
                case MediaPlayingRate.Rate_10:
                    break;
                case MediaPlayingRate.Rate_11:
                    break;
                case MediaPlayingRate.Rate_12:
                    break;
                case MediaPlayingRate.Rate_13:
                    break;
                case MediaPlayingRate.Rate_14:
                    break;
                case MediaPlayingRate.Rate_15:
                    break;
                case MediaPlayingRate.Rate_16:
                    break;
                case MediaPlayingRate.Rate_17:
                    break;
                case MediaPlayingRate.Rate_18:
                    break;
                case MediaPlayingRate.Rate_19:
                    break;
                case MediaPlayingRate.Rate_20:
                    break;
            }
        }


        public int MediaPlaySliderPosition
        {
            get
            {
                return _mediaPlaySliderPosition;
            }
            set
            {
                _mediaPlaySliderPosition = value;
                // A slider move by the user seeks at once but raises no notification, so the time
                // text refreshes on the next MediaPlayPosition update.
                ViewerSdk.MediaPlay_SetPos(_mediaPlaySliderPosition);
            }
        }

        public int MediaPlaySliderDuration
        {
            get
            {
                return _mediaPlaySliderDuration;
            }
            set
            {
                _mediaPlaySliderDuration = value;

                RaisePropertyChanged(() => MediaPlaySliderDuration);

            }
        }
        public string MediaPlayingTimeCountUp
        {
            get
            {
                var ts = new TimeSpan(0, 0, _mediaPlaySliderPosition);
                // For spans under a day, TimeSpan prints hh:mm:ss, and dropping the first three
                // characters leaves mm:ss, so 75 seconds gives 01:15.
                return ts.ToString().Substring(3);
            }
        }
        public string MediaPlayingTimeCountDown
        {
            get
            {
                // The remaining time is the slider maximum minus the slider position: with 200 and
                // 75 it is 125 seconds, shown as -02:05.
                int tempTime = _mediaPlaySliderDuration - _mediaPlaySliderPosition;
                var ts = new TimeSpan(0, 0, tempTime);
                return "-" + ts.ToString().Substring(3);
            }
        }

        public int MediaPlayerMousePos
        {
            get
            {
                return _mediaPlaySliderMousePosition;
            }
            set
            {
                _mediaPlaySliderMousePosition = value;

                RaisePropertyChanged(() => MediaPlayerMousePos);

            }
        }
        #endregion

        #region Local

        private void CommandPlayBack() { ActPlayBack(); }
        private void CommandClose() { ActClose(); }

        #endregion

        #region Member
        private System.Windows.Input.ICommand _playBackCommand;
        private System.Windows.Input.ICommand _closeCommand;

        private bool _playStartCheckBoxIsChecked;
        private bool _isMediaPlaying;
        private bool _isMediaPlayedFirst;
        private float _mediaPlayPosition;
        private MEDIAPLAY_STATE _mediaPlayState;

        private float _mediaPlayDuration;
        private MediaPlayingRate _mediaPlayRate = MediaPlayingRate.Rate_10;
        private int _mediaPlaySliderPosition;
        private int _mediaPlaySliderDuration;
        private int _mediaPlaySliderMousePosition;
        #endregion

        #region Constructor

        public MediaPlayerViewModel(ValviZo.ViewerWindow.ViewerWindowViewModel vwvm, MEDIAPLAY_STATE playState, float position, float duration, int rate)
        {
            // vwvm is assigned first because setting MediaPlayState to Stopped and setting
            // MediaPlayRate both dereference it.
            this.vwvm = vwvm;
            this.MediaPlayState = playState;
            this.MediaPlayPosition = position;
            this.MediaPlayDuration = duration;
            this.MediaPlayRate = MediaPlayingRate.Rate_10;
            // Each rate assignment also pushes its value to vwvm, so the owner receives Rate_10
            // first and then the requested rate.
            this.MediaPlayRate = (MediaPlayingRate)rate;
        }
        ~MediaPlayerViewModel()
        {
        }
        #endregion
    }
}
