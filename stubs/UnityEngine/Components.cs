// Stand-in for the Unity engine (UnityEngine renderers, particles, animation, audio, colliders, assets): not the real engine.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            colors = new Dictionary<string, Color>(source.colors);
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public void SetColor(string name, Color value) => colors[name] = value;
        public Color GetColor(string name) => colors.TryGetValue(name, out Color c) ? c : Color.white;
        internal override Object CloneObject() => new Material(this);
    }

    public class Sprite : Object
    {
    }

    public class Font : Object
    {
    }

    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    public class Renderer : Component
    {
        [NonSerialized] bool ownsMaterial;
        Material shared;

        public bool enabled { get; set; } = true;

        // Like Unity, the first read gives this renderer its own copy of the shared material.
        public Material material
        {
            get
            {
                if (!ownsMaterial)
                {
                    shared = shared is null ? new Material() : new Material(shared);
                    ownsMaterial = true;
                }
                return shared;
            }
            set
            {
                shared = value;
                ownsMaterial = true;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class ParticleSystem : Component
    {
        public struct MinMaxGradient
        {
            public Color color;

            public MinMaxGradient(Color color)
            {
                this.color = color;
            }

            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        }

        public struct MainModule
        {
            readonly ParticleSystem system;

            internal MainModule(ParticleSystem system)
            {
                this.system = system;
            }

            public MinMaxGradient startColor
            {
                get { return system.startColor; }
                set { system.startColor = value; }
            }
        }

        MinMaxGradient startColor = new MinMaxGradient(Color.white);

        public MainModule main => new MainModule(this);
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Only isPlaying changes here: no particles are emitted or simulated, as they would be in
        /// Unity.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void Pause() => isPlaying = false;
    }

    public struct AnimatorStateInfo
    {
        public float normalizedTime { get; internal set; }
    }

    public class Animator : Behaviour
    {
        [NonSerialized] readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        [NonSerialized] double playStart = Time.now;

        public float speed { get; set; } = 1f;
        /// <summary>
        /// Parameters are stored but nothing reads them, unlike Unity, where they drive state
        /// transitions.
        /// </summary>
        public void SetInteger(string name, int value) => parameters[name] = value;
        public void Rebind() => playStart = Time.now;

        /// <summary>
        /// The state name and layer are ignored; Unity would switch to the named state.
        /// </summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = 0f)
        {
            playStart = Time.now - normalizedTime;
        }

        // Every state lasts 1 s at speed 1.
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { normalizedTime = (float)(Time.now - playStart) * speed };
        /// <summary>
        /// Always false, unlike Unity, which reports true while blending between states.
        /// </summary>
        public bool IsInTransition(int layerIndex) => false;
    }

    public class Animation : Behaviour
    {
        public bool isPlaying { get; private set; }

        public bool Play()
        {
            isPlaying = true;
            return true;
        }

        public bool Play(string animation) => Play();
        public void Stop() => isPlaying = false;
    }

    public class AudioSource : Behaviour
    {
        bool paused;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        /// <summary>
        /// Stays true until Stop or Pause, since no clip time passes; in Unity it turns false when
        /// a non-looping clip ends.
        /// </summary>
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            paused = false;
        }

        public void Pause()
        {
            paused = isPlaying;
            isPlaying = false;
        }

        public void UnPause()
        {
            isPlaying |= paused;
            paused = false;
        }

        public void Stop() => isPlaying = paused = false;
    }

    public class Camera : Behaviour
    {
        // The first active camera tagged MainCamera, else the first active camera.
        public static Camera main
        {
            get
            {
                Camera any = null;
                foreach (GameObject go in EngineHost.objects)
                {
                    Camera c = go.activeInHierarchy && !EngineHost.IsAsset(go) ? go.GetComponent<Camera>() : null;
                    if (!(c is null) && c.enabled)
                    {
                        if (go.CompareTag("MainCamera"))
                        {
                            return c;
                        }
                        any = any ?? c;
                    }
                }
                // Unity's Camera.main gives null when no enabled camera is tagged MainCamera; this
                // fallback to another camera is the stub's own.
                return any;
            }
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class BoxCollider : Collider
    {
    }

    public class SphereCollider : Collider
    {
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }

    public class Canvas : Behaviour
    {
    }

    public class RectTransform : Component
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
    }
}
