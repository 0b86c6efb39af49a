using UnityEngine;

/// <summary>
/// One segment of a pathway: its nodes, the platform it ends at and how the astronaut moves on it.
/// </summary>
public class PathSettings : MonoBehaviour
{
    public iTweenPath Path;
    public PlatformPosition ToPlatform;
    public float velocityFactor = 1f;
    public AnimationCurve SpeedCurve = AnimationCurve.Linear(0, 0, 1, 1);
    public float RotationStart;
    public float RotationEnd = 1f;
    public float RotationAmmount;
    public bool SpectialMove;
    public float SpecialStart;
    public float SpecialEnd;
    public bool StopAndChange;
    public bool ChangeOpacity;

    public float GetLength()
    {
        float length = 0f;
        for (int i = 1; i < Path.nodes.Count; i++)
        {
            length += Vector3.Distance(Path.nodes[i - 1], Path.nodes[i]);
        }
        return length;
    }

    public float GetTimeToPlatform(string astronautType)
    {
        return GetLength() / (AstronautsData.instance.GetAstronautByName(astronautType).speed * GameplayManager.instance.GetGameSpeed() * velocityFactor);
    }
}
