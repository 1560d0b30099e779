// Stands in for the Unity engine: its player loop. The host's part (a test, or the example) builds the
// objects that a scene would hold and runs frames through this class.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Simulation
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        private static double _time, _fixedTime;

        /// <summary>Unscaled seconds that one frame lasts.</summary>
        public static float FrameTime { get; set; } = 0.02f;

        /// <summary>Every live component of type T on active objects, enabled or not.</summary>
        internal static IEnumerable<T> All<T>() where T : Component =>
            objects.ToArray().Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).Where(c => !c.destroyed);

        private static IEnumerable<MonoBehaviour> Running() =>
            All<MonoBehaviour>().Where(m => m.enabled).ToList().Where(m => m.isActiveAndEnabled && !m.destroyed);

        private static void Starts()
        {
            foreach (MonoBehaviour m in Running().Where(m => !m.started))
            {
                m.started = true;
                m.Message("Start");
            }
        }

        private static void Resume(Coroutine.Wait phase)
        {
            foreach (Coroutine c in All<MonoBehaviour>().SelectMany(m => m.coroutines).Where(c => c.Ready(phase)).ToList())
                if (c.wait != Coroutine.Wait.DONE)
                    c.Resume();
        }

        /// <summary>One frame: fixed steps with physics, then Update, then the resumed coroutines.</summary>
        public static void Frame()
        {
            Starts();
            _time += FrameTime * Time.timeScale;
            while (_fixedTime + Time.fixedDeltaTime <= _time + 1e-6)
            {
                _fixedTime += Time.fixedDeltaTime;
                Time.time = (float)_fixedTime;
                Time.inFixedStep = true;
                Starts();
                foreach (MonoBehaviour m in Running())
                    m.Message("FixedUpdate");
                PhysicsWorld.Step();
                Resume(Coroutine.Wait.FIXED_UPDATE);
                Time.inFixedStep = false;
            }
            Time.time = (float)_time;
            Time.frameDeltaTime = FrameTime * Time.timeScale;
            Starts();
            foreach (MonoBehaviour m in Running())
                m.Message("Update");
            Resume(Coroutine.Wait.FRAME);
            Resume(Coroutine.Wait.SECONDS);
            Input.EndFrame();
            SceneManager.FinishLoad();
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++)
                Frame();
        }

        /// <summary>Runs the frames that last this many unscaled seconds.</summary>
        public static void Seconds(float seconds) => Frames((int)System.Math.Ceiling(seconds / FrameTime - 1e-4));

        internal static void DestroyAll()
        {
            foreach (GameObject o in objects.Where(o => o.transform.parent == null).ToList())
                Object.Destroy(o);
        }

        /// <summary>Clears the world between runs: every object, time, devices and stored preferences.</summary>
        public static void Reset()
        {
            DestroyAll();
            _time = _fixedTime = 0;
            Time.time = Time.frameDeltaTime = 0;
            Time.timeScale = 1;
            Time.fixedDeltaTime = 0.02f;
            FrameTime = 0.02f;
            SceneManager.activeIndex = 0;
            SceneManager.pendingIndex = null;
            PhysicsWorld.Clear();
            Input.Clear();
            PlayerPrefs.Clear();
        }
    }
}
