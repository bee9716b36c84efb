// Stand-in for Unity's built-in components and assets (Camera, AudioSource, AudioClip, Sprite,
// Material, MeshRenderer, BoxCollider, Rigidbody, ConstantForce): plain data, no rendering
// and no sound; a Rigidbody with gravity falls, and colliders overlap as boxes.
using System;

namespace UnityEngine
{
    public class AudioClip : Object { }

    public class Sprite : Object { }

    public class Material : Object
    {
        public Material(string name) { this.name = name; }
        public Material(Material source) : this(source.name) { }
        public void DisableKeyword(string keyword) { }
    }

    public class Camera : Behaviour
    {
        public Color backgroundColor;

        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();
    }

    public class AudioSource : Behaviour
    {
        public bool mute;

        /// <summary>Not Unity's: the last clip played, for tests (the stand-in plays no sound).</summary>
        public AudioClip lastPlayed;

        public void PlayOneShot(AudioClip clip) => lastPlayed = clip;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        Material[] instances;

        public Material[] materials => instances ??= new[] { new Material(sharedMaterial) };
    }

    public class MeshRenderer : Renderer { }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        internal bool Overlaps(Collider other)
        {
            Vector3 p = transform.position, q = other.transform.position, s = transform.lossyScale, t = other.transform.lossyScale;
            for (int i = 0; i < 3; i++)
                if (Math.Abs(p[i] - q[i]) * 2 > Math.Abs(s[i]) + Math.Abs(t[i]))
                    return false;
            return true;
        }
    }

    public class BoxCollider : Collider { }

    public class Rigidbody : Component
    {
        public bool useGravity = true;
        public bool isKinematic;
        public Vector3 velocity;
    }

    public class ConstantForce : Behaviour { }
}
