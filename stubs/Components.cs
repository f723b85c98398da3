// Stand-in for the game engine: the built-in components, physics, logging and script attributes.
// Nothing is drawn; only what the scripts, the start and the tests call.
using System;
using System.Collections.Generic;

namespace UnityEngine {

    public class Camera : Behaviour {
        public float fieldOfView = 60;
    }

    public class Canvas : Behaviour {
    }

    public class Renderer : Component {
        public bool enabled = true;
    }

    public class MeshRenderer : Renderer {
    }

    public class LineRenderer : Renderer {
        Vector3[] positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
        public Vector3 GetPosition(int index) { return positions[index]; }
    }

    public class Mesh : Object {
        Vector3[] points = new Vector3[0];

        // Handed out as a copy.
        public Vector3[] vertices
        {
            get { return (Vector3[])points.Clone(); }
        }

        public void SetVertices(List<Vector3> inVertices)
        {
            points = inVertices.ToArray();
        }
    }

    public class MeshFilter : Component {
        public Mesh mesh;
    }

    // Its particles live `duration` seconds from when its object was instantiated or activated.
    public class ParticleSystem : Component {
        public float duration;
        float startTime;

        void OnEnable()
        {
            startTime = Time.time;
        }

        public bool IsAlive()
        {
            return Time.time - startTime < duration;
        }
    }

    public struct Keyframe {
        public float time, value;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }
    }

    // Linear between its keys, held at the ends.
    public class AnimationCurve {
        Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        public float Evaluate(float time)
        {
            if (time <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
            {
                if (time <= keys[i].time)
                {
                    return Mathf.Lerp(keys[i - 1].value, keys[i].value, (time - keys[i - 1].time) / (keys[i].time - keys[i - 1].time));
                }
            }
            return keys[keys.Length - 1].value;
        }
    }

    // The stand-in's shape: a box of `size` around its transform's position plus `center`.
    public class Collider : Component {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public class MeshCollider : Collider {
    }

    public enum CollisionFlags {
        None = 0,
        Sides = 1,
        Above = 2,
        Below = 4
    }

    // The ground is the plane y = 0.
    public class CharacterController : Collider {
        public float slopeLimit = 45;
        float fallSpeed;

        public bool isGrounded { get; private set; }
        public CollisionFlags collisionFlags { get; private set; }

        public void Move(Vector3 motion)
        {
            Vector3 p = transform.position + motion;
            isGrounded = p.y <= 0;
            if (isGrounded) p.y = 0;
            collisionFlags = isGrounded ? CollisionFlags.Below : CollisionFlags.None;
            transform.position = p;
        }

        // The horizontal speed for this frame, plus gravity that builds while it falls.
        public void SimpleMove(Vector3 speed)
        {
            fallSpeed -= 9.81f * Time.deltaTime;
            Move(new Vector3(speed.x, fallSpeed, speed.z) * Time.deltaTime);
            if (isGrounded) fallSpeed = 0;
        }
    }

    public struct RaycastHit {
        public Collider collider;
        public float distance;

        public Transform transform { get { return collider.transform; } }
    }

    public static class Physics {
        // The nearest collider on an active object that the ray enters within
        // maxDistance; never one that holds the origin.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit { distance = maxDistance };
            Vector3 d = direction.normalized;
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                Vector3 low = c.transform.position + c.center - c.size / 2, high = low + c.size;
                float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
                for (int i = 0; i < 3; i++)
                {
                    float o = Axis(origin, i), s = Axis(d, i);
                    if (s == 0)
                    {
                        if (o < Axis(low, i) || o > Axis(high, i)) exit = float.NegativeInfinity;
                        continue;
                    }
                    float t1 = (Axis(low, i) - o) / s, t2 = (Axis(high, i) - o) / s;
                    enter = Math.Max(enter, Math.Min(t1, t2));
                    exit = Math.Min(exit, Math.Max(t1, t2));
                }
                if (enter >= 0 && enter <= exit && enter <= hitInfo.distance)
                {
                    hitInfo = new RaycastHit { collider = c, distance = enter };
                }
            }
            return hitInfo.collider != null;
        }

        static float Axis(Vector3 v, int i)
        {
            return i == 0 ? v.x : i == 1 ? v.y : v.z;
        }
    }

    // The log goes to standard error; standard output is the screen.
    public static class Debug {
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }
    }

    public class HeaderAttribute : Attribute {
        public HeaderAttribute(string header) { }
    }

    public class TooltipAttribute : Attribute {
        public TooltipAttribute(string tooltip) { }
    }

    public class SerializeField : Attribute {
    }

    public class RequireComponent : Attribute {
        public RequireComponent(Type requiredComponent) { }
    }
}
