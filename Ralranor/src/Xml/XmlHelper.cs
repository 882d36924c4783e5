using System.Xml;


namespace Ralranor.Xml
{
	/// <summary>
	/// Hilfsfunktionen für XML-Dokumente.
	/// </summary>
	public static class XmlHelper
	{
		/// <summary>
		/// Folgt dem Pfad der Knotennamen ab dem übergebenen Knoten, dessen Name der erste
		/// Pfadeintrag ist (für ein Dokument "#document"). Je Schritt zählt das erste Kind mit dem
		/// Namen. Liefert null, wenn ein Schritt nicht gefunden wird.
		/// </summary>
		public static XmlNode SelectSingleNode(XmlNode node, params string[] path)
		{
			if (node == null || path.Length == 0 || node.Name != path[0])
				return null;

			for (int i = 1; i < path.Length && node != null; i++)
			{
				XmlNode next = null;
				foreach (XmlNode child in node.ChildNodes)
				{
					if (child.Name == path[i])
					{
						next = child;
						break;
					}
				}
				node = next;
			}
			return node;
		}
	}
}
