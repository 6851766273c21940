using Gameplay.Snipe;
using Gameplay.Normal;
using UnityEngine;
using UnityEngine.Events;

public class MoleBehaviour : MonoBehaviour
{
  /// <summary>
  /// 영구적으로 머리위에 붙은 모자 오브젝트
  /// </summary>
  [SerializeField] private GameObject _hatObject;

  /// <summary>
  /// 두더기가 던지는 무기 종류
  /// <para>0: Knife</para>
  /// <para>1: Star</para>
  /// <para>2: Grenade</para>
  /// </summary>
  [SerializeField] private GameObject[] _throwPrefabs;

  /// <summary>
  /// 피격시 폭발되는 모델의 오브젝트 배열
  /// <para>0: normal</para>
  /// <para>1: first aid</para>
  /// <para>2: breadlaugh</para>
  /// <para>3: breadrock</para>
  /// <para>4: hot</para>
  /// <para>5: spike</para>
  /// <para>6: bone</para>
  /// <para>7: loudness</para>
  /// </summary>
  [SerializeField] private GameObject[] _moleObejcts;

  /// <summary>
  /// 두더기의 영역을 제한하는 역할
  /// </summary>
  [SerializeField] private CapsuleCollider _capsuleCollider;
  private UnityAction<MoleType> _CheckActive;

  private MoleSystem moleControl { get; set; }

  /// <summary>
  /// 두더기의 부모 트랜스폼
  /// <para>Sniper: SniperMoleSpawner</para>
  /// <para>Normal: NormalMoleSpawner</para>
  /// </summary>
  public Transform parent
  {
    get { return transform.parent; }
    set { transform.parent = value; }
  }

  /// <summary>
  /// 두더지의 활성화 유무.
  /// <para>GameObject.activeSelf</para>
  /// </summary>
  public bool activation
  {
    get { return gameObject.activeSelf; }
    set { gameObject.SetActive( value ); }
  }

  /// <summary>
  /// 두더지의 position
  /// <para>Transform.position</para>
  /// </summary>
  public Vector3 position
  {
    get { return transform.position; }
    set { transform.position = value; }
  }

  /// <summary>
  /// 두더지의 localRotation
  /// <para>Transform.localEulerAngle</para>
  /// </summary>
  public Vector3 localRotation
  {
    get { return transform.localEulerAngles; }
    set { transform.localRotation = Quaternion.Euler( value ); }
  }

  /// <summary>
  /// 두더지가 피버 두더지인지 여부
  /// </summary>
  public bool isFeverMole { get; set; } = false;

  /// <summary>
  /// 두더지의 모자 활성화 유무
  /// </summary>
  public bool isHat
  {
    get { return _hatObject.activeSelf; }
    set { _hatObject.SetActive( value ); }
  }

  /// <summary>
  /// 두더지가 던지는 무기 종류
  /// <para>0: Knife</para>
  /// <para>1: Star</para>
  /// <para>2: Grenade</para>
  /// </summary>
  public GameObject[] thorowPrefabs { get { return _throwPrefabs; } }

  /// <summary>
  /// 두더지의 타입
  /// </summary>
  public MoleType moleType { get; set; } = MoleType.None;

  /// <summary>
  /// 두더지의 하이어아키 이름
  /// </summary>
  public string moleName { get; set; }

  private int index { get; set; }

  /// <summary>
  /// 두더지의 콜라이더 컴포넌트
  /// </summary>
  public CapsuleCollider capsuleCollider { get { return _capsuleCollider; } }

  public ExplodeControl currentExplode { get; set; }

  public void Awake()
  {
    // CheckActive is added once per model object, so one _CheckActive call runs it that many
    // times, each run checking the model at index and then advancing it.
    foreach ( var mole in _moleObejcts )
      _CheckActive += CheckActive;

    // Sniper and Helicopter both use the Snipe control; every other mode falls back to the Normal
    // one.
    switch ( Settings.playMode )
    {
      case PlayMode.Sniper:
        moleControl = new Gameplay.Snipe.MoleControl();
        moleControl.Initiate( this );
        break;

      case PlayMode.Helicopter:
        moleControl = new Gameplay.Snipe.MoleControl();
        moleControl.Initiate( this );
        break;

      default:
        moleControl = new Gameplay.Normal.MoleControl();
        moleControl.Initiate( this );
        break;
    }

    // Registered once here and removed in OnDestroy, so the static event list never calls a
    // destroyed mole.
    EventSystem.RegisterListener( moleControl.EventListener );

    // GetInstanceID makes the name unique per instance, e.g. "Mole-1234".
    base.name = moleName = "Mole" + GetInstanceID();
  }

  public void NoneObject()
  {
    // index must start at 0 because the delegate walks every model from the first; with None no
    // model name matches, so all are hidden.
    index = 0;
    _CheckActive( MoleType.None );
  }

  public void SetType( MoleType moleType )
  {
    this.moleType = moleType;
    // Reset before the walk; without it index would run past the end of _moleObejcts.
    index = 0;
    _CheckActive( moleType );
  }

  /// <summary>
  /// Shows only the model whose object name equals the lowercased type name and hides the rest.
  /// currentExplode keeps its old value when no model matches.
  /// </summary>
  private void CheckActive( MoleType moleType )
  {
    string type = moleType.ToString();
    type = type.ToLower();

    if ( _moleObejcts[ index ].name.Equals( type ) )
    {
      _moleObejcts[ index ].SetActive( true );
      currentExplode = _moleObejcts[ index ].GetComponent<ExplodeControl>();
    }
    else
      _moleObejcts[ index ].SetActive( false );

    index++;
  }

  public float spawnSpeed { get; set; }
  public float readyTime { get; set; }
  public float waitingTime { get; set; }

  /// <summary>
  /// Timings scale by 10% per difficulty step above 1. Difficulty 3 gives spawnSpeed 14.4,
  /// readyTime 0.96 and waitingTime 3.2; difficulty 0 gives 10.8, 1.32 and 4.4.
  /// </summary>
  private void OnEnable()
  {
    var count = Settings.difficult - 1;
    var percentager = count * 0.1f;
    var addPercentage = 1f + percentager;
    var sub_percentage = 1f - percentager;

    spawnSpeed = Settings.spawnSpeed * addPercentage;
    readyTime = Settings.readyTime * sub_percentage;
    waitingTime = Settings.waitingTime * sub_percentage;

    // The timings are set before Start so the control reads this run's values.
    moleControl.Start();
  }

  private void Update()
  {
    moleControl.Update();
  }

  private void OnDestroy()
  {
    if ( moleControl != null )
      EventSystem.UnregisterListener( moleControl.EventListener );
  }
}
