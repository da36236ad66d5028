/*
 * Reads simulation settings typed into five text fields and scatters prey, predators and food at
 * random spots on a square area centred on the origin. StartSpawn is the entry point: it parses
 * the fields first, then spawns prey, then predators, then food. Each kind has a helper that
 * clones its prefab, and the animal helpers also give the clone random traits and the shared area
 * bound.
 */
using UnityEngine;
using TMPro;

public class SpawnManager : MonoBehaviour
{
    public GameObject animalPrefab;
    public GameObject foodPrefab;
    public GameObject predPrefab;
    public TMP_InputField preySpawn;
    public TMP_InputField predSpawn;
    public TMP_InputField foodSpawn;
    public TMP_InputField foodSpawnT;
    public TMP_InputField areaField;
    public int numFood;
    public int numPrey;
    public int numPred;
    private int frameCounter;
    public int areaBounds;
    public int foodSpawnTime;
    private void Start()
    {
        
    }
    public void StartSpawn()
    {
        // int.Parse throws on empty or non-numeric text, and all parsing runs before the loops, so
        // a bad field stops the call before anything spawns.
        areaBounds = int.Parse(areaField.text);
        numPrey = int.Parse(preySpawn.text);
        numPred = int.Parse(predSpawn.text);
        numFood = int.Parse(foodSpawn.text);
        foodSpawnTime = int.Parse(foodSpawnT.text);
        for (int i = 0; i < numPrey; i++)
        {
            // Both arguments are ints, so the integer Random.Range runs and excludes the max: with
            // areaBounds 10, X and Z are whole numbers from -10 to 9.
            float randomX = Random.Range(-areaBounds, areaBounds);
            float randomZ = Random.Range(-areaBounds, areaBounds);

            // Animals start at height 1, while food is placed at height 0.
            Vector3 spawnOffest = new Vector3(randomX, 1f, randomZ);

            SpawnAnimal(spawnOffest);
        }
        for (int i = 0; i < numPred; i++)
        {
            float randomX = Random.Range(-areaBounds, areaBounds);
            float randomZ = Random.Range(-areaBounds, areaBounds);

            Vector3 predOffest = new Vector3(randomX, 1f, randomZ);

            SpawnPredator(predOffest);
        }
        for (int i = 0; i < numFood; i++)
        {
            float randomX = Random.Range(-areaBounds, areaBounds);
            float randomZ = Random.Range(-areaBounds, areaBounds);

            Vector3 spawnOffest = new Vector3(randomX, 0, randomZ);

            SpawnFood(spawnOffest);
        }

    }
    // Update is called once per frame
    void Update()
    {
        
    }
    private void SpawnAnimal(Vector3 spawnPos)
    {
        GameObject newAnimal = Instantiate(animalPrefab, spawnPos, animalPrefab.transform.rotation);
        // Renaming replaces Unity's default "(Clone)" suffixed name.
        newAnimal.name = "Prey";

        // Upper values are excluded, so speed and strength fall in 1..9, perception in 1..14 and
        // size in 5..49.
        newAnimal.GetComponent<Move>().speed = Random.Range(1, 10);
        newAnimal.GetComponent<Move>().strength = Random.Range(1, 10);
        newAnimal.GetComponent<Move>().perception = Random.Range(1, 15);
        newAnimal.GetComponent<Move>().size = Random.Range(5, 50);
        
        newAnimal.GetComponent<Move>().areaBounds = areaBounds;


    }
    private void SpawnFood(Vector3 spawnPos)
    {
        GameObject newFood = Instantiate(foodPrefab, spawnPos, foodPrefab.transform.rotation);
        newFood.name = "food";

    }
    private void SpawnPredator(Vector3 spawnPos)
    {
        GameObject newPred = Instantiate(predPrefab, spawnPos, predPrefab.transform.rotation);
        newPred.name = "Predator";

        // Predator strength falls in 10..19, always above any prey's 1..9; speed is 5..9 and size
        // 5..99.
        newPred.GetComponent<Predator>().speed = Random.Range(5, 10);
        newPred.GetComponent<Predator>().strength = Random.Range(10, 20);
        newPred.GetComponent<Predator>().perception = Random.Range(1, 15);
        newPred.GetComponent<Predator>().size = Random.Range(5, 100);
        
        newPred.GetComponent<Predator>().areaBounds = areaBounds;
    }
}
