// Stand-in for the Dorsalin pool manager (a third-party pooling script the game's Unity project held, not in src):
// one shared pool group "common"; spawn reuses a despawned copy of the prefab or instantiates a new one,
// despawn deactivates the copy and keeps it for the next spawn.
using System.Collections.Generic;
using UnityEngine;

namespace Dorsalin
{
	public static class PoolManager
	{
		static readonly PoolGroups _groups = new PoolGroups();

		public static PoolGroups groups { get { return _groups; } }
	}

	public class PoolGroups
	{
		readonly SpawnPool _common = new SpawnPool( "common" );

		public SpawnPool common { get { return _common; } }
	}

	// Settings of one prefab's pool and its copies.
	public class PrefabPool
	{
		public Transform prefab;
		public int preloadAmount = 1;
		public bool preloadTime;
		public int preloadFrames = 2;
		public float preloadDelay;
		public bool limitInstances;
		public bool dontDestroyOnLoad;
		public bool limitFIFO;
		public bool cullDespawned;
		public bool logMessages;

		internal readonly List<Transform> spawned = new List<Transform>();
		internal readonly List<Transform> despawned = new List<Transform>();
	}

	public class SpawnPool
	{
		readonly string _name;
		readonly List<PrefabPool> _pools = new List<PrefabPool>();
		Transform _group;

		public SpawnPool( string name )
		{
			_name = name;
		}

		// Despawned copies are kept under this object, which lives across scene loads.
		Transform Group
		{
			get
			{
				if( _group == null )
				{
					var go = new GameObject( "Pool_" + _name );
					Object.DontDestroyOnLoad( go );
					_group = go.transform;
				}
				return _group;
			}
		}

		public void CreatePool( PrefabPool p )
		{
			// Pools whose prefab is gone (a new world) are dropped.
			_pools.RemoveAll( x => x.prefab == null );
			if( p.prefab == null || Find( p.prefab ) != null )
				return;
			_pools.Add( p );
			for( int i = 0; i < p.preloadAmount; i++ )
			{
				var t = NewCopy( p );
				t.gameObject.SetActive( false );
				p.despawned.Add( t );
			}
		}

		public Transform Spawn( Transform prefab )
		{
			var p = Find( prefab );
			if( p == null )
			{
				p = new PrefabPool();
				p.prefab = prefab;
				p.preloadAmount = 0;
				CreatePool( p );
			}
			p.despawned.RemoveAll( x => x == null );
			p.spawned.RemoveAll( x => x == null );
			Transform t;
			if( p.despawned.Count > 0 )
			{
				t = p.despawned[0];
				p.despawned.RemoveAt( 0 );
				t.gameObject.SetActive( true );
			}
			else
			{
				t = NewCopy( p );
			}
			p.spawned.Add( t );
			return t;
		}

		public void Despawn( Transform t )
		{
			foreach( var p in _pools )
			{
				if( p.spawned.Remove( t ) )
				{
					t.gameObject.SetActive( false );
					t.SetParent( Group, false );
					p.despawned.Add( t );
					return;
				}
			}
		}

		public void DespawnAll()
		{
			foreach( var p in _pools )
			{
				foreach( var t in p.spawned.ToArray() )
				{
					if( t != null )
						Despawn( t );
				}
				p.spawned.Clear();
			}
		}

		PrefabPool Find( Transform prefab )
		{
			foreach( var p in _pools )
			{
				if( p.prefab == prefab )
					return p;
			}
			return null;
		}

		Transform NewCopy( PrefabPool p )
		{
			var t = Object.Instantiate( p.prefab );
			t.SetParent( Group, false );
			return t;
		}
	}
}
