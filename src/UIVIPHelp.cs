/*
 * Closes the VIP help canvas when its close button is pressed.
 */
using UnityEngine;

public class UIVIPHelp : MonoBehaviour
{
    public void ButtonClose()
    {
        UIController.instance.HideCanvas("UIVIPHelp");
    }
}
