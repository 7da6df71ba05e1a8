// Stand-in for the game server's configuration: not a rebuilt server. The client's own tables
// (Resources/Data/Config/<name>.xml, one element a row, its attributes the columns), read where an answer
// must hold what the server decides (a prize, an opponent, a price): the plainest choice they offer.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace GameServerStandIn
{
	public class GameTables
	{
		private readonly string folder;
		private readonly Dictionary<string, List<Dictionary<string, string>>> tables = new Dictionary<string, List<Dictionary<string, string>>>(StringComparer.Ordinal);

		/// <param name="folder">the folder of the tables (the protocol map's folder)</param>
		public GameTables(string folder)
		{
			this.folder = folder;
		}

		/// <summary>
		/// The rows of a table in file order (empty when the table is missing).
		/// </summary>
		public List<Dictionary<string, string>> Rows(string table)
		{
			lock (tables)
			{
				List<Dictionary<string, string>> rows;
				if (tables.TryGetValue(table, out rows))
					return rows;
				rows = new List<Dictionary<string, string>>();
				string path = Path.Combine(folder, table + ".xml");
				if (File.Exists(path))
				{
					XmlDocument doc = new XmlDocument();
					doc.XmlResolver = null;
					doc.Load(path);
					foreach (XmlNode node in doc.DocumentElement.ChildNodes)
					{
						if (node.NodeType != XmlNodeType.Element)
							continue;
						Dictionary<string, string> row = new Dictionary<string, string>(StringComparer.Ordinal);
						foreach (XmlAttribute attribute in node.Attributes)
							row[attribute.Name] = attribute.Value;
						rows.Add(row);
					}
				}
				tables[table] = rows;
				return rows;
			}
		}

		/// <summary>
		/// The row of a table whose pid is the id, or null.
		/// </summary>
		public Dictionary<string, string> Row(string table, long id)
		{
			string pid = id.ToString();
			foreach (Dictionary<string, string> row in Rows(table))
			{
				string value;
				if (row.TryGetValue("pid", out value) && value == pid)
					return row;
			}
			return null;
		}

		/// <summary>
		/// A column of a row as a number (0 when the row or the column is missing or not a number).
		/// </summary>
		public static int Int(Dictionary<string, string> row, string column)
		{
			string text;
			int value;
			return row != null && row.TryGetValue(column, out text) && int.TryParse(text, out value) ? value : 0;
		}

		/// <summary>
		/// A column of "id=num,id=num" pairs (the tables' goods, prices and conditions) in their order.
		/// </summary>
		public static List<KeyValuePair<int, int>> Pairs(Dictionary<string, string> row, string column)
		{
			string text;
			return row != null && row.TryGetValue(column, out text) ? Pairs(text) : new List<KeyValuePair<int, int>>();
		}

		public static List<KeyValuePair<int, int>> Pairs(string text)
		{
			List<KeyValuePair<int, int>> pairs = new List<KeyValuePair<int, int>>();
			foreach (string part in text.Split(',', StringSplitOptions.RemoveEmptyEntries))
			{
				string[] idNum = part.Split('=');
				int id, num;
				if (idNum.Length >= 2 && int.TryParse(idNum[0], out id) && int.TryParse(idNum[1], out num))
					pairs.Add(new KeyValuePair<int, int>(id, num));
			}
			return pairs;
		}
	}
}
