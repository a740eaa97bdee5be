using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The scripts share static state, so tests run one at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from the game's statics as at program start, a fresh save folder and captured output;
// Dispose tears the scene down
public abstract class GameTest : IDisposable
{
    // The scripts' statics as at program start; the lists among them start empty
    private static readonly Dictionary<FieldInfo, object> initial = typeof(GameManage).Assembly.GetTypes()
        .Where(t => !t.IsDefined(typeof(CompilerGeneratedAttribute)) && !t.ContainsGenericParameters)
        .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
        .Where(f => !f.IsLiteral && !f.IsInitOnly)
        .ToDictionary(f => f, f => f.GetValue(null));

    private readonly string saveDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid());
    private readonly StringWriter output = new StringWriter();

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", saveDir);
        Console.SetOut(output);
        foreach (KeyValuePair<FieldInfo, object> field in initial)
        {
            field.Key.SetValue(null, field.Value is IList ? Activator.CreateInstance(field.Value.GetType()) : field.Value);
        }
    }

    public void Dispose()
    {
        Engine.Unload();
        Screen.height = 1136;
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", null);
        Environment.SetEnvironmentVariable("NO_AD_READY", null);
        Directory.Delete(saveDir, true);
    }

    protected string Output
    {
        get { return output.ToString(); }
    }

    protected static GameManage Game
    {
        get { return GameObject.Find("GameManage").GetComponent<GameManage>(); }
    }

    protected static T Private<T>(object target, string field)
    {
        return (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
    }

    protected static void Run(params string[] commands)
    {
        Array.ForEach(commands, Scene.Run);
    }

    protected static bool Shown(string path)
    {
        return Scene.Find(path) != null;
    }

    protected static string Text(string path)
    {
        return Scene.Find(path).GetComponent<Text>().text;
    }

    protected static Transform Block(int floor)
    {
        return Scene.TowerPar.Find("newtower" + floor);
    }

    // Writes a records file with these star counts for levels 1, 2, ...
    protected static void SaveRecords(params int[] stars)
    {
        PlayerDataOperator records = PlayerDataOperator.GetInstance();
        records.LoadPlayerData().list_levelScore.AddRange(stars.Select((s, i) => new PlayerLevelRecord { LevelIndex = i + 1, starCount = s }));
        records.SavePlayerData();
    }

    protected static void StartEndless()
    {
        Scene.Load();
        Run("click EndLessModelBtn", "wait 1", "click GameBeginBtn", "wait 0.6");
    }

    // Drops the moving block when it stands offset past the block below along its axis
    protected static void PlaceAt(float offset)
    {
        for (int i = 0; i < 1000; i++)
        {
            Vector3 moving = Private<GameObject>(Game, "tower").transform.position;
            Vector3 below = Private<GameObject>(Game, "PreTowerBase").transform.position;
            float d = Private<int>(Game, "towerIndex") % 2 == 0 ? moving.z - below.z : moving.x - below.x;
            if (Math.Abs(d - offset) < 0.051f)
            {
                Run("down PileupBtn", "wait 0.2");
                return;
            }
            Engine.Frame(Scene.FrameLength);
        }
        throw new InvalidOperationException("the block never stood at " + offset);
    }
}
