/*
 * Each prey creature runs this every frame. Start derives scale, attack, starting energy, energy
 * cap and breeding interval from size, so traits must be assigned right after Instantiate and
 * before the first frame. Update removes the creature when energy runs out, caps energy, breeds
 * when the frame counter and energy allow, and then walks toward wayPoint. The waypoint is chosen
 * by priority: first pull back inside the square, then go to the nearest food or flee the nearest
 * threatening predator within perception, and otherwise wander. Collisions add food energy or
 * settle fights by comparing attack with the predator's own handler.
 */
using UnityEngine;
using System.Diagnostics;
using System.Runtime.CompilerServices;

public class Move : MonoBehaviour
{
    public float speed;
    public float perception;
    public bool adult = true;
    public float strength;
    public float size;
    /// <summary>
    /// Drained every moving frame and raised by food. At zero or below, the creature is destroyed.
    /// </summary>
    public float energyLevel;

    private bool haveWay = true;

    public float birthTime;
    private float energyCap;
    public float attack;

    private float scaleMod;
    private float wayPointyMod;
    
    public bool canBirth;
    public bool boxFree;
    /// <summary>
    /// Half-width of the square the creature is held inside. GameManager sets it for spawned prey;
    /// GiveBirth does not assign it, so a child keeps its prefab's value.
    /// </summary>
    public float areaBounds;
    public Vector3 wayPoint;

    private Food foodScript;
    public GameObject childPrefab;

    public Collider[] nears;
    public GameObject marker;

    /// <summary>
    /// Frames since the last random waypoint. Zero means a fresh random waypoint is due on the next
    /// wandering frame.
    /// </summary>
    [SerializeField]
    private int frameMoveCounter;
    public bool movingToFood;
    private int birthFrameCounter;

    void Start()
    {
        
        birthFrameCounter = 0;
        // Size is raised to at least 5, so the scale is at least 0.05; size 30 gives a uniform
        // scale of 0.3.
        if (size < 5) size = 5;
        scaleMod = size / 100;
        if (scaleMod < 0) scaleMod = 0;
        transform.localScale = new Vector3(scaleMod, scaleMod, scaleMod);
        // Compared against a predator's attack in fights and in foodCheck. Size 30 and strength 6
        // give 36.
        attack = size + strength;
        this.gameObject.GetComponent<Renderer>().material.color = Color.blue;
        // Starting energy is half the cap: size 30 starts at 1500 with a cap of 3000.
        energyLevel = size * 50;
        frameMoveCounter = 0;
        energyCap = size * 100;
        // The breeding interval in frames grows with the square of size: size 20 gives 40 + 5 × 5
        // = 65, and size 40 gives 40 + 10 × 10 = 140.
        birthTime = 40 + size/4*(size/4);
        canBirth = true;
    }
    // Update is called once per frame
    void Update()
    {

        birthFrameCounter++;
        if (energyLevel <= 0) {
            // Destroy takes effect after this frame's updates, so the rest of this Update still
            // runs once.
            Destroy(this.gameObject); 
        }
        if (energyLevel > energyCap)
        {
            energyLevel = energyCap;
        }
        if (transform.position.y < -1)
        {
            transform.position = new Vector3(0, 0, 0);
        }
        // Breeding needs energy above size × 40, which is 40% of the cap. Starting energy of size
        // × 50 already meets this, so the first birth comes as soon as the counter reaches
        // birthTime.
        if ((birthFrameCounter >= birthTime) && (energyLevel > (size * 40)) && canBirth)
        {
            GiveBirth();
            birthFrameCounter = 0;
            UnityEngine.Debug.Log(this.gameObject.name + " gave birth");
        }
        checkBounds();
        if (!checkBounds())
        {
                foodCheck();
        }
        // When neither bounds nor perception set a waypoint, the creature wanders; otherwise the
        // else branch walks to the waypoint those checks just chose.
        if (!checkBounds() && !foodCheck())
        {
            // Bounds and food checks reset the counter to 0, so the first wandering frame after
            // them picks a new random waypoint, as does the very first frame.
            if (frameMoveCounter >= 240 || frameMoveCounter == 0)
            {
                // insideUnitSphere × areaBounds × √2 gives a point within the square's
                // half-diagonal, so corners can be reached; points outside the square are clamped
                // by checkBounds on arrival. SetWay replaces the y value.
                SetWay(Random.insideUnitSphere * areaBounds * Mathf.Sqrt(2));
                frameMoveCounter = 0;
                UnityEngine.Debug.Log("Set Random Waypoint");
            }
            // Arrival means within 1 unit on both x and z, regardless of height.
            if (this.transform.position.x <= wayPoint.x + 1 && this.transform.position.x >= wayPoint.x - 1
             && this.transform.position.z <= wayPoint.z + 1 && this.transform.position.z >= wayPoint.z - 1)
            {
                SetWay(Random.insideUnitSphere * areaBounds * Mathf.Sqrt(2));
                frameMoveCounter = 0;
            }
            

            transform.LookAt(wayPoint);
            transform.Translate(Vector3.forward * Time.deltaTime * speed);
            // Energy drain is per frame, not per second. With speed 5 and perception 10, a size-30
            // prey starting at 1500 lasts 100 frames without food.
            energyLevel = energyLevel - (speed + perception);
            frameMoveCounter++;
        }
        else
        {
            transform.LookAt(wayPoint);
            transform.Translate(Vector3.forward * Time.deltaTime * speed);
            energyLevel = energyLevel - (speed + perception);
        }
        
    }


