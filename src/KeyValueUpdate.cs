/*
 * Pairs a string key with a value of any type; the constructor sets both and the properties only
 * read them.
 */
using UnityEngine;

public class keyValueUpdate
{
    private string _Key;
    private object _Values;
    public keyValueUpdate(string key, object valueObj)
    {
        _Key = key;
        _Values = valueObj;
    }

    public string Key
    {
        get
        {
            return _Key;
        }
    }
    public object Values
    {
        get
        {
            return _Values;
        }
    }
}
