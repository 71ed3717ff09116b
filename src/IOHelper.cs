/*
 * Converts save data between objects and indented JSON files with Newtonsoft.Json, using one
 * shared settings object for both directions.
 */
using System;
using System.IO;
using Newtonsoft.Json;

/// <summary>
/// Reads and writes save files as JSON.
/// </summary>
public static class IOHelper
{
    /// <summary>
    /// TypeNameHandling.None writes no type names, so the type passed to GetData decides what is
    /// built.
    /// </summary>
    static readonly JsonSerializerSettings settings = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.None };

    public static object GetData(string path, Type type)
    {
        return JsonConvert.DeserializeObject(File.ReadAllText(path), type, settings);
    }

    public static void SetData(string path, object data)
    {
        // The folder is created first, because WriteAllText throws when the folder is missing.
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, JsonConvert.SerializeObject(data, Formatting.Indented, settings));
    }
}
