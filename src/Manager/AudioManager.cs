using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Valvara.Manager
{
    /// <summary>
    /// 音频管理器：音效槽与音乐槽
    /// </summary>
    public class AudioManager : Singleton<AudioManager>
    {
        private const int SlotCount = 16;

        private GameObject mAudioObject;
        private List<AudioSlot> mSlots = new List<AudioSlot>();
        private AudioSlot mMusicSlot;
        private float mMusicVolume;
        private float mSfxVolume;

        /// <summary>
        /// All slots sit on one GameObject kept across scene loads: 16 effect slots and one
        /// separate music slot.
        /// </summary>
        public AudioManager()
        {
            mAudioObject = new GameObject("AudioManager");
            Object.DontDestroyOnLoad(mAudioObject);
            for (int i = 0; i < SlotCount; i++)
            {
                mSlots.Add(new AudioSlot(mAudioObject, "AudioSlot" + i));
            }
            mMusicSlot = new AudioSlot(mAudioObject, "MusicSlot");
            //设置里保存的音量
            mMusicVolume = Singleton<SettingManager>.Instance.GetMusicValue();
            mSfxVolume = Singleton<SettingManager>.Instance.GetSoundValue();
        }

        public int Play(AudioClip clip, Model model = null)
        {
            return Play(clip, model, false);
        }

        public int PlayLoop(AudioClip clip, Model model)
        {
            return Play(clip, model, true);
        }

        /// <summary>
        /// 用空闲的槽播放，没有空闲的就顶掉最早的非循环音效
        /// </summary>
        private int Play(AudioClip clip, Model model, bool loop)
        {
            // Picks an idle slot first. Otherwise it takes the non-looping slot with the lowest
            // getId. Only when all slots loop does it take the lowest getId among them. First()
            // cannot fail with 16 slots.
            AudioSlot slot = mSlots.FirstOrDefault(x => !x.isPlaying())
                ?? mSlots.Where(x => !x.isLooping()).OrderBy(x => x.getId()).FirstOrDefault()
                ?? mSlots.OrderBy(x => x.getId()).First();
            // Without a model the sound plays at the origin. The current effect volume is applied
            // on every play.
            return slot.Play(clip, model, model != null ? model.GetPos : Vector3.zero, mSfxVolume, loop);
        }

        /// <summary>
        /// 停止这个物体的循环音效
        /// </summary>
        public void StopSelectableLoopingSounds(Model model)
        {
            foreach (AudioSlot slot in mSlots)
            {
                // Only this model's looping slots stop; its one-shots play out.
                if (slot.isLooping() && slot.getSelectable() == model)
                {
                    slot.stop();
                }
            }
        }

        public void PlayMusic(AudioClip clip, int track)
        {
            mMusicSlot.Play(clip, mMusicVolume, false, track);
        }

        /// <summary>
        /// 音乐淡出
        /// </summary>
        public void StopMusic()
        {
            mMusicSlot.fade();
        }

        public bool IsMusicPlaying()
        {
            return mMusicSlot.isPlaying();
        }

        public void SetMusicVolume(float volume)
        {
            mMusicVolume = volume;
            mMusicSlot.SetVolume(volume);
        }

        public void SetSfxVolume(float volume)
        {
            mSfxVolume = volume;
            foreach (AudioSlot slot in mSlots)
            {
                // Idle slots are skipped; they take the new volume on their next Play, which
                // passes mSfxVolume.
                if (slot.isPlaying())
                {
                    slot.SetVolume(volume);
                }
            }
        }

        public void Update(float timeStep)
        {
            foreach (AudioSlot slot in mSlots)
            {
                //物体没了，循环音效也停
                if (slot.isLooping() && slot.getSelectable() != null && slot.getSelectable().destory)
                {
                    // Stopped before update in the same tick.
                    slot.stop();
                }
                slot.update(timeStep);
            }
            mMusicSlot.update(timeStep);
        }
    }
}
