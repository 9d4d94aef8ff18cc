/*
 * Holds one map's assets as filled in the inspector: a MapScriptableObject of point positions,
 * close, medium and long shot sprite arrays, Spine skeleton data for task and character
 * animations, and an item base sprite. Each getter returns the serialized reference itself, so
 * changing a returned array's elements changes this component's data.
 */
using UnityEngine;
using Spine.Unity;

public class MapData : MonoBehaviour
{
    [SerializeField]
    MapScriptableObject positionData;
    [SerializeField]
    Sprite[] closeShot;
    [SerializeField]
    Sprite[] mediumShot;
    [SerializeField]
    Sprite[] longShot;
    [SerializeField]
    SkeletonDataAsset[] taskAnimation;
    [SerializeField]
    SkeletonDataAsset[] characterAnimation;
    [SerializeField]
    Sprite itemBase;

    public MapScriptableObject GetPositionData()
    {
        return positionData;
    }
    public Sprite[] GetCloseShotResource()
    {
        return closeShot;
    }

    public Sprite[] GetMediumShotResource()
    {
        return mediumShot;
    }

    public Sprite[] GetLongShotResource()
    {
        return longShot;
    }

    public SkeletonDataAsset[] GetTaskAnimationResource()
    {
        return taskAnimation;
    }
    public SkeletonDataAsset[] GetCharacterAnimationResource()
    {
        return characterAnimation;
    }

    public Sprite GetItemBase()
    {
        return itemBase;
    }
}
