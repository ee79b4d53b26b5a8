/*
 * Asset listing sprites with a name lookup rebuilt in OnEnable. GetSprite throws
 * KeyNotFoundException for unknown names. The context menu sorts the list alphabetically.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu]
public class SpriteCollection : ScriptableObject
{
	[SerializeField] List<Sprite> Sprites;

	Dictionary<string, Sprite> _cacheDictionary = new Dictionary<string, Sprite>();

	public Sprite GetSprite(string spriteName)
	{
        return _cacheDictionary[spriteName];
	}

	void OnEnable()
	{
		foreach (var sprite in Sprites) {
			// With duplicate names, the later sprite in the list replaces the earlier one.
			_cacheDictionary[sprite.name] = sprite;
		}
	}

	[ContextMenu("Sort")]
	void SortCollection()
	{
		Sprites.Sort((x, y) => x.name.CompareTo(y.name));
	}
}
