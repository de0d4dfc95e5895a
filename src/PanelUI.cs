/*
 * Base panel whose Show and Hide only toggle its game object; subclasses can override both.
 */
using UnityEngine;

public class PanelUI : MonoBehaviour
{
    public StateGamePlay _state;

    public virtual void Show()
    {
        gameObject.SetActive(true);
    }

    public virtual void Hide()
    {
        gameObject.SetActive(false);
    }
}
