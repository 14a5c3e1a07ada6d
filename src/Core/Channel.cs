/*
 * Wraps one AudioSource that a subclass creates through InitialiseChannel, which must run before
 * Mute, Play, Stop or a fade is used. Fades drive the source volume with a DOTween tweener.
 * Starting a new fade kills the running one, so two tweens never drive the volume at once, and
 * FadeOut stops the source once the volume reaches zero.
 */
using UnityEngine;
using DG.Tweening;
using System;

namespace Obdevia.Games.My90s.Core
{
    public abstract class Channel : MonoBehaviour
    {
        protected AudioSource _channelAudioSource;
        private Tweener _tweener;

        public bool Mute
        {
            get => _channelAudioSource.mute;
            set => _channelAudioSource.mute = value;
        }

        /// <summary>
        /// Each call adds a fresh AudioSource to the GameObject. The playOnAwake argument is not
        /// used here; subclasses apply it.
        /// </summary>
        public virtual void InitialiseChannel(AudioClip audioClip, bool playOnAwake = true)
        {
            _channelAudioSource = gameObject.AddComponent<AudioSource>();
            _channelAudioSource.clip = audioClip;
        }

        public void Stop()
        {
            _channelAudioSource.Stop();
        }

        public void Play()
        {
            Stop();
            _channelAudioSource.Play();
        }

        /// <summary>
        /// The stop runs only in the tween's completion callback, so a FadeIn started mid-fade
        /// kills this tween and the source keeps playing.
        /// </summary>
        public void FadeOut(float duration = 1)
        {

            FadeAudioVolumeToValue(0, duration, delegate ()
            {
                _channelAudioSource.Stop();
            });
        }
        public void FadeIn(float duration = 0.5f)
        {
            // Playback begins at the current volume, so after a finished FadeOut the sound rises
            // from zero to full.
            _channelAudioSource.Play();

            FadeAudioVolumeToValue(1, duration);
        }

        void FadeAudioVolumeToValue(float value, float duration, Action onComplete = null)
        {
            if (_tweener != null)
            {
                _tweener.Kill();
            }

            _tweener = _channelAudioSource.DOFade(value, duration)
                .OnComplete(
                delegate ()
                {
                    _tweener = null;
                    if (onComplete != null)
                    {
                        onComplete();
                    }
                });
        }
    }

}
