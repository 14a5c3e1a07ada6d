/*
 * Owns the game's audio. At Start it creates two child music channels, one for the menu and one
 * for the playfield that does not play on awake, then applies the saved music and sound-effect
 * settings. Each sound effect spawns a temporary child SFXChannel that destroys itself when the
 * clip ends. Fades are passed to the matching music channel.
 */
using UnityEngine;

namespace Obdevia.Games.My90s.Core
{
    public class SoundRoom : ISingleton<SoundRoom>
    {
        public AudioClip BackgroundMusic;
        public AudioClip PlayfieldMusic;

        public AudioClip[] SFXs;

        private MusicChannel _menuMusicChannel;

        private MusicChannel _playfieldMusicChannel;

        #region Mute
        /// <summary>
        /// Setter only. It mutes or unmutes both music channels, and unmuting restarts the menu
        /// music from the beginning because Play stops the source first.
        /// </summary>
        public bool MuteMusicChannel { set {
                _menuMusicChannel.Mute = value;
                _playfieldMusicChannel.Mute = value;

                if (!value)
                {
                    _menuMusicChannel.Play();
                }
            } 
        }
        /// <summary>
        /// Checked only when a new effect starts, so effects already playing keep sounding.
        /// </summary>
        public bool MuteSFXChannel { get; set; }
        #endregion

        // Start is called before the first frame update
        void Start()
        {
            GameObject backgroundMusicChannel = new GameObject("MenuMusicChannel");
            backgroundMusicChannel.transform.SetParent(transform);
            _menuMusicChannel = backgroundMusicChannel.AddComponent<MusicChannel>();
            _menuMusicChannel.InitialiseChannel(BackgroundMusic);


            GameObject playFieldMusicChannel = new GameObject("PlayFieldMusicChannel");
            playFieldMusicChannel.transform.SetParent(transform);
            _playfieldMusicChannel = playFieldMusicChannel.AddComponent<MusicChannel>();
            _playfieldMusicChannel.InitialiseChannel(PlayfieldMusic,
                false);

            // Runs after both channels exist, since the setter writes to both.
            MuteMusicChannel = !Data.GameBaseData.Instance.IsMusicOn;
            MuteSFXChannel = !Data.GameBaseData.Instance.IsSFXOn;
        }

        #region Music controll

        public void FadeOutThemeMusic(float duration = 1)
        {
            _menuMusicChannel.FadeOut(duration);
        }

        public void FadeInThemeMusic(float duration = 0.5f)
        {
            _menuMusicChannel.FadeIn(duration);
        }

        public void FadeOutPlayFieldMusic()
        {
            _playfieldMusicChannel.FadeOut();
        }

        public void FadeInPlayFieldMusic()
        {
            _playfieldMusicChannel.FadeIn();
        }
        #endregion

        #region SFX control
        /// <summary>
        /// Clips are chosen by fixed position in SFXs, so the array needs at least four clips in
        /// this order.
        /// </summary>
        public void PlayGenericButtonClickSFX()
        {
            PlaySFX(SFXs[0]);
        }

        public void PlayCloseSFX()
        {
            PlaySFX(SFXs[1]);
        }

        public void PlayChoiceSelectIntro()
        {
            PlaySFX(SFXs[2]);
        }

        public void PlayCorrectChoiceSFX()
        {
            PlaySFX(SFXs[3]);
        }
        #endregion

        private void PlaySFX(AudioClip audioClip)
        {
            // When muted, no channel object is created at all.
            if (MuteSFXChannel)
            {
                return;
            }

            GameObject sfxChannelObject = new GameObject("SFXChannel");

            sfxChannelObject.transform.SetParent(transform);

            SFXChannel sfxChannel = sfxChannelObject.AddComponent<SFXChannel>();
            sfxChannel.InitialiseChannel(audioClip, false);
            sfxChannel.PlayOnce();
        }
    }

}
