/*
 * Declares a small serializable class and a serializable dictionary keyed by quaternions that
 * holds values of that class.
 */
using System;
using UnityEngine;

[Serializable]
public class MyClass
{
    public int i;
    public string str;
}

[Serializable]
public class QuaternionMyClassDictionary : SerializableDictionary<Quaternion, MyClass> { }
