/*
 * Plays `NewTween` in-animations and out-animations in sequence over two Inspector-set lists. Each
 * entry's delay is added to a running total, so an entry starts after all the entries before it.
 * Entries whose object has been destroyed are dropped before scheduling. The Add and Remove
 * methods edit the lists at runtime.
 */
using System.Collections.Generic;
using UnityEngine;

public class AnimationPlayOrder : MonoBehaviour 
{
    [SerializeField] private List<AnimationObject> startAnimationObjectList;
    [SerializeField] private List<AnimationObject> endAnimationObjectList;

    public void PlayStartAnimation()
    {
        // Walks backwards so that `RemoveAt` does not shift an entry not yet checked into the
        // current index.
        for (int i = startAnimationObjectList.Count - 1; i > -1; i--)
        {
            if (startAnimationObjectList[i].gameObject == null)
            {
                startAnimationObjectList.RemoveAt(i);
            }
        }
        float countDelay = 0.0f;    
        foreach (AnimationObject animationObject in startAnimationObjectList)
        {
            // The delays accumulate. Entries with delays 0.2, 0.3 and 0 are scheduled at 0.2, 0.5
            // and 0.5.
            countDelay += animationObject.delay;
            // Since C# 5, each `foreach` iteration gets its own `animationObject` variable, so
            // each delayed closure acts on its own entry.
            this.delayCall(() =>
            {
                animationObject.gameObject.GetComponent<NewTween>().PlayInAnimation();
                    
            }, countDelay);
        }
    }

    public void PlayEndAnimation()
    {
        // Same backwards pruning as the start list, so a removal does not skip the next entry.
        for (int i = endAnimationObjectList.Count - 1; i > -1; i--)
        {
            if (endAnimationObjectList[i].gameObject == null)
            {
                endAnimationObjectList.RemoveAt(i);
            }
        }
        float countDelay = 0.0f;    
        foreach (AnimationObject animationObject in endAnimationObjectList)
        {
            countDelay += animationObject.delay;
            this.delayCall(() =>
            {
                animationObject.gameObject.GetComponent<NewTween>().PlayOutAnimation();
            }, countDelay);
        }
    }
    public void AddGameObjectInStartList(GameObject gameObject, float delay = 0f)
    {
        AnimationObject animationObject = new AnimationObject();
        animationObject.gameObject = gameObject;
        animationObject.delay = delay;
        this.startAnimationObjectList.Add(animationObject);
    }
    public void AddGameObjectInEndList(GameObject gameObject, float delay = 0f)
    {
        AnimationObject animationObject = new AnimationObject();
        animationObject.gameObject = gameObject;
        animationObject.delay = delay;
        this.endAnimationObjectList.Add(animationObject);
    }

    /// <summary>
    /// Removes only the first entry holding this object. The `break` is required, because
    /// continuing the `foreach` after `Remove` would throw on the modified list.
    /// </summary>
    public void RemoveGameObjectFromStartList(GameObject gameObject)
    {
        foreach (AnimationObject obj in startAnimationObjectList)
        {
            if (obj.gameObject == gameObject)
            {
                startAnimationObjectList.Remove(obj);
                break;
            }
        }
    }
    /// <summary>
    /// First match only, with the same `break` rule as the start-list removal.
    /// </summary>
    public void RemoveGameObjectFromEndList(GameObject gameObject)
    {
        foreach (AnimationObject obj in endAnimationObjectList)
        {
            if (obj.gameObject == gameObject)
            {
                endAnimationObjectList.Remove(obj);
                break;
            }
        }
    }
}
