// Stand-ins for the Unity engine's components: Component, MonoBehaviour with coroutines, Transform,
// Collider, Light, Animation and AudioSource (whose speaker is a line on standard output).
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine {
    public class Component : Object {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;

        public override string name {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component {
        /// <summary>Runs the routine to its first yield now; the engine resumes it when its wait is over.</summary>
        public Coroutine StartCoroutine(IEnumerator routine) {
            Coroutine coroutine = new Coroutine(this, routine);
            coroutine.Step();
            return coroutine;
        }

        /// <summary>Starts this behaviour's iterator method of that name, public or private.</summary>
        public Coroutine StartCoroutine(string methodName) {
            MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return StartCoroutine((IEnumerator)method.Invoke(this, null));
        }

        /// <summary>Stops this behaviour's coroutines made by the named iterator method.</summary>
        public void StopCoroutine(string methodName) {
            Engine.coroutines.RemoveAll(c => c.owner == this && c.routine.GetType().Name.StartsWith("<" + methodName + ">"));
        }
    }

    public class Transform : Component {
        public Transform parent;
        public Vector3 position;
    }

    public class Collider : Component {
    }

    public enum LightShadows { None, Hard, Soft }

    public class Light : Component {
        public LightShadows shadows;
    }

    public class Animation : Component {
        string playing;

        public bool Play(string animation) {
            playing = animation;
            return true;
        }

        public void Stop() {
            playing = null;
        }

        public bool IsPlaying(string name) => playing == name;
    }

    public class AudioSource : Component {
        public void PlayOneShot(AudioClip clip) {
            Console.WriteLine("[sound] " + clip.name);
        }
    }

    public class AnimationClip : Object {
    }

    public class AudioClip : Object {
    }
}
