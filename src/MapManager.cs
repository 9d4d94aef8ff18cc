/*
 * Defines plain data holders for color bombs, macaroons and item machines, and a scene singleton,
 * MapManager, whose helpers measure distances between grid cells. The pixel-based helper divides
 * by UnitScale, which is copied from M_GamePlay in Start, so it relies on Start having run.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class ColorBombItem{

	public GameObject Bomb_Go;
	public Vector2 Bomb_Pos = Vector2.zero;
	public List<Vector2> Destroy_PosList = new List<Vector2>();
	public M_ItemColor[] ColorLefts = new M_ItemColor[6];
	/// <summary>
	/// Starts equal to the length of ColorLefts.
	/// </summary>
	public int ColorCount = 6;
}
public class MacaroonItem{

	public GameObject Macaroon_Go;
	public int Macaroon_PosX;
	public int Macaroon_PosY;
	public MacaroonManager m_Manager;
	public List<Vector2> Destroy_PosList = new List<Vector2>();
	public int LeftCount = M_Functions.MacaroonCount_Default;
}
public class ItemMachineInfo{
	public int ItemIndex = 0;

	public int PosX;
	public int PosY;
	public int Steps;

	public GameObject Go;
	public Sprite Sorite_Item;

	public ItemMachineManager Manager;
}
////////////////////主地图管理器
/// //////////////////////////////////
public class MapManager : MonoBehaviour
{

	private M_GamePlay m_gamePlay;
    //Game Data   
    private float UnitScale;

    /// <summary>
    /// Set in Awake, so the last MapManager to wake holds it.
    /// </summary>
    public static MapManager Instance = null;

	void Awake()
	{
		Instance = this;
		// Takes whatever M_GamePlay.Instance holds at Awake time.
		m_gamePlay = M_GamePlay.Instance;
	}

	// Use this for initialization
	void Start()
	{
		UnitScale = M_GamePlay.Instance.UnitScale;
	}


	public int checkDistanceByPixel(Vector2 pos1, Vector2 pos2)
	{
		Vector2 index1 = pos1 / UnitScale;
		Vector2 index2 = pos2 / UnitScale;

		return checkDistanceByIndex (index1, index2);
	}
	public int checkDistanceByIndex(Vector2 pos1, Vector2 pos2)
	{
		// Manhattan distance: (1,2) to (4,0) gives 3+2=5.
		return Mathf.RoundToInt(Mathf.Abs(pos2.x - pos1.x)) + Mathf.RoundToInt(Mathf.Abs(pos2.y - pos1.y));
	}
	/// <summary>
	/// Truncates each difference toward zero and takes the larger one, adding 1 when both are
	/// equal. For example, (0,0) to (2,2) gives 3, and identical cells give 1.
	/// </summary>
	public int checkLongDistanceByIndex(Vector2 pos1, Vector2 pos2)
	{
		int disX = (int)(pos2.x - pos1.x);
		int disY = (int)(pos2.y - pos1.y);

		if (disX < 0) disX = -disX;
		if (disY < 0) disY = -disY;

		int maxDis = 0;

		if (disX > maxDis)
			maxDis = disX;


		if (disY > maxDis)
			maxDis = disY;
		
		if (disX == disY)
			maxDis++;
		
		return maxDis;
	}
    /// <summary>
    /// Chebyshev distance after rounding, so any of the eight neighbours gives 1, and (0,0) to
    /// (2,1) gives 2.
    /// </summary>
    public int checkNearbyDistanceByIndex(Vector2 pos1, Vector2 pos2)
    {
        int disX = Mathf.RoundToInt(Mathf.Abs(pos2.x - pos1.x));
        int disY = Mathf.RoundToInt(Mathf.Abs(pos2.y - pos1.y));

        int maxDis = 0;

        if (disX > maxDis)
            maxDis = disX;

        if (disY > maxDis)
            maxDis = disY;

        return maxDis;
    }
}
