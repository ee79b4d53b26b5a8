/*
 * Map locator that one character at a time can hold. Reserve succeeds only while the locator is
 * free; otherwise it logs and keeps the holder. Relase frees it only for the same character, so a
 * release by anyone else leaves it held.
 */
using UnityEngine;

public class ReservableMapLocator : MapLocator
{
    private bool _reserved;
    private CharacterControl _character;

    public CharacterControl GetCharacter()
    {
        return _character;
    }

    public void Reserve(CharacterControl character)
    {
        if (!_reserved)
        {
            _reserved = true;
            _character = character;
        }
        else
        {
            Debug.LogError("this seat taken by " + _character.name);
        }
    }

    public void Relase(CharacterControl character)
    {
        if (character == _character)
        {
            _reserved = false;
            _character = null;
        }
        else
        {
            Debug.LogError("this is not your seat:" + character.name + "owner of this seat is:" + _character.name);
        }
    }

    public bool IsReserved()
    {
        return _reserved;
    }
}
