// Stand-in for the game engine's services (not the engine itself): logging, the application, saved
// preferences in one file, scene loading through the host, animator parameters and clips, audio, particles and
// placeholder assets. Also the stand-in of the ad service, which is never ready.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    /// <summary>Writes to standard error.</summary>
    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
        public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
        public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
    }

    public static class Application
    {
        public static int targetFrameRate = -1;

        /// <summary>Set by Quit; the host ends when it sees it.</summary>
        public static bool QuitRequested;

        public static void Quit() { QuitRequested = true; }
    }

    /// <summary>Keeps its keys in one JSON file at FilePath, so they survive a restart.</summary>
    public static class PlayerPrefs
    {
        public static string FilePath = "playerprefs.json";

        static Dictionary<string, string> Load()
        {
            return File.Exists(FilePath)
                ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath))
                : new Dictionary<string, string>();
        }

        public static string GetString(string key)
        {
            string value;
            return Load().TryGetValue(key, out value) ? value : string.Empty;
        }

        public static void SetString(string key, string value)
        {
            var values = Load();
            values[key] = value;
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(values));
        }
    }

    /// <summary>
    /// Keeps its bools and triggers. A set trigger with a clip of its name starts that clip, which takes
    /// the trigger; one clip plays at a time.
    /// </summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> _parameters = new Dictionary<string, bool>();

        /// <summary>The clips the host's assets give this animator, each played by the trigger of its name.</summary>
        public List<AnimationClip> clips = new List<AnimationClip>();

        AnimationClip _playing;
        Transform _part;
        float _time;
        Vector3 _applied;

        public void SetBool(string name, bool value) { _parameters[name] = value; }
        public void SetTrigger(string name) { _parameters[name] = true; }

        public bool GetBool(string name)
        {
            bool value;
            return _parameters.TryGetValue(name, out value) && value;
        }

        void Update()
        {
            if (_playing == null)
            {
                _playing = clips.Find(x => GetBool(x.name));
                if (_playing == null)
                    return;
                _parameters[_playing.name] = false;
                _part = Array.Find(GetComponentsInChildren<Transform>(), x => x.name == _playing.path);
                _time = 0;
            }
            _time = Math.Min(_time + Time.deltaTime, _playing.length);
            // Moved by the change since the last frame, so whatever else moves the part still counts.
            var offset = _playing.offset * (float)Math.Sin(Math.PI * _time / _playing.length);
            if (_part != null)
                _part.localPosition += offset - _applied;
            _applied = offset;
            if (_time >= _playing.length)
                _playing = null;
        }
    }

    /// <summary>An animation asset: over its length it moves the part named path out by offset and back.</summary>
    public class AnimationClip : Object
    {
        public string path;
        public Vector3 offset;
        public float length = 1;
    }

    public class AudioClip : Object
    {
    }

    /// <summary>Plays nothing aloud; it records what it was told to play.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;

        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = clip != null; }
    }

    public class ParticleSystem : Component
    {
        public int particleCount { get; private set; }

        public void Emit(int count) { particleCount += count; }
    }

    public class Sprite : Object
    {
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() { return new Scene { name = EnginePlayer.ActiveScene }; }

        /// <summary>At the start of the next frame the loaded scene's objects go and the host builds this one.</summary>
        public static void LoadScene(string sceneName) { EnginePlayer.PendingScene = sceneName; }
    }
}

namespace UnityEngine.Assertions
{
    /// <summary>The scripts name this namespace and call nothing in it.</summary>
    public static class Assert
    {
    }
}

namespace UnityEngine.Advertisements
{
    /// <summary>The ad service: never ready, so no ad is ever shown.</summary>
    public static class Advertisement
    {
        public static bool IsReady() { return false; }

        public static void Show() { }
    }
}
