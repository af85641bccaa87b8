/*
 * Holds settings as string key–value pairs mirrored to a JSON file. The constructor and definePath
 * load the file when it exists; each setter stores its value as text and rewrites the whole file,
 * and each getter parses the text back, logging and returning a default for a missing key.
 */
using System.Collections.Generic;
using System.Web.Script.Serialization;
using System.IO;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Networking;

public class DataHandler
{
	private string path;

	Dictionary<string, string> dictionary = new Dictionary<string, string>();

	public DataHandler(string path)
	{
		this.definePath(path);
	}

	/// <summary>
	/// Clears the entries before reading, so nothing from a previous path carries over when the new
	/// file is absent.
	/// </summary>
	public void definePath(string path)
	{
		this.path = path;
		this.dictionary = new Dictionary<string, string>();
		this.readFile();
	}

	public void save()
	{
		string contents = new JavaScriptSerializer().Serialize(this.dictionary);
		File.WriteAllText(this.path, contents);
	}

	public void readFile()
	{
		if (File.Exists(this.path))
		{
			// Replaces the dictionary outright; invalid JSON makes Deserialize throw before the
			// assignment, leaving the previous entries in place.
			this.dictionary = new JavaScriptSerializer().Deserialize<Dictionary<string, string>>(File.ReadAllText(this.path));
		}
	}

	public void SetString(string name, string data)
	{
		// Removing first lets Add replace an existing key instead of throwing on the duplicate.
		if (this.dictionary.ContainsKey(name))
		{
			this.dictionary.Remove(name);
		}
		this.dictionary.Add(name, data);
		this.save();
	}

	public void SetInt(string name, int data)
	{
		if (this.dictionary.ContainsKey(name))
		{
			this.dictionary.Remove(name);
		}
		this.dictionary.Add(name, data.ToString());
		this.save();
	}

	public void SetFloat(string name, float data)
	{
		if (this.dictionary.ContainsKey(name))
		{
			this.dictionary.Remove(name);
		}
		// ToString here and Parse in the getters both use the current culture's number format.
		this.dictionary.Add(name, data.ToString());
		this.save();
	}

	public void SetDouble(string name, double data)
	{
		if (this.dictionary.ContainsKey(name))
		{
			this.dictionary.Remove(name);
		}
		this.dictionary.Add(name, data.ToString());
		this.save();
	}

	public void SetBool(string name, bool data)
	{
		if (this.dictionary.ContainsKey(name))
		{
			this.dictionary.Remove(name);
		}
		this.dictionary.Add(name, data.ToString());
		this.save();
	}

	public string GetString(string name)
	{
		if (this.dictionary.ContainsKey(name))
		{
			return this.dictionary[name];
		}
		Debug.Log("No Key was Found with the name: " + name);
		// Callers test this null to tell a missing key from a stored value.
		return null;
	}

	public bool GetBool(string name)
	{
		if (this.dictionary.ContainsKey(name))
		{
			return bool.Parse(this.dictionary[name]);
		}
		Debug.Log("No Key was Found with the name: " + name);
		return false;
	}

	public float GetFloat(string name)
	{
		if (this.dictionary.ContainsKey(name))
		{
			return float.Parse(this.dictionary[name]);
		}
		Debug.Log("No Key was Found with the name: " + name);
		return 0f;
	}

	public double GetDouble(string name)
	{
		if (this.dictionary.ContainsKey(name))
		{
			return double.Parse(this.dictionary[name]);
		}
		Debug.Log("No Key was Found with the name: " + name);
		return 0.0;
	}

	public int GetInt(string name)
	{
		if (this.dictionary.ContainsKey(name))
		{
			// int.Parse throws on text that isn't an integer, e.g. "2.5" written by SetFloat.
			return int.Parse(this.dictionary[name]);
		}
		Debug.Log("No Key was Found with the name: " + name);
		return 0;
	}
}
