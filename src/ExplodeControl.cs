using UnityEngine;

/// <summary>
/// On each mole model: set by the hit, whether the mole wore a hat and whether the model bursts.
/// </summary>
public class ExplodeControl : MonoBehaviour
{
    public bool isHat { get; set; }
    public bool isEnable { get; set; }
}
