/*
 * Map position marker whose text label and mesh start hidden; Show and Hide toggle them together.
 * Awake sets the label text to the object's name and puts the label's renderer on the LocatorTexts
 * sorting layer.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapLocator : MonoBehaviour
{
    public TextMesh label;
    public MeshRenderer meshRenderer;

    private void Awake()
    {
        label = GetComponentInChildren<TextMesh>();
        meshRenderer = GetComponentInChildren<MeshRenderer>();
        if (label != null)
        {
            label.gameObject.SetActive(false);
            label.text = gameObject.name;
            // This local shadows the field, so the field keeps the first MeshRenderer found under
            // the locator.
            var meshRenderer = label.GetComponent<MeshRenderer>();
            meshRenderer.sortingLayerName = "LocatorTexts";
        }

        if (meshRenderer != null) meshRenderer.enabled = false;
    }

    public void Show()
    {
        if (label != null)
        {
            label.gameObject.SetActive(true);
        }

        if (meshRenderer != null) meshRenderer.enabled = true;
    }

    public void Hide()
    {
        if (label != null)
        {
            label.gameObject.SetActive(false);
        }

        if (meshRenderer != null) meshRenderer.enabled = false;
    }
}
