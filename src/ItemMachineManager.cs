/*
 * Shows a machine tile that counts down steps and previews the item it will produce. InitMachine
 * loads the step count and item ID from ItemMachineInfo, chooses the preview sprite and slides the
 * preview in after a random 0.2 to 0.5 s delay. Each PassStep call counts down one step. When the
 * counter drops below 1, the machine plays its drop animation and sound, resets to the full count,
 * swaps the preview out and back in, and returns true so the caller can produce the item.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemMachineManager : MonoBehaviour
{

    [SerializeField] private Spine.Unity.SkeletonAnimation m_animation;
    [SerializeField] private Animation m_ItemAnimation;

    /// <summary>
    /// Step counter text, drawn above the machine mesh.
    /// </summary>
    [SerializeField] private TextMesh Text_Step;
    /// <summary>
    /// Extra label, shown only for item ID 27.
    /// </summary>
    [SerializeField] private TextMesh Text_ItemFlag;
    [SerializeField] private SpriteRenderer Image_Item;
    
    // 机器内生成的道具序列
    [SerializeField] private Sprite[] Sprite_CrossMarchItems;
    [SerializeField] private Sprite[] Sprite_FourMarch_ColumnItems;
    [SerializeField] private Sprite[] Sprite_FourMarch_RowItems;
    [SerializeField] private Sprite[] Sprite_SpecialItems;
    [SerializeField] private Sprite[] Sprite_NormalItems;
    
    /// <summary>
    /// Both counters stay at 8 until InitMachine overwrites them from the info.
    /// </summary>
    private int step = 8;
    private int maxStep = 8;

    /// <summary>
    /// Clip names played on m_ItemAnimation to move the preview sprite.
    /// </summary>
    private string ANIM_IDLE = "ItemMachineItemIdle";
    private string ANIM_MOVEOUT = "ItemMachineItemMoveOut";
    private string ANIM_MOVEIN = "ItemMachineItemMoveIn";

    private ItemMachineInfo m_MachineInfo = new ItemMachineInfo();

    public void InitMachine(ItemMachineInfo info)
    {
        m_MachineInfo = info;
        maxStep = info.Steps;
        step = info.Steps;
        Text_Step.text = step.ToString();
        SetItemMachineItemSprite(info.ItemIndex);
        // Five orders above the machine mesh, so the counter draws over it.
        Text_Step.GetComponent<MeshRenderer>().sortingOrder = m_animation.GetComponent<MeshRenderer>().sortingOrder + 5;
        Text_ItemFlag.GetComponent<MeshRenderer>().sortingOrder = 105;

        // A random delay means several machines in one level don't slide their previews in
        // together.
        Common_Expand.delayCall(this, () => 
        {
            m_ItemAnimation.Play(this.ANIM_MOVEIN);
        }, Random.Range(0.2f, 0.5f));
    }

    /// <summary>
    /// Example with Steps = 3: the calls return false, false, true, and the counter shows 2, 1,
    /// then 3. With Steps of 1 or less, every call returns true.
    /// </summary>
    public bool PassStep()
    {
        step--;
        bool isDropping = false;
        if (step < 1)
        {
            m_animation.state.SetAnimation(0, "diaoluo", false);
            LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Item_Machine_Create);
            // The counter resets to the configured maximum, so the cycle repeats without limit.
            step = maxStep;
            // The preview fades out over 0.05 s, then after 0.2 s fades back in over 0.1 s.
            m_ItemAnimation.CrossFade(ANIM_MOVEOUT, 0.05f);
            Common_Expand.delayCall(this, () =>
            {
                m_ItemAnimation.CrossFade(ANIM_MOVEIN, 0.1f);
            }, 0.2f);
            isDropping = true;
        }
        else
        {
            m_animation.state.SetAnimation(0, "shuzitiao", false);
        }
        // The text is set after any reset, so it shows the full count on the dropping step and
        // never 0.
        Text_Step.text = step.ToString();
        return isDropping;
    }

    /// <summary>
    /// IDs below 1000 set a sprite only for 15, 27, 35 and 39; any other such ID keeps the current
    /// sprite. IDs of 1000 or more are reduced modulo 1000. The tens digit then gives the
    /// M_ItemType value and the units digit minus one gives the colour index.
    /// </summary>
    private void SetItemMachineItemSprite(int newItemID)
    {
        if (newItemID < 1000)
        {
            if (newItemID == 15)
            {
                Image_Item.sprite = Sprite_SpecialItems[1];
            }
            else if (newItemID == 27)
            {
                Image_Item.sprite = Sprite_SpecialItems[2];
                Text_ItemFlag.gameObject.SetActive(true);
                // For ID 27 the flag shows the level's BombStepInLevel.
                Text_ItemFlag.text = LevelManager.Instance.BombStepInLevel.ToString();
            }
            else if (newItemID == 35)
            {
                Image_Item.sprite = Sprite_SpecialItems[3];
            }
            else if (newItemID == 39)
            {
                Image_Item.sprite = Sprite_SpecialItems[4];
            }
        }
        else
        {
            // 去除维度
            newItemID %= 1000;

            // 确定类型
            M_ItemType m_type = (M_ItemType)(newItemID / 10);
            // Example: 1023 becomes 23, giving type value 2 and colour 3 - 1 = 2. For 1020 the
            // colour is -1, which takes the colour-free branch below.
            int m_color = newItemID % 10 - 1;

            // A colour index of 7 or more sets LevelManager.isMod_Dragon; nothing here clears it.
            if (m_color >= 7 && LevelManager.Instance.isMod_Dragon == false)
            {
                LevelManager.Instance.isMod_Dragon = true;
            }
           
            // A units digit of 0 means no fixed colour. Normal items draw a random colour from
            // LevelManager; special types use colour-free sprites, and column and row both use
            // index 5.
            if (m_color < 0)
            {
                switch (m_type)
                {
                    case M_ItemType.Normal:
                        // 普通元素块
                        m_color = LevelManager.Instance.RandomItemColor();
                        Image_Item.sprite = Sprite_NormalItems[m_color];
                        break;
                    case M_ItemType.FiveMarch:
                        // 五消元素块
                        Image_Item.sprite = Sprite_SpecialItems[0];
                        break;
                    case M_ItemType.CrossMarch:
                        // 4消（十字消除）元素块
                        Image_Item.sprite = Sprite_SpecialItems[6];
                        break;
                    case M_ItemType.FourMarch_Column:
                        // 4消（竖消）元素块
                        Image_Item.sprite = Sprite_SpecialItems[5];
                        break;
                    case M_ItemType.FourMarch_Row:
                        // 4消（横消）元素块
                        Image_Item.sprite = Sprite_SpecialItems[5];
                        break;
                    default:
                        break;
                }
            }
            else
            {
                // With a colour, the index picks from the per-type arrays, so each array needs an
                // entry at that index (a units digit of 9 needs index 8).
                switch (m_type)
                {
                    case M_ItemType.Normal:
                        // 普通元素块
                        Image_Item.sprite = Sprite_NormalItems[m_color];
                        break;
                    case M_ItemType.FiveMarch:
                        // 五消元素块
                        Image_Item.sprite = Sprite_SpecialItems[0];
                        break;
                    case M_ItemType.CrossMarch:
                        // 十字消除（4消十字）元素块
                        Image_Item.sprite = Sprite_CrossMarchItems[m_color];
                        break;
                    case M_ItemType.FourMarch_Column:
                        // 4消（竖消）元素块
                        Image_Item.sprite = Sprite_FourMarch_ColumnItems[m_color];
                        break;
                    case M_ItemType.FourMarch_Row:
                        // 4消（横消）元素块
                        Image_Item.sprite = Sprite_FourMarch_RowItems[m_color];
                        break;
                    default:
                        break;
                }
            }
        }
    }

}
