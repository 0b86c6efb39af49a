using UnityEngine;

/// <summary>
/// The children are the segments in flight order; each segment's first child is its fall path.
/// </summary>
public class PathWay : MonoBehaviour
{
    public bool isMovingRight;

    public PathSettings GetPath(int i)
    {
        return transform.GetChild(i).GetComponent<PathSettings>();
    }

    public PathSettings GetFallPath(int i)
    {
        return transform.GetChild(i).GetChild(0).GetComponent<PathSettings>();
    }
}
