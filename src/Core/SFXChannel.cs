/*
 * A one-shot, non-looping channel. PlayOnce starts the clip, then a coroutine checks isPlaying
 * each frame, runs the optional callback when playback ends, and destroys the channel's whole
 * GameObject one frame later.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Obdevia.Games.My90s.Core
{
    public class SFXChannel : Channel
    {
        private Action _onEndPlay;

        public override void InitialiseChannel(AudioClip audioClip, bool playOnAwake = true)
        {
            base.InitialiseChannel(audioClip);

            _channelAudioSource.loop = false; 
            _channelAudioSource.playOnAwake = playOnAwake;
        }

        public void PlayOnce(Action onEndPlay = null)
        {
            // Only one callback is kept, so a second PlayOnce replaces it and starts a second
            // watcher.
            _onEndPlay = onEndPlay;
            _channelAudioSource.Play();

            StartCoroutine(WaitForEndAndDestroyChannel());
        }

        private IEnumerator WaitForEndAndDestroyChannel()
        {
            while(_channelAudioSource.isPlaying)
            {
                yield return null;
            }

            if (_onEndPlay != null)
            {
                _onEndPlay();
            }

            yield return null;
            Destroy(gameObject);
        }

    }

}
