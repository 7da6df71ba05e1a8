// Stand-in for the game server's request table: not a rebuilt server. It reads the client's own
// protocol map (src/Resources/Data/Config/ControllerMap.xml, elements <http name=".." sid=".." url=".."/>)
// so that a request's sid gives its name, the same way the client's HttpHandler maps a name to a sid.
using System;
using System.Collections.Generic;
using System.Xml;

namespace GameServerStandIn
{
	public class ProtocolMap
	{
		private readonly Dictionary<int, string> namesBySid = new Dictionary<int, string>();
		private readonly Dictionary<string, int> sidsByName = new Dictionary<string, int>();

		public ProtocolMap(string controllerMapPath)
		{
			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			doc.Load(controllerMapPath);
			foreach (XmlNode node in doc.DocumentElement.ChildNodes)
			{
				if (node.NodeType != XmlNodeType.Element || node.Attributes["name"] == null || node.Attributes["sid"] == null)
					continue;
				int sid;
				if (!int.TryParse(node.Attributes["sid"].Value, out sid))
					continue;
				string name = node.Attributes["name"].Value;
				namesBySid[sid] = name;
				sidsByName[name] = sid;
			}
		}

		public int Count
		{
			get { return namesBySid.Count; }
		}

		/// <summary>
		/// The request name for a sid, or null when the map has no such sid.
		/// </summary>
		public string GetName(int sid)
		{
			string name;
			return namesBySid.TryGetValue(sid, out name) ? name : null;
		}

		/// <summary>
		/// The sid for a request name, or -1 when the map has no such name.
		/// </summary>
		public int GetSid(string name)
		{
			int sid;
			return sidsByName.TryGetValue(name, out sid) ? sid : -1;
		}
	}
}
