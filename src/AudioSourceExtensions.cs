/*
 * Extension that configures and starts an AudioSource in one call: a null clip is ignored, doppler
 * is turned off, and the given clip, volume and loop flag are applied before Play.
 */
using System;
using UnityEngine;

namespace Valvara
{

public static class AudioSourceExtensions
{
        public static void Play(this AudioSource audioSource, AudioClip clip, bool loop, float overallVolume,
        int trackIndex = -1)
    {
            if (clip == null) return;

            audioSource.dopplerLevel = 0;
            audioSource.clip = clip;
            audioSource.SetPitch(clip);
            // The clip argument is not used here; the source volume becomes overallVolume exactly
            // as given.
            audioSource.SetVolume(clip, overallVolume);
            audioSource.loop = loop;
            
            audioSource.Play();
        }
        
        private static void SetPitch(this AudioSource audioSource, AudioClip clip)
        {
        }
        
        private static void SetVolume(this AudioSource audioSource, AudioClip clip, float overallVolume)
        {
            audioSource.volume = overallVolume;
        }
        
        private static System.Random mRandom = new System.Random();
}

}
