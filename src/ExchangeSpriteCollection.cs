/*
 * Asset listing which sprite stands for each exchange Type and SubType pair, with an editor
 * context-menu command to order the list.
 */
using System;
using System.Collections.Generic;
using com.calnero.managers.exchangeManager;
using UnityEngine;

[CreateAssetMenu(fileName = "ExchangeSpriteCollection.asset")]
public class ExchangeSpriteCollection : ScriptableObject
{
    [Serializable]
    public class ExchangeSprite
    {
        public ExchangeType Type;
        public int SubType;
        public Sprite Sprite;
    }

    public List<ExchangeSprite> ExchangeSprites;

    [ContextMenu("Sort")]
    public void Sort()
    {
        if (ExchangeSprites == null)
            return;

        // Orders by Type, then by SubType within equal types; for example (Booster, 2) sorts
        // before (Booster, 5).
        ExchangeSprites.Sort(delegate(ExchangeSprite x, ExchangeSprite y)
        {
            int result = x.Type.CompareTo(y.Type);
            if (result == 0)
                result = x.SubType.CompareTo(y.SubType);

            return result;
        });
    }
}
