// Each test starts as a new run of the game: a fresh stand-in world (objects, scenes, PlayerPrefs, Time) with the build list
// the project ships, and the game's static fields (singletons, flags, lists, events) as a new process has them.
// The game keeps its state in statics, so tests run one at a time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class WorldTest
{
    /// <summary>
    /// Captured once, before any test changes them, as a new process has them.
    /// </summary>
    static readonly List<(FieldInfo Field, object Value)> GameStatics = InitialStatics();

    static List<(FieldInfo, object)> InitialStatics()
    {
        var statics = new List<(FieldInfo, object)>();
        foreach (Type type in typeof(GameSetupScript).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters))
        {
            // Static constructors run first, so the captured values include what they set.
            RuntimeHelpers.RunClassConstructor(type.TypeHandle);
            foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (!field.IsLiteral && !field.IsInitOnly)
                    statics.Add((field, field.GetValue(null)));
        }
        return statics;
    }

    static object Fresh(object value)
    {
        // Arrays and generic collections are copied, so one test's edits never reach the saved
        // value. Other objects are shared.
        if (value is Array array) return array.Clone();
        if (value is ICollection && value.GetType().IsGenericType) return Activator.CreateInstance(value.GetType(), value);
        return value;
    }

    protected WorldTest()
    {
        // the last run's track threads end before its statics go (the game ends them from TrackManager.OnDestroy)
        foreach (TrackManager track in UnityEngine.Object.FindObjectsOfType<TrackManager>())
        {
            track.EndSplineThread();
            // The wait ensures no track thread still runs when the statics below are reset.
            Host.GetField<System.Threading.Thread>(track, "_trackThread")?.Join();
        }
        foreach (var (field, value) in GameStatics)
            field.SetValue(null, Fresh(value));
        Host.NewWorld();
        Host.SetBuildScenes(Scenes.BuildList());
    }
}
