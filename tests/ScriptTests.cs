/*
 * Checks single game scripts in small hand-built scenes: save and privacy files, how armies choose
 * targets, board points, the entry gate trigger, the camera ray rig and a fight that pays coins.
 * Each test adds components to objects from SceneTest.Make, steps frames itself and then reads
 * fields directly.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

public class ScriptTests : SceneTest
{
    /// <summary>
    /// A serializable type that the game's save files do not hold, written into them so that
    /// loading has something foreign to refuse.
    /// </summary>
    [Serializable]
    class Intruder { }

    [Fact]
    public void PrivacyMarkIsSavedAndFound()
    {
        Assert.False(SaveSystem.LoadPrivacy());
        SaveSystem.SavePrivacy();
        Assert.True(SaveSystem.LoadPrivacy());
    }

    [Fact]
    public void SavesRefuseOtherTypesAndAMissingSaveGivesNull()
    {
        var log = new StringWriter();
        // Standard error is captured so the test can check that a missing save is reported by its
        // file name.
        Console.SetError(log);
        Assert.Null(SaveSystem.LoadLevel(3));
        Assert.Contains("level_3.fun", log.ToString());

        // Both files hold a BinaryFormatter graph of Intruder, and loading either one must throw
        // SerializationException.
        foreach (string file in new[] { "level_3.fun", "settings.fun" })
        {
            using FileStream stream = File.Create(Path.Combine(dataPath, file));
            new BinaryFormatter().Serialize(stream, new Intruder());
        }
        Assert.Throws<SerializationException>(() => SaveSystem.LoadLevel(3));
        Assert.Throws<SerializationException>(() => SaveSystem.LoadOptions());
    }

    /// <summary>
    /// T chooses which HumanoidController the unit gets; each unit also gets Health.
    /// </summary>
    static GameObject Unit<T>(string name, Vector3 position, string tag = "Untagged") where T : HumanoidController
    {
        GameObject unit = Make(name, position, tag);
        unit.AddComponent<T>();
        unit.AddComponent<Health>();
        return unit;
    }

    [Fact]
    public void NextTargetTakesFewestAttackersThenNearestAndThePlayerLast()
    {
        var armies = Make("AIEnemies", Vector3.zero);
        var soldiers = armies.AddComponent<SoldierArmy>();
        var goblins = armies.AddComponent<GoblinArmy>();
        soldiers.enemyArmy = goblins;
        goblins.enemyArmy = soldiers;
        GameObject soldier = Unit<SoldierController>("Soldier", Vector3.zero);
        // With no goblins in the army, NextTarget gives null.
        Assert.True(soldiers.NextTarget(soldier) == null);

        GameObject far = Unit<EnemyController>("Far", new Vector3(0, 0, 5));
        GameObject near = Unit<EnemyController>("Near", new Vector3(0, 0, 3));
        GameObject nearest = Unit<EnemyController>("Nearest", new Vector3(0, 0, 1));
        // Nearest already has one attacker, so near, with none and 3 away, beats both nearest and
        // far (5 away); being chosen also puts the soldier into near's enemies.
        nearest.GetComponent<HumanoidController>().enemies.Add(far);
        foreach (GameObject enemy in new[] { far, near, nearest })
        {
            goblins.allies.Add(enemy, 0);
        }
        Assert.Same(near.GetComponent<HumanoidController>(), soldiers.NextTarget(soldier));
        Assert.Contains(soldier, near.GetComponent<HumanoidController>().enemies);

        GameObject player = Unit<PlayerController>("Player", new Vector3(0, 0, 4), "Player");
        soldiers.allies.Add(player, 0);
        soldiers.allies.Add(soldier, 0);
        // Seen from far at z 5, the player at z 4 is closer than the soldier at 0, yet the soldier
        // is chosen; the player is picked only once the soldier has left.
        Assert.Same(soldier.GetComponent<HumanoidController>(), goblins.NextTarget(far));
        soldiers.allies.Remove(soldier);
        Assert.Same(player.GetComponent<HumanoidController>(), goblins.NextTarget(far));
    }

    [Fact]
    public void PointsZigzagAcrossTheBoardAndReplaceTheLastCallsPoints()
    {
        GameObject board = Make("Chess", Vector3.zero);
        // With a width of 10, five points run from x -5 to 5 in steps of 10 / 4 = 2.5, and z
        // alternates between -2 and 2 from the scale of 4.
        board.transform.localScale = new Vector3(10, 4, 1);
        Chess chess = board.AddComponent<Chess>();
        chess.spawnPoint = Make("Point", Vector3.zero);

        var first = chess.Points(5).ToList();
        Assert.Equal(new float[] { -5, -2.5f, 0, 2.5f, 5 }, first.Select(p => p.transform.position.x));
        Assert.Equal(new float[] { -2, 2, -2, 2, -2 }, first.Select(p => p.transform.position.z));
        Assert.Equal(2, chess.Points(2).Count);
        // The second call destroys the first call's points, so they compare equal to null.
        Assert.All(first, p => Assert.True(p == null));
    }

    [Fact]
    public void AnEnemyEnteringTheGateIsMarkedEntered()
    {
        GameObject gate = Make("EntryGate", new Vector3(0, 0, 10));
        // The gate box spans z 9.5 to 10.5 and the enemy starts at z 14, outside it, so isEntered
        // can only be set after the enemy has moved in over the following frames.
        gate.transform.localScale = new Vector3(20, 2, 1);
        gate.AddComponent<Collider>().isTrigger = true;
        gate.AddComponent<EntryGate>();
        GameObject enemy = Make("Enemy", new Vector3(0, 0, 14), "Enemy");
        enemy.AddComponent<Collider>();
        var controller = enemy.AddComponent<EnemyController>();

        Engine.Frame();
        Assert.False(controller.isEntered);
        Frames(60);
        Assert.True(controller.isEntered);
    }

    /// <summary>
    /// A 4 by 4 by 1 box on the z axis, put on a layer named after it so that ray masks can select
    /// it.
    /// </summary>
    static void Box(string layer, float z)
    {
        GameObject box = Make(layer, new Vector3(0, 0, z));
        box.transform.localScale = new Vector3(4, 4, 1);
        box.layer = LayerMask.NameToLayer(layer);
        box.AddComponent<Collider>();
    }

    [Fact]
    public void CameraStaysOutOfObjectsAndFloorElseRangeAway()
    {
        var rig = Make("Rig", Vector3.zero).AddComponent<RaysToCamera>();
        Transform camera = Make("Camera", new Vector3(0, 0, -10)).transform;
        rig._camera = camera;

        // With nothing to hit, the camera ends at z -3; the Floor box covers z -2.5 to -1.5 and
        // the Objects box z -3 to -2.
        Engine.Frame();
        Assert.Equal(-3, camera.position.z, 3);
        Box("Floor", -2);
        Engine.Frame();
        Assert.Equal(-1.5, camera.position.z, 3);
        Box("Objects", -2.5f);
        Engine.Frame();
        Assert.Equal(-1.7, camera.position.z, 3);
    }

    [Fact]
    public void ASoldierKillsAnEnemyThatPaysItsCoinsAndLeavesItsArmy()
    {
        // The tagged Player, spawn and Chess objects must exist before the armies start, and the
        // unit templates are kept inactive under Prefabs.
        Make("Player", new Vector3(0, 0, -20), "Player").AddComponent<PlayerController>();
        Make("GoblinSpawn", new Vector3(0, 0, 4), "GoblinSpawn");
        Make("SoldierSpawn", Vector3.zero, "SoldierSpawn");
        Make("Chess", Vector3.zero, "Chess");
        GameObject armies = Make("AIEnemies", Vector3.zero);
        var soldiers = armies.AddComponent<SoldierArmy>();
        var goblins = armies.AddComponent<GoblinArmy>();
        GameObject prefabs = Make("Prefabs", Vector3.zero);
        prefabs.SetActive(false);
        GameObject soldier = Unit<SoldierController>("Soldier", Vector3.zero);
        GameObject enemy = Unit<EnemyController>("Goblin", Vector3.zero, "Enemy");
        soldier.transform.parent = enemy.transform.parent = prefabs.transform;
        Engine.Frame();

        soldiers.InitAllies(1, soldier, 50, 5, null, null);
        goblins.InitAllies(enemy, 10, 0.2f, 1);
        GameObject goblin = goblins.allies.Keys.Single();
        for (int i = 0; i < 500 && goblins.allies.Count > 0; i++)
        {
            Engine.Frame();
        }
        Assert.True(goblin == null);
        Assert.Empty(goblins.allies);
        Assert.Equal(1, goblins.countDown);
        // Coins started at 0 in SceneTest, so this one coin is the killed goblin's payment.
        Assert.Equal(1, CoinsManager.coins);
    }
}
