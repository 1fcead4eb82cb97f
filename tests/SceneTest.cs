/*
 * Gives every test cleared engine objects, reset level and coin statics and a fresh temporary
 * folder set as Application.persistentDataPath, plus helpers that place tagged objects and step
 * frames; tests run one at a time because all of these are shared statics.
 */
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts with no objects, a new game's statics and an empty data folder.</summary>
public abstract class SceneTest
{
    protected readonly string dataPath = Directory.CreateTempSubdirectory().FullName;

    protected SceneTest()
    {
        Engine.Clear();
        LevelManager.numLevel = 0;
        CoinsManager.coins = 0;
        Application.persistentDataPath = dataPath;
    }

    protected static GameObject Make(string name, Vector3 position, string tag = "Untagged")
    {
        var made = new GameObject(name) { tag = tag };
        made.transform.position = position;
        return made;
    }

    protected static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Engine.Frame();
        }
    }
}
