using UnityEngine;

public class SetSpriteColorTint : MonoBehaviour
{
    public Color color;
    // Start is called before the first frame update
    void Start()
    {
        // Needs a SpriteRenderer on the same object; the color applies once, at Start.
        GetComponent<SpriteRenderer>().color = color;
    }
}
