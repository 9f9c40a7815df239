// Stand-in for the Unity engine's Physics2D, Collider2D and AndroidJavaObject (UnityEngine), written for this project: there are no colliders and no Android here.
namespace UnityEngine
{
    public class Collider2D : Behaviour { internal Collider2D() { } }

    public static class Physics2D
    {
        public static Collider2D[] OverlapPointAll(Vector2 point) => new Collider2D[0];
    }

    public class AndroidJavaObject
    {
        internal AndroidJavaObject() { }
        public void Call(string methodName, params object[] args) { }
    }
}
