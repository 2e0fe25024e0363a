/*
 * Implements IJsonFileSystem: contexts live as PlayerPrefs strings, reads come from text files
 * under Application.dataPath, and writes only log an error.
 */
using JsonFx.Json;
using UnityEngine;
using System.IO;

public class ResourceFileSystem : IJsonFileSystem
{
    public static string subPath;

    #region IJsonFileSystem

    public string LoadContext(string key)
    {
        return PlayerPrefs.GetString(key);
    }

    public void SaveContext(string key, string content)
    {
        PlayerPrefs.SetString(key, content);
    }

    public string Read(string path)
    {
        // With subPath "en" and path "intro", this reads Data/text/en/intro.txt.
        return File.ReadAllText(Application.dataPath + "/Data/text/" + subPath + "/" + path + ".txt");
    }

    public void Write(string path, string content)
    {
        Debug.LogError("ResourceFileSystem.Write is not implemented while writing " + path);
    }

    #endregion
}
