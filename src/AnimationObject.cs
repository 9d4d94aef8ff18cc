/*
 * Pairs a scene object with a delay that `AnimationPlayOrder` sums into staggered start times.
 */
using UnityEngine;

[System.Serializable]
public class AnimationObject
{
    public GameObject gameObject;
    public float delay;
}
