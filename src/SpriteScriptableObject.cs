/*
 * Holds a fixed set of Sprite references for game icons, booster and boss-level pieces, goal
 * markers and character profile pictures, all assigned on an asset in the Unity inspector. Code
 * reads them either directly through the public fields or by name through getFieldValue, which
 * finds the field by reflection at run time.
 */
using UnityEngine;

/// <summary>
/// Adds an IconSprite/New Icon Sprite entry to the Assets create menu; a new asset starts with the
/// file name IconSprite and every slot empty.
/// </summary>
[CreateAssetMenu(fileName = "IconSprite", menuName = "IconSprite/New Icon Sprite")]
public class SpriteScriptableObject : ScriptableObject
{
    #region Current Icon
    /// <summary>
    /// Unity stores each assigned sprite under its field name, so renaming a field here drops that
    /// assignment on existing assets and breaks any string passed to getFieldValue.
    /// </summary>
    [SerializeField] 
    public Sprite hawkMother;
    [SerializeField] 
    public Sprite aLe;
    [SerializeField] 
    public Sprite aFeng;
    [SerializeField] 
    public Sprite pig;
    [SerializeField] 
    public Sprite wolf;
    [SerializeField] 
    public Sprite beeHawk;
    
    // Booster
    [SerializeField] 
    public Sprite fruit;
    [SerializeField] 
    public Sprite fruitString;
    [SerializeField] 
    public Sprite whiteSqure;
    [SerializeField] 
    public Sprite colorSqure;
    
    // BossLevel
    [SerializeField] 
    public Sprite fireWorm;
    [SerializeField] 
    public Sprite cakeBomb;
    [SerializeField] 
    public Sprite egg;
    [SerializeField] 
    public Sprite mushroom;
    [SerializeField] 
    public Sprite dewdrop;
    [SerializeField] 
    public Sprite honeyAnimal;
    [SerializeField] 
    public Sprite clover;
    [SerializeField] 
    public Sprite grass;
    
    [SerializeField] 
    public Sprite colorGrass;
    
    // Goal Icon
    [SerializeField] 
    public Sprite level;
    [SerializeField] 
    public Sprite coin;
    [SerializeField] 
    public Sprite anyone;
    
    // Icon
    [SerializeField] 
    public Sprite rowBomb;
    [SerializeField] 
    public Sprite columnBomb;
    [SerializeField] 
    public Sprite TLBomb;
    [SerializeField] 
    public Sprite fiveBomb;
    [SerializeField] 
    public Sprite anyRowColumnBomb;
    [SerializeField] 
    public Sprite combo;
    [SerializeField] 
    public Sprite single;
    [SerializeField] 
    public Sprite oneColumn;
    [SerializeField] 
    public Sprite all;
    
    [SerializeField] 
    public Sprite health;
    
    [SerializeField] 
    public Sprite money;
    
    #endregion
    
    #region Current Profile
    /// <summary>
    /// Profile sprites are slots separate from the icon sprites above, so a character such as pig
    /// has one reference in each region.
    /// </summary>
    [SerializeField] 
    public Sprite aFengProfile;
    [SerializeField] 
    public Sprite hawkMotherProfile;
    [SerializeField] 
    public Sprite firstMaoProfile;
    [SerializeField] 
    public Sprite secondMaoProfile;
    [SerializeField] 
    public Sprite thirdMaoProfile;
    [SerializeField] 
    public Sprite aLeProfile;
    [SerializeField] 
    public Sprite beeHawkProfile;
    [SerializeField] 
    public Sprite orangutanProfile;
    [SerializeField] 
    public Sprite elephantProfile;
    [SerializeField] 
    public Sprite bearProfile;
    [SerializeField] 
    public Sprite crocodileProfile;
    [SerializeField] 
    public Sprite marmotProfile;
    [SerializeField] 
    public Sprite orangutanSisterProfile;
    [SerializeField] 
    public Sprite rabbitProfile;
    [SerializeField] 
    public Sprite snakeProfile;
    [SerializeField] 
    public Sprite pigProfile;
    

    #endregion
    /// <summary>
    /// Each field declared here is a Sprite, so callers cast the result, for example
    /// (Sprite)asset.getFieldValue("coin"). A slot left empty on the asset returns a value that
    /// compares equal to null instead of throwing.
    /// </summary>
    public object getFieldValue(string fieldName)
    {
        // GetField(string) matches only public fields and is case-sensitive, so the name must be
        // spelled exactly as declared, e.g. "rabbitProfile". An unknown name makes GetField return
        // null, and GetValue then throws a NullReferenceException.
        return GetType().GetField(fieldName).GetValue(this);
    }
}
