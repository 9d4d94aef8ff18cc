/*
 * Refills the 9x9 board after clears, and steps through queued five-match explosions one at a
 * time. ItemPool holds the item in each cell and FloorPool says whether a cell can hold moving
 * items; every method here reads or writes both. CreateNewItems first lets existing items fall
 * until nothing moves, then spawns new items from machines and column tops in timed waves, and
 * finally sets the game state to waitToCheck. DropItemDown writes an item into its landing cell as
 * soon as it is called, so later scans in the same pass already see that cell as filled. The
 * explosion coroutines and the multi-drop animations share the explosionCount counter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

/**
 * 游戏玩法主脚本
 **/

public partial class M_GamePlay : MonoBehaviour
{
	/// <summary>
	/// Handles only the head of m_FiveMarchMultyExploList, and starts a fresh coroutine when the
	/// head's cell is already empty.
	/// </summary>
	IEnumerator doFiveMarchMultyExplosionList()
	{
		isInFiveMarchExplosion = true;
		// Stays true unless the item is not of type Normal, and only a true value makes the
		// coroutine wait one frame before its final decrement.
		bool isNormal = true;//串行或并行
		if (m_FiveMarchMultyExploList.Count > 0)
		{
			bool recurse = false;
			Vector2 pos = (Vector2)m_FiveMarchMultyExploList[0];
			GameObject m_item = ItemPool[Mathf.RoundToInt(pos.x), Mathf.RoundToInt(pos.y)];

			if (m_item == null)//如果有多消爆掉时，中间某元件没有了（因为有动画），可以在这里取得下一个多消元素
			{
				recurse = true;
			}
			else
			{
				ArrayList temp = m_marchManager.checkMultyExplosion(m_item, new Vector2((float)Mathf.RoundToInt(pos.x), (float)Mathf.RoundToInt(pos.y)));
				if (m_item.GetComponent<ItemManager>().ItemType != M_ItemType.Normal)
				{
					isNormal = false;
				}
				// An empty result means the cell sets off no multi-clear, so unless tryCleanLock
				// takes the hit, this single item is cleared on its own.
				if (temp.Count == 0)
				{
					if (!(m_moveEffectManager.tryCleanLock(pos)))
					{
						// checkCleanBlock gets a list of [position, type, colour] entries, and
						// here the list holds only this cell.
						ArrayList alTemp = new ArrayList();
						ArrayList alTemp2 = new ArrayList();
						alTemp2.Add(pos);
						alTemp2.Add(m_item.GetComponent<ItemManager>().ItemType);
						alTemp2.Add(m_item.GetComponent<ItemManager>().m_Color);
						alTemp.Add(alTemp2);
						m_moveEffectManager.checkCleanBlock(alTemp, pos, true);

						// Cells in columns 0 to 4 pass 1 and columns 5 to 8 pass -1, so x = 6
						// gives -1.
						int xPos = 1;
						if (pos.x > 4)
						{
							xPos = -1;
						}
						m_moveEffectManager.removeItem(m_item, pos, xPos, true, true);
						// An obstacle (a tool's target) that survives the hit keeps its cell.
						if (m_item.GetComponent<ItemManager>().ItemType == M_ItemType.Normal)
						{
							ItemPool[Mathf.RoundToInt(pos.x), Mathf.RoundToInt(pos.y)] = null;
						}
					}

					ScoreManager.Instance.addCombos();
				}
				else
				{
					explosionCount++;
					doMultyExplosion(temp);
				}
			}
			// The head is removed before the new coroutine starts, because StartCoroutine runs it
			// at once up to its first yield and it would otherwise read the same empty cell again.
			m_FiveMarchMultyExploList.RemoveAt(0);
			if (recurse)
			{
				explosionCount++;
				StartCoroutine(doFiveMarchMultyExplosionList());
			}
		}
		else
		{
			isInFiveMarchExplosion = false;
		}
		if (isNormal)
		{
			yield return null;
		}
		// The multi-clear and recursive paths raise explosionCount first, so their net change is
		// zero, while a single clear or an empty list lowers it by one.
		explosionCount--;
		yield return 0;
	}

	public float getDropSpeed()
	{
		return DropSpeeds[DropSpeedIndex];
	}

