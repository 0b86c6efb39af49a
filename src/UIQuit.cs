/*
 * Quit confirmation: one button exits the application, the other hides this canvas.
 */
using UnityEngine;

public class UIQuit : MonoBehaviour
{

    #region Buttons
    public void ButtonQuit()
    {
        Application.Quit();

    }

    public void ButtonBack()
    {
        UIController.instance.HideCanvas("UIQuit");
    }

    #endregion
}
