// Stand-in for the Unity engine's UnityEngine.Object: names, destroyed-is-null, Instantiate and Destroy.
namespace UnityEngine {
    public class Object {
        internal bool destroyed;

        public virtual string name { get; set; }

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        public static implicit operator bool(Object o) => !IsNull(o);
        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o && this == o;
        public override int GetHashCode() => base.GetHashCode();

        static GameObject Owner(Object o) => o as GameObject ?? ((Component)o).gameObject;

        /// <summary>Clones the object's GameObject with its components' field values; a component
        /// given returns the clone's component.</summary>
        public static T Instantiate<T>(T original) where T : Object {
            GameObject source = Owner(original);
            GameObject copy = new GameObject(source.name + "(Clone)") { tag = source.tag };
            copy.SetActive(source.activeSelf);
            copy.transform.position = source.transform.position;
            foreach (Component component in source.components) {
                if (component is Transform) continue;
                Component clone = (Component)component.MemberwiseClone();
                clone.gameObject = copy;
                copy.components.Add(clone);
            }
            return original is GameObject ? (T)(Object)copy : (T)(Object)copy.components[source.components.IndexOf((Component)(Object)original)];
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
            T copy = Instantiate(original);
            Owner(copy).transform.position = position;
            return copy;
        }

        /// <summary>Destroys the object at the end of the frame t seconds of engine time from now.</summary>
        public static void Destroy(Object obj, float t = 0f) {
            Engine.destroys.Add((obj, Time.realtimeSinceStartup + t));
        }

        internal virtual void Kill() {
            destroyed = true;
        }
    }
}
