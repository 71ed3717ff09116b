using System.Collections.Generic;

/// <summary>
/// A dictionary that can be kept in serialized data.
/// </summary>
public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>
{
}
