/*
 * Maps an exchange to its icon by searching a sprite collection, loaded once from Resources, for
 * the first entry matching both Type and SubType.
 */
using System;
using com.calnero.managers.exchangeManager;
using UnityEngine;
using UnityEngine.UI;

public static class ExchangeExtension
{
    private static ExchangeSpriteCollection _spriteCollection;

    public static Sprite GetSprite(this ExchangeData self)
    {
        if (_spriteCollection == null)
            _spriteCollection = Resources.Load<ExchangeSpriteCollection>("ExchangeSpriteCollection");

        if (self == null)
            return null;

        var spriteInfo = _spriteCollection.ExchangeSprites.Find(s => s.Type == self.Type && s.SubType == self.SubType);

        // Null when no entry matches.
        return spriteInfo?.Sprite;
    }
}
