// Stand-in for Unity 4's audio: UnityEngine.AudioSource, AudioClip, AudioListener and FFTWindow.
// No sound is made: a clip has a name and a length set by the host; Play makes isPlaying true for the clip's
// length in game time (Time.time), and every play writes "Sound: <clip name>" to the player log.
using System;
using UnityEngine;

namespace UnityEngine
{
    public enum FFTWindow { Rectangular, Triangle, Hamming, Hanning, Blackman, BlackmanHarris }

    public class AudioClip : Object
    {
        float lengthField;
        public AudioClip(string name, float length) { this.name = name; lengthField = length; }
        public float length { get { return lengthField; } }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1f;
        public float volume = 1f;
        public float minDistance = 1f;
        public bool playOnAwake = true;
        public bool loop;

        bool playing;
        float playStart;    // Time.time at which the clip's position was 0
        float startOffset;  // `time` set while stopped: where the next Play starts

        public bool isPlaying
        {
            get
            {
                if (!playing || clip == null) return false;
                if (loop) return true;
                return Time.time - playStart < clip.length;
            }
        }

        // Position in the clip, in seconds.
        public float time
        {
            get { return isPlaying ? Time.time - playStart : startOffset; }
            set { if (isPlaying) playStart = Time.time - value; else startOffset = value; }
        }

        public void Play()
        {
            if (clip == null) return;
            playing = true;
            playStart = Time.time - startOffset;
            startOffset = 0f;
            StandIn.Engine.Write("Sound: " + clip.name);
        }

        public void Stop() { playing = false; startOffset = 0f; }

        // Heard over whatever plays; does not change isPlaying.
        public void PlayOneShot(AudioClip clip)
        {
            if (clip == null) return;
            StandIn.Engine.Write("Sound: " + clip.name);
        }

        // Silence: every sample is 0.
        public void GetSpectrumData(float[] samples, int channel, FFTWindow window)
        {
            if (samples != null) Array.Clear(samples, 0, samples.Length);
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { PlayClipAtPoint(clip, position, 1f); }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
            if (clip == null) return;
            StandIn.Engine.Write("Sound: " + clip.name);
        }

        internal override void EngineAwake()
        {
            if (playOnAwake && enabled && clip != null) Play();
        }
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
        public static bool pause;

        internal static void ResetGlobals() { volume = 1f; pause = false; }
    }
}
