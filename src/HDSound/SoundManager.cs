// Plain stand-in for the sound device: nothing is heard; what plays is kept.
using System.Collections.Generic;
using UnityEngine;

namespace HDSound
{
    /// <summary>
    /// Plays the game's cues: one background music at a time and one-shot sounds. Music plays only
    /// while DataManager.mBGMFlag is on and sounds only while mSoundFlag is on. There is no audio
    /// device here, so what plays is kept: the current music, its volume, and the sounds played.
    /// </summary>
    public class SoundManager
    {
        static SoundManager _instance;
        public static SoundManager instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new SoundManager();
                }
                return _instance;
            }
        }

        /// <summary>One sound that was played, with its volume.</summary>
        public struct PlayedSound
        {
            public eSound sound;
            public float volume;
        }

        public bool mInitFlag;

        // Cue to its kind; names ending in BGM are music.
        Dictionary<eSound, SoundType> mSoundTypes = new Dictionary<eSound, SoundType>();

        public eSound mCurrentBGM = eSound.None;
        public float mBGMVolume;
        public bool mBGMPlaying;

        /// <summary>
        /// The music asked for last, kept even while music is off, so it can start when turned on.
        /// </summary>
        public eSound mRequestedBGM = eSound.None;

        public List<PlayedSound> mPlayedSounds = new List<PlayedSound>();

        // Played sounds kept at most.
        const int PlayedSoundLimit = 256;

        public void Initialize()
        {
            mSoundTypes.Clear();
            for (int i = 0; i < (int)eSound.Max; i++)
            {
                eSound cue = (eSound)i;
                mSoundTypes[cue] = cue.ToString().EndsWith("BGM") ? SoundType.BGM : SoundType.SOUND;
            }
            mPlayedSounds.Clear();
            mInitFlag = true;
        }

        public SoundType GetSoundType(eSound sound)
        {
            if (!mInitFlag)
                Initialize();
            SoundType type;
            if (mSoundTypes.TryGetValue(sound, out type))
                return type;
            return SoundType.SOUND;
        }

        /// <summary>
        /// Plays a one-shot sound when sounds are on. A music cue given here plays as music.
        /// </summary>
        public void SoundPlay(eSound sound, float volume = 1f)
        {
            if (sound <= eSound.None || sound >= eSound.Max)
                return;

            if (GetSoundType(sound) == SoundType.BGM)
            {
                PlayBGM(sound, volume);
                return;
            }

            if (!DataManager.instance.mSoundFlag)
                return;

            PlayedSound played;
            played.sound = sound;
            played.volume = Mathf.Clamp01(volume);
            mPlayedSounds.Add(played);
            if (mPlayedSounds.Count > PlayedSoundLimit)
                mPlayedSounds.RemoveAt(0);
        }

        /// <summary>
        /// Starts the music (replacing the one playing) when music is on; otherwise only remembers it.
        /// </summary>
        public void PlayBGM(eSound sound, float volume = 1f)
        {
            if (sound <= eSound.None || sound >= eSound.Max)
                return;

            mRequestedBGM = sound;

            if (!DataManager.instance.mBGMFlag)
            {
                StopBGM();
                return;
            }

            mCurrentBGM = sound;
            mBGMVolume = Mathf.Clamp01(volume);
            mBGMPlaying = true;
        }

        public void StopBGM()
        {
            mBGMPlaying = false;
            mCurrentBGM = eSound.None;
            mBGMVolume = 0f;
        }
    }
}
