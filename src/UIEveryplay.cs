/*
 * Shows the stored recording preference by swapping the record icon sprite each time the canvas is
 * enabled, and routes button presses to the recording feed or to closing this canvas.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIEveryplay : MonoBehaviour
{
    public Image recordIcon;
    public Sprite recordOn, recordOff;

    void OnEnable()
    {
        CheckRecordSetting();
    }

    void CheckRecordSetting()
    {
        if (Prefs.GetBool("IsEveryplayRecording"))
            recordIcon.sprite = recordOn;
        else
            recordIcon.sprite = recordOff;
    }

    void ToggleRecordSetting()
    {
        // Flips the stored flag, then re-reads it so the icon matches the new value.
        Prefs.SetBool("IsEveryplayRecording", !Prefs.GetBool("IsEveryplayRecording"));
        CheckRecordSetting();
    }

    #region Buttons 

    public void ButtonAutoRecord()
    {

    }

    public void ButtonEveryplay()
    {
        Everyplay.ShowWithPath("/feed/game");
    }

    public void ButtonClose()
    {
        UIController.instance.HideCanvas("UIEveryplay");
    }

    #endregion
}
