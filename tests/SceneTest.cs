// Drives the game as the player does: the player's own scene, its setup fields and buttons, and the
// stand-in's frame step.
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class SceneTest
{
    /// <summary>What the engine logged in this test.</summary>
    protected readonly StringWriter log = new StringWriter();

    protected SceneTest()
    {
        System.Console.SetError(log);
        Random.InitState(7);
        MainScene.Load();
        Engine.Step();
    }

    protected static GameManager Manager => MainScene.Manager;

    /// <summary>Types the five setup fields, then presses StartGame.</summary>
    protected static void StartGame(string area, string prey, string predators, string food, string foodMs)
    {
        Manager.areaField.text = area;
        Manager.preySpawn.text = prey;
        Manager.predSpawn.text = predators;
        Manager.foodSpawn.text = food;
        Manager.foodSpawnT.text = foodMs;
        Engine.Step(Manager.StartGame);
    }

    /// <summary>A prey of the scene's prefab at height 1 in an area of 20, its traits set before its Start.</summary>
    protected static Move PreyAt(float x, float z, float size, float strength = 1, float speed = 0, float perception = 1)
    {
        var prey = Object.Instantiate(Manager.animalPrefab, new Vector3(x, 1, z), Quaternion.identity).GetComponent<Move>();
        (prey.size, prey.strength, prey.speed, prey.perception, prey.areaBounds) = (size, strength, speed, perception, 20);
        return prey;
    }

    /// <summary>A predator of the scene's prefab, placed as PreyAt places prey.</summary>
    protected static Predator PredatorAt(float x, float z, float size, float strength = 10, float speed = 0, float perception = 1)
    {
        var predator = Object.Instantiate(Manager.predPrefab, new Vector3(x, 1, z), Quaternion.identity).GetComponent<Predator>();
        (predator.size, predator.strength, predator.speed, predator.perception, predator.areaBounds) = (size, strength, speed, perception, 20);
        return predator;
    }

    protected static GameObject FoodAt(float x, float y, float z) => Object.Instantiate(Manager.foodPrefab, new Vector3(x, y, z), Quaternion.identity);

    protected static GameObject[] Tagged(string tag) => GameObject.FindGameObjectsWithTag(tag);

    protected static float Distance(Component a, Component b) => Mathf.Sqrt((a.transform.position - b.transform.position).sqrMagnitude);

    protected static void Steps(int frames)
    {
        for (var i = 0; i < frames; i++) Engine.Step();
    }
}
