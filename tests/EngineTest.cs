using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts on an empty stand-in engine: the engine is one static world.
/// </summary>
public abstract class EngineTest : IDisposable
{
    protected EngineTest()
    {
        Engine.Reset();
        // The language text loads once per run; each test chooses its own.
        typeof(LanguageLocalization).GetField("_languageDict", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
    }

    public void Dispose() => Engine.Reset();

    /// <summary>Registers a scene, loads it and runs the frame that builds it.</summary>
    protected static void Load(string scene, Action build)
    {
        Engine.AddScene(scene, build);
        SceneManager.LoadScene(scene);
        Engine.Step();
    }

    protected static string Scene => SceneManager.GetActiveScene().name;

    protected static bool Printed(string line) => Engine.Log.Contains(line);

    protected static T Add<T>(string name, Transform parent = null) where T : Component
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        return go.AddComponent<T>();
    }
}
