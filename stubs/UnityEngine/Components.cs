// Stand-in for the Unity engine's built-in components: Animator, SpriteRenderer, colliders and
// AudioSource. No rendering, physics engine or sound; the rules the scripts rely on only.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }

    /// <summary>
    /// Stores its parameters. Clips don't exist here: the host declares each clip's event with
    /// AddEvent, and the engine sends it that many seconds after the parameter is set.
    /// </summary>
    public class Animator : Component
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public AnimatorUpdateMode updateMode;
        public string state;
        internal readonly List<(string parameter, float seconds, string method)> events = new List<(string, float, string)>();
        Dictionary<string, object> parameters = new Dictionary<string, object>();

        /// <summary>The stand-in's own: the clip that the parameter starts calls method after seconds.</summary>
        public void AddEvent(string parameter, float seconds, string method) => events.Add((parameter, seconds, method));

        public bool GetBool(string name) => parameters.TryGetValue(name, out var value) && value is true;

        public void SetBool(string name, bool value)
        {
            bool was = GetBool(name);
            parameters[name] = value;
            if (value && !was)
                Engine.Fire(this, name);
        }

        public void SetFloat(string name, float value) => parameters[name] = value;
        public void SetTrigger(string name) => Engine.Fire(this, name);
        public void Play(string stateName, int layer, float normalizedTime) => state = stateName;

        internal override Component Copy()
        {
            var copy = (Animator)base.Copy();
            copy.parameters = new Dictionary<string, object>(parameters);
            return copy;
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public class Collider2D : Component { }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1), offset;

        /// <summary>Position plus offset, size times the absolute scale.</summary>
        public Bounds bounds
        {
            get
            {
                var p = transform.position;
                var s = transform.localScale;
                return new Bounds
                {
                    center = new Vector3(p.x + offset.x, p.y + offset.y, p.z),
                    extents = new Vector3(Math.Abs(size.x * s.x) / 2, Math.Abs(size.y * s.y) / 2, 0)
                };
            }
        }
    }

    /// <summary>
    /// Plays nothing: records what it was asked to play.
    /// </summary>
    public class AudioSource : Component
    {
        public AudioClip clip;
        public bool loop, isPlaying;
        public float volume = 1;
        /// <summary>The stand-in's own: every clip started, music and one-shots, in order.</summary>
        public readonly List<AudioClip> played = new List<AudioClip>();

        public void Play()
        {
            isPlaying = true;
            played.Add(clip);
        }

        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip clip) => played.Add(clip);
    }
}
