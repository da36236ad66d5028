/*
 * Each predator runs this every frame, mirroring Move for prey. Start derives scale, attack,
 * energy and breeding interval from size and sets a first random waypoint. Update removes the
 * predator when energy runs out, breeds when allowed, and steers by priority: stay inside the
 * square, then react to the nearest prey within perception, then wander. Reacting means chasing
 * prey it strictly outclasses and fleeing any other. Fights are settled in OnCollisionEnter, while
 * the prey's own handler settles its side of the same collision. Each moving frame costs speed
 * plus perception energy.
 */
using UnityEngine;

public class Predator : MonoBehaviour
{
    public float speed;
    public float perception;
    public float strength;
    public float size;
    /// <summary>
    /// Start overwrites this with size × 50.
    /// </summary>
    public float energyLevel = 2000;
    public float birthTime;
    public bool adult = true;
    public float riskTol;

    private float energyCap;

    public float attack;

    private float scaleMod;
    private float wayPointyMod;

    public bool canBirth;
    public bool boxFree;
    public float areaBounds;
    [SerializeField]
    private Vector3 wayPoint;

    private Food foodScript;
    public GameObject childPrefab;

    public Collider[] nears;
    public GameObject marker;

    [SerializeField]
    private int frameMoveCounter;
    private bool movingToFood;
    private int birthFrameCounter;

    void Start()
    {
        // Size is raised to at least 5. Size 60 gives scale 0.6, attack 60 + strength, 3000
        // starting energy, a cap of 6000 and a breeding interval of 40 + 15 × 15 = 265 frames.
        if (size < 5) size = 5;
        scaleMod = size / 100;
        if (scaleMod < 0) scaleMod = 0;
        transform.localScale = new Vector3(scaleMod, scaleMod, scaleMod);
        SetWay(Random.insideUnitSphere * areaBounds * Mathf.Sqrt(2));
        attack = size + strength;
        this.gameObject.GetComponent<Renderer>().material.color = Color.red;
        energyLevel = size * 50;
        energyCap = size * 100;
        birthTime = 40 + size / 4 * (size / 4);
        canBirth = true;
        frameMoveCounter = 0;
    }
    // Update is called once per frame
    void Update()
    {

        birthFrameCounter++;
        if (energyLevel <= 0)
        {
            // Destroy is deferred to the end of the frame, so the rest of Update still runs once.
            Destroy(this.gameObject);
        }
        if (transform.position.y < -1)
        {
            transform.position = new Vector3(0, 0, 0);
        }
        // Breeding needs energy above size × 40, the same threshold prey use.
        if ((birthFrameCounter >= birthTime) && (energyLevel > (size * 40)) && canBirth)
        {
            GiveBirth();
            birthFrameCounter = 0;
            UnityEngine.Debug.Log(this.gameObject.name + " gave birth");
        }
        checkBounds();
        if (!checkBounds())
        {
            preyCheck();
        }
        // When neither bounds nor nearby prey set a waypoint, the predator wanders; otherwise it
        // walks to the waypoint just chosen.
        if (!checkBounds() && !preyCheck())
        {
            // Reset to 0 by checkBounds and preyCheck, so wandering starts with a fresh random
            // waypoint.
            if (frameMoveCounter >= 240 || frameMoveCounter == 0)
            {
                SetWay(Random.insideUnitSphere * areaBounds * Mathf.Sqrt(2));
                frameMoveCounter = 0;
                UnityEngine.Debug.Log("Set Random Waypoint");
            }
            if (this.transform.position.x <= wayPoint.x + 1 && this.transform.position.x >= wayPoint.x - 1
             && this.transform.position.z <= wayPoint.z + 1 && this.transform.position.z >= wayPoint.z - 1)
            {
                SetWay(Random.insideUnitSphere * areaBounds * Mathf.Sqrt(2));
                frameMoveCounter = 0;
            }


            transform.LookAt(wayPoint);
            transform.Translate(Vector3.forward * Time.deltaTime * speed);
            // Per-frame drain: speed 7 and perception 10 cost 17 energy each frame.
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


    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.CompareTag("Animal"))
        {
            UnityEngine.Debug.Log("Fight");
            
            // Each side evaluates the same collision with the difference reversed, and on a tie
            // each rolls its own coin, so both, one or neither may be destroyed. A positive
            // difference costs 500 − 50 × diff and then adds the prey's current energy. With
            // difference 5 and a prey holding 1200, the net gain is −250 + 1200 = 950.
            float attackStrength = this.attack - collision.gameObject.GetComponent<Move>().attack;
            if (attackStrength < 0)
            {
                Destroy(this.gameObject);
            }
            else if (attackStrength > 0)
            {
                energyLevel = energyLevel - (500 - (attackStrength * 50));
                energyLevel = energyLevel + collision.gameObject.GetComponent<Move>().energyLevel;
            }
            else
            {
                if (Random.Range(0f, 1f) < .5) { Destroy(this.gameObject); } else { energyLevel = energyLevel - 500; }
            }
        }

    }



