using System;
using UnityEngine;

namespace Valvara
{

public static class AudioSourceExtensions
{
        public static void Play(this AudioSource audioSource, AudioClip definition, bool loop, float overallVolume,
        int trackIndex = -1)
    {
            if (definition == null) return;

            audioSource.dopplerLevel = 0;
            audioSource.clip = definition;
            audioSource.SetPitch(definition);
            audioSource.SetVolume(definition, overallVolume);
            audioSource.loop = loop;
            
            audioSource.Play();
        }
        
        private static void SetPitch(this AudioSource audioSource, AudioClip definition)
        {
        }
        
        private static void SetVolume(this AudioSource audioSource, AudioClip definition, float overallVolume)
        {
            audioSource.volume = overallVolume;
        }
        
        private static System.Random mRandom = new System.Random();
}

}
