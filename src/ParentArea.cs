/*
 * Shows or hides a group of child objects, with isOpen making repeated opens or repeated closes do
 * nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ParentArea : MonoBehaviour
{
    [SerializeField]
    private Image background;

    [SerializeField]
    private List<GameObject> childObjects;

    /// <summary>
    /// Starts false, so CloseArea before any OpenArea returns without deactivating the children.
    /// </summary>
    private bool isOpen = false;

    public void OpenArea()
    {
        if(isOpen)
        {
            return;
        }
        isOpen = true;

        for (int i = 0; i < childObjects.Count; i++)
        {
            childObjects[i].SetActive(true);
        }
    }

    public void CloseArea()
    {
        if (!isOpen)
        {
            return;
        }
        isOpen = false;

        for (int i = 0; i < childObjects.Count; i++)
        {
            childObjects[i].SetActive(false);
        }
    }
}
