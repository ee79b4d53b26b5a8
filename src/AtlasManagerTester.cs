/*
 * Inspector context-menu harness for AtlasManager: it requests one fixed sprite for this object's
 * SpriteRenderer, drops that reference, or asks Unity to unload unreferenced assets.
 */
using UnityEngine;
using Zenject;

public class AtlasManagerTester : MonoBehaviour
{
    [Inject]
    AtlasManager atlasManager;

    SpriteRenderer renderer;

    private void Start()
    {
        renderer = GetComponent<SpriteRenderer>();
    }

    private void Update()
    {
        
    }

    [ContextMenu("LoadSprite")]
    public void LoadSprite()
    {
        var spritePath = new AtlasManager.SpritePath();
        // atlasPath is left unset because SetSprite resolves it, and it may replace this group
        // when the area is locked.
        spritePath.atlasGroup = "MapAtlases";
        spritePath.spritePath = "area1/Area_1_messy_items/OldChairType1_2";

        atlasManager.SetSprite(renderer, spritePath);
    }

    [ContextMenu("ReleaseSprite")]
    public void ReleaseSprite()
    {
        atlasManager.ReleaseReference(renderer);
    }

    [ContextMenu("ReleaseUnusedAssets")]
    public void ReleaseUnusedAssets()
    {
        Resources.UnloadUnusedAssets();
    }
}
