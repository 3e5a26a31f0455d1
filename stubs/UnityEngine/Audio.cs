// Stand-in for Unity's audio: a clip is a name and a length (a blank placeholder lasts one second); a source plays
// it for that long unless it loops. The "speaker" prints each clip as it starts, so a run shows what is heard.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length = 1f;

        public AudioClip()
        {
        }

        public AudioClip(string inName, float inLength)
        {
            name = inName;
            length = inLength;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        public bool mute;
        public float time;
        private bool mPlaying;

        public bool isPlaying { get { return mPlaying; } }

        public void Play()
        {
            if (clip == null)
                return;
            time = 0f;
            mPlaying = true;
            Host.Print("[sound] " + clip.name + (loop ? " (loop)" : "") + (mute || volume == 0f ? " (muted)" : ""));
        }

        public void Stop()
        {
            mPlaying = false;
            time = 0f;
        }

        public static void PlayClipAtPoint(AudioClip inClip, Vector3 inPosition)
        {
            GameObject go = new GameObject("One shot audio");
            go.transform.position = inPosition;
            AudioSource source = go.AddComponent<AudioSource>();
            source.clip = inClip;
            source.Play();
            Object.Destroy(go, inClip.length);
        }

        internal override void Tick()
        {
            if (!mPlaying)
                return;
            time += Time.deltaTime;
            if (time >= clip.length - Host.FrameTime / 2f)
            {
                if (loop)
                    time = 0f;
                else
                    Stop();
            }
        }
    }
}
