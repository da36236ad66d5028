// The game's scene as the editor would have saved it, built in code: GameManager wired to the spawn
// and stats managers, the plane, the five setup fields and the three prefabs, which are assets and
// not in the scene.
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class MainScene
{
    public const string Name = "Main";

    /// <summary>The GameManager of the scene as last built.</summary>
    public static GameManager Manager { get; private set; }

    /// <summary>Registers the scene, loads it and runs the frame that builds it.</summary>
    public static void Load()
    {
        SceneManager.Register(Name, Build);
        SceneManager.LoadScene(Name);
        Engine.Step();
    }

    static void Build()
    {
        Manager = new GameObject("GameManager").AddComponent<GameManager>();
        Manager.spawnManager = new GameObject("SpawnManager");
        Manager.spawnManager.AddComponent<SpawnManager>();
        Manager.barManager = new GameObject("BarManager");
        var bar = Manager.barManager.AddComponent<Bar>();
        foreach (var f in typeof(Bar).GetFields())
            f.SetValue(bar, f.FieldType == typeof(Image) ? Child<Image>(bar, f.Name) : Child<TextMeshProUGUI>(bar, f.Name));
        foreach (var f in typeof(GameManager).GetFields())
            if (f.FieldType == typeof(TMP_InputField)) f.SetValue(Manager, Child<TMP_InputField>(Manager, f.Name));
        Manager.plane = new GameObject("Plane");

        var prey = Prefab("Prey", "Animal");
        prey.AddComponent<Move>().childPrefab = prey;
        var ring = new GameObject("Perception", asset: true);
        ring.transform.parent = prey.transform;
        ring.transform.localScale = new Vector3(1, 0.01f, 1);
        ring.AddComponent<Renderer>();
        ring.AddComponent<Perception>();
        Manager.animalPrefab = prey;

        var predator = Prefab("Predator", "Predator");
        predator.AddComponent<Predator>().childPrefab = predator;
        Manager.predPrefab = predator;

        Manager.foodPrefab = Prefab("Food", "Food");
        Manager.foodPrefab.AddComponent<Food>().foodLevel = 1000;
    }

    static T Child<T>(Component parent, string name) where T : Component, new()
    {
        var child = new GameObject(name);
        child.transform.parent = parent.transform;
        return child.AddComponent<T>();
    }

    static GameObject Prefab(string name, string tag)
    {
        var prefab = new GameObject(name, asset: true) { tag = tag };
        prefab.AddComponent<Renderer>();
        prefab.AddComponent<Collider>();
        return prefab;
    }
}
