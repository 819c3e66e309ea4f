// Stand-in for the Unity engine: the player loop that Unity runs, with the entry points that the
// host example uses in its place (a frame step, key input, prefabs and scene builders).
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

        public static List<GameObject> objects = new List<GameObject>();
        public static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        public static Action<int> buildScene;
        public static int scene;
        public static bool quit;
        public static List<string> sounds = new List<string>();

        internal static int pendingScene = -1;
        internal static HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static string typed = "";

        class Routine { public MonoBehaviour owner; public IEnumerator body; public float wait; }
        static List<Routine> routines = new List<Routine>();
        static List<(Object target, float delay)> destroys = new List<(Object, float)>();
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static HashSet<(BoxCollider2D, BoxCollider2D)> touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();

        public static void registerPrefab(string path, GameObject prefab)
        {
            objects.Remove(prefab);
            prefabs[path] = prefab;
        }

        public static void press(KeyCode key, string text)
        {
            keys.Add(key);
            typed += text;
        }

        public static void load(int index)
        {
            foreach (GameObject go in objects)
                go.destroyed = true;
            objects.Clear();
            routines.Clear();
            destroys.Clear();
            touching.Clear();
            scene = index;
            Console.WriteLine("scene " + index);
            buildScene(index);
        }

        /// <summary>One frame: Start, FixedUpdate, trigger exits, Update, coroutines, destroys, scene load.</summary>
        public static void frame()
        {
            // behaviours() tests each one as it is reached, so an object that an earlier Start hides waits.
            foreach (MonoBehaviour b in behaviours().Where(b => !b.started))
            {
                // Unity calls Awake and OnEnable before Start; this loop never calls either.
                b.started = true;
                call(b, "Start");
            }
            // FixedUpdate runs once every frame here. Unity runs it once for each whole fixed step
            // that has elapsed, which can be none or several.
            foreach (MonoBehaviour b in behaviours().Where(b => b.started))
                call(b, "FixedUpdate");
            // Only OnTriggerExit2D is sent here; Unity also sends OnTriggerEnter2D and
            // OnTriggerStay2D.
            triggerExits();
            foreach (MonoBehaviour b in behaviours().Where(b => b.started))
                call(b, "Update");

            foreach (Routine r in routines.ToArray())
            {
                if (r.owner.destroyed || !r.owner.gameObject.activeInHierarchy)
                    routines.Remove(r);
                else if ((r.wait -= Step) <= 0.0001f && !advance(r))
                    routines.Remove(r);
            }

            for (int i = destroys.Count - 1; i >= 0; i--)
            {
                Object target = destroys[i].target;
                destroys[i] = (target, destroys[i].delay - Step);
                if (destroys[i].delay > 0.0001f)
                    continue;
                destroys.RemoveAt(i);
                if (target is GameObject go)
                    remove(go);
                else if (target is Component c)
                {
                    c.gameObject.components.Remove(c);
                    c.destroyed = true;
                }
            }

            keys.Clear();
            typed = "";
            if (pendingScene >= 0)
            {
                int next = pendingScene;
                pendingScene = -1;
                load(next);
            }
        }

        internal static void startRoutine(MonoBehaviour owner, IEnumerator body)
        {
            Routine r = new Routine { owner = owner, body = body };
            if (advance(r))
                routines.Add(r);
        }

        static bool advance(Routine r)
        {
            try
            {
                if (!r.body.MoveNext())
                    return false;
            }
            catch (Exception e)
            {
                report(e);
                return false;
            }
            r.wait = r.body.Current is WaitForSeconds w ? w.seconds : 0;
            return true;
        }

        internal static void destroy(Object target, float delay) => destroys.Add((target, delay));

        static void remove(GameObject go)
        {
            // Unity calls OnDisable and OnDestroy on the behaviours of a destroyed object; here
            // they are only marked and unlisted.
            go.destroyed = true;
            objects.Remove(go);
            go.transform.parent = null;
            foreach (Transform child in go.transform.children.ToArray())
                remove(child.gameObject);
        }

        static IEnumerable<MonoBehaviour> behaviours()
        {
            return objects.ToArray().SelectMany(go => go.components.OfType<MonoBehaviour>().ToArray())
                .Where(b => !b.destroyed && b.enabled && b.gameObject.activeInHierarchy);
        }

        internal static IEnumerable<BoxCollider2D> activeBoxes()
        {
            return objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<BoxCollider2D>());
        }

        static void triggerExits()
        {
            BoxCollider2D[] boxes = activeBoxes().ToArray();
            HashSet<(BoxCollider2D, BoxCollider2D)> now = new HashSet<(BoxCollider2D, BoxCollider2D)>();
            for (int i = 0; i < boxes.Length; i++)
                for (int j = i + 1; j < boxes.Length; j++)
                    if (boxes[i].overlaps(boxes[j]))
                        now.Add((boxes[i], boxes[j]));
            foreach ((BoxCollider2D a, BoxCollider2D b) in touching.Where(pair => !now.Contains(pair)).ToArray())
            {
                foreach (MonoBehaviour m in a.gameObject.components.OfType<MonoBehaviour>().ToArray())
                    call(m, "OnTriggerExit2D", b);
                foreach (MonoBehaviour m in b.gameObject.components.OfType<MonoBehaviour>().ToArray())
                    call(m, "OnTriggerExit2D", a);
            }
            touching = now;
        }

        static void call(MonoBehaviour target, string method, params object[] args)
        {
            if (!methods.TryGetValue((target.GetType(), method), out MethodInfo m))
                methods[(target.GetType(), method)] = m = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m == null)
                return;
            try
            {
                m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                report(e.InnerException);
            }
        }

        /// <summary>Prints an exception as Unity's console shows it; the frame goes on.</summary>
        public static void report(Exception e)
        {
            Console.WriteLine(e.GetType().Name + ": " + e.Message);
        }
    }
}
