// Stand-in for Unity's scenes, video, Animator, LineRenderer, ParticleSystem, Light and Gizmos:
// no picture, no sound; each keeps the state that the game sets, for the host to show.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Animator : Behaviour
    {
        [NonSerialized] public readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        /// <summary>
        /// Any name is stored here, while Unity only sets parameters its controller defines and
        /// logs a warning for others.
        /// </summary>
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;
    }

    public sealed class LineRenderer : Behaviour
    {
        public Vector3[] positions = new Vector3[2];

        /// <summary>
        /// An index outside the two slots throws IndexOutOfRangeException here, where Unity logs an
        /// error instead of throwing.
        /// </summary>
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
    }

    public sealed class ParticleSystem : Component
    {
        public bool isPlaying;

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public sealed class Light : Behaviour { }

    public static class Gizmos
    {
        public static Color color;

        public static void DrawWireSphere(Vector3 center, float radius) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name;
        public int buildIndex;
    }

    public static class SceneManager
    {
        static readonly List<(Scene scene, Action build)> scenes = new List<(Scene, Action)>();
        static Scene active;
        internal static Scene? pending;

        /// <summary>The host registers each scene with the code that builds it.</summary>
        public static void Register(string name, int buildIndex, Action build)
        {
            scenes.RemoveAll(s => s.scene.name == name);
            scenes.Add((new Scene { name = name, buildIndex = buildIndex }, build));
        }

        public static Scene GetActiveScene() => active;

        /// <summary>The swap happens at the end of the frame.</summary>
        public static void LoadScene(string sceneName) => pending = scenes.Find(s => s.scene.name == sceneName).scene;
        public static void LoadScene(int sceneBuildIndex) => pending = scenes.Find(s => s.scene.buildIndex == sceneBuildIndex).scene;
        /// <summary>
        /// The mode is ignored, so Additive replaces the scene just as Single does, unlike Unity,
        /// which keeps the scenes already loaded.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode) => LoadScene(sceneName);
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) => LoadScene(sceneBuildIndex);

        /// <summary>Unloads the scene's objects and builds the next; statics and timeScale stay.</summary>
        internal static void LoadPending()
        {
            if (pending == null) return;
            Scene next = pending.Value;
            pending = null;
            var build = scenes.Find(s => s.scene.name == next.name).build;
            if (build == null) { Console.WriteLine($"Scene '{next.name}' ({next.buildIndex}) couldn't be loaded"); return; }
            Engine.SendOnDestroy(Engine.objects);
            Engine.Unload();
            active = next;
            Console.WriteLine($"Loaded scene {next.name}");
            build();
        }
    }
}

namespace UnityEngine.Video
{
    public enum VideoRenderMode { CameraFarPlane, CameraNearPlane, RenderTexture, MaterialOverride, APIOnly }

    public sealed class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        public bool playOnAwake = true;
        public VideoRenderMode renderMode;
        /// <summary>The clip's length in seconds, set by the host.</summary>
        public double length;
        public bool isPlaying;
        public event EventHandler loopPointReached;
        int preparedFrame = -1;
        double playedTime;

        public bool isPrepared => preparedFrame >= 0 && Time.frameCount > preparedFrame;

        public void Prepare() => preparedFrame = Time.frameCount;

        public void Play() => isPlaying = true;

        void Update()
        {
            if (!isPlaying) return;
            playedTime += Time.deltaTime;
            if (playedTime >= length - 1e-6)
            {
                isPlaying = false;
                loopPointReached?.Invoke(this);
            }
        }
    }
}
