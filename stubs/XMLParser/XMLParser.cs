// Stand-in for the "XMLParser" script (XMLParser, XMLNode, XMLNodeList; a third-party script the game's Unity
// project held, not in src). Parses with System.Xml. A node's values are reached by paths such as
// "ROOT>0>table" (element name, then index in the list of elements of that name, ...) and "@attr" (attribute).
using System.Collections.Generic;
using System.Xml;

public class XMLParser
{
	// The returned node holds the document's root element under its name.
	public XMLNode Parse( string content )
	{
		var doc = new XmlDocument();
		doc.LoadXml( content );
		var node = new XMLNode();
		node.Add( XMLNode.Read( doc.DocumentElement ) );
		return node;
	}
}

public class XMLNode
{
	readonly Dictionary<string, string> _values = new Dictionary<string, string>();
	readonly Dictionary<string, XMLNodeList> _children = new Dictionary<string, XMLNodeList>();
	string _name;

	internal static XMLNode Read( XmlElement e )
	{
		var node = new XMLNode();
		node._name = e.Name;
		foreach( XmlAttribute a in e.Attributes )
			node._values["@" + a.Name] = a.Value;
		foreach( XmlNode child in e.ChildNodes )
		{
			var ce = child as XmlElement;
			if( ce != null )
				node.Add( Read( ce ) );
		}
		return node;
	}

	internal void Add( XMLNode child )
	{
		XMLNodeList list;
		if( !_children.TryGetValue( child._name, out list ) )
		{
			list = new XMLNodeList();
			_children[child._name] = list;
		}
		list.Add( child );
	}

	// Null when the path leads nowhere.
	public string GetValue( string path )
	{
		return Walk( path ) as string;
	}

	public XMLNodeList GetNodeList( string path )
	{
		return Walk( path ) as XMLNodeList;
	}

	object Walk( string path )
	{
		object cur = this;
		foreach( var part in path.Split( '>' ) )
		{
			var node = cur as XMLNode;
			var list = cur as XMLNodeList;
			if( node != null )
			{
				string val;
				XMLNodeList sub;
				if( node._values.TryGetValue( part, out val ) )
					cur = val;
				else if( node._children.TryGetValue( part, out sub ) )
					cur = sub;
				else
					return null;
			}
			else if( list != null )
			{
				int i;
				if( !int.TryParse( part, out i ) || i < 0 || i >= list.Count )
					return null;
				cur = list[i];
			}
			else
			{
				return null;
			}
		}
		return cur;
	}
}

public class XMLNodeList : List<XMLNode>
{
}
