// Stand-in for the Unity engine: a plain replacement holding only the members that this
// project's scripts, its example host and its tests call. It renders, mixes and decodes nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        public string name;
    }

    public class GameObject : Object
    {
        private readonly List<Component> components = new List<Component>();

        public GameObject(string name) { this.name = name; }

        public bool activeSelf { get; private set; } = true;

        public void SetActive(bool value) { activeSelf = value; }

        public T GetComponent<T>()
        {
            foreach (Component c in components) if (c is T t) return t;
            return default;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T { gameObject = this, name = name };
            components.Add(c);
            return c;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour { }

    /// <summary>Keeps the state last played and the bool parameters; runs no transitions.</summary>
    public class Animator : Behaviour
    {
        public readonly SortedDictionary<string, bool> parameters = new SortedDictionary<string, bool>();
        public string state { get; private set; }

        public void Play(string stateName) { state = stateName; }
        public void SetBool(string id, bool value) { parameters[id] = value; }
    }

    /// <summary>A blank placeholder: a name and a length in seconds, no samples.</summary>
    public class AudioClip : Object
    {
        public float length;

        public AudioClip(string name, float length) { this.name = name; this.length = length; }
    }

    /// <summary>Plays nothing aloud: it is playing from Play until Stop or until its clip's length
    /// has passed on Time.time.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        private bool playing;
        private float startTime;

        public bool isPlaying => playing && clip != null && Time.time - startTime < clip.length;

        public void Play() { playing = true; startTime = Time.time; }
        public void Stop() { playing = false; }
    }

    /// <summary>The clock; the host advances it with each frame it runs.</summary>
    public static class Time
    {
        public static float time { get; set; }
        public static float deltaTime { get; set; }
    }

    public class RenderTexture : Object
    {
        public void Release() { }
    }

    public class Sprite : Object { }

    public static class Application
    {
        public static event Action quitting;

        public static void Quit() { quitting?.Invoke(); }
    }
}

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class InputField : MonoBehaviour
    {
        public string text = "";
    }

    public class Text : MonoBehaviour
    {
        public string text = "";
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
    }
}

namespace UnityEngine.Video
{
    public class VideoClip : Object { }

    /// <summary>Decodes nothing: it is playing from Play until Stop.</summary>
    public class VideoPlayer : Behaviour
    {
        public VideoClip clip;

        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }
}
