// Stand-in for UnityEngine's BoxCollider2D (Unity engine, not available here): only for the mouse: the engine sends
// OnMouseDown/OnMouseUp to the object whose box is under the mouse.
namespace UnityEngine
{
    public class BoxCollider2D : Behaviour
    {
        public Vector2 size = Vector2.one;

        // Whether the world point lies in the box (in the object's plane, following its position, rotation and scale).
        internal bool Contains(Vector3 world)
        {
            world.z = transform.position.z;
            Vector3 p = transform.InverseTransformPoint(world);
            return System.Math.Abs(p.x) <= size.x / 2f && System.Math.Abs(p.y) <= size.y / 2f;
        }
    }
}
