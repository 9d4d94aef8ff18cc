/*
 * Provides an on-screen log. Static log calls wrap each message in a rich-text color tag, keep the
 * newest _maxLine lines in a shared queue and write them into a UI Text. The console object is
 * instantiated from the LevelRes/DebugConsole prefab only when that prefab has _isOn ticked.
 * Otherwise Con stays null, and log and clear return without doing anything.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class DebugConsole : MonoBehaviour
{
	//默认控制台为关闭，如果想开调试控制台，需要在编辑器下将这里打勾
	//然而我们并不建议在游戏版本中开启调试控制台，它不会销毁自己
	[SerializeField] bool _isOn = false;
	[SerializeField] int _maxLine = 20;
	[SerializeField] Text _log;

	static Queue<string> _logList = new Queue<string>();

	static DebugConsole _con;

	static bool _isInit = false;
	static DebugConsole Con {
		get {
			// The check normally runs once. If the prefab is missing, it throws on every access,
			// because _isInit stays false. If the prefab has _isOn off, _con stays null for good.
			if( !_isInit )
			{
				var prefab = Resources.Load<GameObject>( "LevelRes/DebugConsole" );
				if( prefab == null )
				{
					throw new UnityException( "no pfb DebugConsole" );
				}
				var dc = prefab.GetComponent<DebugConsole>();
				if( dc._isOn ) //修改源代码决定是否防止调试控制台
				{
					var go = Instantiate( prefab ) as GameObject;
					go.name = prefab.name;
					_con = go.GetComponent<DebugConsole>();
				}
				_isInit = true;
			}
			return _con;
		}
	}//Con

	void Awake()
	{
		DontDestroyOnLoad( gameObject );
	}//Awake

	public static void log( object msg, Color color = default( Color ), bool cls = false )
	{
		if( Con == null )
		{
			return;
		}

		// An omitted color is default(Color) with alpha 0, so it becomes white. Any other color
		// with alpha below 1 is also replaced by white.
		if( color.a < 1 )
		{
			color = Color.white;
		}
		//unity 颜色是0-1值，网页中的颜色是0-255值比较好理解
		//颜色在unity里别的component里都有，因为那些是用on gui写的
		var r = (int)(color.r * 255);
		var g = (int)(color.g * 255);
		var b = (int)(color.b * 255);
		var a = (int)(color.a * 255);

		if( cls )
		{
			clear();
		}

		// For example, color (1, 0.5, 0, 1) gives 255, 127, 0, 255, which becomes "ff7f00ff".
		var colorhex = string.Format( "{0}{1}{2}{3}", r.ToString( "x2" ), g.ToString( "x2" ), b.ToString( "x2" ), a.ToString( "x2" ) );
		var colorstr = string.Format( "<color=#{0}>{1}</color>", colorhex, msg.ToString() );

		_logList.Enqueue( colorstr );
		// The limit is read from the live console instance.
		if( _logList.Count > _con._maxLine )
		{
			_logList.Dequeue();
		}
		var sb = new StringBuilder();
		foreach( var line in _logList )
		{
			sb.Append( line ).Append( '\n' );
		}
		// The queue cannot be empty here, because a line was just enqueued.
		sb.Remove( sb.Length - 1, 1 ); //ignore last \n

		_con._log.text = sb.ToString();
	}//log

	public static void clear()
	{
		if( Con == null )
		{
			return;
		}

		_logList.Clear();
		_con._log.text = string.Empty;
	}//clear
}
