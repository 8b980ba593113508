// Stands in for Unity: sound, animation, light, particles, UI and text parts that only keep their
// state; nothing is played or drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object { }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public float pitch = 1, volume = 1, spatialBlend;
        public int priority = 128;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying stays true here until Stop is called; in Unity it turns false by itself once a
        /// clip that does not loop has finished.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class Animator : Component
    {
        internal Dictionary<string, int> values = new Dictionary<string, int>();

        public void SetBool(string name, bool value) => values[name] = value ? 1 : 0;
        public void SetInteger(string name, int value) => values[name] = value;
        public bool GetBool(string name) => GetInteger(name) != 0;
        public int GetInteger(string name) => values.GetValueOrDefault(name);
    }

    public class Light : Component
    {
        public float intensity = 1;
    }

    public class ParticleSystem : Component
    {
        float playingUntil = -1;

        /// <summary>
        /// A play lasts one second.
        /// </summary>
        public bool isPlaying => Time.time < playingUntil;

        /// <summary>
        /// Unity's play length comes from the system's duration and particle lifetimes, not a fixed
        /// second.
        /// </summary>
        public void Play() => playingUntil = Time.time + 1;
    }
}

namespace UnityEngine.UI
{
    public class Slider : Component
    {
        public float minValue, maxValue = 1;
        float current;

        public float value
        {
            get => current;
            set => current = value < minValue ? minValue : value > maxValue ? maxValue : value;
        }
    }

    public class Image : Component
    {
        public Color color = new Color(1, 1, 1);
        public float fillAmount = 1;
    }
}

namespace UnityEngine.Events
{
    public class UnityEvent { }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Component
    {
        public string text = "";
    }
}
