using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Saves and loads one object as XML: from a file path or a bundled TextAsset, to a file path.
/// </summary>
public class XmlSL<T>
{
	private static XmlSerializer FFormatter = new XmlSerializer(typeof(T));

	public static T LoadXmlData(string pPath)
	{
		using (FileStream lStream = File.OpenRead(pPath))
		{
			return (T)FFormatter.Deserialize(lStream);
		}
	}

	public static T LoadXmlData(TextAsset pAsset)
	{
		using (StringReader lReader = new StringReader(pAsset.text))
		{
			return (T)FFormatter.Deserialize(lReader);
		}
	}

	public static void SaveXmlData(string pPath, T pData)
	{
		using (FileStream lStream = File.Create(pPath))
		{
			FFormatter.Serialize(lStream, pData);
		}
	}
}
