/*
 * OnEnable shows every listed object and DisablesNotNeededObjects hides them all, so a hide lasts
 * only until the grid is next enabled.
 */
using System.Collections.Generic;
using UnityEngine;

public class ButtonsGrid : MonoBehaviour
{
    [SerializeField] private List<GameObject> objectNotShowingAtMenu;

    void OnEnable()
    {
        foreach (var button in objectNotShowingAtMenu)
        {
            button.SetActive(true);
        }
    }

    public void DisablesNotNeededObjects()
    {
        foreach (var button in objectNotShowingAtMenu)
        {
            button.SetActive(false);
        }
    }
}
