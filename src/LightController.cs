/*
 * Makes the attached Light flicker by stepping its intensity toward a random target each frame,
 * then drawing a new target. Start sets the Light and first target; Update moves intensity at most
 * lightSmoothValue per frame.
 */
using System;
using UnityEngine;

public class LightController : MonoBehaviour
{
    public Light lucesita;

    public float minLightValue = 0.1f;
    public float maxLightValue = 1f;
    public float lightSmoothValue = 0.01f;

    public float randomValueGenerated;

    private bool updatinLight;

    void Start()
    {
        lucesita = GetComponent<Light>();
        // Rounding to two decimals lets Update match the target against the rounded intensity.
        randomValueGenerated = (float) Math.Round(UnityEngine.Random.Range(minLightValue,maxLightValue),2);

    }

    void Update()
    {
        if (randomValueGenerated > lucesita.intensity)
        {
            // Math.Min stops the step at the target, so 0.995 plus 0.01 toward 1.0 gives 1.0.
            lucesita.intensity = Math.Min(lucesita.intensity + lightSmoothValue, randomValueGenerated);
        }
        else if(randomValueGenerated < lucesita.intensity)
        {
            lucesita.intensity = Math.Max(lucesita.intensity - lightSmoothValue, randomValueGenerated);
        }
        // Intensity stops at the target, so a new target is drawn once it reaches it.
        if( Mathf.Approximately(randomValueGenerated,(float)Math.Round(lucesita.intensity,2)))
        {
            randomValueGenerated = (float)Math.Round(UnityEngine.Random.Range(minLightValue, maxLightValue), 2);
        }

    }

}