	IEnumerator CreateNewItems()
	{
		// Runs only while isChangeBless is false: every item with m_Power above 1 that is not a
		// bomb box gets TryCleanPower.
		if (!isChangeBless)
		{
			isChangeBless = true;
			int inBlessCount = 0;
			for (int i = 0; i < 9; i++)
			{
				for (int j = 0; j < 9; j++)
				{
					if (ItemPool[i, j] != null && ItemPool[i, j].GetComponent<ItemManager>().m_Power > 1 && ItemPool[i, j].GetComponent<ItemManager>().ItemType != M_ItemType.BombBox)
					{
						ItemPool[i, j].GetComponent<ItemManager>().TryCleanPower();
						inBlessCount++;
					}
				}
			}
		}
		// Moves to the next speed slot, wrapping to 0, and stores a reduced copy of the old speed
		// there. Example: 0.375 s since LastSpeedChangeTime gives PassTime 0.5 and ChangeRate
		// 0.625, so a speed of 10 becomes 6.25, never below minDropSpeed.
		float lastSpeed = DropSpeeds[DropSpeedIndex];
		DropSpeedIndex++;
		if (DropSpeedIndex >= DropSpeeds.Length)
		{
			DropSpeedIndex = 0;
		}
		float PassTime = Time.time - LastSpeedChangeTime;
		PassTime /= 0.75f;
		PassTime = PassTime > 1 ? 1 : PassTime;
		PassTime = PassTime < 0 ? 0 : PassTime;
		float ChangeRate = 1f - 0.75f * PassTime;
		DropSpeeds[DropSpeedIndex] = lastSpeed * ChangeRate > minDropSpeed ? lastSpeed * ChangeRate : minDropSpeed;
		m_marchManager.tryRemoveCreatePoint(m_wholeMarch, m_ItemPoint_All);

		m_ItemPoint_All.Clear();

		// maxDeep is the largest number of empty movable cells in any one column. Example: maxDeep
		// 1 gives dropTimeStandard times 4/3 below.
		int maxDeep = 0;
		for (int i = 0; i < 9; i++)
		{
			int deep = 0;
			for (int j = 0; j < 9; j++)
			{
				if (ItemPool[i, j] == null && FloorPool[i, j].CanMove)
				{
					deep++;
				}
			}
			if (deep > maxDeep)
			{
				maxDeep = deep;
			}
		}

		dropTimeUnit = dropTimeStandard * (1f + 1f * (4 - maxDeep) / 9);

		int countDog = CookieDogPoses.Count;

		if (countDog > 0)
		{
			// For each column, holds the highest row of a cookie dog that covers it; a dog at
			// column x also covers x + 1.
			int[] sortDogY = new int[9];
			for (int i = 0; i < countDog; i++)
			{
				if (CookieDogPoses[i].y > sortDogY[(int)CookieDogPoses[i].x])
				{
					sortDogY[(int)CookieDogPoses[i].x] = (int)CookieDogPoses[i].y;
					sortDogY[(int)CookieDogPoses[i].x + 1] = (int)CookieDogPoses[i].y;
				}
				// Insertion step that keeps CookieDogPoses sorted by ascending y.
				if (i > 0)
				{//高的往后面放
					for (int j = i; j > 0; j--)
					{
						if (CookieDogPoses[j].y < CookieDogPoses[j - 1].y)
						{
							Vector2 temp = CookieDogPoses[j - 1];
							CookieDogPoses[j - 1] = CookieDogPoses[j];
							CookieDogPoses[j] = temp;
						}
						else
						{
							break;
						}
					}
				}
			}
			// Row 0 is skipped because nothing below it can receive an item.
			for (int countY = 1; countY < 9; countY++)
			{
				for (int i = 0; i < 9; i++)
				{
					// Cells above the highest dog in their column are left for the general gravity
					// pass below.
					if (countY > sortDogY[i])
					{
						continue;
					}
					else if (ItemPool[i, countY] != null && ItemPool[i, countY].GetComponent<ItemManager>().ItemType == M_ItemType.CookieDog)
					{
						// A dog fills cells i and i + 1, so after it leaves, both cells and both
						// floor states are cleared.
						Vector3[] m_movePath = GetCookieDogDropPath(i, countY);
						if (m_movePath.Length > 0)
						{
							DropItemDown(ItemPool[i, countY], m_movePath);
							ItemPool[i, countY] = null;
							ItemPool[i + 1, countY] = null;
							FloorPool[i, countY].setState_Upper(M_SquareState.Normal);
							FloorPool[i + 1, countY].setState_Upper(M_SquareState.Normal);
						}
					}
					else if (ItemPool[i, countY] != null && FloorPool[i, countY].CanMove)
					{
						Vector3[] m_movePath = GetMovePath2(i, countY);
						if (m_movePath.Length > 0)
						{
							DropItemDown(ItemPool[i, countY], m_movePath);
							ItemPool[i, countY] = null;
						}
					}
				}
			}
		}

		// Scans bottom-up and repeats until a full pass moves nothing. Lower items land first, and
		// because DropItemDown fills their landing cells and the source cell is nulled here, items
		// above see the freed space in the same pass.
		bool HasMoreDrop = true;
		do
		{
			HasMoreDrop = false;
			for (int countY = 1; countY < 9; countY++)
			{
				for (int i = 0; i < 9; i++)
				{
					if (ItemPool[i, countY] != null && FloorPool[i, countY].CanMove)
					{
						Vector3[] m_movePath = GetMovePath2(i, countY);
						if (m_movePath.Length > 0)
						{
							HasMoreDrop = true;
							DropItemDown(ItemPool[i, countY], m_movePath);
							ItemPool[i, countY] = null;
						}
					}
				}
			}
		} while (HasMoreDrop);
		int NewItemIndex = 0;

		int MachineDropCount = 0;
		bool hasNullPos = true;
		do
		{
			// The positive root t of ½·a·t² + 0.025·v·t = 4, where a is acceleration and v is the
			// current drop speed.
			dropTimeUnit = Mathf.Sqrt(0.25f * Mathf.Pow(0.05f / acceleration * getDropSpeed(), 2f) + 8f / acceleration) - 0.025f / acceleration * getDropSpeed();
			hasNullPos = false;
			for (int j = 0, countM = Level_ItemMachines.Count; j < countM; j++)
			{
				int y = Level_ItemMachines[j].PosY;
				int x = Level_ItemMachines[j].PosX;
				// A machine feeds the cell directly below it, and only while that cell is empty
				// and movable.
				if (ItemPool[x, y - 1] == null && FloorPool[x, y - 1].CanMove)
				{
					// PassStep is called on every empty-cell visit, and a true result makes the
					// machine's own item win over every other choice.
					bool isMachineDrop = Level_ItemMachines[j].Manager.PassStep();

					hasNullPos = true;

					bool isCollectSpecail = false;
					bool isBombBox = false;

					// A 30 roll when no collectible is on the board, otherwise a 10 roll while
					// fewer than two are, and both need some slot still required. isFirstCheck
					// blocks collectibles and bomb boxes.
					if (m_leveManager.isMod_SpecailCollect && !isFirstCheck)
					{
						if (m_leveManager.m_specailItemInGame < 1 && M_Functions.RandomInt(100) < 30)
						{
							if (m_leveManager.SpecialNeeds[0] > 0 || m_leveManager.SpecialNeeds[1] > 0 || m_leveManager.SpecialNeeds[2] > 0)
							{
								isCollectSpecail = true;
							}
						}
						if (!isCollectSpecail && m_leveManager.m_specailItemInGame < 2 && M_Functions.RandomInt(100) < 10)
						{
							if (m_leveManager.SpecialNeeds[0] > 0 || m_leveManager.SpecialNeeds[1] > 0 || m_leveManager.SpecialNeeds[2] > 0)
							{
								isCollectSpecail = true;
							}
						}
					}
					// The threshold shrinks as bombs are added. Example: MaxBombs 3 and
					// BombsInLevel 1 give a roll below 11.
					if (m_leveManager.isMod_BombBox && !isFirstCheck && m_leveManager.BombsInLevel < m_leveManager.MaxBombs && M_Functions.RandomInt(100) < (m_leveManager.MaxBombs - m_leveManager.BombsInLevel) * 3 + 5)
					{
						isBombBox = true;
					}

					// Priority: machine item, then collectible, then bomb box, then a harvest
					// piece that avoids lines, then a derive box by DropRate_DeriveBox, then a
					// random item.
					GameObject machineItem;
					if (isMachineDrop)
					{
						machineItem = ItemMachineCreateItem(Level_ItemMachines[j].ItemIndex);
					}
					else if (isCollectSpecail)
					{
						//------------挑选集齐的材料元素
						int _index = 0;
						// Slot 0 is the default. A roll of 2, or slots 0 and 1 both done, prefers
						// slot 2 and then slot 1. A roll of 1, or slots 0 and 2 done, tries slot
						// 1. Example: roll 2 with slot 2 still needed picks slot 2.
						int _ran = M_Functions.RandomInt(3);
						Collections _collect = m_leveManager.m_Collections[0];
						if (_ran > 1 || m_leveManager.SpecialNeeds[0] <= 0 && m_leveManager.SpecialNeeds[1] <= 0)
						{
							if (m_leveManager.m_Collections[2] != Collections.NoCollection && m_leveManager.SpecialNeeds[2] > 0)
							{
								_collect = m_leveManager.m_Collections[2];
								_index = 2;
							}
							else if (m_leveManager.m_Collections[1] != Collections.NoCollection && m_leveManager.SpecialNeeds[1] > 0)
							{
								_collect = m_leveManager.m_Collections[1];
								_index = 1;
							}
						}
						else if (_ran > 0 || m_leveManager.SpecialNeeds[0] <= 0 && m_leveManager.SpecialNeeds[2] <= 0)
						{
							if (m_leveManager.m_Collections[1] != Collections.NoCollection && m_leveManager.SpecialNeeds[1] > 0)
							{
								_collect = m_leveManager.m_Collections[1];
								_index = 1;
							}
						}
						if (_collect == Collections.CookieClown)
						{
							machineItem = Instantiate(m_SpecialItems[7], Vector3.zero, Quaternion.identity);
							CookieClowns.Add(machineItem.GetComponent<ItemManager>());
						}
						else
						{
							machineItem = Instantiate(m_SpecialItems[0], Vector3.zero, Quaternion.identity);
							machineItem.GetComponent<ItemManager>().setSpecialAnim((M_SpecialAnim)_collect);
						}
						// The chosen need is consumed here, and the item's colour is set to
						// Color_specail_Pos1 plus the slot. DropItemDown relies on these colours
						// to spot collectibles.
						m_leveManager.SpecialNeeds[_index]--;
						machineItem.GetComponent<ItemManager>().m_Color = M_ItemColor.Color_specail_Pos1 + _index;
						m_leveManager.m_specailItemInGame++;
						Debug.Log("当前特殊元件数：" + m_leveManager.m_specailItemInGame + "  /" + m_leveManager.SpecialNeeds[_index]);
					}
					else if (isBombBox)
					{
						machineItem = Instantiate(m_Blocks[4], Vector3.zero, Quaternion.identity);
						machineItem.GetComponent<ItemManager>().SetBombBox(m_leveManager.BombStepInLevel, true);
						m_leveManager.BombsInLevel++;
					}
					else if (isHarvest)
					{
						machineItem = Instantiate(checkDropItem(x, y - 1, m_leveManager.RandomItemIndex()), Vector3.zero, Quaternion.identity);
					}
					else if (UnityEngine.Random.Range(0f, 1f) < m_leveManager.DropRate_DeriveBox)
					{
						machineItem = Instantiate(m_SpecialItems[3], m_transform);
						machineItem.GetComponent<StoneManager>().SetStone(M_SquareState.DeriveBox);
					}
					else
					{
						machineItem = Instantiate(m_leveManager.RandomItem(), Vector3.zero, Quaternion.identity);
					}
					NewItemIndex++;
					machineItem.transform.parent = m_transform;
					// Grid cell (4, 4) maps to local (0, 0). Machine items start on the machine's
					// own cell, and the path also starts there.
					machineItem.transform.localPosition = new Vector2((x - 4) * UnitScale, (y - 4) * UnitScale);
					// Fades in over the first 30% of one drop interval.
					MyDotweenAdd.FadeFrom(machineItem, 0f, dropTimeUnit * 0.3f, Ease.InSine);
					if (machineItem.transform.localPosition.y < 640)
					{
						Debug.Log(machineItem.transform.localPosition + "@" + x + ":" + y);
					}
					Vector3[] m_movePath = GetMovePath2(x, y);
					DropItemDown(machineItem, m_movePath);
				}//if is null end
			}
			for (int i = 0; i < 9; i++)
			{
				// Columns that have a machine at the top are fed only by that machine.
				if (ItemMachineAtTop_X.Contains(i))
				{
					continue;
				}
				if (ItemPool[i, m_leveManager.ColumnTopLine[i]] == null && FloorPool[i, m_leveManager.ColumnTopLine[i]].CanMove)
				{
					hasNullPos = true;

					bool isCollectSpecail = false;
					bool isBombBox = false;

					if (m_leveManager.isMod_SpecailCollect && !isFirstCheck)
					{
						if (m_leveManager.m_specailItemInGame < 1 && M_Functions.RandomInt(100) < 30)
						{
							if (m_leveManager.SpecialNeeds[0] > 0 || m_leveManager.SpecialNeeds[1] > 0 || m_leveManager.SpecialNeeds[2] > 0)
							{
								isCollectSpecail = true;
							}
						}
						if (!isCollectSpecail && m_leveManager.m_specailItemInGame < 2 && M_Functions.RandomInt(100) < 10)
						{
							if (m_leveManager.SpecialNeeds[0] > 0 || m_leveManager.SpecialNeeds[1] > 0 || m_leveManager.SpecialNeeds[2] > 0)
							{
								isCollectSpecail = true;
							}
						}
					}
					if (m_leveManager.isMod_BombBox && !isFirstCheck && m_leveManager.BombsInLevel < m_leveManager.MaxBombs && M_Functions.RandomInt(100) < (m_leveManager.MaxBombs - m_leveManager.BombsInLevel) * 3 + 5)
					{
						isBombBox = true;
					}
					GameObject newItem;

					if (isCollectSpecail)
					{
						//------------挑选集齐的材料元素
						int _index = 0;
						int _ran = M_Functions.RandomInt(3);
						Collections _collect = m_leveManager.m_Collections[0];//饼干狗，新月夹饼和花生棒棒糖，乞丐芝士卷，魔术沙虎眼
						if (_ran > 1 || m_leveManager.SpecialNeeds[0] <= 0 && m_leveManager.SpecialNeeds[1] <= 0)
						{
							if (m_leveManager.m_Collections[2] != Collections.NoCollection && m_leveManager.SpecialNeeds[2] > 0)
							{
								_collect = m_leveManager.m_Collections[2];
								_index = 2;
							}
							else if (m_leveManager.m_Collections[1] != Collections.NoCollection && m_leveManager.SpecialNeeds[1] > 0)
							{
								_collect = m_leveManager.m_Collections[1];
								_index = 1;
							}
						}
						else if (_ran > 0 || m_leveManager.SpecialNeeds[0] <= 0 && m_leveManager.SpecialNeeds[2] <= 0)
						{
							if (m_leveManager.m_Collections[1] != Collections.NoCollection && m_leveManager.SpecialNeeds[1] > 0)
							{
								_collect = m_leveManager.m_Collections[1];
								_index = 1;
							}
						}
						if (_collect == Collections.CookieClown)
						{
							newItem = Instantiate(m_SpecialItems[7], Vector3.zero, Quaternion.identity);
							CookieClowns.Add(newItem.GetComponent<ItemManager>());
						}
						else
						{
							newItem = Instantiate(m_SpecialItems[0], Vector3.zero, Quaternion.identity);
							newItem.GetComponent<ItemManager>().setSpecialAnim((M_SpecialAnim)_collect);
						}
						m_leveManager.SpecialNeeds[_index]--;
						newItem.GetComponent<ItemManager>().m_Color = M_ItemColor.Color_specail_Pos1 + _index;
						m_leveManager.m_specailItemInGame++;
					}
					else if (isBombBox)
					{
						newItem = Instantiate(m_Blocks[4], Vector3.zero, Quaternion.identity);
						newItem.GetComponent<ItemManager>().SetBombBox(m_leveManager.BombStepInLevel, true);
						m_leveManager.BombsInLevel++;
					}
					else if (isHarvest)
					{
						newItem = Instantiate(checkDropItem(i, m_leveManager.ColumnTopLine[i], m_leveManager.RandomItemIndex()), Vector3.zero, Quaternion.identity);
					}
					else if (UnityEngine.Random.Range(0f, 1f) < m_leveManager.DropRate_DeriveBox)
					{
						newItem = Instantiate(m_SpecialItems[3], m_transform);
						newItem.GetComponent<StoneManager>().SetStone(M_SquareState.DeriveBox);
					}
					else
					{
						newItem = Instantiate(m_leveManager.RandomItem(), Vector3.zero, Quaternion.identity);
					}
					NewItemIndex++;
					//---------------生产位置设置在多一格
					newItem.transform.parent = m_transform;
					// Spawned one row above the column's top line, so the drop path starts outside
					// the board.
					newItem.transform.localPosition = new Vector2((i - 4) * UnitScale, (m_leveManager.ColumnTopLine[i] - 4 + 1) * UnitScale);
					MyDotweenAdd.FadeFrom(newItem, 0f, dropTimeUnit * 0.3f, Ease.InSine);
					Vector3[] m_movePath = GetMovePath2(i, m_leveManager.ColumnTopLine[i] + 1);
					DropItemDown(newItem, m_movePath);
				}
			}
			// Each wave spawns at most one item per source, then waits one drop interval before
			// the next scan.
			if (hasNullPos)
			{
				yield return new WaitForSeconds(dropTimeUnit);
				MachineDropCount--;
			}
		} while (hasNullPos);

		// Gravity is not rerun after the spawn waves. The loop ends only when a scan finds no
		// empty feed cell.
		m_gameState = M_GameState.waitToCheck;
		waitTime = 0;
	}

