// Test helper: each test starts as a fresh run of the program: a fresh engine, and the statics of the game and of
// the service stand-ins as they stood when the program started (tests share them, so they run one at a time).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class EngineTest : IDisposable
{
    private static readonly List<KeyValuePair<FieldInfo, object>> sInitial = new List<KeyValuePair<FieldInfo, object>>();
    /// <summary>
    /// The player's command runner, with its output thrown away.
    /// </summary>
    private static readonly Commands sPlayer = new Commands(TextWriter.Null);

    static EngineTest()
    {
        List<Type> types = new List<Type>(typeof(UtTable).Assembly.GetTypes());
        types.AddRange(Array.FindAll(typeof(Host).Assembly.GetTypes(), t => t.Namespace != "UnityEngine"));
        foreach (Type t in types)
        {
            // Open generic types can't run a class constructor or be read; only closed types are
            // snapshotted.
            if (t.IsGenericTypeDefinition)
                continue;
            // Runs the class constructor first, so the snapshot holds initialised values rather
            // than defaults.
            RuntimeHelpers.RunClassConstructor(t.TypeHandle);
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                // Consts and readonly statics can't be reassigned through SetValue, so only
                // mutable ones are kept.
                if (!f.IsLiteral && !f.IsInitOnly)
                    sInitial.Add(new KeyValuePair<FieldInfo, object>(f, f.GetValue(null)));
            }
        }
    }

    protected EngineTest()
    {
        Reset();
    }

    // A script's exception, which the engine logs and goes on, fails the test.
    public void Dispose()
    {
        Assert.DoesNotContain(Host.Log, l => l.StartsWith("[exception]"));
    }

    // A second run of the program: all is fresh but the PlayerPrefs, which the player keeps in a file.
    protected void NewRun()
    {
        string prefs = Path.GetTempFileName();
        // Reset starts everything fresh, so the PlayerPrefs are carried over through a temporary
        // file.
        PlayerPrefs.SaveFile(prefs);
        Reset();
        PlayerPrefs.LoadFile(prefs);
        File.Delete(prefs);
    }

    private static void Reset()
    {
        Host.Reset();
        Host.Echo = false;
        foreach (KeyValuePair<FieldInfo, object> kv in sInitial)
        {
            object v = kv.Value;
            // Arrays are cloned so a test's writes to them never reach the snapshot. Empty
            // collections are replaced by a new instance of their type, which needs a
            // parameterless constructor. Any other value, including non-empty collections, is
            // shared between tests as it stood.
            if (v is Array)
                v = ((Array)v).Clone();
            else if (v is ICollection && ((ICollection)v).Count == 0)
                v = Activator.CreateInstance(v.GetType());
            kv.Key.SetValue(null, v);
        }
    }

    // Every level, and the hub loaded until it has its activity table and game manager, as the program has them
    // when it starts a mini-game.
    protected static UtTable LoadActivities()
    {
        Levels.RegisterAll();
        Application.LoadLevel(Levels.First);
        // The hub is ready once the lesson menu lets its items be used.
        Assert.True(RunUntil(() => GameObject.Find("PfLearningHouse").GetComponent<LhLessonMenu>().CanAcessMenuItems));
        return LhStatics.pActivityTable;
    }

    // The screen point (y up, as the mouse) at the middle of a UI item.
    protected static Vector3 At(UiItem inItem)
    {
        Rect r = inItem.GetScreenRect();
        // The rect's y runs down from the top of a 600-pixel screen. A rect at y 100, 50 high,
        // gives 600 - 125 = 475.
        return new Vector3(r.x + r.width / 2, 600 - (r.y + r.height / 2), 0);
    }

    // The screen point of a point in the world, through the main camera.
    protected static Vector3 OnScreen(Vector3 inWorld)
    {
        return Camera.main.WorldToScreenPoint(inWorld);
    }

    protected static void Mouse(Vector3 inAt, bool inHeld)
    {
        Host.SetMouse(inAt, inHeld);
        Host.Step();
    }

    // As the player's click: over the point, pressed, released.
    protected static void Click(Vector3 inAt)
    {
        Mouse(inAt, false);
        Mouse(inAt, true);
        Mouse(inAt, false);
    }

    protected static void Drag(UiItem inFrom, Vector3 inTo)
    {
        Vector3 from = At(inFrom);
        // Six pressed points from inFrom to inTo, at 0, 0.2 … 1 of the way, then a release on the
        // target.
        for (int i = 0; i <= 5; i++)
            Mouse(Vector3.Lerp(from, inTo, i / 5f), true);
        Mouse(inTo, false);
    }

    // The player's commands, as typed.
    protected static void Run(params string[] inCommands)
    {
        foreach (string c in inCommands)
            sPlayer.Run(c);
    }

    // How many times the clip has started.
    protected static int Heard(string inClip)
    {
        int count = 0;
        foreach (string line in Host.Log)
        {
            // Exact clip names only. Numbered sets go through HeardAny.
            if (line == "[sound] " + inClip)
                count++;
        }
        return count;
    }

    // How many times a clip whose name begins so (one of a numbered set) has started.
    protected static int HeardAny(string inPrefix)
    {
        int count = 0;
        foreach (string line in Host.Log)
        {
            if (line.StartsWith("[sound] " + inPrefix))
                count++;
        }
        return count;
    }

    // Runs frames until the condition holds (at most the given seconds of game time).
    protected static bool RunUntil(Func<bool> inCondition, float inSeconds = 10f)
    {
        // Up to inSeconds / FrameTime frames, with a check before each one and one more after the
        // last, so a condition met on the final frame still counts.
        for (int i = 0; i < inSeconds / Host.FrameTime; i++)
        {
            if (inCondition())
                return true;
            Host.Step();
        }
        return inCondition();
    }
}
