/*
 * Serializable dictionary type that maps Unity objects to colors and adds no members of its own.
 */
using System;
using UnityEngine;

[Serializable]
public class ObjectColorDictionary : SerializableDictionary<UnityEngine.Object, Color> { }
