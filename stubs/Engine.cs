// Stand-in for Unity's player loop, and what a host needs to drive it: register scenes, load one,
// run a frame, deliver button presses and trigger contacts, and read what happened (Logged).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float Step = 0.02f;
        public static readonly Dictionary<int, Action> Scenes = new Dictionary<int, Action>();
        public static readonly List<GameObject> Objects = new List<GameObject>();
        public static readonly List<string> Logged = new List<string>();
        public static int Level { get; private set; } = -1;
        internal static int Frames => frame;

        class Routine { public IEnumerator body; public int frame; public double at; }
        static readonly List<Routine> routines = new List<Routine>();
        static int frame, pending = -1;
        static double clock, fixedClock;
        static bool loading;

        public static void Log(string line)
        {
            if (!loading) Logged.Add(line);
        }

        // Replaces the scene at once with scene `index`, built by its registered builder.
        public static void Load(int index)
        {
            loading = true;
            Objects.Clear();
            routines.Clear();
            pending = -1;
            Level = index;
            Scenes[index]();
            loading = false;
            Log($"level {index} loaded");
        }

        internal static void Request(int index)
        {
            if (Scenes.ContainsKey(index)) pending = index;
            else Log($"no scene {index}: nothing loads");
        }

        internal static void Run(IEnumerator body) => Resume(new Routine { body = body });

        static void Resume(Routine r)
        {
            routines.Remove(r);
            if (!r.body.MoveNext()) return;
            r.frame = frame;
            r.at = clock + ((r.body.Current as WaitForSeconds)?.seconds ?? 0);
            routines.Add(r);
        }

        // One frame of Step seconds, scaled by Time.timeScale: Start, FixedUpdate per Step of scaled time,
        // Update, coroutines, then the host's events (presses, contacts); a requested level loads at its end.
        public static void Frame(Action events = null)
        {
            frame++;
            clock += Time.deltaTime;
            foreach (var s in Scripts().Where(s => !s.started && s.enabled))
            {
                s.started = true;
                Call(s, "Start");
            }
            for (fixedClock += Time.deltaTime; fixedClock >= Step - 1e-6; fixedClock -= Step)
                foreach (var s in Scripts()) Call(s, "FixedUpdate");
            foreach (var s in Scripts()) Call(s, "Update");
            foreach (var r in routines.Where(r => r.frame < frame && clock >= r.at - 1e-6).ToList()) Resume(r);
            events?.Invoke();
            Input.EndFrame();
            if (pending >= 0) Load(pending);
        }

        // A trigger contact: `other` enters `target`'s trigger.
        public static void Contact(GameObject target, Collider other)
        {
            foreach (var s in target.components.OfType<MonoBehaviour>()) Call(s, "OnTriggerEnter", other);
        }

        static List<MonoBehaviour> Scripts() =>
            Objects.Where(o => o.activeSelf).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();

        static void Call(MonoBehaviour s, string method, params object[] args)
        {
            // Inactive or disabled scripts get nothing here, trigger contacts included; Unity
            // sends OnTriggerEnter to disabled scripts too.
            if (s.gameObject.activeSelf && s.enabled)
                s.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    ?.Invoke(s, BindingFlags.DoNotWrapExceptions, null, args, null);
        }
    }
}
