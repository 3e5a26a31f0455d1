/*
 * Counts time only between StartIdles and StopIdles, and ResetIdles restarts the count. Each time
 * the count reaches _Interval the timer restarts, whether or not a voice-over is played.
 */
using UnityEngine;

// Plays one of its idle voice-overs after _Interval seconds without a reset, unless a voice-over is playing.
public class CoIdleManager : MonoBehaviour
{
    public AudioClip[] _VOs;
    public float _Interval = 15.0f;

    private bool mActive = false;
    private float mTimer;

    public void StartIdles()
    {
        mActive = true;
        mTimer = 0.0f;
    }

    public void StopIdles()
    {
        mActive = false;
    }

    public void ResetIdles()
    {
        mTimer = 0.0f;
    }

    private void Update()
    {
        if (!mActive)
        {
            return;
        }
        mTimer += Time.deltaTime;
        if (mTimer >= _Interval)
        {
            mTimer = 0.0f;
            // A skipped chance is not retried early; the next attempt comes a full interval later.
            if (_VOs.Length > 0 && !SnChannel.FindChannel("VO_Pool", "VOChannel").pAudioSource.isPlaying)
            {
                SnChannel.Play(_VOs[Random.Range(0, _VOs.Length)], "VO_Pool", true, gameObject);
            }
        }
    }
}
