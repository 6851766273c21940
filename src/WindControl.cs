/*
 * Picks the sniper-mode wind, stores it in the static direction vector, and shows it on the
 * indicator nodes and a particle stream; in other modes it hides its joints and itself. The
 * direction and speed come from SandboxSettings in sandbox rounds and are random otherwise.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class WindControl : MonoBehaviour
{
  [SerializeField] private RectTransform _indicatorNode;
  [SerializeField] private RectTransform _attckerNode;

  [SerializeField] private Transform _particleJoint;
  [SerializeField] private Transform _windJoint;

  [SerializeField] private Text _speedText;
  [SerializeField] private ParticleSystem _windParticle;

  public static Vector3 direction;

  private void Start()
  {
    var playmode = Settings.playMode;

    switch ( playmode )
    {
      case PlayMode.Sniper:
        StartCoroutine( LastUpdate() );
        break;

      default:
        _windJoint.gameObject.SetActive( false );
        _particleJoint.gameObject.SetActive( false );
        gameObject.SetActive( false );
        break;
    }

    _windParticle.Stop();
  }

  private IEnumerator LastUpdate()
  {
    yield return null;

    SetDirection();
  }

  private void SetDirection()
  {
    Vector3 rotDirection = Vector3.zero;

    if(Settings.isSandbox)
      rotDirection = Quaternion.Euler( 0, SandboxSettings.windDirection, 0 ) * -Vector3.forward;
    else
      rotDirection = Random.insideUnitSphere;

    rotDirection.y = 0;
    _windJoint.forward = rotDirection.normalized;

    var speed = 0f;

    if(Settings.isSandbox)
      speed = SandboxSettings.windSpeed;
    else
      speed = Random.Range( Settings.difficult, (Settings.difficult + 1 ) * 2f );
    
    direction = rotDirection.normalized * speed;

    // The indicator sits 390 units opposite the wind on the UI plane, mapping world x to UI x and
    // world z to UI y.
    var pos = rotDirection.normalized * -390;
    _indicatorNode.localPosition = new Vector3( pos.x, pos.z, 0 );
    _speedText.text = speed.ToString( "0.0" );

    var playerPosition = Camera.main.transform.position;
    playerPosition.y = 0;

    rotDirection = playerPosition - Vector3.zero;
    rotDirection.y = 0;

    pos = rotDirection.normalized * 400;
    _attckerNode.localPosition = new Vector3( pos.x, pos.z, 0 );
    _particleJoint.forward = _windJoint.forward;

    var speedModul = _windParticle.main;

    speedModul.startSpeed = speed;
    // A lifetime of 80 / speed makes each particle travel about 80 units. Emission is speed / 15
    // per second, so speed 3 gives 0.2 particles a second.
    speedModul.startLifetime = 80 / speed;

    var emissionModul = _windParticle.emission;
    var rateOverTime = 15 / speed;
    emissionModul.rateOverTime = 1 / rateOverTime;

    _windParticle.Play();
  }
}
