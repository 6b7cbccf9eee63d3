// Stand-in for the Unity engine's clock and player loop. Engine is the host's side: the one call that
// ends a frame, and a reset of the engine's state for a new scene.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public static class Engine {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(Object target, float at)> destroys = new List<(Object, float)>();

        /// <summary>The live GameObjects, in the order they were made.</summary>
        public static IEnumerable<GameObject> Objects => objects;

        /// <summary>Ends the frame and moves the clock on: resumes the coroutines whose wait is over,
        /// then carries out the destroys that are due.</summary>
        public static void EndFrame(float seconds) {
            Time.realtimeSinceStartup += seconds;
            foreach (Coroutine coroutine in coroutines.ToArray()) {
                if (coroutines.Contains(coroutine) && coroutine.resumeAt <= Time.realtimeSinceStartup) {
                    coroutine.Step();
                }
            }
            foreach (var due in destroys.Where(d => d.at <= Time.realtimeSinceStartup).ToList()) {
                destroys.Remove(due);
                due.target.Kill();
            }
        }

        /// <summary>Forgets every object, coroutine, pending destroy and setting, and sets the clock to 0;
        /// PlayerPrefs are read again from GAME_DATA_DIR.</summary>
        public static void Reset() {
            objects.Clear();
            coroutines.Clear();
            destroys.Clear();
            Time.realtimeSinceStartup = 0f;
            QualitySettings.level = 0;
            AudioListener.volume = 1f;
            Social.Active = null;
            PlayerPrefs.prefs = null;
        }
    }

    public static class Time {
        public static float realtimeSinceStartup { get; internal set; }
    }

    public sealed class Coroutine {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal float resumeAt;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) {
            this.owner = owner;
            this.routine = routine;
        }

        internal void Step() {
            Engine.coroutines.Remove(this);
            if (routine.MoveNext()) {
                resumeAt = Time.realtimeSinceStartup + (routine.Current is WaitForSeconds wait ? wait.seconds : 0f);
                Engine.coroutines.Add(this);
            }
        }
    }

    public sealed class WaitForSeconds {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) {
            this.seconds = seconds;
        }
    }
}
