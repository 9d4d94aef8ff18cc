// Stand-in for MetaUnity (the bridge to a native ads/analytics plugin, not available here):
// commands go nowhere and no ad slot ever has an ad. JsonStr really builds the JSON argument.
using System.Globalization;
using System.Text;

public class MetaUnity
{
	static MetaUnity _inst;

	public static MetaUnity GetInstance()
	{
		if( _inst == null )
			_inst = new MetaUnity();
		return _inst;
	}

	public void invokeMeta( int id, string json = null )
	{
	}

	public bool IfHasAds( int id )
	{
		return false;
	}

	// Alternating keys and values: ("page", "main", "x", 1.5f) gives {"page":"main","x":1.5}.
	public static string JsonStr( params object[] keyValues )
	{
		var sb = new StringBuilder( "{" );
		for( int i = 0; i + 1 < keyValues.Length; i += 2 )
		{
			if( i > 0 )
				sb.Append( ',' );
			sb.Append( Quote( keyValues[i].ToString() ) ).Append( ':' );
			var val = keyValues[i + 1];
			if( val is string || val == null )
				sb.Append( Quote( (string)val ?? string.Empty ) );
			else
				sb.Append( System.Convert.ToString( val, CultureInfo.InvariantCulture ) );
		}
		return sb.Append( '}' ).ToString();
	}

	static string Quote( string s )
	{
		return "\"" + s.Replace( "\\", "\\\\" ).Replace( "\"", "\\\"" ) + "\"";
	}
}
