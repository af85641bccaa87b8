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
        // First target is rounded to hundredths, e.g. 0.4372 becomes 0.44.
        randomValueGenerated = (float) Math.Round(UnityEngine.Random.Range(minLightValue,maxLightValue),2);

    }

    void Update()
    {
        if (randomValueGenerated > lucesita.intensity)
        {
            lucesita.intensity += lightSmoothValue;
        }
        else if(randomValueGenerated < lucesita.intensity)
        {
            lucesita.intensity -= lightSmoothValue;
        }
        // Targets and intensity are compared at two decimals, so a new target is drawn once
        // intensity lands within a step of it; with a 0.01 step it can hop past, e.g. 0.50 to 0.51
        // against 0.505.
        if( Mathf.Approximately(randomValueGenerated,(float)Math.Round(lucesita.intensity,2)))
        {
            randomValueGenerated = (float)Math.Round(UnityEngine.Random.Range(minLightValue, maxLightValue), 2);
        }

    }

}
