/*
 * Shows a food sprite at a dish spot while a character holds it. Awake hides the renderer and
 * applies a layer only if SetLayer stored a positive id before Awake ran. Reserve takes the sprite
 * for the food from FoodManager, shows it and stores the character. Relase hides it and clears the
 * holder. IsReserved only checks for a stored character.
 */
using UnityEngine;
using Zenject;
using com.calnero.xml;

[RequireComponent(typeof(BoxCollider), typeof(SpriteRenderer))]
public class ItemDishLocator : MonoBehaviour
{
    [Inject] private FoodManager _foodManager;

    private CharacterControl _character;

    private SpriteRenderer _spriteRenderer;

    private int _layerId = -1;

    private void Awake()
    {
        _spriteRenderer = GetComponent<SpriteRenderer>();
        _spriteRenderer.sortingOrder = 100;
        _spriteRenderer.enabled = false;
        if (_layerId > 0)
            _spriteRenderer.sortingLayerID = _layerId;
    }

    public void SetLayer(int layerId)
    {
        _layerId = layerId;
    }

    public bool IsReserved()
    {
        return _character != null;
    }

    public void Reserve(CharacterControl character, FoodInfo food)
    {
        _spriteRenderer.sprite = _foodManager.GetSpriteOfFood(food);
        _spriteRenderer.enabled = true;
        _character = character;
    }

    public void Relase()
    {
        _spriteRenderer.enabled = false;
        _character = null;
    }
}
