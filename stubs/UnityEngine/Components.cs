// Stand-in for UnityEngine's AudioSource, ParticleSystem, Canvas, CanvasGroup, CanvasRenderer, Camera and script attributes (Unity engine is not available here).
using System;

namespace UnityEngine
{
    /// <summary>Holds its state; no sound is made.</summary>
    public sealed class AudioSource : Behaviour
    {
        [SerializeField] float m_Volume = 1f;
        [SerializeField] AudioClip m_Clip;
        [SerializeField] bool m_Loop;
        [SerializeField] bool m_PlayOnAwake = true;
        bool playing;

        public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }
        public AudioClip clip { get => m_Clip; set => m_Clip = value; }
        public bool loop { get => m_Loop; set => m_Loop = value; }
        public bool playOnAwake { get => m_PlayOnAwake; set => m_PlayOnAwake = value; }
        public bool isPlaying => playing;
        public void Play() => playing = m_Clip != null;
        public void Pause() => playing = false;
        public void Stop() => playing = false;
        public void PlayOneShot(AudioClip clip) { }
    }

    public sealed class ParticleSystem : Component
    {
        [SerializeField] Color m_StartColor = Color.white;
        [Obsolete("startColor property is deprecated. Use main.startColor instead.")]
        public Color startColor { get => m_StartColor; set => m_StartColor = value; }
    }

    /// <summary>
    /// Canvas and Camera are empty in this stub, while Unity's carry settings such as renderMode,
    /// sortingOrder and orthographicSize.
    /// </summary>
    public sealed class Canvas : Behaviour { }

    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField] float m_Alpha = 1f;
        [SerializeField] bool m_BlocksRaycasts = true;
        public float alpha { get => m_Alpha; set => m_Alpha = Mathf.Clamp01(value); }
        public bool blocksRaycasts { get => m_BlocksRaycasts; set => m_BlocksRaycasts = value; }
    }

    public sealed class CanvasRenderer : Component
    {
        public Material GetMaterial() => GetComponent<UI.Graphic>()?.material;
    }

    public sealed class Camera : Behaviour { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DisallowMultipleComponent : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public abstract class PropertyAttribute : Attribute { }
}
