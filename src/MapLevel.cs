/*
 * Editor context-menu helpers for a map of level buttons: one stores the number of child
 * ButtonLevel components in count, the other writes idMap into each of them.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapLevel : MonoBehaviour
{
    public int idMap;
    public int start;
    public int count;
    [ContextMenu("Set Count")]
    void SetMapLevel()
    {
        ButtonLevel[] buttons = GetComponentsInChildren<ButtonLevel>();
        count = buttons.Length;

    }
    [ContextMenu("Set ID map")]
    void SetButton()
    {
        ButtonLevel[] buttons = GetComponentsInChildren<ButtonLevel>();
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i]._idMap = idMap;
        }
    }
}
