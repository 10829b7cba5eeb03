/*
 * Song progress slider with elapsed and total time labels. SetValue feeds in the playback
 * position, but while the slider is held those updates are ignored and the elapsed label follows
 * the drag. On release, the slider's value is passed to the seek callback. With no callback,
 * Initialise disables the hit area and pointer events are never hooked, so the slider only
 * displays progress.
 */
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using System;
using UnityEngine;

namespace GARRAREX.Music
{
    public class UITrackScrubber : MonoBehaviour
    {
        [Header("Song Scrubber")]
        [SerializeField] private GARRAREXSlider SliderTrack;
        [SerializeField] private UISliderEvents SliderEvents;
        [SerializeField] private GameObject SliderHandle;
        [SerializeField] private GARRAREXHitArea SliderHitArea;

        [Header("Song Track Text")]
        [SerializeField] private GARRAREXTextMeshProUGUI TextTrackTime;
        [SerializeField] private GARRAREXTextMeshProUGUI TextTrackLength;

        /// <summary>
        /// True between pointer down and pointer up. It gates SetValue so that polling does not
        /// move the handle while the user is dragging it.
        /// </summary>
        private bool IsPressed { get; set; }

        private Action<int> OnTrackSeekAction;

        public void Initialise(Action<int> onTrackSeek)
        {
            if (onTrackSeek != null)
            {
                OnTrackSeekAction = onTrackSeek;
                SliderEvents.Initialise(OnPointerUp, OnPointerDown);
                SliderHitArea.enabled = true;
            }
            else
            {
                SliderHitArea.enabled = false;
            }
        }

        public void SetDefault()
        {
            SliderTrack.value = 0f;
            // Resets the slider to 0 of a 0..100 range and shows dashes in both time labels.
            SliderTrack.maxValue = 100f;
            TextTrackTime.text = "--:--";
            TextTrackLength.text = "--:--";
        }

        public void SetupSlider(int songLength)
        {
            SliderTrack.value = 0f;
            // The slider range is the song length in seconds, so its value can be sent back
            // unchanged as a seek position.
            SliderTrack.maxValue = songLength;
            TextTrackTime.text = State_MusicPlayer.ConvertAudioLength(0);
            TextTrackLength.text = State_MusicPlayer.ConvertAudioLength(songLength);
        }

        public void SetValue(int songProgress)
        {
            if (!IsPressed)
            {
                SliderTrack.value = songProgress;
                TextTrackTime.text = State_MusicPlayer.ConvertAudioLength(songProgress);
            }
        }

        private void OnPointerUp()
        {
            IsPressed = false;
            SliderHandle.SetActive(false);
            // The float value is truncated to whole seconds, so 83.7 seeks to 83.
            OnTrackSeekAction.AttemptInvoke((int)SliderTrack.value);
        }

        private void OnPointerDown()
        {
            IsPressed = true;
            SliderHandle.SetActive(true);
        }

        public void OnSliderChanged(float position)
        {
            // Only relabels while dragging; otherwise SetValue has already written the matching
            // time.
            if (IsPressed)
            {
                TextTrackTime.text = State_MusicPlayer.ConvertAudioLength((int)position);
            }
        }
    }
}
