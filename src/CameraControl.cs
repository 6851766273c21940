using UnityEngine;

/// <summary>
/// Camera rig: the joint carries placement and tilt, the camera node turns with the joypad, and
/// shots leave from the muzzle.
/// </summary>
public class CameraControl : MonoBehaviour
{
    [SerializeField] Transform _jointNode;
    [SerializeField] Transform _cameraNode;
    [SerializeField] Transform _muzzleNode;

    public Transform jointNode { get { return _jointNode; } }
    public Transform cameraNode { get { return _cameraNode; } }
    public Transform muzzleNode { get { return _muzzleNode; } }

    public void Initiate()
    {
        // The sniper stands playerDistance from the centre in playerDirection, at the joint's
        // height, facing the centre. Normal mode keeps the scene's placement.
        if (Settings.playMode == PlayMode.Sniper)
        {
            Vector3 position = Quaternion.Euler(0, SandboxSettings.playerDirection, 0) * Vector3.back * SandboxSettings.playerDistance;
            position.y = _jointNode.position.y;
            _jointNode.position = position;
            _jointNode.LookAt(Vector3.zero);
        }
    }
}
