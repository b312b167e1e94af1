// Stand-in for the Unity engine's 2D physics. No physics is simulated: colliders and bodies keep
// what the game sets, and Physics2D keeps which layers ignore each other.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }
        public bool isTrigger { get; set; }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
    }

    public class Rigidbody2D : Component
    {
        public bool isKinematic { get; set; }
        public Vector2 velocity { get; set; }
        public float gravityScale { get; set; } = 1f;
    }

    public static class Physics2D
    {
        private static readonly HashSet<long> s_ignored = new HashSet<long>();

        private static long Key(int layer1, int layer2)
        {
            return layer1 < layer2 ? ((long)layer1 << 32) | (uint)layer2 : ((long)layer2 << 32) | (uint)layer1;
        }

        public static void IgnoreLayerCollision(int layer1, int layer2)
        {
            IgnoreLayerCollision(layer1, layer2, true);
        }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
        {
            if (ignore)
                s_ignored.Add(Key(layer1, layer2));
            else
                s_ignored.Remove(Key(layer1, layer2));
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2)
        {
            return s_ignored.Contains(Key(layer1, layer2));
        }
    }
}