    /// <summary>
    /// Food energy is added without a cap here; Update trims it to energyCap on the next frame.
    /// </summary>
    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.CompareTag("Food"))
        {

            foodScript = collision.gameObject.GetComponent<Food>();
            energyLevel = energyLevel + foodScript.foodLevel;
            Destroy(collision.gameObject);
        }
        if (collision.gameObject.CompareTag("Predator"))
        {
            UnityEngine.Debug.Log("Fight");
           // A negative difference destroys this prey. A positive difference costs 500 − 50 ×
           // diff, so a difference of 4 costs 300, and a difference of 12 adds 100 instead. On a
           // tie, a coin toss either destroys the prey or costs 500.
           float attackStrength = this.attack - collision.gameObject.GetComponent<Predator>().attack;
            if(attackStrength <0)
            {
                Destroy(this.gameObject);
            }
            else if (attackStrength > 0)
            {
                energyLevel = energyLevel - (500 - (attackStrength * 50));
            }
            else
            {
                if (Random.Range(0f, 1f) < .5) { Destroy(this.gameObject); } else { energyLevel = energyLevel - 500; }
            }
        }
        
    }



    /// <summary>
    /// Only one axis is corrected per call, checking z before x. z uses inclusive tests, so a
    /// creature exactly on a z edge counts as outside and gets a new random waypoint each time.
    /// </summary>
    private bool checkBounds()
    {
        if (transform.position.z <= -areaBounds)
        {
            transform.position = new Vector3(transform.position.x, transform.position.y, -areaBounds);
            SetWay(Random.insideUnitSphere * areaBounds * Mathf.Sqrt(2));
            frameMoveCounter = 0;
            return true;

        }
        else if (transform.position.z >= areaBounds)
        {
            transform.position = new Vector3(transform.position.x, transform.position.y, areaBounds);
            SetWay(Random.insideUnitSphere * areaBounds * Mathf.Sqrt(2));
            frameMoveCounter = 0;
            return true;
        }
        else if (transform.position.x < -areaBounds)
        {
            transform.position = new Vector3(-areaBounds, transform.position.y, transform.position.z);
            SetWay(Random.insideUnitSphere * areaBounds * Mathf.Sqrt(2));
            frameMoveCounter = 0;
            return true;
        }
        else if (transform.position.x > areaBounds)
        {
            transform.position = new Vector3(areaBounds, transform.position.y, transform.position.z);
            SetWay(Random.insideUnitSphere * areaBounds * Mathf.Sqrt(2));
            frameMoveCounter = 0;
            return true;

        } else
        {
            return false;
        }
    }

    /// <summary>
    /// The nearest qualifying collider within perception sets the waypoint, comparing squared
    /// distances. Food is a target; a predator with attack at least this prey's attack is fled by
    /// mirroring it through the prey, so a predator at offset (3, 4) gives a waypoint at offset
    /// (−3, −4). The start value of 10000 only lets objects closer than 100 units set the waypoint,
    /// yet any sighting still returns true.
    /// </summary>
    private bool foodCheck()
    {
        var foodbool = false;
        var predbool = false;
        Collider[] nears = Physics.OverlapSphere(this.transform.position, this.perception);
        var distance = 10000f;
        foreach (Collider near in nears)
        {
            if (near.gameObject.CompareTag("Food"))
            {
                foodbool = true;
                frameMoveCounter = 0;
                float compDist = (this.transform.position - near.gameObject.transform.position).sqrMagnitude;
                if (compDist < distance)
                {
                    SetWay(near.gameObject.transform.position);
                    distance = compDist;
                }
            }
            if (near.gameObject.CompareTag("Predator"))
            {
                if(near.gameObject.GetComponent<Predator>().attack >= this.attack){
                    predbool = true;
                    frameMoveCounter = 0;
                    float compDist = (this.transform.position - near.gameObject.transform.position).sqrMagnitude;
                    if (compDist < distance)
                    {
                        SetWay(new Vector3((this.gameObject.transform.position.x - (near.gameObject.transform.position.x - this.gameObject.transform.position.x)),near.gameObject.transform.position.y,(this.gameObject.transform.position.z - (near.gameObject.transform.position.z - this.gameObject.transform.position.z))));
                        distance = compDist;
                    }
                }
            }
        }
        return foodbool || predbool;
    }

    /// <summary>
    /// Wandering step that drains only speed per frame and picks a new random waypoint after 240
    /// frames or on arrival.
    /// </summary>
    private void randomMove()
    {
        transform.LookAt(wayPoint);
        transform.Translate(Vector3.forward * Time.deltaTime * speed);
        frameMoveCounter++;
        energyLevel = energyLevel - speed;
        if (frameMoveCounter >= 240)
        {
            SetWay(Random.insideUnitSphere * areaBounds * Mathf.Sqrt(2));
            frameMoveCounter = 0;
        }
        if (this.transform.position.x <= wayPoint.x + 1 && this.transform.position.x >= wayPoint.x - 1
             && this.transform.position.z <= wayPoint.z + 1 && this.transform.position.z >= wayPoint.z - 1)
        {
            SetWay(Random.insideUnitSphere * areaBounds * Mathf.Sqrt(2));
            frameMoveCounter = 0;
        }
    }

    /// <summary>
    /// Walks toward the waypoint and clears movingToFood once within 1 unit on x and z.
    /// </summary>
    private void moveToFood()
    {
        movingToFood = true;

        transform.LookAt(wayPoint);
        transform.Translate(Vector3.forward * Time.deltaTime * speed);
        energyLevel = energyLevel - (speed + perception);

        if (this.transform.position.x <= wayPoint.x + 1 && this.transform.position.x >= wayPoint.x - 1
             && this.transform.position.z <= wayPoint.z + 1 && this.transform.position.z >= wayPoint.z - 1)
        {
           movingToFood = false;
        }
    }

    private void GiveBirth()
    {
        // The child appears at the parent's position. Its size may go below 5, but the child's
        // Start raises it back to 5.
        Vector3 spawnPos = new Vector3(transform.position.x, transform.position.y, transform.position.z);

        var clone = Instantiate(childPrefab, spawnPos, childPrefab.transform.rotation);

        // Each child trait varies by up to ±1 from the parent, never below 0, and size by up to ±10.
        clone.GetComponent<Move>().speed = Mathf.Max(0, Random.Range(speed - 1, speed + 1));
        clone.GetComponent<Move>().strength = Mathf.Max(0, Random.Range(strength - 1, strength + 1));
        clone.GetComponent<Move>().perception = Mathf.Max(0, Random.Range(perception - 1, perception + 1));
        clone.GetComponent<Move>().size = Random.Range(size - 10, size + 10);
        clone.GetComponent<Move>().energyLevel = 2000;
        clone.name = "Animal";
    }

    private void SetWay(Vector3 dest)
    {
        wayPoint = dest;
        // Height is set to half the renderer's world-space height, so LookAt aims at a point level
        // with the creature's centre rather than tilting it.
        wayPoint.y = this.gameObject.GetComponent<Renderer>().bounds.size.y / 2;
        UnityEngine.Debug.Log(wayPoint);
    }
}
