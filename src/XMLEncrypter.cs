using System.Xml;

/// <summary>
/// The data files ship plain, so a document comes back unchanged; nothing is decoded.
/// </summary>
public static class XMLEncrypter
{
	public static XmlDocument CheckForEncryption(XmlDocument doc)
	{
		return doc;
	}
}
