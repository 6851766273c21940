using UnityEngine;

/// <summary>
/// The clear panel's component. GameoverPanel resets _okCount before it leaves the scene.
/// </summary>
public class ClearPanel : MonoBehaviour
{
    public static int _okCount = 0;
}
