using System.Collections.Generic;
using UnityEngine;

// A timer that fires Elapsed every Interval milliseconds until stopped. It fires inside the frame loop, since its
// handlers touch game objects, and it ends with the level it was started in.
public class UtTimer
{
    public delegate void ElapsedEventHandler(object source);

    public event ElapsedEventHandler Elapsed;

    public int Interval;

    private float mElapsedMs;

    public UtTimer(int inInterval)
    {
        Interval = inInterval;
    }

    public void Start()
    {
        mElapsedMs = 0.0f;
        Ticker ticker = Ticker.pInstance;
        if (!ticker.mTimers.Contains(this))
        {
            ticker.mTimers.Add(this);
        }
    }

    public void Stop()
    {
        if (Ticker.mInstance != null)
        {
            Ticker.mInstance.mTimers.Remove(this);
        }
    }

    private void Tick(float inMs)
    {
        mElapsedMs += inMs;
        if (mElapsedMs >= Interval)
        {
            mElapsedMs = 0.0f;
            if (Elapsed != null)
            {
                Elapsed(this);
            }
        }
    }

    // Steps the running timers once a frame.
    private class Ticker : MonoBehaviour
    {
        public static Ticker mInstance = null;
        public List<UtTimer> mTimers = new List<UtTimer>();

        public static Ticker pInstance
        {
            get
            {
                if (mInstance == null)
                {
                    mInstance = new GameObject("PfUtTimers").AddComponent<Ticker>();
                }
                return mInstance;
            }
        }

        private void Update()
        {
            foreach (UtTimer timer in mTimers.ToArray())
            {
                if (mTimers.Contains(timer))
                {
                    timer.Tick(Time.deltaTime * 1000.0f);
                }
            }
        }
    }
}
