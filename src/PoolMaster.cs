/*
 * Wraps one shared pool group for effect prefabs loaded from Resources under LevelRes/Effects,
 * keyed by the PoolType name. GetInstance creates a hidden persistent singleton whose Awake
 * preloads a set of pools. SpawnItem takes an instance from a registered pool, or creates a
 * one-instance pool on first use of other types, then resets per-type components and places it.
 * DespawnItem stops the item's tweens and following before returning it.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class PoolMaster : MonoBehaviour
{
	private static PoolMaster instance = null;

	public Dictionary<string, Transform> m_PoolList = new Dictionary<string, Transform>();

	/// <summary>
	/// AddComponent runs Awake at once, so the preloads are queued before the instance is returned;
	/// the object survives scene loads and is hidden and unsaved.
	/// </summary>
	public static PoolMaster GetInstance()
	{
		if (PoolMaster.instance == null)
		{
			GameObject gameObject = new GameObject("PoolMater");
			gameObject.hideFlags = HideFlags.HideAndDontSave;
			UnityEngine.Object.DontDestroyOnLoad(gameObject);
			PoolMaster.instance = gameObject.AddComponent<PoolMaster>();
		}
		return PoolMaster.instance;
	}

	private void Awake()
	{
		this.PreLoadPool(PoolType.ItemDeadEffect, 40);
		this.PreLoadPool(PoolType.FlyCookie, 40);
        this.PreLoadPool(PoolType.MultyExplosionEffect, 5);
		this.PreLoadPool(PoolType.Score_Show, 15);
		this.PreLoadPool(PoolType.SkillBall_Y, 2);
		this.PreLoadPool(PoolType.SkillBall_G, 4);
		this.PreLoadPool(PoolType.SkillBall_R, 2);
		this.PreLoadPool(PoolType.ItemCollectEffect, 10);
		this.PreLoadPool(PoolType.ItemMoveEffect, 1);
		this.PreLoadPool(PoolType.Task_Effect, 1);
		this.PreLoadPool(PoolType.Task_EffectFly, 1);
		// These types were already added above, so each call returns early in PreLoadPool.
		this.PreLoadPool(PoolType.SkillBall_G, 1);
		this.PreLoadPool(PoolType.SkillBall_R, 1);
		this.PreLoadPool(PoolType.SkillBall_Y, 1);
	}

	/// <summary>
	/// Skips PoolType.Null and names already in m_PoolList, so the first count given for a type is
	/// the one used.
	/// </summary>
	private void PreLoadPool(PoolType m_type, int count)
	{
		if (m_type == PoolType.Null)
		{
			return;
		}
		string key = m_type.ToString();
		if (this.m_PoolList.ContainsKey(key))
		{
			return;
		}
		Transform transform = Resources.Load<Transform>("LevelRes/Effects/" + key);
		this.CreatePool(transform, count);
		this.m_PoolList.Add(key, transform);
	}

	/// <summary>
	/// Each pool preloads its count within one frame with no delay, has no instance limit, persists
	/// across scene loads and keeps despawned instances.
	/// </summary>
	private void CreatePool(Transform newPrefab, int preloadCount = 1)
	{
		Dorsalin.PrefabPool prefabPool = new Dorsalin.PrefabPool();
		prefabPool.prefab = newPrefab;
		prefabPool.preloadAmount = preloadCount;
		prefabPool.preloadTime = true;
		prefabPool.preloadFrames = 1;
		prefabPool.preloadDelay = 0f;
		prefabPool.limitInstances = false;
		prefabPool.dontDestroyOnLoad = true;
		prefabPool.limitFIFO = true;
		prefabPool.cullDespawned = false;
		prefabPool.logMessages = false;
		Dorsalin.PoolManager.groups.common.CreatePool(prefabPool);
	}

	/// <summary>
	/// Returns null for PoolType.Null; otherwise the spawned instance ends at pos with rotation
	/// rotate.
	/// </summary>
	public Transform SpawnItem(PoolType m_type, Vector3 pos, Quaternion rotate)
	{
		if (m_type == PoolType.Null)
		{
			return null;
		}
		Transform transform = null;
		string text = m_type.ToString();
		if (this.m_PoolList.ContainsKey(text))
		{
			transform = Dorsalin.PoolManager.groups.common.Spawn(this.m_PoolList[text]);
			if (transform != null)
			{
				switch (m_type)
				{
                    // Pooled instances are reused, so state is reset on each spawn: explosions get
                    // sorting order 150 and unit scale, and score popups restart their display.
                    case PoolType.MultyExplosionEffect:
                        transform.GetComponent<MultyExPlosionEffect>().ResetPoolItem();
						transform.GetComponent<MeshRenderer>().sortingOrder = 150;
						transform.transform.localScale = Vector2.one;
						break;
				case PoolType.Score_Show:
					transform.GetComponent<ScoreShowManager>().ShowScore();
					break;
				case PoolType.ItemCollectEffect:
					break;
				default:
					break;
				}
				// This relies on the enum order: every type from Item_G to Item_Dragon is a normal
				// item with an ItemManager.
				if (m_type >= PoolType.Item_G && m_type <= PoolType.Item_Dragon)
				{
					transform.GetComponent<ItemManager>().ResetNormalItem();
				}
			}
		}
		else
		{
			Transform transform2 = Resources.Load<Transform>("LevelRes/Effects/" + text);
			if (transform2 != null)
			{
				this.CreatePool(transform2, 1);
				this.m_PoolList.Add(text, transform2);
			}
			if (this.m_PoolList.ContainsKey(text))
			{
				transform = Dorsalin.PoolManager.groups.common.Spawn(this.m_PoolList[text]);
			}
			else
			{
				transform = null;
			}
		}
		// These two types are initialized whichever branch produced the instance.
		if (m_type == PoolType.EggBorn)
		{
			transform.GetComponent<DragonBearManager>().InitBearEffect();
		}
		else if (m_type == PoolType.IceCreamBlast)
		{
			transform.GetComponent<IceCreamBlastEffect>().InitBlastEffect();
		}
		transform.position = pos;
		transform.rotation = rotate;
		return transform;
	}

	/// <summary>
	/// Inactive items are treated as already despawned and skipped; DOKill(false) stops tweens
	/// without jumping them to their end.
	/// </summary>
	public void DespawnItem(Transform m_item)
	{
		if (m_item == null || !m_item.gameObject.activeInHierarchy)
		{
			return;
		}
		if (m_item.GetComponent<FollowTarget>() != null)
		{
			m_item.GetComponent<FollowTarget>().enabled = false;
		}
		m_item.DOKill(false);
		Dorsalin.PoolManager.groups.common.Despawn(m_item);
	}

	public void PoolClear()
	{
		Dorsalin.PoolManager.groups.common.DespawnAll();
	}

	/// <summary>
	/// DespawnItem disables FollowTarget, so a reused item needs it enabled again here; SetTarget
	/// takes the current offset to target.
	/// </summary>
	public void SetFollowTarget(Transform m_item, Transform target)
	{
		if (m_item.GetComponent<FollowTarget>() == null)
		{
			m_item.gameObject.AddComponent<FollowTarget>().SetTarget(target);
		}
		else
		{
			m_item.GetComponent<FollowTarget>().enabled = true;
			m_item.GetComponent<FollowTarget>().SetTarget(target);
		}
	}
}
