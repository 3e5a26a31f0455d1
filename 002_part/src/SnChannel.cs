/*
 * Each pool name maps to one SnChannel, made on first use on its own persistent object with one
 * AudioSource. Every Play overload ends in the private queue Play, which reports an ended clip,
 * applies the priority rule, stops the current play (sending STOP) and starts the new queue's
 * first clip. Update polls every frame for a clip that has run out and moves on to the next queued
 * clip. The mute flag is static, so channels made later start muted too.
 */
using System.Collections.Generic;
using UnityEngine;

// One channel a pool ("Music_Pool", "VO_Pool", "SFX_Pool", and "Default_Pool" for a play that names none), kept
// across levels. A forced play replaces what the channel plays; an unforced one is dropped while the channel plays
// a clip of the same or higher priority. The target hears OnSnEvent: END when a clip runs out (and END_QUEUE after
// the last clip of a queue), STOP when a clip is stopped or replaced.
public class SnChannel : MonoBehaviour, SnIChannel
{
    private const string DEFAULT_POOL = "Default_Pool";

    /// <summary>
    /// GetChannel replaces an entry whose object has been destroyed.
    /// </summary>
    private static Dictionary<string, SnChannel> mPools = new Dictionary<string, SnChannel>();
    private static bool mMuted = false;

    private AudioSource mSource;
    /// <summary>
    /// An unforced play needs a strictly higher priority to replace the current one: playing at 0,
    /// an unforced play at 0 is dropped and one at 1 replaces it.
    /// </summary>
    private int mPriority;
    private GameObject mTarget;
    private Queue<AudioClip> mQueue = new Queue<AudioClip>();
    private bool mIsQueue;
    private bool mPlaying;

    public AudioSource pAudioSource { get { return mSource; } }

    public static SnIChannel Play(AudioClip inClip)
    {
        return Play(inClip, DEFAULT_POOL, 0, false, null);
    }

    public static SnIChannel Play(AudioClip inClip, string inPool, bool inForce)
    {
        return Play(inClip, inPool, 0, inForce, null);
    }

    public static SnIChannel Play(AudioClip inClip, string inPool, bool inForce, GameObject inTarget)
    {
        return Play(inClip, inPool, 0, inForce, inTarget);
    }

    public static SnIChannel Play(AudioClip inClip, string inPool, int inPriority, bool inForce, GameObject inTarget)
    {
        if (inClip == null)
        {
            return null;
        }
        // A single clip goes in as a one-clip queue with inIsQueue false, so it raises END but not
        // END_QUEUE.
        return Play(new AudioClip[] { inClip }, inPool, inPriority, inForce, inTarget, false);
    }

    public static SnIChannel Play(AudioClip[] inQueue, string inPool, int inPriority, bool inForce, GameObject inTarget)
    {
        return Play(inQueue, inPool, inPriority, inForce, inTarget, true);
    }

    public static SnIChannel Play(AudioClip inClip, SnSettings inSettings, bool inForce)
    {
        SnIChannel channel = Play(inClip, DEFAULT_POOL, 0, inForce, null);
        if (channel != null)
        {
            // With loop on, the source never stops by itself, so CheckEnded never sends END and
            // only Stop ends the clip.
            channel.pAudioSource.loop = inSettings._Loop;
        }
        return channel;
    }

    private static SnIChannel Play(AudioClip[] inQueue, string inPool, int inPriority, bool inForce, GameObject inTarget, bool inIsQueue)
    {
        SnChannel channel = GetChannel(inPool);
        // A clip that has already run out is reported first, so a finished clip does not count as
        // playing.
        channel.CheckEnded();
        if (channel.mPlaying && !inForce && channel.mPriority >= inPriority)
        {
            return null;
        }
        channel.Stop();
        channel.mPriority = inPriority;
        channel.mTarget = inTarget;
        channel.mIsQueue = inIsQueue;
        // inQueue must hold at least one clip, because PlayNext dequeues without a check.
        channel.mQueue = new Queue<AudioClip>(inQueue);
        channel.PlayNext();
        return channel;
    }

    public static SnIChannel FindChannel(string inPool, string inChannel)
    {
        // inChannel is not used, since each pool has one channel.
        return GetChannel(inPool);
    }

    public static void StopPool(string inPool)
    {
        GetChannel(inPool).Stop();
    }

    public static void StopAll()
    {
        // The loop runs over a copy because STOP receivers run at once and may play into new
        // pools, which adds to mPools.
        foreach (SnChannel channel in new List<SnChannel>(mPools.Values))
        {
            if (channel != null)
            {
                channel.Stop();
            }
        }
    }

    public static void MuteAll(bool inMute)
    {
        mMuted = inMute;
        foreach (SnChannel channel in mPools.Values)
        {
            if (channel != null)
            {
                channel.mSource.mute = inMute;
            }
        }
    }

    private static SnChannel GetChannel(string inPool)
    {
        SnChannel channel;
        if (!mPools.TryGetValue(inPool, out channel) || channel == null)
        {
            GameObject go = new GameObject(inPool);
            DontDestroyOnLoad(go);
            channel = go.AddComponent<SnChannel>();
            channel.mSource = go.AddComponent<AudioSource>();
            channel.mSource.mute = mMuted;
            mPools[inPool] = channel;
        }
        return channel;
    }

    public void Stop()
    {
        // A clip that has already run out gets END here, so STOP is sent only for a clip still
        // playing.
        CheckEnded();
        if (!mPlaying)
        {
            return;
        }
        mPlaying = false;
        mQueue.Clear();
        mSource.Stop();
        SendEvent(SnEventType.STOP, mSource.clip);
    }

    private void PlayNext()
    {
        // Loop is reset for every clip, and only the SnSettings overload turns it back on.
        mSource.clip = mQueue.Dequeue();
        mSource.loop = false;
        mSource.Play();
        mPlaying = true;
    }

    private void SendEvent(SnEventType inType, AudioClip inClip)
    {
        if (mTarget != null)
        {
            mTarget.SendMessage("OnSnEvent", new SnEvent(inType, inClip), SendMessageOptions.DontRequireReceiver);
        }
    }

    private void Update()
    {
        CheckEnded();
    }

    // A clip that ran out is reported before anything else happens on the channel.
    private void CheckEnded()
    {
        if (!mPlaying || mSource.isPlaying)
        {
            return;
        }
        AudioClip ended = mSource.clip;
        // last is read before PlayNext dequeues. For a queue [a, b]: when a ends, b starts and
        // END(a) is sent; when b ends, END(b) and then END_QUEUE(b) are sent.
        bool last = mQueue.Count == 0;
        if (!last)
        {
            PlayNext();
        }
        else
        {
            mPlaying = false;
        }
        // END goes out after the next clip has started, so a receiver finds the channel already
        // playing it.
        SendEvent(SnEventType.END, ended);
        if (last && mIsQueue)
        {
            SendEvent(SnEventType.END_QUEUE, ended);
        }
    }
}
