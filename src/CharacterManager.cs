/*
 * Creates, tracks and destroys character GameObjects by name, and hides or shows all of them under
 * a set of named hide keys. Each character is instantiated from a Resources prefab and registered
 * under its name, which also becomes the GameObject name. While any hide key is held, new
 * characters start hidden and ShowCharacters leaves everything hidden.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterManager
{
    public const string MainCharacterName = "Meg";

    private Dictionary<string, CharacterControl> _characters =
        new Dictionary<string, CharacterControl>();

    private KeyCounter _hideKeys = new KeyCounter();
    private KeyCounter _aiKeys = new KeyCounter();

    public CharacterControl CreateNewInstanceOfCharacter(string characterName)
    {
        // Replacing an existing instance first keeps CreateCharacter's Dictionary.Add from
        // throwing on a duplicate name.
        if (_characters.ContainsKey(characterName))
        {
            DestroyCharacter(characterName);
        }

        var character = CreateCharacter(characterName);
        character.GetComponent<CharacterAI>().enabled = false;

        return character;
    }

    public CharacterControl CreateOrGetCharacter(
        string characterName,
        string prefabName = null
    )
    {
        // An existing instance is returned as is, and prefabName is ignored in that case.
        if (_characters.ContainsKey(characterName))
        {
            return _characters[characterName];
        }

        return CreateCharacter(characterName, prefabName);
    }

    public CharacterControl CreateCharacter(string characterName, string prefabName = null)
    {
        if (prefabName == null)
        {
            prefabName = characterName;
        }

        // The prefab path is "Characters/" plus the prefab name, which defaults to the character
        // name.
        var go = Object.Instantiate(Resources.Load("Characters/" + prefabName)) as GameObject;
        go.name = characterName;

        var control = go.GetComponent<CharacterControl>();

        _characters.Add(characterName, control);

        control.PrefabName = prefabName;

        if (!_hideKeys.IsOpen())
        {
            control.Hide();
        }

        return control;
    }

    public void DestroyCharacter(string characterName)
    {
        if (_characters.ContainsKey(characterName))
        {
            var control = _characters[characterName];
            _characters.Remove(characterName);
            Object.Destroy(control.gameObject);
        }
        else
        {
            Debug.LogError("CharacterManager:" + characterName + " is not found for destory.");
        }
    }

    public void HideCharacters(string key)
    {
        foreach (var control in _characters.Values)
        {
            control.Hide();
        }

        // The key is added after hiding, and ShowCharacters must later remove that same key.
        _hideKeys.AddLock(key);
    }

    public void ShowCharacters(string key)
    {
        _hideKeys.RemoveLock(key);

        if (_hideKeys.IsOpen())
        {
            foreach (var control in _characters.Values)
            {
                control.Show();
            }
        }
    }
}
