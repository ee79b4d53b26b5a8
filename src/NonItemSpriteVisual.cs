/*
 * Assigns sprites from the "MapAtlases" atlas group to a list of child SpriteRenderers on Start,
 * and releases those atlas references on destroy. spritePaths is matched to spriteRenderers by
 * index, so the two lists must be in the same order and spritePaths must be at least as long.
 * PreProcess rebuilds the renderer list from the hierarchy.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;

public class NonItemSpriteVisual : MonoBehaviour
{

    #region Dependencies

    [Inject] private AtlasManager atlasManager;


    #endregion
    [SerializeField]
    List<SpriteRenderer> spriteRenderers = new List<SpriteRenderer>();
    public List<string> spritePaths = new List<string>();
    public List<SpriteRenderer> SpriteRenderers => spriteRenderers;

    public void PreProcess()
    {
        SpriteRenderer[] sprites = gameObject.GetComponentsInChildren<SpriteRenderer>(true);
        // Renderers that are inactive or have no sprite have their components destroyed
        // immediately, so the list rebuilt next holds only active renderers that carry a sprite.
        sprites.Where(r => !r.gameObject.activeInHierarchy || r.sprite == null).ForEach(DestroyImmediate);
        spriteRenderers = gameObject.GetComponentsInChildren<SpriteRenderer>(true).ToList();
    }
    
    void Start(){
        LoadAsset();
    }
    
    private void OnDestroy()
    {
        UnloadAssets();
    }
    
    void LoadAsset()
    {
        if (spritePaths.Count > 0)
        {
            int i = 0;
            foreach (var spriteRenderer in spriteRenderers)
            {
                atlasManager.SetSprite(spriteRenderer, new AtlasManager.SpritePath { atlasGroup = "MapAtlases", spritePath = spritePaths[i] });
                i++;
            }
        }
    }
    
    void UnloadAssets()
    {
        // This uses the same condition as LoadAsset, so references are released only when sprites
        // were requested.
        if (spritePaths.Count > 0)
        {
            foreach (var spriteRenderer in spriteRenderers)
            {
                atlasManager.ReleaseReference(spriteRenderer);
            }
        }
    }
    
    #region IVisual Method

    public GameObject GameObject => gameObject;
    public List<SpriteRenderer> GetRenderers()
    {
        return spriteRenderers;
    }
    

    #endregion
}
