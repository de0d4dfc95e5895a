/*
 * Both buttons just close the panel by deactivating it.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelUnlock : PanelUI
{

    public void OnClickYes()
    {
        gameObject.SetActive(false);
    }

    public void OnClickNo()
    {
        gameObject.SetActive(false);
    }
}
