using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Index of the sprite atlases: for each atlas group, where its atlases load from and which sprite
/// paths each atlas holds. AtlasManager reads it from the "atlasindexcollection" bundle.
/// </summary>
public class AtlasIndexCollection : ScriptableObject
{
    [Serializable]
    public class AtlasGroup
    {
        public string Name;
        public AtlasLoadSource Source;
        public List<AtlasIndex> Atlases = new List<AtlasIndex>();
    }

    [Serializable]
    public class AtlasIndex
    {
        public string Name;
        public List<string> Sprites = new List<string>();
    }

    public List<AtlasGroup> Groups = new List<AtlasGroup>();

    /// <summary>
    /// The atlas of the sprite's group that holds the sprite, or null when none does.
    /// </summary>
    public string GetAtlasName(AtlasManager.SpritePath spritePath)
    {
        var group = GetGroup(spritePath.atlasGroup);
        var atlas = group?.Atlases.Find(a => a.Sprites.Contains(spritePath.spritePath));
        return atlas?.Name;
    }

    public AtlasLoadSource GetAtlasLoadSource(AtlasManager.SpritePath spritePath)
    {
        var group = GetGroup(spritePath.atlasGroup);
        return group == null ? AtlasLoadSource.Invalid : group.Source;
    }

    private AtlasGroup GetGroup(string name)
    {
        return Groups.Find(g => g.Name == name);
    }
}
