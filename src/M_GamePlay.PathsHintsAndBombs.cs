/*
 * Computes drop paths, refills columns, drives move hints and board reshuffles, and runs the
 * board-wide clears (magic bottle, color bomb, macaroon and color-bomb counters, end-of-level
 * harvest) for a 9×9 grid. Pieces are held in ItemPool and floor cells in FloorPool, both indexed
 * [column, row] with row 0 at the bottom. Every local position is derived as (cell − 4) ×
 * UnitScale, so cell (4, 4) sits at the origin. Clears mark cells in m_wholeMarch, queue
 * [position, item] pairs in m_CleanItems, and remove pieces after delays through coroutines or
 * delayCall. They finish by setting m_gameState to waitToCreateNew with waitTime 0, while hint and
 * empty-cell checks also only set m_gameState and timers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;

public partial class M_GamePlay : MonoBehaviour
{
	/// <summary>
	/// Traces the fall of the piece at (x, y) row by row. It goes straight down when the cell below
	/// is free and, unless isSolo, slides diagonally into column x − 1 or else x + 1 when
	/// checkCanSlip allows. Only the corner points and the final cell are returned, not every cell
	/// passed. A start at y = 0, or a first step that fails, gives an empty array.
	/// </summary>
	public Vector3[] GetMovePath2(int x, int y, bool isSolo = false)
	{
		ArrayList arrayList = new ArrayList();
		int lastDirection = 0;
		int runLength = 0;
		for (int i = y - 1; i >= 0; i--)
		{
			if (this.ItemPool[x, i] == null && this.FloorPool[x, i].CanMove)
			{
				// lastDirection holds the last direction (0 down, 1 left, 2 right), and runLength
				// goes negative once the piece has moved. The first move, or another move the
				// same way, only extends the run. A change of direction first records the corner
				// cell at row i + 1.
				if (lastDirection == 0 || runLength == 0)
				{
					runLength--;
				}
				else if (runLength < 0)
				{
					arrayList.Add(new Vector3((float)x, (float)(i + 1), 0f));
					runLength = -1;
				}
				lastDirection = 0;
				if (i == 0)
				{
					arrayList.Add(new Vector3((float)x, (float)i, 0f));
				}
			}
			else if (!isSolo)
			{
				// Left is tried before right, so a piece that could slip either way goes left; x >
				// 0 and x < 8 keep the side column inside the grid.
				if (x > 0 && this.ItemPool[x - 1, i] == null && this.FloorPool[x - 1, i].CanMove && this.checkCanSlip(x - 1, i, true))
				{
					if (lastDirection == 1 || runLength == 0)
					{
						runLength--;
					}
					else if (runLength < 0)
					{
						arrayList.Add(new Vector3((float)x, (float)(i + 1), 0f));
						runLength = -1;
					}
					lastDirection = 1;
					x--;
					if (i == 0)
					{
						arrayList.Add(new Vector3((float)x, (float)i, 0f));
					}
				}
				else if (x < 8 && this.ItemPool[x + 1, i] == null && this.FloorPool[x + 1, i].CanMove && this.checkCanSlip(x + 1, i, false))
				{
					if (lastDirection == 2 || runLength == 0)
					{
						runLength--;
					}
					else if (runLength < 0)
					{
						arrayList.Add(new Vector3((float)x, (float)(i + 1), 0f));
						runLength = -1;
					}
					lastDirection = 2;
					x++;
					if (i == 0)
					{
						arrayList.Add(new Vector3((float)x, (float)i, 0f));
					}
				}
				else
				{
					// The piece is blocked here, so the path ends at the last cell reached. If
					// even the first step failed, runLength is still 0 and the path is empty.
					if (runLength < 0)
					{
						arrayList.Add(new Vector3((float)x, (float)(i + 1), 0f));
					}
					break;
				}
			}
			else
			{
				if (runLength < 0)
				{
					arrayList.Add(new Vector3((float)x, (float)(i + 1), 0f));
				}
				break;
			}
		}
		Vector3[] array = new Vector3[arrayList.Count];
		for (int j = 0; j < arrayList.Count; j++)
		{
			// Grid-to-local conversion: with UnitScale 2, cell (6, 1) becomes ((6 − 4) × 2, (1 −
			// 4) × 2) = (4, −6).
			array[j] = ((Vector3)arrayList[j] - new Vector3(1f, 1f, 0f) * 4f) * this.UnitScale;
		}
		return array;
	}

	/// <summary>
	/// Drop path for a piece two columns wide on columns x and x + 1, so x must be at most 7. Free
	/// cells are counted in each column until a blocked floor appears in either one, and the
	/// smaller count becomes the fall length. The result holds one point per row, from y − 1
	/// downward.
	/// </summary>
	public Vector3[] GetCookieDogDropPath(int x, int y)
	{
		ArrayList arrayList = new ArrayList();
		int dropLength = 0;
		int freeRight = 0;
		for (int i = y - 1; i >= 0; i--)
		{
			if (this.FloorPool[x, i].isBlocked || this.FloorPool[x + 1, i].isBlocked)
			{
				break;
			}
			if (this.ItemPool[x, i] == null && this.FloorPool[x, i].CanMove)
			{
				dropLength++;
			}
			if (this.ItemPool[x + 1, i] == null && this.FloorPool[x + 1, i].CanMove)
			{
				freeRight++;
			}
		}
		// For example, 3 free cells under column x and 2 under x + 1 give dropLength 2 and the
		// points (x, y − 1) and (x, y − 2).
		if (freeRight < dropLength)
		{
			dropLength = freeRight;
		}
		for (int j = 1; j <= dropLength; j++)
		{
			arrayList.Add(new Vector3((float)x, (float)(y - j), 0f));
		}
		Vector3[] array = new Vector3[arrayList.Count];
		for (int k = 0; k < arrayList.Count; k++)
		{
			// Same grid-to-local conversion as in GetMovePath2.
			array[k] = ((Vector3)arrayList[k] - new Vector3(1f, 1f, 0f) * 4f) * this.UnitScale;
		}
		return array;
	}

	/// <summary>
	/// Decides whether a sideways slide into (x, y) is allowed by looking up that column from y + 1
	/// to ColumnTopLine[x]. Reaching a blocked floor first allows it. Reaching an item-machine
	/// position or a piece on a movable floor first forbids it, and so does reaching the top line
	/// with neither found.
	/// </summary>
	private bool checkCanSlip(int x, int y, bool isFromRight)
	{
		int num = 1;
		if (!isFromRight)
		{
			num = -1;
		}
		for (int i = 1; y + i <= this.m_leveManager.ColumnTopLine[x]; i++)
		{
			if (this.Level_ItemMachinePoses.Contains(new Vector2((float)x, (float)(y + i))))
			{
				return false;
			}
			if (this.FloorPool[x, y + i].isBlocked)
			{
				return true;
			}
			if (this.ItemPool[x, y + i] != null && this.FloorPool[x, y + i].CanMove)
			{
				return false;
			}
		}
		return false;
	}

	/// <summary>
	/// Coroutine refilling column i from the bottom row up. newItemCount counts the m_wholeMarch
	/// cells met so far, and once it is above zero every later movable row is filled from the cell
	/// newItemCount rows higher. The surviving piece there is moved down; if none is there, or that
	/// row is past 8, a random piece is spawned.
	/// </summary>
	private IEnumerator createNewColumnItems(int i, float columnDelay)
	{
		// One random factor per call scales both the spawn gap and the move time, so columns
		// refilled together do not move in lockstep.
		float temp = UnityEngine.Random.Range(0.9f, 1.1f);
		float delayTime = temp * columnDelay;
		float moveTime = temp * 0.4f;
		float m_CheckTime = 0f;
		int newItemCount = 0;
		ArrayList m_newItems = new ArrayList();
		int j = 0;
		while (j < 9)
		{
			if (newItemCount > 0 || this.ItemPool[i, j] == null)
			{
				if (this.FloorPool[i, j].CanMove)
				{
					while (j + newItemCount < 9 && this.m_wholeMarch.Contains(new Vector2((float)i, (float)(j + newItemCount))))
					{
						newItemCount++;
					}
					if (j + newItemCount < 9 && this.ItemPool[i, j + newItemCount] != null && this.FloorPool[i, j + newItemCount].CanMove)
					{
						base.StartCoroutine(this.MoveTo(this.ItemPool[i, j + newItemCount], new Vector2(((float)i - 4f) * this.UnitScale, ((float)j - 4f) * this.UnitScale), moveTime * 0.4f));
					}
					else
					{
						GameObject m_newItem = UnityEngine.Object.Instantiate<GameObject>(this.m_leveManager.RandomItem(), Vector3.zero, Quaternion.identity);
						m_newItem.transform.parent = this.m_transform;
						// Lower target rows fall farther and get longer moves: j = 0 gives 1.0 of
						// moveTime and j = 8 gives 0.2.
						float dropDistance = ((float)(10 - j) * 1f) / 10f;
						// New pieces start at grid row 9, one row above the top row, and fall to
						// row j.
						m_newItem.transform.localPosition = new Vector2(((float)i - 4f) * this.UnitScale, 5f * this.UnitScale);
						MyDotweenAdd.FadeFrom(m_newItem, 0f, moveTime * dropDistance * 0.6f, Ease.InSine);
						base.StartCoroutine(this.MoveTo(m_newItem, new Vector2(((float)i - 4f) * this.UnitScale, ((float)j - 4f) * this.UnitScale), moveTime * dropDistance));
						// Only spawns wait, delayTime × 6 each; moves of existing pieces start
						// without a pause.
						yield return new WaitForSeconds(delayTime * 6f);
					}
				}
			}
			j++;
		}
		yield break;
	}

	/// <summary>
	/// Snaps every piece back to its grid position with no rotation and unit scale, undoing any
	/// tween offsets.
	/// </summary>
	private void resetPosition()
	{
		for (int i = 0; i < 9; i++)
		{
			for (int j = 0; j < 9; j++)
			{
				GameObject item = this.ItemPool[i, j];
				if (item != null)
				{
					Transform itemTransform = item.transform;
					itemTransform.localPosition = new Vector2(((float)i - 4f) * this.UnitScale, ((float)j - 4f) * this.UnitScale);
					itemTransform.localRotation = Quaternion.identity;
					itemTransform.localScale = Vector3.one;
				}
			}
		}
	}

	private void hintNextMove()
	{
		ArrayList arrayList = this.m_marchManager.findNextMove();
		// Fewer than two pieces from findNextMove is treated as no possible move, so the board is
		// reshuffled instead of hinted.
		if (arrayList.Count < 2)
		{
			this.isReadyToHint = false;
			this.m_gameState = M_GameState.waitToReset;
			LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.ResetMap);
			base.StartCoroutine(this.m_moveEffectManager.ResetAllItemsPosition());
			this.isResetAllItems = true;
		}
		else
		{
			// Sets the gap before the next hint to 3 seconds and highlights each piece of the
			// found move.
			this.HintIntervalTime = 3f;
			for (int i = 0; i < arrayList.Count; i++)
			{
				((GameObject)arrayList[i]).GetComponent<ItemManager>().hint();
			}
		}
	}

	private void stopHintAnimation()
	{
		for (int i = 0; i < 9; i++)
		{
			for (int j = 0; j < 9; j++)
			{
				GameObject item = this.ItemPool[i, j];
				if (item != null)
				{
					this.ItemPool[i, j].GetComponent<ItemManager>().stopAnimaiton();
				}
			}
		}
	}

	/// <summary>
	/// Same test as hintNextMove, but on success it only arms the hint countdown from HintTime
	/// instead of showing the hint now.
	/// </summary>
	private void checkNextMove()
	{
		if (this.m_marchManager.findNextMove().Count > 1)
		{
			this.isReadyToHint = true;
			this.waitHintTime = this.HintTime;
		}
		else
		{
			this.isReadyToHint = false;
			this.m_gameState = M_GameState.waitToReset;
			LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.ResetMap);
			base.StartCoroutine(this.m_moveEffectManager.ResetAllItemsPosition());
			this.isResetAllItems = true;
		}
	}

	/// <summary>
	/// Scans from the top row down and left to right within a row, firing each pending
	/// multi-explosion with a 0.1–0.35 s pause after each. explosionCount is raised per explosion
	/// here and not lowered in this method.
	/// </summary>
	private IEnumerator CleanMultyItems()
	{
		for (int j = 8; j >= 0; j--)
		{
			for (int i = 0; i < 9; i++)
			{
				if (this.m_marchManager.checkMultyExplosion(this.ItemPool[i, j], new Vector2((float)i, (float)j)).Count > 0)
				{
					this.explosionCount++;
					this.doMultyExplosion();
					yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f, 0.35f));
				}
			}
		}
		yield break;
	}

	/// <summary>
	/// End-of-level conversion of leftover steps. Every normal piece on a movable floor is a
	/// candidate, and each remaining step picks one at random and starts createHarvestFx from the
	/// step counter to it.
	/// </summary>
	private IEnumerator HarvestStepChange(int origCount)
	{
		ArrayList m_targets = new ArrayList();
		for (int k = 0; k < 9; k++)
		{
			for (int l = 0; l < 9; l++)
			{
				if (this.ItemPool[k, l] != null && this.ItemPool[k, l].GetComponent<ItemManager>().ItemType == M_ItemType.Normal && this.FloorPool[k, l].CanMove)
				{
					m_targets.Add(new Vector2((float)k, (float)l));
				}
			}
		}
		int totalSteps = this.m_leveManager.getSteps();
		// Spreads the effects over _maxEndLightlingTime but never more than 0.3 s apart: 6 s over
		// 10 steps gives 0.6, capped to 0.3, while 6 s over 40 steps gives 0.15.
		float fxInv = Vals.Inst._maxEndLightlingTime / (float)totalSteps;
		if (fxInv > 0.3f)
		{
			fxInv = 0.3f;
		}
		int maxItems = 80;
		int stepLeft = totalSteps;
		// Runs from origCount up to 80 iterations and stops once getSteps reaches zero. moveOnce
		// is called on every iteration, including those that only yield a frame because no
		// candidates remain.
		for (int i = origCount; i < maxItems; i++)
		{
			if (this.m_leveManager.getSteps() <= 0)
			{
				break;
			}
			if (m_targets.Count < 1)
			{
				yield return 0;
			}
			else
			{
				stepLeft--;
				int x = M_Functions.RandomInt(m_targets.Count);
				Vector2 m_pos = (Vector2)m_targets[x];
				// Removing the chosen cell keeps any piece from being targeted twice.
				m_targets.RemoveAt(x);
				Vector2 localPosition = this.m_leveManager.m_UIHeadManager.m_StepPos;
				Vector2 temp = (m_pos - Vector2.one * 4f) * this.UnitScale - localPosition;
				GameObject item = this.ItemPool[(int)m_pos.x, (int)m_pos.y];
				base.StartCoroutine(this.createHarvestFx(localPosition, item, m_pos, 1001, true, (int)m_pos.x, (int)m_pos.y));
				yield return new WaitForSeconds(fxInv);
			}
			this.m_leveManager.moveOnce();
		}
		this.HarvestOrigCount = 0;
		yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f, 0.3f));
		// Hands the board back to be checked after 0.15 s.
		this.m_gameState = M_GameState.waitToCheck;
		this.waitTime = 0.15f;
		yield break;
	}

	/// <summary>
	/// Drops every position in the 5×5 square centred on m_pos from m_targets, changing the passed
	/// list in place and returning it; for (4, 4) that is cells (2..6, 2..6). ArrayList.Remove
	/// ignores values not in the list.
	/// </summary>
	private ArrayList tryRemoveAround(ArrayList m_targets, Vector2 m_pos)
	{
		for (int i = -2; i < 3; i++)
		{
			for (int j = -2; j < 3; j++)
			{
				try
				{
					m_targets.Remove(new Vector2(m_pos.x + (float)i, m_pos.y + (float)j));
				}
				catch
				{
				}
			}
		}
		return m_targets;
	}

	/// <summary>
	/// Saves the level score under the current map level before showing the victory popup.
	/// </summary>
	public void StartPopupVictory()
	{
		M_GameData.SetLevelScore(M_GameData.getMapLevel(), this.m_leveManager.m_scoreInLevel);
		UnityEngine.Object.Instantiate<GameObject>(this.m_PopupCanvas_Victory, Vector2.zero, Quaternion.identity);
		this._uiHandler.VictoryShow();
	}

	private void callBack(string result)
	{
		GameObject gameObject = GameObject.FindGameObjectWithTag("ChallengeLevel");
	}

	/// <summary>
	/// Destroys stray item objects: each object tagged Items that is not in ItemPool goes, unless
	/// it is a Specail piece or is listed in flyItems. Each match is removed from the pool list, so
	/// one pool entry matches only once.
	/// </summary>
	private void CheckTags()
	{
		GameObject[] gameObjects = GameObject.FindGameObjectsWithTag("Items");
		ArrayList arrayList = new ArrayList();
		for (int i = 0; i < 9; i++)
		{
			for (int j = 0; j < 9; j++)
			{
				if (this.ItemPool[i, j] != null)
				{
					arrayList.Add(this.ItemPool[i, j]);
				}
			}
		}
		for (int k = 0; k < gameObjects.Length; k++)
		{
			if (arrayList.Contains(gameObjects[k]))
			{
				arrayList.Remove(gameObjects[k]);
			}
			else if (gameObjects[k].GetComponent<ItemManager>().ItemType != M_ItemType.Specail && !this.flyItems.Contains(gameObjects[k]))
			{
				UnityEngine.Object.Destroy(gameObjects[k]);
			}
		}
	}

	/// <summary>
	/// Waits to the end of the current frame before picking the growth cell, so ItemPool is read
	/// after everything else in that frame has run.
	/// </summary>
	private IEnumerator InitGrowPos()
	{
		yield return new WaitForEndOfFrame();
		this.initGrowPos();
		yield break;
	}

	/// <summary>
	/// Marks one floor cell under a normal piece for growth, trying a random cell first.
	/// </summary>
	private void initGrowPos()
	{
		int x = M_Functions.RandomInt(9);
		int y = M_Functions.RandomInt(9);
		if (this.ItemPool[x, y] != null && this.ItemPool[x, y].GetComponent<ItemManager>().ItemType == M_ItemType.Normal)
		{
			this.FloorPool[x, y].setModGrow();
		}
		else
		{
			// Fallback scan with offsets 1 to 8 on each axis, wrapping with modulo 9; for x = 7,
			// offset 3 reaches column 1. It stops at the first normal piece and marks nothing if
			// none is found.
			for (int i = 1; (x + i) % 9 != x; i++)
			{
				for (int j = 1; (y + j) % 9 != y; j++)
				{
					if (this.ItemPool[(x + i) % 9, (y + j) % 9] != null && this.ItemPool[(x + i) % 9, (y + j) % 9].GetComponent<ItemManager>().ItemType == M_ItemType.Normal)
					{
						this.FloorPool[(x + i) % 9, (y + j) % 9].setModGrow();
						return;
					}
				}
			}
		}
	}

	/// <summary>
	/// Schedules a board check 0.4 s later, using a DOTween tween on a local float only as a timer.
	/// If the game is still playing then, any movable cell without a piece switches the state to
	/// waitToCreateNew; otherwise isCheckedPlaying is cleared.
	/// </summary>
	private void CheckeEmpty()
	{
		this.isCheckedPlaying = true;
		float timer = 0f;
		DOTween.To(() => timer, delegate(float x)
		{
			timer = x;
		}, 1f, 0.4f).OnComplete(delegate
		{
			if (this.m_gameState == M_GameState.playing)
			{
				Debug.Log("检查空白@" + Time.time);
				for (int i = 0; i < 9; i++)
				{
					for (int j = 0; j < 9; j++)
					{
						if (this.FloorPool[i, j].CanMove && this.ItemPool[i, j] == null)
						{
							this.m_gameState = M_GameState.waitToCreateNew;
							this.waitTime = 0f;
						}
					}
				}
			}
			else
			{
				this.isCheckedPlaying = false;
			}
		});
	}

	/// <summary>
	/// Magic bottle: queues every piece not already matched or exploding for a staggered clean,
	/// marks its cell in m_wholeMarch so other passes skip it, and schedules WaitClean. The
	/// explosionCount increment here is undone by WaitClean.
	/// </summary>
	public void magicBottleClean()
	{
		this.m_leveManager.m_MagicBottleInGame--;
		this.explosionCount++;
		for (int i = 0; i < 9; i++)
		{
			for (int j = 0; j < 9; j++)
			{
				// The outer loop is the row i and the inner the column j, so pieces are queued row
				// by row from the bottom.
				if (this.ItemPool[j, i] != null && !this.m_MultyExplosionMarch.Contains(new Vector2((float)j, (float)i)) && !this.m_wholeMarch.Contains(new Vector2((float)j, (float)i)) && !this.m_CleanItems.Contains(this.ItemPool[j, i]))
				{
					ArrayList arrayList = new ArrayList();
					this.m_wholeMarch.Add(new Vector2((float)j, (float)i));
					arrayList.Add(new Vector2((float)j, (float)i));
					arrayList.Add(this.ItemPool[j, i]);
					this.m_CleanItems.Add(arrayList);
					base.StartCoroutine(this._DoAClean(arrayList));
					// The matching pieces (types below Specail) get the lightning loop.
					if (this.ItemPool[j, i].GetComponent<ItemManager>().ItemType < M_ItemType.Specail)
					{
						GameObject lightning = UnityEngine.Object.Instantiate<GameObject>(this.m_lightning, Vector2.zero, Quaternion.identity);
						lightning.transform.parent = this.ItemPool[j, i].transform;
						lightning.transform.localPosition = Vector2.zero;
						lightning.GetComponent<SkeletonAnimation>().state.SetAnimation(1, M_Functions.AniamtionAction.putong_xunhuan_5, true);
					}
				}
			}
		}
		base.StartCoroutine(this.WaitClean());
	}

	private IEnumerator WaitClean()
	{
		// 0.6 s outlasts the largest random delay in _DoAClean, which is 0.5 s.
		yield return new WaitForSeconds(0.6f);
		this.explosionCount--;
		this.m_gameState = M_GameState.waitToCreateNew;
		this.waitTime = 0f;
		this.isDoMagicBottleChean = false;
		this.m_CleanItems.Clear();
		yield break;
	}

	/// <summary>
	/// Removes one queued piece after a random 0–0.5 s delay, which staggers the magic-bottle
	/// clear.
	/// </summary>
	private IEnumerator _DoAClean(ArrayList m_itemPair)
	{
		GameObject m_item = (GameObject)m_itemPair[1];
		Vector2 m_pos = (Vector2)m_itemPair[0];
		yield return new WaitForSeconds(UnityEngine.Random.Range(0f, 0.5f));
		// The piece may have been destroyed during the wait, in which case Unity's null test fails
		// and nothing happens.
		if (m_item != null)
		{
			M_ItemType itemType = m_item.GetComponent<ItemManager>().ItemType;
			if (itemType < M_ItemType.Specail)
			{
				ScoreManager.Instance.addCombos();
				int factor = 1;
				// Pieces right of centre (columns 5–8) get factor −1 and the rest +1, which is
				// passed to removeItem.
				if (m_pos.x > 4.5f)
				{
					factor = -1;
				}
				m_item.GetComponent<ItemManager>().StopFiveMarchDance();
				// When tryCleanLock returns true, the piece is not removed.
				if (m_item != null && !this.m_moveEffectManager.tryCleanLock(m_pos))
				{
					this.m_moveEffectManager.removeItem(m_item, m_pos, factor, false, false);
					// Only Normal pieces free their ItemPool cell here.
					if (m_item.GetComponent<ItemManager>().ItemType == M_ItemType.Normal)
					{
						this.ItemPool[(int)m_pos.x, (int)m_pos.y] = null;
					}
				}
			}
		}
		yield break;
	}

	/// <summary>
	/// Applies one hit to each macaroon whose Destroy_PosList contains any cleared position in
	/// Pairs, where each entry is an ArrayList with its position first. A macaroon takes at most
	/// one hit per call.
	/// </summary>
	public void CheckMacaroonClean(ArrayList Pairs, bool isColorBomb = false)
	{
		// Outside a color bomb, checkedMacaroon is emptied on each call. During a color bomb it
		// keeps growing, so a macaroon is hit at most once across all calls made for that bomb.
		if (this.checkedMacaroon.Count > 0 && !isColorBomb)
		{
			this.checkedMacaroon.Clear();
		}
		int i = this.m_Macaroons.Count;
		// Walks the list backwards so RemoveAt(i) does not skip the next macaroon.
		while (i > 0)
		{
			i--;
			if (isColorBomb && this.checkedMacaroon.Contains(this.m_Macaroons[i]))
			{
				continue;
			}
			for (int j = 0, count = Pairs.Count; j < count; j++)
			{
				ArrayList arrayList = (ArrayList)Pairs[j];
				Vector2 vector = (Vector2)arrayList[0];
				if (this.m_Macaroons[i].Destroy_PosList.Contains(vector))
				{
					if (isColorBomb)
					{
						this.checkedMacaroon.Add(this.m_Macaroons[i]);
					}
					this.m_Macaroons[i].m_Manager.CleanMacaroon();
					if (this.m_Macaroons[i].LeftCount < 1)
					{
						this.taskSystem.AddDataInBuffer(ElementType.mushroom, 1);
						// A finished macaroon covers a 2×2 block with its bottom-left at
						// Macaroon_PosX, Macaroon_PosY, and all four floor cells go back to
						// Normal.
						int macaroon_PosX = this.m_Macaroons[i].Macaroon_PosX;
						int macaroon_PosY = this.m_Macaroons[i].Macaroon_PosY;
						this.FloorPool[macaroon_PosX, macaroon_PosY].setState_Upper(M_SquareState.Normal);
						this.FloorPool[macaroon_PosX + 1, macaroon_PosY].setState_Upper(M_SquareState.Normal);
						this.FloorPool[macaroon_PosX, macaroon_PosY + 1].setState_Upper(M_SquareState.Normal);
						this.FloorPool[macaroon_PosX + 1, macaroon_PosY + 1].setState_Upper(M_SquareState.Normal);
						this.m_Macaroons.RemoveAt(i);
					}
					break;
				}
			}
		}
	}

	/// <summary>
	/// Each color bomb keeps one slot per color in ColorLefts. The first slot of the cleared color
	/// is emptied, and ColorCount drops by one, when any cleared position lies in the bomb's
	/// Destroy_PosList; a bomb loses at most one slot per call. For example, slots [Red, Red, Blue]
	/// with count 3 and a red clear in range leave [Null, Red, Blue] with count 2.
	/// </summary>
	public void CheckBombColorClean(List<Vector2> poses, M_ItemColor color)
	{
		for (int i = 0, count = this.m_ColorBombs.Count; i < count; i++)
		{
			for (int j = 0; j < this.m_ColorBombs[i].ColorLefts.Length; j++)
			{
				if (this.m_ColorBombs[i].ColorLefts[j] == color)
				{
					bool flag = false;
					for (int k = 0; k < poses.Count; k++)
					{
						if (this.m_ColorBombs[i].Destroy_PosList.Contains(poses[k]))
						{
							this.m_ColorBombs[i].ColorLefts[j] = M_ItemColor.Color_Null;
							this.m_ColorBombs[i].ColorCount--;
							flag = true;
							if (this.m_ColorBombs[i].ColorCount < 1)
							{
								// When the last slot empties, the task is credited and the bomb is
								// added to m_BombStartList only if not already there.
								SG_TaskManager.GetInstance().AddData(SG_TaskDataType.Collect_Color_Bomb, 1, false);
								if (!this.m_BombStartList.Contains(this.m_ColorBombs[i]))
								{
									this.m_BombStartList.Add(this.m_ColorBombs[i]);
								}
								this.m_ColorBombs[i].Bomb_Go.GetComponent<ColorBombManager>().CleanColor(j, true);
							}
							else
							{
								this.m_ColorBombs[i].Bomb_Go.GetComponent<ColorBombManager>().CleanColor(j, false);
							}
							break;
						}
					}
					if (flag)
					{
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Fires a color bomb whose 2×2 block has its bottom-left at the rounded Pos. It frees the
	/// block's floor and queues every unmarked piece with its distance from the block centre. Each
	/// piece is then cleaned after a delay proportional to that distance, so the clear ripples
	/// outward.
	/// </summary>
	public void ColorBombStart(Vector2 Pos)
	{
		int bombX = Mathf.RoundToInt(Pos.x);
		int bombY = Mathf.RoundToInt(Pos.y);
		this.FloorPool[bombX, bombY].setState_Upper(M_SquareState.Normal);
		this.FloorPool[bombX + 1, bombY].setState_Upper(M_SquareState.Normal);
		this.FloorPool[bombX, bombY + 1].setState_Upper(M_SquareState.Normal);
		this.FloorPool[bombX + 1, bombY + 1].setState_Upper(M_SquareState.Normal);
		ArrayList checkPairs = new ArrayList();
		int num3 = 1;
		for (int i = 0; i < 9; i++)
		{
			for (int j = 0; j < 9; j++)
			{
				if (this.ItemPool[j, i] != null && !this.m_MultyExplosionMarch.Contains(new Vector2((float)j, (float)i)) && !this.m_wholeMarch.Contains(new Vector2((float)j, (float)i)) && !this.m_CleanItems.Contains(this.ItemPool[j, i]))
				{
					ArrayList cleanPair = new ArrayList();
					this.m_wholeMarch.Add(new Vector2((float)j, (float)i));
					cleanPair.Add(new Vector2((float)j, (float)i));
					cleanPair.Add(this.ItemPool[j, i]);
					num3 = Mathf.Min(M_Functions.CheckDistanceByIndex(new Vector2((float)bombX, (float)bombY), new Vector2((float)j, (float)i)), M_Functions.CheckDistanceByIndex(new Vector2((float)(bombX + 1), (float)(bombY + 1)), new Vector2((float)j, (float)i)));
					// Third entry is the distance to the block centre (bombX + 0.5, bombY + 0.5);
					// for a bomb at (3, 3), cell (7, 3) gets about 3.54.
					cleanPair.Add((new Vector2((float)bombX + 0.5f, (float)bombY + 0.5f) - new Vector2((float)j, (float)i)).magnitude);
					this.m_CleanItems.Add(cleanPair);
				}
				else if (this.FloorPool[j, i].SquareState == M_SquareState.Macaroon)
				{
					ArrayList macaroonPair = new ArrayList();
					macaroonPair.Add(new Vector2((float)j, (float)i));
					macaroonPair.Add(M_ItemType.Macaroon);
					macaroonPair.Add(M_ItemColor.Color_Null);
					if (!checkPairs.Contains(macaroonPair))
					{
						checkPairs.Add(macaroonPair);
					}
				}
			}
		}
		// checkedPairs is the same list object as m_CleanItems, not a copy.
		ArrayList checkedPairs = this.m_CleanItems;
		float longestDelay = 0f;
		float delay = 0f;
		this.m_moveEffectManager.m_wholeCheckedPos.Clear();
		int k = 0;
		int count = checkedPairs.Count;
		while (k < count)
		{
			ArrayList m_pair = (ArrayList)checkedPairs[k];
			// A distance of 3.54 gives 3.54 × 0.08 ≈ 0.28 s, jittered by ±10%.
			delay = (float)((ArrayList)checkedPairs[k])[2] * 0.08f * UnityEngine.Random.Range(0.9f, 1.1f);
			if (longestDelay < delay)
			{
				longestDelay = delay;
			}
			Common_Expand.delayCall(this, delegate
			{
				this.DoAColorBombClean(m_pair);
				Vector2 m_pos = (Vector2)m_pair[0];
				ArrayList m_checkPair = new ArrayList();
				GameObject m_item = (GameObject)m_pair[1];
				if (m_item != null)
				{
					float duration = 0.4f * UnityEngine.Random.Range(0.75f, 1.4f);
					// Knocks the piece 80 units away from the bomb plus 40 upward, while scaling
					// it to 1.6.
					Vector2 punchOffset = (m_pos - Pos).normalized * 80f + Vector2.up * 40f;
					m_item.transform.DOPunchPosition(punchOffset, duration, 1, 1f, false).SetEase(Ease.OutQuart);
					m_item.transform.DOScale(1.6f, duration).SetEase(Ease.OutSine);
					// Type and color are read now, before the wait, for the block check that
					// follows.
					M_ItemType m_type = m_item.GetComponent<ItemManager>().ItemType;
					M_ItemColor m_color = m_item.GetComponent<ItemManager>().m_Color;
					Common_Expand.delayCall(this, delegate
					{
						m_checkPair.Add(m_pos);
						m_checkPair.Add(m_type);
						m_checkPair.Add(m_color);
						if (!checkPairs.Contains(m_checkPair))
						{
							checkPairs.Add(m_checkPair);
						}
						// checkPairs is shared by all pairs and emptied after each call, so each
						// checkCleanBlock call sees only what was added since the previous one.
						this.m_moveEffectManager.checkCleanBlock(checkPairs, Pos, true);
						checkPairs.Clear();
						if (m_item != null)
						{
							m_item.transform.DOScale(1f, duration * 0.8f).SetEase(Ease.InSine);
						}
					}, duration);
				}
			}, delay);
			k++;
		}
		// ColorBombOver runs 0.6 s after the latest scheduled clean.
		Common_Expand.delayCall(this, new Action(this.ColorBombOver), longestDelay + 0.6f);
	}

	/// <summary>
	/// Same ending as WaitClean, without touching explosionCount.
	/// </summary>
	private void ColorBombOver()
	{
		this.m_gameState = M_GameState.waitToCreateNew;
		this.waitTime = 0f;
		this.isDoMagicBottleChean = false;
		this.m_CleanItems.Clear();
	}

	/// <summary>
	/// Immediate form of _DoAClean for the color bomb. It uses the same side factor, lock and
	/// ItemPool rules, but passes true as the last removeItem argument and does not stop the dance.
	/// </summary>
	private void DoAColorBombClean(ArrayList m_itemPair)
	{
		GameObject item = (GameObject)m_itemPair[1];
		Vector2 pos = (Vector2)m_itemPair[0];
		if (item != null)
		{
			M_ItemType itemType = item.GetComponent<ItemManager>().ItemType;
			if (itemType < M_ItemType.Specail)
			{
				ScoreManager.Instance.addCombos();
				int direction = 1;
				if (pos.x > 4.5f)
				{
					direction = -1;
				}
				if (item != null && !this.m_moveEffectManager.tryCleanLock(pos))
				{
					this.m_moveEffectManager.removeItem(item, pos, direction, false, true);
					if (item.GetComponent<ItemManager>().ItemType == M_ItemType.Normal)
					{
						this.ItemPool[(int)pos.x, (int)pos.y] = null;
					}
				}
			}
		}
	}

	public void OpenPopupStart()
	{
		// Opens the level-start popup for the current map level.
		GameObject popup = UnityEngine.Object.Instantiate<GameObject>(this.m_PopupCanvas_Start, Vector2.zero, Quaternion.identity);
		popup.GetComponent<LevelStartCanvasManager>().Initialize(M_GameData.getMapLevel());
	}

	/// <summary>
	/// Test-and-set guard: the first call sets isDeadBombing and returns false, and later calls
	/// return true until GameOverBombOut clears the flag.
	/// </summary>
	public bool IfIsDeadBombing()
	{
		if (this.isDeadBombing)
		{
			return true;
		}
		this.isDeadBombing = true;
		return false;
	}

	public void GameOverBombOut()
	{
		this.isDeadBombing = false;
	}
}
