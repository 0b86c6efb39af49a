using UnityEngine;

/// <summary>
/// Flips the facing once, ChangeTime seconds after start. Needs an Astronaut on the same object.
/// </summary>
public class ChangeDirection : MonoBehaviour
{
    public float ChangeTime;

    // Start is called before the first frame update
    void Start()
    {
        this.Invoke("ChangeMoveDirection", ChangeTime);
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void ChangeMoveDirection()
    {
        Astronaut astr = GetComponent<Astronaut>();
        astr.SetMoveDirection(!astr.isMovingRight);
    }
}
