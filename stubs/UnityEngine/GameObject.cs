// Stand-in for the Unity engine's GameObject: components, activity, tags and SendMessage.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public sealed class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();

        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public Transform transform { get; }

        public GameObject(string name) {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        /// <summary>
        /// Only the flag changes here, whereas Unity also sends OnEnable or OnDisable when an
        /// object's activity changes.
        /// </summary>
        public void SetActive(bool value) {
            activeSelf = value;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new() {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        /// <summary>Calls the named method, public or private, on each component that has it; the
        /// value goes only to a method that takes a parameter.</summary>
        public void SendMessage(string methodName, object value = null) {
            foreach (Component component in components.ToArray()) {
                MethodInfo method = component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                // A message that no component handles is skipped silently here, whereas Unity by
                // default logs a missing-receiver error.
                method?.Invoke(component, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : new[] { value }, null);
            }
        }

        public static GameObject FindGameObjectWithTag(string tag) => Engine.objects.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy);

        internal override void Kill() {
            base.Kill();
            components.ForEach(c => c.Kill());
            Engine.objects.Remove(this);
            foreach (GameObject child in Engine.objects.Where(o => ReferenceEquals(o.transform.parent, transform)).ToList()) {
                child.Kill();
            }
        }
    }
}
