/*
 * Helpers that turn objects into XML strings with XmlSerializer and back, and that read or write
 * whole text files. Typed saving runs SerializeObject and then CreateXML; typed loading runs
 * LoadXML and then DeserializeObject. The cache and persistent variants differ only in the base
 * folder, temporaryCachePath or persistentDataPath, joined to fileName with a slash.
 */
using UnityEngine;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

public class XMLSerialization
{
	public static string UTF8ByteArrayToString (byte[] characters)
	{
		UTF8Encoding encoding = new UTF8Encoding ();
		return encoding.GetString (characters);
	}
	
	
	
	public static byte[] StringToUTF8ByteArray (string pXmlString)
	{
		UTF8Encoding encoding = new UTF8Encoding ();
		byte[] byteArray = encoding.GetBytes (pXmlString);
		
		return byteArray;
	}
	
	
	
	public static string SerializeObject<T> (object pObject)
	{
		MemoryStream memoryStream = new MemoryStream ();
		// The serializer is built for T, so pObject must be a T for serialization to succeed.
		XmlSerializer xs = new XmlSerializer (typeof(T));
		XmlTextWriter xmlTextWriter = new XmlTextWriter (memoryStream, Encoding.UTF8);
		xs.Serialize (xmlTextWriter, pObject);
		// Encoding.UTF8 makes the writer emit a byte-order mark, which GetString keeps as a
		// leading U+FEFF character; DeserializeObject encodes it back into the same bytes.
		return UTF8ByteArrayToString (memoryStream.ToArray ());
	}
	
	
	
	public static T DeserializeObject<T> (string pXmlizedString) where T:class
	{
		XmlSerializer xs = new XmlSerializer (typeof(T));
		MemoryStream memoryStream = new MemoryStream (StringToUTF8ByteArray (pXmlizedString));
		XmlReaderSettings settings = new XmlReaderSettings ();
		// With no resolver, external resources that the XML refers to are not fetched.
		settings.XmlResolver = null;
		XmlReader xmlReader = XmlReader.Create (memoryStream, settings);
		// as T yields null instead of throwing when the result is not a T.
		return xs.Deserialize (xmlReader) as T;
	}

	// Function for creating an XML file and writing into it
	public static void CreateXML (string sPath, string _data)
	{
		StreamWriter writer;
		FileInfo t = new FileInfo (sPath);
		// An existing file is deleted first, so the new text replaces it entirely.
		if (!t.Exists) {
			writer = t.CreateText ();
		} else {
			t.Delete ();
			writer = t.CreateText ();
		}
		writer.Write (_data);
		// Close flushes buffered text to disk and releases the file.
		writer.Close ();
	}

	public static string LoadXML (string sPath)
	{
		StreamReader reader = File.OpenText (sPath);
		string data = reader.ReadToEnd ();
		reader.Close ();

		return data;
	}

	public static void SaveObjectToCacheFile<T> (T obj, string fileName)
	{
		string dataString = SerializeObject<T> (obj);

		CreateXML (Application.temporaryCachePath + "/" + fileName, dataString);
	}

	public static T LoadObjectFromCacheFile<T> (string fileName) where T:class
	{
		string dataString = LoadXML (Application.temporaryCachePath + "/" + fileName);

		return DeserializeObject<T> (dataString);
	}

	public static void DeleteFileFromCache (string fileName)
	{
		// File.Delete does not throw when the file is missing.
		File.Delete (Application.temporaryCachePath + "/" + fileName);
	}

	public static bool FileExistsInCache (string fileName)
	{
		return File.Exists (Application.temporaryCachePath + "/" + fileName);
	}

	public static void SaveObjectToPersistentFile<T> (T obj, string fileName)
	{
		string dataString = SerializeObject<T> (obj);

		CreateXML (Application.persistentDataPath + "/" + fileName, dataString);
	}

	public static T LoadObjectFromPersistentFile<T> (string fileName) where T:class
	{
		string dataString = LoadXML (Application.persistentDataPath + "/" + fileName);

		return DeserializeObject<T> (dataString);
	}

	public static void DeleteFileFromPersistentStorage (string fileName)
	{
		File.Delete (Application.persistentDataPath + "/" + fileName);
	}

	public static bool FileExistsInPersistentStorage (string fileName)
	{
		return File.Exists (Application.persistentDataPath + "/" + fileName);
	}
}
