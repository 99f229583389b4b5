// Stand-in for Unity 4's animation: UnityEngine.Animation (legacy), AnimationState, AnimationClip and Animator.
// Nothing moves. Animation.isPlaying is true for the clip's length (divided by its state's speed) after Play,
// or after the object first becomes active when playAutomatically; Animator only stores its parameters.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        float lengthField;
        public AnimationClip() { }
        public AnimationClip(string name, float length) { this.name = name; lengthField = length; }
        public float length { get { return lengthField; } }
    }

    // A view on one named state of an Animation; its values live in the Animation.
    public class AnimationState
    {
        readonly Animation owner;
        readonly string stateName;
        internal AnimationState(Animation owner, string name) { this.owner = owner; stateName = name; }
        public string name { get { return stateName; } }
        public float speed
        {
            get { float s; return owner.speeds.TryGetValue(stateName, out s) ? s : 1f; }
            set { owner.speeds[stateName] = value; }
        }
    }

    public class Animation : Behaviour
    {
        public AnimationClip clip;
        public bool playAutomatically = true;

        internal Dictionary<string, float> speeds = new Dictionary<string, float>();
        bool playing;
        float playEnd;

        public AnimationState this[string name] { get { return new AnimationState(this, name); } }

        // Plays the default clip.
        public bool Play()
        {
            if (clip == null) return false;
            float speed = Math.Abs(this[clip.name].speed);
            playing = true;
            playEnd = speed > 0f ? Time.time + clip.length / speed : float.PositiveInfinity;
            return true;
        }

        public void Stop() { playing = false; }

        public bool isPlaying { get { return playing && Time.time < playEnd; } }

        internal override void EngineAwake()
        {
            if (playAutomatically && enabled) Play();
        }
    }

    public class Animator : Behaviour
    {
        internal Dictionary<string, bool> bools = new Dictionary<string, bool>();
        internal Dictionary<string, float> floats = new Dictionary<string, float>();

        public void SetBool(string name, bool value) { bools[name] = value; }
        public void SetFloat(string name, float value) { floats[name] = value; }
        public bool GetBool(string name) { bool v; return bools.TryGetValue(name, out v) && v; }
        public float GetFloat(string name) { float v; return floats.TryGetValue(name, out v) ? v : 0f; }
    }
}
