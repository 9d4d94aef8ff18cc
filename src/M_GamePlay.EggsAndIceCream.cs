/*
 * Turns board positions into grid indices by dividing by UnitScale and adding 4, places a bear
 * egg, and sends ice cream blasts toward nearby normal items. Both work on the shared FloorPool
 * and ItemPool grids, indexed from 0, with a world offset of 4 cells.
 */
using DG.Tweening;
using UnityEngine;

public partial class M_GamePlay : MonoBehaviour 
{

	//放熊熊蛋
	public void BearEgg(Vector3 newEggPos)
	{
		// Example: a position of (2*UnitScale, -UnitScale) gives index (6, 3).
		Vector3 index = newEggPos / UnitScale + Vector3.one * 4;
		int newX = Mathf.RoundToInt(index.x);
		int newY = Mathf.RoundToInt(index.y);

		//刷新筛子
		FloorPool[newX, newY].setState_Upper(M_SquareState.Normal);

		GameObject newBearEgg = Instantiate(m_SpecialItems[1], transform) as GameObject;
		// Z is -9 plus the row index, so higher rows get a larger depth value.
		newBearEgg.transform.localPosition = new Vector3((index.x - 4) * UnitScale, (index.y - 4) * UnitScale, -9 + index.y);
		ItemPool[newX, newY] = newBearEgg;
	}


	//冰激凌的爆炸
	public void IceCreamBlast(Transform m_IceCreamTrans)
	{
		int posX = Mathf.RoundToInt (m_IceCreamTrans.localPosition.x / UnitScale + 4);
		int posY = Mathf.RoundToInt (m_IceCreamTrans.localPosition.y / UnitScale + 4);


		// Covers the 3x3 block around the ice cream, including its own cell.
		for (int m = -1; m < 2; m++) {
			for (int n = -1; n < 2; n++) 
			{
				// checkEdgeByIndex takes centred coordinates, so 4 is subtracted again before the
				// check. Cells for which it returns true are skipped before ItemPool is indexed.
				if (checkEdgeByIndex (new Vector2 (posX + m - 4, posY + n - 4)))
					continue;
				
				if (ItemPool [posX + m, posY + n] != null && ItemPool[posX + m, posY + n].GetComponent<ItemManager> ().ItemType == M_ItemType.Normal) {

					// The loop values are copied into locals because the delayed lambda would
					// otherwise see the shared m and n after the loop has finished.
					int posX_new = posX + m;
					int posY_new = posY + n;
					int posXX = m, posYY = n;

					// A random delay of 0 to 0.3 seconds staggers each blast.
					Common_Expand.delayCall (this, () => {

						Transform m_IceCreamBlast = PoolMaster.GetInstance ().SpawnItem (PoolType.IceCreamBlast, m_IceCreamTrans.position, Quaternion.identity);
						m_IceCreamBlast.DOMove (m_IceCreamTrans.position + new Vector3 (posXX * UnitScale, posYY * UnitScale),0.45f);

						m_IceCreamBlast.GetComponent<IceCreamBlastEffect> ().SetPos(posX_new, posY_new);
					},Random.Range(0,0.3f));
				}

			}
		}
	}


	public void SetItemIcing(int X, int Y)
	{
		ItemPool[X, Y].GetComponent<ItemManager>().SetIcing();
	}

	public void VictoryOut()
	{
		this._uiHandler.VictoryOut();
	}


}
