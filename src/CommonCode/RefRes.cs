/*
 * Wraps a Resources path so that view assets can be loaded on demand, either synchronously through
 * loaded or asynchronously through asyncLoad callbacks. Async loads run as coroutines on one
 * lazily created RefResLoader object. Typed subclasses and KeyRef pairs give serializable forms
 * for the inspector.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CommonCode
{
	[AttributeUsage( AttributeTargets.Field )]
	public class NoLabel : System.Attribute {}

	// 提供一个可以保证将资源永留内存的组件
	public class RefResLoader : MonoBehaviour
	{
		/// <summary>
		/// Created on the first read of Loader. If Unity has destroyed it, the == null check builds
		/// a new one.
		/// </summary>
		static RefResLoader _loader;
		static RefResLoader Loader {
			get {
				if( _loader == null )
				{
					var go = new GameObject( "RefResLoader" );
					_loader = go.AddComponent<RefResLoader>();
                    GameObject.DontDestroyOnLoad(go);
				}
				return _loader;
			}//get
		}//Loader

		//保证coload链在场景切换时不会中断
		public static void load( IEnumerator co )
		{
			Loader.StartCoroutine( co );
		}//load
	}//RefResLoader

	//引用资源组件，按照指定view层的规则将其加载到内存中
	//仅用作角色，effect，音效，ui等程序运行时需要独立加载的view资源
	[Serializable]
	public class RefRes<T> : IRefRes where T : UnityEngine.Object
	{
		[SerializeField] T _res;
		[SerializeField] string _assetPath = string.Empty;
		//加载中相关
		ResourceRequest _coLoading;
		event Action<T> _onAsyncLoaded;

		public RefRes()
		{

		}//RefRes

		public RefRes( string path )
		{
			_assetPath = path;
		}

		/// <summary>
		/// 如果资源需要被引用，已到场景或display对象则会返回值
		/// </summary>
		public T loaded {
			get {
				// An empty path means no resource, so null is returned. Otherwise each read is a
				// fresh synchronous Resources.Load.
				if( _assetPath.Length == 0 )
				{
					return null;
				}
				return Resources.Load<T>( _assetPath );
			}//get
		}//loaded

		public Action<T> asyncLoad {
			set {
				if( _assetPath.Length == 0 )
				{
					return;
				}
				// Callbacks accumulate while a load is pending, and only one coroutine runs at a
				// time, so every queued callback receives the same asset.
				_onAsyncLoaded += value;
				if( _coLoading != null )
				{
					return;
				}
				RefResLoader.load( coLoading() );
			}//set
		}//asyncLoad

		public ResourceRequest asyncLoadReq {
			get {
				// Each read starts a separate request that asyncLoad does not track.
				return Resources.LoadAsync<T>( _assetPath );
			}//get
		}//asyncLoadReq

		IEnumerator coLoading()
		{
			_coLoading = Resources.LoadAsync<T>( _assetPath );
			yield return _coLoading;
			// The asset is cast with as, so a type mismatch hands callbacks null. Clearing both
			// fields afterwards lets the next asyncLoad start a new load.
			_onAsyncLoaded( _coLoading.asset as T );
			_onAsyncLoaded = null;
			_coLoading = null;
		}//coLoading

		public void loadInEditor()
		{
		}//loadInEditor

		public void unloadToPath()
		{
		}//unloadToPath

		public string getPath()
		{
			return _assetPath;
		}

	}//RefRes

	[Serializable]//obj只在编辑器下有用到，毕竟那是unity版的轻型数据库
	public class RefObject : RefRes<UnityEngine.Object>
	{
		public RefObject() {}
	}//RefObject
	[Serializable]
	public class RefGameObject : RefRes<GameObject>
	{
		public RefGameObject() { }
	}
	[Serializable]
	public class RefAudioClip : RefRes<AudioClip>
	{
		public RefAudioClip() {}
	}

	//key-val列表
	[Serializable]
	public class KeyRef<T>
	{
		public string _key;
		[NoLabel]
		public T _val;

		public KeyRef()
		{

		}//ctor
	}//KeyRef

	[Serializable]
	public class KeyRefObj : KeyRef<RefObject>
	{
		public KeyRefObj() : base() {}
	}
	[Serializable]
	public class KeyRefAudio : KeyRef<RefAudioClip>
	{
		public KeyRefAudio() : base() {}
	}
}//namespace
