// Stand-in for the SerializableDictionary asset (global namespace): a Dictionary with the asset's storage type parameter; the SerializableCollection namespace is only imported.
using System.Collections.Generic;

public static class SerializableDictionary
{
    public class Storage<T> { }
}

public class SerializableDictionary<TKey, TValue, TValueStorage> : Dictionary<TKey, TValue> where TValueStorage : SerializableDictionary.Storage<TValue>, new()
{
}

namespace SerializableCollection
{
    internal static class NamespaceMarker { }
}