	/// <summary>
	/// Other item indices are tried until the dropped piece would not form a line. ChangeItemIndex
	/// works in 1-based indexes and returns 100 when no untried index is left, and then the last
	/// candidate is used anyway.
	/// </summary>
	GameObject checkDropItem(int x, int y, int newItemIndex)
	{
		GameObject newItem = m_leveManager.CertainItem(newItemIndex);
		Dictionary<int, int> alreadyChecks = new Dictionary<int, int>();
		// Keys are insertion order and values are 1-based item indexes.
		alreadyChecks.Add(alreadyChecks.Count, newItemIndex + 1);

		// If this first call already returns 100, the starting piece is returned without being
		// checked.
		int check = m_leveManager.ChangeItemIndex(alreadyChecks);
		while (check != 100)
		{
			if (CheckIsDropItemMarch(x, y, newItem))
			{
				newItem = m_leveManager.CertainItem(check - 1);
				alreadyChecks.Add(alreadyChecks.Count, check);
				check = m_leveManager.ChangeItemIndex(alreadyChecks);
			}
			else
			{
				return newItem;
			}
		}
		return newItem;
	}

	bool CheckIsDropItemMarch(int x, int y, GameObject newItem)
	{
		// Counts runs of equal colour through the new piece's cell. That cell itself always counts
		// as a match, and ItemPool at (x, y) is never read.
		int tempcount = 0;
		int y_offset, x_offset;
		// Horizontal window x - 2 to x + 2. Example: matches at x - 1 and x + 1 give run counts 1,
		// 2, 3 and return true.
		for (x_offset = -2; x_offset < 3; x_offset++)
		{
			if (x_offset == 0)
			{
				tempcount++;
				if (tempcount > 2)
				{
					return true;
				}
			}
			else if (x + x_offset >= 0 && x + x_offset < 9 && ItemPool[x + x_offset, y] != null && ItemPool[x + x_offset, y].GetComponent<ItemManager>().m_Color == newItem.GetComponent<ItemManager>().m_Color)
			{
				tempcount++;
				if (tempcount > 2)
				{
					return true;
				}
			}
			else
			{
				tempcount = 0;
			}
		}
		tempcount = 0;
		// Vertical window y - 2 to y + 1 only, so two rows below and one above. A cell off the
		// board resets the run.
		for (y_offset = -2; y_offset < 2; y_offset++)
		{
			if (y_offset == 0)
			{
				tempcount++;
				if (tempcount > 2)
				{
					return true;
				}
			}
			else if (y + y_offset >= 0 && y + y_offset < 9 && ItemPool[x, y + y_offset] != null && ItemPool[x, y + y_offset].GetComponent<ItemManager>().m_Color == newItem.GetComponent<ItemManager>().m_Color)
			{
				tempcount++;
				if (tempcount > 2)
				{
					return true;
				}
			}
			else
			{
				tempcount = 0;
			}
		}
		return false;
	}

