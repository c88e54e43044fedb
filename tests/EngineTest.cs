using System;
using System.Collections;
using System.Collections.Generic;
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
        // The language text loads once per run, and messages stay with their listeners: each test starts afresh.
        Static(typeof(LanguageLocalization), "_languageDict").SetValue(null, null);
        ((IDictionary)Static(typeof(MessageCenter), "_msgDict").GetValue(null)).Clear();
    }

    public void Dispose() => Engine.Reset();

    private static FieldInfo Static(Type type, string field) => type.GetField(field, BindingFlags.NonPublic | BindingFlags.Static);

    /// <summary>Registers a scene, loads it and runs the frame that builds it.</summary>
    protected static void Load(string scene, Action build)
    {
        Engine.AddScene(scene, build);
        SceneManager.LoadScene(scene);
        Engine.Step();
    }

    protected static string Scene => SceneManager.GetActiveScene().name;

    protected static bool Printed(string line) => Engine.Log.Contains(line);

    protected static int Count(string line) => Engine.Log.Count(l => l == line);

    protected static T Add<T>(string name, Transform parent = null) where T : Component
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        return go.AddComponent<T>();
    }

    /// <summary>The camera, voices, sounds and the hint finger, as a level's scene holds them.</summary>
    protected static GameObject Common()
    {
        Add<Camera>("Main Camera");
        Add<VoiceManager>("VoiceManager");
        Add<AudioManager>("AudioManager");
        return Finger();
    }

    /// <summary>Finger_Tips with its finger, hidden until a hint shows.</summary>
    protected static GameObject Finger()
    {
        GameObject finger = new GameObject("Finger");
        finger.SetActive(false);
        Engine.Set(Add<Finger_Tips>("Finger_Tips"), "_goFinger", finger);
        return finger;
    }

    protected static void Drag(Vector2 from, Vector2 to)
    {
        Engine.Press(from);
        Engine.Move(to);
        Engine.Release(to);
    }

    protected static void RunUntil(Func<bool> done)
    {
        for (int i = 0; i < 5000 && !done(); i++)
            Engine.Step();
        Assert.True(done());
    }

    /// <summary>The keys of each arrival of a message that no part of the game listens to.</summary>
    protected static List<string> Listen(string message)
    {
        List<string> heard = new List<string>();
        MessageCenter.AddMsgListener(message, e => heard.Add(e?.Key));
        return heard;
    }
}
