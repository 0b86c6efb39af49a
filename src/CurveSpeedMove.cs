using UnityEngine;

/// <summary>
/// Only holds a curve and an end value. The default curve runs linearly from 0 to 1.
/// </summary>
public class CurveSpeedMove : MonoBehaviour
{
    [SerializeField]
    public AnimationCurve SpeedCurve = AnimationCurve.Linear(0, 0, 1, 1);
    public float AllRotateEnd;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
