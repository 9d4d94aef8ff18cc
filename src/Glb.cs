/*
 * Gives each MonoBehaviour type one persistent instance: it reuses one found in the scene,
 * otherwise instantiates the LevelRes prefab named after the type, and otherwise adds the
 * component to a new GameObject.
 */
using UnityEngine;

//全局节点获取
public static class Glb<T> where T : MonoBehaviour
{
	static T _glbInst;
	public static T Inst {
		get {
			if( _glbInst == null )
			{
				_glbInst = Object.FindObjectOfType<T>();
				if( _glbInst == null )
				{
					var name = typeof( T ).ToString();
					// For "A.B.Foo", last becomes 4 and the result is "Foo". With no dot, -1
					// becomes 0 and the full name is kept.
					var last = name.LastIndexOf( '.' ); //name space
					last++;//ignore .
					name = name.Substring( last, name.Length - last );
					name = "LevelRes/" + name;
					var prefab = Resources.Load<T>( name );
					if( prefab != null )
					{
						_glbInst = Object.Instantiate( prefab );
					}
				}
				if( _glbInst == null )
				{
					var name = typeof( T ).ToString();
					var go = new GameObject( name );
					_glbInst = go.AddComponent<T>();
				}
				Object.DontDestroyOnLoad( _glbInst.gameObject );
			}
			return _glbInst;
		}//get
	}//Inst
}//Glb
