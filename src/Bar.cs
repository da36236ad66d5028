/*
 * Every two seconds, this coroutine collects all objects tagged "Animal" and all tagged
 * "Predator". It averages their perception, size, speed and strength, and writes the averages to
 * text labels and fill bars on a stats panel. Prey values come from each object's Move component
 * and predator values from its Predator component. The loop never ends by itself, so it is started
 * once (GameManager.StartGame does this) and runs until its host is disabled or destroyed. SetBar
 * is the single place where a scaled average reaches an Image.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Bar : MonoBehaviour
{
    /// <summary>
    /// Prey fill bars. Only fillAmount is changed, so these only show progress when the Image type
    /// is Filled.
    /// </summary>
    public Image speedBar;
    public Image strengthBar;
    public Image percBar;
    public Image sizeBar;

    public TextMeshProUGUI speedText;
    public TextMeshProUGUI strengthText;
    public TextMeshProUGUI percText;
    public TextMeshProUGUI sizeText;

    public TextMeshProUGUI preyPop;

    /// <summary>
    /// The p-prefixed bars and labels mirror the prey ones for predators.
    /// </summary>
    public Image pspeedBar;
    public Image pstrengthBar;
    public Image ppercBar;
    public Image psizeBar;

    public TextMeshProUGUI pspeedText;
    public TextMeshProUGUI pstrengthText;
    public TextMeshProUGUI ppercText;
    public TextMeshProUGUI psizeText;

    public TextMeshProUGUI predPop;

    /// <summary>
    /// Refilled by a tag search on every pass of calcStats and only read within that pass.
    /// </summary>
    private GameObject[] animals;
    private GameObject[] predators;
    [SerializeField]
    private float avSpeed;
    [SerializeField]
    private float avPerc;
    private float avSize;
    private float avStrength;
    [SerializeField]
    private float avPSpeed;
    private float avPPerc;
    private float avPSize;
    private float avPStrength;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Unity clamps fillAmount to 0..1, so an average above its divisor shows a full bar rather
    /// than overflowing.
    /// </summary>
    public static void SetBar(float value, Image sb)
    {
        sb.fillAmount = value;
    }

    public IEnumerator calcStats()
    {
        while(true)
        {
            // The wait comes first, so the panel is first filled two seconds after the coroutine
            // starts.
            yield return new WaitForSeconds(2);
            // animals //
            float tPerc = 0;
            float tSize = 0;
            float tSpeed = 0;
            float tStrength = 0;
            // The tag search scans the whole scene on each pass. Every object found must carry a
            // Move component, or GetComponent returns null and reading its fields throws.
            animals = GameObject.FindGameObjectsWithTag("Animal");
            // Kept as a float so it can pass through Mathf.Max and the float divisions below.
            float animalPop = animals.Length;
            preyPop.text = "Prey Population: " + animalPop;
            foreach (GameObject animal in animals)
            {
                tPerc = tPerc + animal.GetComponent<Move>().perception;
                tSize = tSize + animal.GetComponent<Move>().size;
                tSpeed = tSpeed + animal.GetComponent<Move>().speed;
                tStrength = tStrength + animal.GetComponent<Move>().strength;
            }
            // With no prey left the divisor is 1, so the averages and bars read 0 rather than NaN.
            avPerc = tPerc / Mathf.Max(animalPop, 1);
            avSize = tSize / Mathf.Max(animalPop, 1);
            avSpeed = tSpeed / Mathf.Max(animalPop, 1);
            avStrength = tStrength / Mathf.Max(animalPop, 1);
            // Rounded to two decimals for display, e.g. 4.56789 shows as 4.57.
            speedText.text = "Speed: " + System.Math.Round(avSpeed, 2);
            sizeText.text = "Size: " + System.Math.Round(avSize, 2);
            percText.text = "Perception: " + System.Math.Round(avPerc, 2);
            strengthText.text = "Strength: " + System.Math.Round(avStrength, 2);
            // Each divisor scales an average to a 0..1 fill: perception by 15, size by 100, speed
            // and strength by 10. For example, an average speed of 5.5 fills 0.55 of its bar.
            SetBar(avPerc / 15, percBar);
            SetBar(avSize / 100, sizeBar);
            SetBar(avSpeed / 10, speedBar);
            SetBar(avStrength / 10, strengthBar);

            //Predators//

            float tPPerc = 0;
            float tPSize = 0;
            float tPSpeed = 0;
            float tPStrength = 0;
            predators = GameObject.FindGameObjectsWithTag("Predator");
            float predatorPop = predators.Length;
            predPop.text = "Predator Population: " + predatorPop;
            foreach (GameObject predator in predators)
            {
                tPPerc = tPPerc + predator.GetComponent<Predator>().perception;
                tPSize = tPSize + predator.GetComponent<Predator>().size;
                tPSpeed = tPSpeed + predator.GetComponent<Predator>().speed;
                tPStrength = tPStrength + predator.GetComponent<Predator>().strength;
            }
            // The same holds here when no predators remain.
            avPPerc = tPPerc / Mathf.Max(predatorPop, 1);
            avPSize = tPSize / Mathf.Max(predatorPop, 1);
            avPSpeed = tPSpeed / Mathf.Max(predatorPop, 1);
            avPStrength = tPStrength / Mathf.Max(predatorPop, 1);
            pspeedText.text = "Speed: " + System.Math.Round(avPSpeed, 2);
            psizeText.text = "Size: " + System.Math.Round(avPSize, 2);
            ppercText.text = "Perception: " + System.Math.Round(avPPerc, 2);
            pstrengthText.text = "Strength: " + System.Math.Round(avPStrength, 2);
            SetBar(avPPerc / 15, ppercBar);
            SetBar(avPSize / 100, psizeBar);
            SetBar(avPSpeed / 10, pspeedBar);
            // Predator strength uses 20 rather than 10 because predators spawn with strength 10 to
            // 19; an average of 15 fills 0.75.
            SetBar(avPStrength / 20, pstrengthBar);


        }
    }
}
