using UnityEngine;

/// <summary>
/// Only holds a curve. The default runs linearly from 0 to 1 over 0 to 1.
/// </summary>
public class ChangeOpacity : MonoBehaviour
{
    [SerializeField]
    public AnimationCurve OpacityCurve = AnimationCurve.Linear(0, 0, 1, 1);

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
