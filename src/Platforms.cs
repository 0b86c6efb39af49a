using UnityEngine;

/// <summary>
/// The platform rig: it stands at one of three columns and a tap on either half of the screen moves
/// it one column that way.
/// </summary>
public class Platforms : MonoBehaviour
{
    public static Platforms instance;

    public GameObject[] platforms;
    public string currentPosition = "center";
    public float columnDistance = 2.5f;
    public GameObject destroyEffectUp, destroyEffectDown;

    private static readonly string[] columns = { "left", "center", "right" };

    // Not kept across themes: a new theme's rig replaces the old one.
    void Awake()
    {
        instance = this;
    }

    void Update()
    {
        if (!Input.GetMouseButtonDown(0) || !GameController.instance.isGameStarted || Time.timeScale <= 0f)
            return;

        bool left = Input.mousePosition.x < Screen.width / 2f;
        MoveColumn(left ? -1 : 1);

        if ((left && TutorialManager.instance.WaitForLeftButton) || (!left && TutorialManager.instance.WaitForRightButton))
            TutorialManager.instance.NextTutorialStep();
    }

    void MoveColumn(int step)
    {
        int column = Mathf.Clamp(System.Array.IndexOf(columns, currentPosition) + step, 0, columns.Length - 1);
        currentPosition = columns[column];
        Vector3 position = transform.localPosition;
        position.x = (column - 1) * columnDistance;
        transform.localPosition = position;
    }

    public void SetDestroyEffect(bool upRow)
    {
        (upRow ? destroyEffectUp : destroyEffectDown).SetActive(true);
    }

    public void ClearDestroyEffect(bool upRow)
    {
        (upRow ? destroyEffectUp : destroyEffectDown).SetActive(false);
    }
}
