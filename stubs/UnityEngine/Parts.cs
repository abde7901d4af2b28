// A plain stand-in for the Unity engine: 2D physics, sound, animation, sprites and UI, written from the scripts' calls.
using System;
using System.Linq;
using UnityEngine;

namespace UnityEngine
{
    public struct Bounds
    {
        public Vector3 center, extents;
    }

    // A box of size, centred on its transform and scaled by its localScale.
    public class Collider2D : Behaviour
    {
        public Vector2 size = new Vector2(1, 1);

        public Bounds bounds => new Bounds
        {
            center = transform.position,
            extents = new Vector3(size.x * Math.Abs(transform.localScale.x) / 2, size.y * Math.Abs(transform.localScale.y) / 2)
        };

        /// <summary>
        /// Only compares the two boxes, with a 1e-4 margin, unlike Unity, which reports contacts
        /// found by the last physics step.
        /// </summary>
        public bool IsTouching(Collider2D other) => enabled && other.enabled && Near(other.bounds.center, other.bounds.extents);

        internal bool Near(Vector2 point, Vector2 reach)
        {
            var b = bounds;
            return Math.Abs(point.x - b.center.x) <= b.extents.x + reach.x + 1e-4f && Math.Abs(point.y - b.center.y) <= b.extents.y + reach.y + 1e-4f;
        }
    }

    public static class Physics2D
    {
        public static Collider2D OverlapPoint(Vector2 point) =>
            Object.FindObjectsOfType<Collider2D>().FirstOrDefault(c => c.enabled && c.Near(point, new Vector2(0, 0)));
    }

    public enum RigidbodyConstraints2D { None = 0, FreezeAll = 7 }
    public enum ForceMode2D { Impulse }

    // A body that is neither kinematic nor frozen falls and moves by its velocity at each fixed step.
    public class Rigidbody2D : Component
    {
        public bool isKinematic;
        public RigidbodyConstraints2D constraints;
        public Vector2 velocity;
        public float angularVelocity;

        /// <summary>
        /// The mode is ignored and mass plays no part. Unity's impulse changes velocity by force
        /// divided by mass.
        /// </summary>
        public void AddForce(Vector2 force, ForceMode2D mode) => velocity += force;
        public void AddTorque(float torque, ForceMode2D mode) => angularVelocity += torque;

        internal static void Simulate(float dt)
        {
            foreach (var body in Object.FindObjectsOfType<Rigidbody2D>())
            {
                if (body.isKinematic || body.constraints == RigidbodyConstraints2D.FreezeAll) continue;
                body.velocity += dt * new Vector2(0, -9.81f);
                body.transform.position += (Vector3)(dt * body.velocity);
                body.transform.eulerAngles += new Vector3(0, 0, dt * body.angularVelocity);
            }
        }
    }

    // Stands in for the speakers: playing, stopping and a volume change while playing print one line.
    public class AudioSource : Behaviour
    {
        float loudness = 1;
        public float pitch = 1;
        public bool isPlaying { get; private set; }

        public float volume
        {
            get => loudness;
            set
            {
                if (isPlaying && value != loudness) Console.WriteLine($"sound {name} now at volume {value:0.##}");
                loudness = value;
            }
        }

        public void Play()
        {
            isPlaying = true;
            Console.WriteLine($"sound {name} plays (volume {volume:0.##}, pitch {pitch:0.##})");
        }

        public void Stop()
        {
            isPlaying = false;
            Console.WriteLine($"sound {name} stops (volume {volume:0.##}, pitch {pitch:0.##})");
        }
    }

    public class Animator : Behaviour
    {
        public string state { get; private set; }

        public void Play(string stateName)
        {
            state = stateName;
            Console.WriteLine($"animation {name} plays {stateName}");
        }
    }

    // A named blank placeholder for the art.
    public class Sprite : Object
    {
        public Sprite(string name) => this.name = name;
    }

    public class SpriteRenderer : Component
    {
        public Color color = new Color(1, 1, 1);
        public Sprite sprite;
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
    }

    public class Slider : Behaviour
    {
        public float value;
    }
}

namespace TMPro
{
    public class TMP_Text : Behaviour
    {
        public string text;
        public Color color = new Color(1, 1, 1);
    }
}