	void DropItemDown(GameObject m_item, Vector3[] m_movePath, float waitTime = 0f)
	{

		// An empty path leaves both the item and the grid unchanged.
		if (m_movePath.Length > 0)
		{
			Vector3 finalPos = m_movePath[m_movePath.Length - 1];
			bool isCollectSpecail = false;
			M_ItemColor ItemColor = m_item.GetComponent<ItemManager>().m_Color;
			// Converts the local end point to grid indexes. Example: x = -2·UnitScale gives column
			// 2.
			int PosX = Mathf.RoundToInt(finalPos.x / UnitScale + 4);
			int PosY = Mathf.RoundToInt(finalPos.y / UnitScale + 4);
			// A collectible that ends on a drop point is not written into ItemPool, and droping
			// receives the flag.
			if (checkSpecailDrop(new Vector2(PosX, PosY)))
			{
				if (ItemColor == M_ItemColor.Color_CookieDog || ItemColor == M_ItemColor.Color_specail || ItemColor == M_ItemColor.Color_CookieClown || ItemColor == M_ItemColor.Color_specail_Pos1 || ItemColor == M_ItemColor.Color_specail_Pos2 || ItemColor == M_ItemColor.Color_specail_Pos3)
				{
					if (m_item.GetComponent<ItemManager>().ItemType == M_ItemType.Specail || m_item.GetComponent<ItemManager>().ItemType == M_ItemType.CookieClown || m_item.GetComponent<ItemManager>().ItemType == M_ItemType.CookieDog)
					{
						isCollectSpecail = true;
					}
				}
			}
			if (!isCollectSpecail)
			{
				// The landing cell is filled now, before the animation, so scans that follow treat
				// it as occupied.
				ItemPool[PosX, PosY] = m_item;
				// A dog also marks the floor of the cell to its right.
				if (m_item.GetComponent<ItemManager>().ItemType == M_ItemType.CookieDog)
				{
					//------------饼干狗，占位置
					FloorPool[PosX + 1, PosY].setState_Upper(M_SquareState.CookieDog);
					FloorPool[PosX, PosY].setState_Upper(M_SquareState.CookieDog);
				}

			}
			M_Functions.SetItemLayer(m_item, Mathf.RoundToInt(finalPos.y / UnitScale + 4));//设置图层，这是一个简陋的透明度关系
			if (waitTime > 0f)
			{
				// The delayed call uses its own copy of the path.
				Vector3[] path = new Vector3[m_movePath.Length];
				for (int i = 0, count = m_movePath.Length; i < count; i++)
				{
					path[i] = m_movePath[i];
				}
				Common_Expand.delayCall(this, () =>
				 {
					 // The item may be destroyed during the delay.
					 if (m_item == null) { return; }
					 m_item.GetComponent<ItemManager>().droping(path, isCollectSpecail);
				 }, waitTime);

			}
			else
			{
				m_item.GetComponent<ItemManager>().droping(m_movePath, isCollectSpecail);
			}
		}
	}
	public bool checkSpecailDrop(Vector2 m_pos)
	{
		// True when m_DropPoses contains the position; an empty list gives false.
		for (int i = 0; i < m_DropPoses.Count; i++)
		{
			if (m_DropPoses.Contains(m_pos))
			{
				return true;
			}
		}
		return false;
	}
	public IEnumerator MultyItemDrop2(GameObject m_item, Vector2 m_pos, Vector3[] m_movePath, float time)
	{
		//向上移动伸展
		Vector3 finalPos = m_movePath[0];
		// The landing cell is taken from the first path point, and a null item clears that cell.
		ItemPool[Mathf.RoundToInt(finalPos.x / UnitScale + 4), Mathf.RoundToInt(finalPos.y / UnitScale + 4)] = m_item;
		explosionCount--;
		if (m_item != null)
		{
			Vector3 m_LocalPosition = m_item.transform.localPosition;
			float posZ = -9 + Mathf.RoundToInt(finalPos.y / UnitScale + 4);
			m_pos -= Vector2.one * 4;
			int moveStep = Mathf.RoundToInt(finalPos.y / UnitScale + 4 - m_pos.y);
			m_pos.y += moveStep;
			time *= 1.6f;
			// Example: time 0.5 becomes 0.8, and with moveStep 3 moveTime is 0.8 × (0.5 − 1/6) × 3
			// = 0.8.
			float moveTime = time * (0.5f - 0.5f * moveStep / 9) * 3;
			m_item.transform.DOLocalMove(new Vector3(m_item.transform.localPosition.x, m_item.transform.localPosition.y, posZ), moveTime * 0.05f).SetEase(Ease.OutSine);
			m_item.transform.DOScale(1f, moveTime).SetEase(Ease.InSine);
			yield return new WaitForSeconds(moveTime * 0.05f);
			// Each wait is followed by a null check, because the item can be cleared while it is
			// moving.
			if (m_item == null) { yield break; }
			m_item.GetComponent<ItemManager>().DropingStart(3);
			m_item.transform.DOLocalMove(new Vector3(finalPos.x, finalPos.y, posZ), moveTime).SetEase(Ease.InSine);
			yield return new WaitForSeconds(moveTime * 0.5f);

			if (m_item == null) { yield break; }
			yield return new WaitForSeconds(moveTime * 0.5f);

			//掉落
			if (m_item != null)
			{
				m_item.GetComponent<ItemManager>().PunchDropNew();

			}
			yield return new WaitForSeconds(0.12f);
		}
		else
		{//八爆时剩余了最后一个
			explosionCount--;
		}
	}
	public IEnumerator MultyItemDrop(GameObject m_item, Vector2 m_pos, ArrayList m_movePath, float time)
	{
		Transform m_ItemTransform = m_item != null ? m_item.transform : null;
		Vector2 finalPos = m_pos;
		// The first path entry is the vertical offset, which GetMovePath makes negative.
		finalPos.y += (int)m_movePath[0];
		ItemPool[Mathf.RoundToInt(finalPos.x), Mathf.RoundToInt(finalPos.y)] = m_item;

		if (m_item != null)
		{
			Vector3 m_LocalPosition = m_ItemTransform.localPosition;
			m_LocalPosition.z = -9 + Mathf.RoundToInt(finalPos.y);
			m_ItemTransform.localPosition = m_LocalPosition;
			m_pos -= Vector2.one * 4;
			int moveStep = (int)m_movePath[0];
			m_pos.y += moveStep;
			// A negative moveStep lengthens the fall. Example: time 0.4 and moveStep -3 give about
			// 0.267, and the fall uses twice that.
			float moveTime = time * (0.5f - 0.5f * moveStep / 9);
			m_ItemTransform.DOMoveY(m_item.transform.localPosition.y + 80f, time * 0.6f).SetEase(Ease.OutSine);
			m_ItemTransform.DOScale(2f, time * 0.6f).SetEase(Ease.OutSine);
			yield return new WaitForSeconds(time * 0.6f);
			m_ItemTransform.DOMoveY(Mathf.RoundToInt(m_pos.y) * UnitScale, moveTime * 2).SetEase(Ease.InExpo);
			m_ItemTransform.DOScale(1f, moveTime * 2).SetEase(Ease.InExpo);
			//---------------触发完前面的单消伸缩物体，就被其他消除包含了
			yield return new WaitForSeconds(moveTime * 2);
			// Lowered once the item has landed, before the final punch.
			explosionCount--;
			m_ItemTransform.DOPunchPosition(m_ItemTransform.position + Vector3.up * 200, time * 2f, 10, 1f, false);
			yield return new WaitForSeconds(time * 2);
		}
		else
		{//八爆时剩余了最后一个
			explosionCount--;
		}
	}

