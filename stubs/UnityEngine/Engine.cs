// Stand-in for the Unity engine (not Unity itself): the player loop. The host (the example or a
// test) registers the scenes by build index, runs frames with Frame and drops every object with
// Clear. A frame starts new scripts, then runs FixedUpdate, the triggers, Update and the coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Engine
    {
        public const float step = 0.02f;
        public static readonly List<Action> scenes = new List<Action>();
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Routine> routines = new List<Routine>();
        static float time;
        static int frame;

        internal class Routine
        {
            internal MonoBehaviour owner;
            internal IEnumerator steps;
            internal float wakeAt;
            internal int frame;
        }

        public static void Frame()
        {
            frame++;
            // deltaTime is a fixed 0.02 s times timeScale, unlike Unity, which measures it from
            // real frame time.
            Time.deltaTime = step * Time.timeScale;
            time += Time.deltaTime;
            List<MonoBehaviour> fresh;
            while ((fresh = Scripts().Where(s => !s.started).ToList()).Count > 0)
            {
                foreach (MonoBehaviour script in fresh.Where(s => s.running))
                {
                    script.started = true;
                    script.Call("Start");
                }
            }
            // FixedUpdate runs once every frame, even with time paused, unlike Unity, which runs
            // it by fixed time steps.
            Call("FixedUpdate");
            Physics.Triggers();
            Call("Update");
            foreach (Routine routine in routines.ToList())
            {
                if (!routine.owner.running)
                {
                    routines.Remove(routine);
                }
                else if (routine.frame < frame && time >= routine.wakeAt)
                {
                    Resume(routine);
                }
            }
        }

        public static void Clear()
        {
            objects.ToList().ForEach(o => o.Remove());
            routines.Clear();
            Physics.touching.Clear();
            Time.timeScale = 1;
        }

        internal static void Load(int sceneBuildIndex)
        {
            objects.Where(o => o.transform.parent == null && !o.kept).ToList().ForEach(o => o.Remove());
            // The new scene is built at once, unlike Unity, where LoadScene completes in the next
            // frame.
            scenes[sceneBuildIndex]();
        }

        /// <summary>WaitForSeconds waits in scaled time; anything else waits one frame.</summary>
        internal static void Resume(Routine routine)
        {
            routines.Remove(routine);
            if (routine.steps.MoveNext())
            {
                routine.wakeAt = time + ((routine.steps.Current as WaitForSeconds)?.seconds ?? 0);
                routine.frame = frame;
                routines.Add(routine);
            }
        }

        static List<MonoBehaviour> Scripts() => objects.Where(o => o.live).SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(s => s.enabled).ToList();

        static void Call(string method)
        {
            foreach (MonoBehaviour script in Scripts().Where(s => s.started))
            {
                if (script.running)
                {
                    script.Call(method);
                }
            }
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }
}
