/*
 * Holds the serializable settings: volume slider values for music and effects, and the chosen
 * material index.
 */
using System;
using UnityEngine;


[Serializable]
public class OptionsData 
{
    public float musicVol, effectsVol;
    public int numMaterial;

    public OptionsData(int numColor, float music, float effects)
    {
        musicVol = music;
        effectsVol = effects;
        numMaterial = numColor;
    }

}
