// Stand-in for the Unity player loop: the host loads the scene, runs frames of a given length and presses keys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static bool loading;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Routine> routines = new List<Routine>();
        internal static readonly List<GameObject> destroyQueue = new List<GameObject>();
        internal static KeyCode? pressed;
        internal static KeyCode? keyDown;

        // Set by Application.Quit()
        public static bool Quitting { get; internal set; }

        // Builds the scene, then wakes its active behaviours in the order they were added
        public static void Load(Action build)
        {
            loading = true;
            build();
            loading = false;
            Sync();
        }

        // The key reads as pressed in the next frame
        public static void Press(KeyCode key)
        {
            pressed = key;
        }

        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            keyDown = pressed;
            pressed = null;
            List<Routine> due = new List<Routine>(routines);
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (b.enabled_ && !b.started)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            }
            Each("Update");
            DG.Tweening.ShortcutExtensions.Step(deltaTime);
            foreach (Routine r in due)
            {
                r.wait -= deltaTime;
                if (!r.dead && r.wait <= 0.0001f)
                {
                    r.dead = !r.Step();
                }
            }
            routines.RemoveAll(r => r.dead);
            Each("LateUpdate");
            keyDown = null;
            foreach (GameObject go in destroyQueue.ToArray())
            {
                MarkDestroyed(go.transform);
                go.transform.Attach(null);
            }
            destroyQueue.Clear();
            Sync();
        }

        // Destroys every object, so that each enabled behaviour gets OnDisable
        public static void Unload()
        {
            foreach (GameObject go in objects.ToArray())
            {
                MarkDestroyed(go.transform);
            }
            Sync();
            objects.Clear();
            routines.Clear();
            destroyQueue.Clear();
            // Drops the tweens, whose targets are gone
            DG.Tweening.ShortcutExtensions.Step(float.MaxValue);
            pressed = keyDown = null;
            Quitting = false;
        }

        private static void MarkDestroyed(Transform t)
        {
            t.gameObject.destroyed = true;
            foreach (Component c in t.gameObject.components)
            {
                c.destroyed = true;
            }
            foreach (Transform child in t.children)
            {
                MarkDestroyed(child);
            }
        }

        // Calls Awake/OnEnable on behaviours under root (all when null) that became active and OnDisable on
        // those that stopped being so
        internal static void Sync(GameObject root = null)
        {
            if (loading)
            {
                return;
            }
            for (int i = 0; i < behaviours.Count; i++)
            {
                MonoBehaviour b = behaviours[i];
                if (root != null && !Under(b.transform, root.transform))
                {
                    continue;
                }
                bool active = b.gameObject.activeInHierarchy;
                if (active && !b.enabled_)
                {
                    b.enabled_ = true;
                    if (!b.awoken)
                    {
                        b.awoken = true;
                        Call(b, "Awake");
                    }
                    Call(b, "OnEnable");
                }
                else if (!active && b.enabled_)
                {
                    b.enabled_ = false;
                    // A behaviour's coroutines stop when its object goes inactive
                    routines.ForEach(r => r.dead |= r.owner == b);
                    Call(b, "OnDisable");
                }
            }
            // Behaviours of destroyed objects get OnDisable above and are dropped here without
            // OnDestroy, which Unity would call next.
            behaviours.RemoveAll(b => b.destroyed);
            objects.RemoveAll(o => o.destroyed);
        }

        private static bool Under(Transform t, Transform root)
        {
            for (; (object)t != null; t = t.parent)
            {
                if (ReferenceEquals(t, root))
                {
                    return true;
                }
            }
            return false;
        }

        private static void Each(string method)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (b.enabled_)
                {
                    Call(b, method);
                }
            }
        }

        private static void Call(MonoBehaviour b, string method)
        {
            MethodInfo m = b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            if (m != null)
            {
                // The return value is discarded, so a Start declared as IEnumerator only builds
                // its iterator and its body never runs; Unity runs such a Start as a coroutine.
                m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, null, null);
            }
        }

        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator it;
            public float wait;
            public bool dead;

            // Runs to the next yield; false when the coroutine has ended
            public bool Step()
            {
                if (!it.MoveNext())
                {
                    return false;
                }
                WaitForSeconds w = it.Current as WaitForSeconds;
                wait = w != null ? w.seconds : 0;
                return true;
            }
        }
    }
}
