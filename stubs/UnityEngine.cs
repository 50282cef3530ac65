// Stand-in for the Unity engine, with the members that src/ calls: no physics, rendering or devices.
using System;
using System.Collections.Generic;
using System.Numerics;
using System.Reflection;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static readonly Vector3 zero;

        public static Vector3 ClampMagnitude(Vector3 vector, float maxLength)
        {
            float length = MathF.Sqrt(vector.x * vector.x + vector.y * vector.y + vector.z * vector.z);
            return length > maxLength ? vector * (maxLength / length) : vector;
        }

        public static Vector3 operator *(Vector3 a, float d)
        {
            return new Vector3(a.x * d, a.y * d, a.z * d);
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public override string ToString()
        {
            return FormattableString.Invariant($"({x:F2}, {y:F2}, {z:F2})");
        }
    }

    public struct Vector2
    {
        public float x, y;

        public static Vector2 operator *(Vector2 a, float d)
        {
            return new Vector2 { x = a.x * d, y = a.y * d };
        }
    }

    public static class Random
    {
        static readonly System.Random random = new();

        public static int Range(int minInclusive, int maxExclusive)
        {
            return random.Next(minInclusive, maxExclusive);
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                float radius = MathF.Sqrt(random.NextSingle());
                float angle = 2 * MathF.PI * random.NextSingle();
                return new Vector2 { x = radius * MathF.Cos(angle), y = radius * MathF.Sin(angle) };
            }
        }
    }

    public static class Input
    {
        public static readonly Dictionary<string, float> axes = new();

        public static float GetAxis(string axisName)
        {
            // An axis never set gives 0 in this stub, unlike Unity, which throws an
            // ArgumentException for an axis that isn't set up.
            return axes.GetValueOrDefault(axisName);
        }
    }

    public class Component
    {
        public GameObject gameObject;

        public Transform transform
        {
            get { return gameObject.transform; }
        }
    }

    public class GameObject
    {
        readonly List<Component> components = new();
        public readonly Transform transform;

        public GameObject()
        {
            transform = AddComponent<Transform>();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        /// <summary>
        /// A message no component handles is silently ignored here, while Unity's default
        /// RequireReceiver option logs an error; this stub also calls matching methods on every
        /// component, not only on MonoBehaviours.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (Component component in components)
            {
                MethodInfo method = component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                method?.Invoke(component, value == null ? null : new[] { value });
            }
        }
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Vector3 eulerAngles;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Vector3 localPosition
        {
            get { return position; }
            set { position = value; }
        }

        public Vector3 InverseTransformDirection(Vector3 direction)
        {
            // Turns about z, then x, then y, as Unity does.
            Vector3 angles = eulerAngles * (MathF.PI / 180);
            Quaternion rotation = Quaternion.Inverse(Quaternion.CreateFromYawPitchRoll(angles.y, angles.x, angles.z));
            var local = System.Numerics.Vector3.Transform(new System.Numerics.Vector3(direction.x, direction.y, direction.z), rotation);
            return new Vector3(local.X, local.Y, local.Z);
        }

        public Vector3 InverseTransformVector(Vector3 vector)
        {
            Vector3 local = InverseTransformDirection(vector);
            return new Vector3(local.x / localScale.x, local.y / localScale.y, local.z / localScale.z);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            return InverseTransformVector(point + position * -1);
        }
    }

    public class MonoBehaviour : Component
    {
    }

    /// <summary>
    /// Only stores velocities: nothing here moves the body, unlike Unity's physics, which
    /// integrates them each fixed step.
    /// </summary>
    public class Rigidbody : Component
    {
        public Vector3 linearVelocity;
        public Vector3 angularVelocity;
    }

    public class Collider : Component
    {
    }

    public class Collision
    {
        public GameObject gameObject;
    }

    public class ScriptableObject
    {
    }

    public class Texture2D
    {
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }
}
