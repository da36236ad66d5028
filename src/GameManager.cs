/*
 * These methods run a session. They read the setup fields, scatter the first prey, predators and
 * food at random points in a square centred on the origin, and start the stats coroutine and a
 * repeating food spawner. They also scale the ground plane to match the square. Start hides the
 * spawn and stats panels; StartGame is the entry point and shows the stats panel again.
 * isGameActive is shared with RepeatSpawn and keeps it looping. RestartGame reloads the scene and
 * doExitGame quits the application.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    private GameObject[] animals;
    public GameObject spawnManager;
    public GameObject barManager;
    public GameObject plane;
    public TMP_InputField areaField;
    private float avSpeed;
    /// <summary>
    /// Half-width of the square play area. Spawn x and z fall in -areaBounds..areaBounds, and each
    /// creature gets a copy for its own edge clamping.
    /// </summary>
    private float areaBounds;
    public GameObject animalPrefab;
    public GameObject foodPrefab;
    public GameObject predPrefab;
    public TMP_InputField preySpawn;
    public TMP_InputField predSpawn;
    public TMP_InputField foodSpawn;
    public TMP_InputField foodSpawnT;
    public int numFood;
    public int numPrey;
    public int numPred;
    private int frameCounter;
    public int foodSpawnTime;
    public bool isGameActive;

    // Start is called before the first frame update
    void Start()
    {
        spawnManager.gameObject.SetActive(false);
        barManager.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    public void StartSpawn()
    {
        // int.Parse throws on empty or non-numeric text. Because every field is parsed before any
        // loop, one bad field stops all spawning.
        areaBounds = int.Parse(areaField.text);
        numPrey = int.Parse(preySpawn.text);
        numPred = int.Parse(predSpawn.text);
        numFood = int.Parse(foodSpawn.text);
        foodSpawnTime = int.Parse(foodSpawnT.text);
        
        for (int i = 0; i < numPrey; i++ )
        {
            // areaBounds is a float, so the float overload of Random.Range is used and both ends
            // are included; with 50, x and z fall in -50..50. Creatures start at height 1 and food
            // at height 0.
            float xPos = Random.Range(-areaBounds, areaBounds); 
            float zPos = Random.Range(-areaBounds, areaBounds);
            SpawnAnimal(new Vector3(xPos, 1, zPos));
        }
        for (int i = 0; i < numPred; i++)
        {
            float xPos = Random.Range(-areaBounds, areaBounds);
            float zPos = Random.Range(-areaBounds, areaBounds);
            SpawnPredator(new Vector3(xPos, 1, zPos));
        }
        for (int i = 0; i < numFood; i++)
        {
            float xPos = Random.Range(-areaBounds, areaBounds);
            float zPos = Random.Range(-areaBounds, areaBounds);
            SpawnFood(new Vector3(xPos, 0, zPos));
        }
    }

    private void SpawnAnimal(Vector3 spawnPos) 
    {
        var clone = Instantiate(animalPrefab, spawnPos, animalPrefab.transform.rotation); 
        clone.name = "Prey"; 
        // The int overload of Random.Range excludes its upper bound. Prey therefore get speed and
        // strength 1..9, perception 1..14 and size 5..49.
        clone.GetComponent<Move>().speed = Random.Range(1, 10);
        clone.GetComponent<Move>().strength = Random.Range(1, 10);
        clone.GetComponent<Move>().perception = Random.Range(1, 15);
        clone.GetComponent<Move>().size = Random.Range(5, 50);
        clone.GetComponent<Move>().areaBounds = areaBounds;
    }
    private void SpawnFood(Vector3 spawnPos)
    {
        var clone = Instantiate(foodPrefab, spawnPos, foodPrefab.transform.rotation);
        clone.name = "food";
    }

    /// <summary>
    /// foodSpawnTime is in milliseconds. Dividing by 1000f keeps the fraction, so 500 gives a
    /// half-second wait. isGameActive is checked once per spawn, so the loop ends at the first
    /// check after it goes false.
    /// </summary>
    private IEnumerator RepeatSpawn()
    {
        while (isGameActive) 
        {
            yield return new WaitForSeconds(foodSpawnTime / 1000f);
            float xPos = Random.Range(-areaBounds, areaBounds);
            float zPos = Random.Range(-areaBounds, areaBounds);
            SpawnFood(new Vector3(xPos, 0, zPos));
        }

    }
    private void SpawnPredator(Vector3 spawnPos)
    {
        var clone = Instantiate(predPrefab, spawnPos, predPrefab.transform.rotation);
        clone.name = "Predator";
        // Predators get speed 5..9, strength 10..19, perception 1..14 and size 20..99, because the
        // upper bounds are excluded.
        clone.GetComponent<Predator>().speed = Random.Range(5, 10);
        clone.GetComponent<Predator>().strength = Random.Range(10, 20);
        clone.GetComponent<Predator>().perception = Random.Range(1, 15);
        clone.GetComponent<Predator>().size = Random.Range(20, 100);
        clone.GetComponent<Predator>().areaBounds = areaBounds;

    } 

    public void RestartGame()
    {
        // Reloading the active scene discards every spawned object and resets this component to
        // its scene values.
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);

    }

    public void StartGame()
    {
        // Set before RepeatSpawn is started, because that loop only runs while this is true.
        isGameActive = true;
        StartSpawn();
        barManager.gameObject.SetActive(true);
        StartCoroutine(barManager.GetComponent<Bar>().calcStats());
        StartCoroutine(RepeatSpawn());
        areaBounds = int.Parse(areaField.text);
        // If plane uses Unity's built-in 10×10 plane mesh, a scale of 0.2 × areaBounds gives it a
        // width of 2 × areaBounds, matching the spawn square. With 50, the scale is 10 and the
        // plane is 100 wide.
        plane.gameObject.transform.localScale = new Vector3(0.2f * areaBounds, 1, 0.2f * areaBounds);
    }
    public void doExitGame()
    {
        Application.Quit();
    }
}
