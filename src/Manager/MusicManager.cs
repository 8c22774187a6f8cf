/*
 * Caches audio clips by id and drives background music through a countdown. Title, loading and
 * game-end calls start or stop music at once; the game-start calls arm mGameMusicTimer, and Update
 * counts it down and starts the game track when it expires.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Valvara.Util;

namespace Valvara.Manager
{
    public class MusicManager : Singleton<MusicManager>
    {
        private enum MusicType
        {
            None,
            Menu,
            Game,
            Tension,
        }

        /// <summary>
        /// Timer value meaning no countdown is running.
        /// </summary>
        private const float InvalidTime = -1f;

        MusicType mMusicType = MusicType.None;
        float mGameMusicTimer = InvalidTime;
        int mNextTrackIndex = -1;

        Dictionary<string, AudioClip> musicDic;
        public MusicManager()
        {
            musicDic = new Dictionary<string, AudioClip>();
        }

        /// <summary>
        /// Clips load from the Music resource folder on first request, and whatever Load returns,
        /// null included, is cached for later calls.
        /// </summary>
        public AudioClip GetSound(string id)
        {
            AudioClip clip = null;
            if (!musicDic.TryGetValue(id, out clip))
            {
                clip = ResourceUtil.Load<AudioClip>(Path.Combine("Music", id));
                musicDic.Add(id, clip);
            }
            return clip;
        }

        public void OnTitle()
        {
            Singleton<AudioManager>.Instance.PlayMusic(GetSound("bgm"), -1);
            mMusicType = MusicType.Menu;
            mGameMusicTimer = InvalidTime;
        }

        public void OnLoading()
        {
            Singleton<AudioManager>.Instance.StopMusic();
            mMusicType = MusicType.None;
            mGameMusicTimer = InvalidTime;
        }

        public void OnGameLoadGame()
        {
            mGameMusicTimer = 10f;
        }

        /// <summary>
        /// The chosen track plays once 16 seconds have passed in Update, after which the index is
        /// reset to -1.
        /// </summary>
        public void OnGameNewGame(int trackIndex)
        {
            mGameMusicTimer = 16f;
            mNextTrackIndex = trackIndex;
        }

        public void OnGameEnd()
        {
            Singleton<AudioManager>.Instance.StopMusic();
            mMusicType = MusicType.None;
        }

        public void onTension()
        {
        }

        public void Update(float timeStep)
        {
            // Expiry is checked in the same call that subtracts, so the timer never rests below
            // zero. In the Tension state expiry stops the music and re-arms 16 seconds; otherwise
            // the bgm clip starts.
            if (mGameMusicTimer != InvalidTime)
            {
                mGameMusicTimer -= timeStep;
                if (mGameMusicTimer < 0.0f)
                {
                    if (mMusicType == MusicType.Tension)
                    {
                        mGameMusicTimer = 16f;
                        Singleton<AudioManager>.Instance.StopMusic();
                        mMusicType = MusicType.None;
                    }
                    else
                    {
                        mGameMusicTimer = InvalidTime;
                        Singleton<AudioManager>.Instance.PlayMusic(GetSound("bgm"), mNextTrackIndex);
                        mMusicType = MusicType.Game;
                        mNextTrackIndex = -1;
                    }
                }
            }
            else if (mMusicType == MusicType.Game && !Singleton<AudioManager>.Instance.IsMusicPlaying())
            {
                // Once game music has stopped playing, another start is scheduled 20 seconds
                // later.
                mGameMusicTimer = 20f;
                mMusicType = MusicType.None;
            }
        }
    }
}
