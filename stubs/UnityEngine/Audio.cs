// Stand-in for Unity's audio (UnityEngine): AudioClip, AudioSource. Nothing is heard; a source plays
// for its clip's length (from Time.time), a looping one until Stop.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        // Placeholder clips have no samples: each lasts one second.
        private float _length = 1f;

        public float length
        {
            get { return _length; }
        }
    }

    public class AudioSource : Behaviour
    {
        private bool _playing;
        private float _endTime;
        private float _oneShotEndTime = float.MinValue;

        public AudioClip clip { get; set; }

        public bool loop { get; set; }

        public float volume { get; set; } = 1f;

        public bool isPlaying
        {
            get { return (_playing && (loop || Time.time < _endTime)) || Time.time < _oneShotEndTime; }
        }

        public void Play()
        {
            PlayDelayed(0f);
        }

        public void PlayDelayed(float delay)
        {
            if (clip == null)
            {
                return;
            }
            _playing = true;
            _endTime = Time.time + delay + clip.length;
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip != null)
            {
                _oneShotEndTime = System.Math.Max(_oneShotEndTime, Time.time + clip.length);
            }
        }

        public void Stop()
        {
            _playing = false;
            _oneShotEndTime = float.MinValue;
        }
    }
}
