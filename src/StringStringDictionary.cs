/*
 * Serializable dictionary type from strings to strings, with no members of its own.
 */
using System;

[Serializable]
public class StringStringDictionary : SerializableDictionary<string, string>
{
    
}
