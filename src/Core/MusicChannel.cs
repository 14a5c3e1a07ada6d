/*
 * Configures a channel whose clip loops and whose playOnAwake follows the caller's argument; it is
 * used for music.
 */
using UnityEngine;

namespace Obdevia.Games.My90s.Core
{
    public class MusicChannel : Channel
    {
        public override void InitialiseChannel(AudioClip audioClip, bool playOnAwake = true)
        {
            base.InitialiseChannel(audioClip);

            _channelAudioSource.loop = true;
            _channelAudioSource.playOnAwake = playOnAwake;
        }
    }

}
