/*
 * Base tab that holds its toggle and offers empty hooks for subclasses, called when the tab is
 * opened by a click or when interaction changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class BaseTab : MonoBehaviour {
    public Toggle Toggle;

    public virtual void OnOpenedByTabClick() { }

    public virtual void SetInteraction(bool value) { }
}
