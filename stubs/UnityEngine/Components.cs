// Stand-in for the engine's built-in components and assets (Camera, Collider, Renderer,
// MeshRenderer, MeshFilter, Mesh, Material, Rigidbody, AudioSource, AudioClip, TextMesh, GUIText).
// Nothing is drawn and no sound is played: each keeps the state the game's scripts set and read.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public float fieldOfView = 60;

        /// <summary>The enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                return Engine.Objects.Where(go => go.live && go.tag == "MainCamera")
                    .Select(go => go.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
            }
        }

        /// <summary>Plain perspective: z is the distance in front of the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float halfHeight = p.z * (float)Math.Tan(fieldOfView * Math.PI / 360);
            float halfWidth = halfHeight * Screen.width / Screen.height;
            var local = new Vector3((2 * p.x / Screen.width - 1) * halfWidth, (2 * p.y / Screen.height - 1) * halfHeight, p.z);
            return transform.position + transform.rotation * local;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public Vector3 size = new Vector3(1, 1, 1);
        public Bounds bounds { get { return new Bounds { size = size }; } }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
    }

    public sealed class MeshRenderer : Renderer { }

    public sealed class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public sealed class Mesh : Object
    {
        public Mesh(string name) { this.name = name; }
    }

    public sealed class Material : Object
    {
        public Color color = Color.white;
        public Material(string name) { this.name = name; }
    }

    public sealed class Rigidbody : Component
    {
        public float mass = 1;
    }

    public sealed class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    /// <summary>No sound device: it keeps what it was asked to play.</summary>
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        public bool isPlaying { get; private set; }
        public List<AudioClip> played = new List<AudioClip>();

        public void Play() { isPlaying = clip != null; if (clip != null) played.Add(clip); }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip clip) { played.Add(clip); }
    }

    public sealed class TextMesh : Component
    {
        public string text;
        public Color color = Color.white;
        internal override bool bringsRenderer { get { return true; } }
    }

    public sealed class GUIText : Behaviour
    {
        public string text;
        public Material material = new Material("GUIText");
        internal override bool bringsRenderer { get { return true; } }
    }
}
