/*
 * Manages one AudioSource on its own child GameObject, playing one clip at a time and remembering
 * which Model it belongs to. Each Play call stamps the slot with a fresh id from a counter shared
 * by all slots, so a caller holding an older id can compare it with getId to learn the slot has
 * been reused. fade only sets a flag; the volume ramp happens in update, which the owner must keep
 * calling, and it ends with stop.
 */
using UnityEngine;

namespace Valvara
{

public class AudioSlot
{
    public const int InvalidId = -1;
    /// <summary>
    /// Static and post-incremented in Play, so ids rise across every slot, starting from 0.
    /// </summary>
    private static int mNextId;
    private string mName;
    private int mId;
    private bool mFading;
    private GameObject mAudioSourceObject;
    private AudioSource mAudioSource;
    private AudioClip mSoundDefinition;
    private Model mSelectable;

    /// <summary>
    /// The source object is parented to parent so it moves with it; Play then sets its world
    /// position.
    /// </summary>
    public AudioSlot(GameObject parent, string name)
    {
        mAudioSourceObject = new GameObject();
        mAudioSource = mAudioSourceObject.AddComponent<AudioSource>();
        mAudioSource.transform.parent = parent.transform;
        mAudioSourceObject.name = name;
        mName = name;
    }

    public int Play(AudioClip soundDefinition, Model selectable, Vector3 position, float volume, bool loop,
        int trackIndex = -1)
    {
        mAudioSourceObject.transform.position = position;
        mSelectable = selectable;
        mSoundDefinition = soundDefinition;
        mAudioSource.Play(soundDefinition, loop, volume, trackIndex);
        // Assigned after playback starts; the previous id is replaced, so earlier holders no
        // longer match.
        mId = mNextId++;
        mFading = false;
        if (loop)
        {
            // Looping slots carry the clip name in their object name; stop and a non-looping Play
            // restore the plain name.
            mAudioSourceObject.name = mName + " (looping: " + soundDefinition.name + ")";
        }
        else
        {
            mAudioSourceObject.name = mName;
        }

        return mId;
    }

    public int Play(AudioClip soundDefinition, float volume, bool loop, int presetTrack = -1)
    {
        return Play(soundDefinition, null, Vector3.zero, volume, loop, presetTrack);
    }

    public void stop()
    {
        mSoundDefinition = null;
        mAudioSource.Stop();
        mAudioSource.clip = null;
        mFading = false;
        mAudioSourceObject.name = mName;
    }

    public AudioClip GetSoundDefinition()
    {
        return mSoundDefinition;
    }

    public bool isPlaying()
    {
        return mAudioSource.isPlaying;
    }

    public bool isLooping()
    {
        return isPlaying() && mAudioSource.loop;
    }

    public void SetVolume(float volume)
    {
        mAudioSource.volume = volume;
    }

    public int GetPriority()
    {
        return 0;
    }

    public int getId()
    {
        return mId;
    }

    public void update(float timeStep)
    {
        // Volume falls by timeStep each call: from 0.5 with a step of 0.2 it goes to 0.3, then
        // 0.1, and then 0.1 is not above 0.2, so the slot stops.
        if (mFading)
        {
            if (mAudioSource.volume > timeStep)
            {
                mAudioSource.volume -= timeStep;
                return;
            }

            stop();
        }
    }

    public void fade()
    {
        mFading = true;
    }

    public Model getSelectable()
    {
        return mSelectable;
    }
}

}