	/// <summary>
	/// Builds a path of integers. A vertical offset (negative or zero) is followed by a column
	/// shift of -1 or 1 for each slide, and a final vertical offset may end the list. Nothing free
	/// below gives an empty list.
	/// </summary>
	public ArrayList GetMovePath(int x, int y, bool isSolo)
	{
		ArrayList m_movePath = new ArrayList();
		int offset = 0;
		for (int i = y - 1; i >= 0; i--)
		{
			if (ItemPool[x, i] == null && FloorPool[x, i].CanMove)
			{
				// Each empty movable cell adds one row of fall, and reaching row 0 records the
				// offset.
				offset--;
				if (i == 0)
				{
					m_movePath.Add(offset);
				}

			}
			else if (!isSolo)
			{
				// When blocked and isSolo is false, the item slides diagonally, trying left before
				// right. The blocked row becomes the entry row in the new column, and the offset
				// restarts at 0.
				if (x > 0 && ItemPool[x - 1, i] == null && FloorPool[x - 1, i].CanMove && checkCanSlip(x - 1, i, true))
				{
					x--;
					m_movePath.Add(offset);
					m_movePath.Add(-1);
					offset = 0;
				}
				else if (x < 8 && ItemPool[x + 1, i] == null && FloorPool[x + 1, i].CanMove && checkCanSlip(x + 1, i, false))
				{
					x++;
					m_movePath.Add(offset);
					m_movePath.Add(1);
					offset = 0;
				}
				else
				{
					// A zero offset is not recorded, so an item with no room below and no slide
					// gets an empty path.
					if (offset < 0)
					{
						m_movePath.Add(offset);
					}
					break;
				}
			}
			else
			{
				if (offset < 0)
				{
					m_movePath.Add(offset);
				}
				break;
			}
		}
		return m_movePath;
	}
}
