using UnityEngine;

/// <summary>
/// Empty component with only the default Unity callbacks; attaching it has no effect on behaviour.
/// </summary>
public class ExplodeObject : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
