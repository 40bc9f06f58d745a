/// <summary>
/// Dictionary keyed by a major and a minor key. MultiKeyDictionaryB (TsSerialize.cs) holds the
/// whole implementation: Add, TryGetValue, ContainsKey, Remove, Clear and the key counts.
/// </summary>
public class MultiKeyDictionary<TKey1, TKey2, TValue> : MultiKeyDictionaryB<TKey1, TKey2, TValue>
{
}