    /// <summary>
    /// One axis is clamped per call, checking z first, and a fresh random waypoint is set so the
    /// predator turns back inward.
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

        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Wandering step that drains only speed and repeats the 240-frame and arrival waypoint
    /// refresh.
    /// </summary>
    private void randomMove()
    {
        transform.LookAt(wayPoint);
        transform.Translate(Vector3.forward * Time.deltaTime * speed);
        frameMoveCounter++;
        energyLevel = energyLevel - speed;
        if (frameMoveCounter == 240)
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
    /// Any prey within perception makes this return true, but only the nearest one by squared
    /// distance sets the waypoint. The predator chases only when its attack is strictly greater:
    /// attack 75 against prey attack 36 chases, while an equal attack flees. Fleeing mirrors the
    /// prey through the predator, so prey at offset (2, −1) gives a waypoint at offset (−2, 1).
    /// </summary>
    private bool preyCheck()
    {
        var preyBool = false;
        Collider[] nears = Physics.OverlapSphere(this.transform.position, this.perception);
        var distance = 10000f;
        foreach (Collider near in nears)
        {
            if (near.gameObject.CompareTag("Animal"))
            {
                preyBool = true;
                frameMoveCounter = 0;
                float compDist = (this.transform.position - near.gameObject.transform.position).sqrMagnitude;
                if (compDist < distance)
                {
                    distance = compDist;
                    if (this.attack - near.gameObject.GetComponent<Move>().attack > 0)
                    {
                        SetWay(near.gameObject.transform.position);
                        UnityEngine.Debug.Log("Chasing prey");
                    }
                    else{
                        SetWay(new Vector3((this.gameObject.transform.position.x - (near.gameObject.transform.position.x - this.gameObject.transform.position.x)),near.gameObject.transform.position.y,(this.gameObject.transform.position.z - (near.gameObject.transform.position.z - this.gameObject.transform.position.z))));
                        UnityEngine.Debug.Log("Running away");
                    }
                }
            }
        
        }
        return preyBool;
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
        Vector3 spawnPos = new Vector3(transform.position.x, transform.position.y, transform.position.z);

        // The child's energy is not set here, so its Start gives it size × 50. Its size drifts by
        // up to ±10 and is floored at 5 by that Start.
        var clone = Instantiate(childPrefab, spawnPos, childPrefab.transform.rotation);

        clone.GetComponent<Predator>().speed = Mathf.Max(0, Random.Range(speed - 1, speed + 1));
        clone.GetComponent<Predator>().strength = Mathf.Max(0, Random.Range(strength - 1, strength + 1));
        clone.GetComponent<Predator>().perception = Mathf.Max(0, Random.Range(perception - 1, perception + 1));
        clone.GetComponent<Predator>().size = Random.Range(size - 10, size + 10);
        clone.name = "Predator";
    }

    private void SetWay(Vector3 dest)
    {
        // Height is set to half the renderer's world height so LookAt keeps the predator level
        // with its target point.
        wayPoint = dest;
        wayPoint.y = this.gameObject.GetComponent<Renderer>().bounds.size.y / 2;
    }
}
