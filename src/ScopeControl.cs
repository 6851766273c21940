/*
 * Aims a muzzle by changing its local pitch and yaw while on-screen arrow buttons are held, and
 * mirrors each angle as text and a direction indicator. Each button handler records whether it is
 * held and starts one coroutine per direction. That coroutine steps the angle once immediately and
 * keeps stepping every frame after 0.66 seconds of holding. It clears its handle on release, so
 * the next press starts fresh.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ScopeControl : MonoBehaviour
{
  [SerializeField] private Transform _muzzleNode;

  [SerializeField] private Text _verticalAngleText;
  [SerializeField] private RectTransform _verticalIndicator;
  /// <summary>
  /// The default pitch of -0.1 reads "1.0" on the scope.
  /// </summary>
  private const float verticalDefault = -0.1f;
  private float verticalAngle;

  [SerializeField] private Text _horizontalAngleText;
  [SerializeField] private RectTransform _horizontalIndicator;
  private const float horizontalDefault = 0;
  private float horizontalAngle;

  /// <summary>
  /// Every enable resets the muzzle to the default aim, and forgets routines a disable stopped.
  /// </summary>
  private void OnEnable()
  {
    // A disable stops running coroutines before they can clear their handles; a stale handle would
    // make every later press skip StartCoroutine.
    verticalUpRoutine = verticalDownRoutine = horizonLeftRoutine = horizonRightRoutine = null;
    verticalAngle = verticalDefault;
    horizontalAngle = horizontalDefault;
    _muzzleNode.localEulerAngles = new Vector3( verticalAngle, horizontalAngle, 0 );

    VerticalAngleUpdate();
    HorizonAngleUpdate();
  }

  //Vertical Buttons
  private bool hasUpPressed { get; set; } = false;
  private Coroutine verticalUpRoutine { get; set; } = null;

  public void VirticalUpPressed( bool pressed )
  {
    hasUpPressed = pressed;

    // The null check stops repeated presses from stacking routines that would step the angle
    // several times per frame.
    if ( pressed && verticalUpRoutine == null )
      verticalUpRoutine = StartCoroutine( VerticalUpRoutine() );
  }

  private IEnumerator VerticalUpRoutine()
  {
    // A tap gives one 0.05 step; holding past 0.66 seconds adds another 0.05 every frame, so the
    // speed then depends on frame rate.
    verticalAngle -= 0.05f;
    var elapedTime_ = 0f;

    while ( hasUpPressed )
    {
      yield return null;
      elapedTime_ += Time.deltaTime;

      if ( elapedTime_ >= 0.66f )
        verticalAngle -= 0.05f;

      // The display refresh comes after the yield, so even a tap released before the next frame
      // still shows its step.
      VerticalAngleUpdate();
    }

    verticalUpRoutine = null;
  }

  private bool hasDownPressed { get; set; } = false;
  private Coroutine verticalDownRoutine { get; set; } = null;

  public void VirticalDownPressed( bool pressed )
  {
    hasDownPressed = pressed;

    if ( pressed && verticalDownRoutine == null )
      verticalDownRoutine = StartCoroutine( VerticalDownRoutine() );
  }

  private IEnumerator VerticalDownRoutine()
  {
    verticalAngle += 0.05f;
    var elapedTime_ = 0f;

    while ( hasDownPressed )
    {
      yield return null;
      elapedTime_ += Time.deltaTime;

      if ( elapedTime_ >= 0.66f )
        verticalAngle += 0.05f;

      VerticalAngleUpdate();
    }

    verticalDownRoutine = null;
  }

  private void VerticalAngleUpdate()
  {
    // The readout is ten times the magnitude, so -0.1 shows "1.0"; the sign appears only through
    // the indicator.
    var angle = Mathf.Abs( verticalAngle ) * 10;
    _verticalAngleText.text = angle.ToString( "0.0" );

    var rotation = _muzzleNode.localEulerAngles;
    rotation.x = verticalAngle;
    _muzzleNode.localEulerAngles = rotation;

    // The indicator turns to 90 degrees for negative pitch and -90 for positive, and hides only
    // when the angle is exactly zero.
    if ( verticalAngle < 0 )
    {
      if ( !_verticalIndicator.gameObject.activeSelf )
        _verticalIndicator.gameObject.SetActive( true );

      _verticalIndicator.localRotation = Quaternion.Euler( 0, 0, 90 );
    }
    else if ( verticalAngle > 0 )
    {
      if ( !_verticalIndicator.gameObject.activeSelf )
        _verticalIndicator.gameObject.SetActive( true );

      _verticalIndicator.localRotation = Quaternion.Euler( 0, 0, -90 );
    }
    else
    {
      if ( _verticalIndicator.gameObject.activeSelf )
        _verticalIndicator.gameObject.SetActive( false );
    }
  }

  //Horizontal Buttons
  private bool hasLeftPressed { get; set; } = false;
  private Coroutine horizonLeftRoutine { get; set; } = null;

  public void HorizonLeftPressed( bool pressed )
  {
    hasLeftPressed = pressed;

    if ( pressed && horizonLeftRoutine == null )
      horizonLeftRoutine = StartCoroutine( HorizonLeftRoutine() );
  }

  private IEnumerator HorizonLeftRoutine()
  {
    horizontalAngle -= 0.05f;

    var elapsedTime_ = 0f;

    while ( hasLeftPressed )
    {
      yield return null;
      elapsedTime_ += Time.deltaTime;

      // A held horizontal button steps twice as fast as a vertical one, 0.1 per frame after the
      // delay.
      if ( elapsedTime_ >= 0.66f )
        horizontalAngle -= 0.1f;

      HorizonAngleUpdate();
    }

    horizonLeftRoutine = null;
  }

  private bool hasRightPressed { get; set; } = false;
  private Coroutine horizonRightRoutine { get; set; } = null;

  public void HorizonRightPressed( bool pressed )
  {
    hasRightPressed = pressed;

    if ( pressed && horizonRightRoutine == null )
      horizonRightRoutine = StartCoroutine( HorizonRightRoutine() );
  }

  private IEnumerator HorizonRightRoutine()
  {
    horizontalAngle += 0.05f;

    var elasedTime_ = 0f;

    while ( hasRightPressed )
    {
      yield return null;
      elasedTime_ += Time.deltaTime;

      if ( elasedTime_ >= 0.66f )
        horizontalAngle += 0.1f;

      HorizonAngleUpdate();
    }

    horizonRightRoutine = null;
  }

  private void HorizonAngleUpdate()
  {
    var angle = Mathf.Abs( horizontalAngle ) * 10;
    _horizontalAngleText.text = angle.ToString( "0.0" );

    var rotation = _muzzleNode.localEulerAngles;
    rotation.y = horizontalAngle;
    _muzzleNode.localEulerAngles = rotation;

    // The horizontal indicator turns 180 degrees for negative yaw and 0 for positive, and hides at
    // exactly zero, which is the default aim set on enable.
    if ( horizontalAngle < 0 )
    {
      if ( !_horizontalIndicator.gameObject.activeSelf )
        _horizontalIndicator.gameObject.SetActive( true );

      _horizontalIndicator.localRotation = Quaternion.Euler( 0, 0, 180 );
    }
    else if ( horizontalAngle > 0 )
    {
      if ( !_horizontalIndicator.gameObject.activeSelf )
        _horizontalIndicator.gameObject.SetActive( true );

      _horizontalIndicator.localRotation = Quaternion.Euler( 0, 0, 0 );
    }
    else
    {
      if ( _horizontalIndicator.gameObject.activeSelf )
        _horizontalIndicator.gameObject.SetActive( false );
    }
  }
}
