/*
 * Rebuilds the objective text every frame from the kill count and the goal in Settings. It also
 * keeps a best shot distance, loaded on wake and saved on destroy outside sandbox mode; the trail
 * toggle shows only in sandbox rounds.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Text;

public class ObjectivePanel : MonoBehaviour
{
  [SerializeField] private Text _objectivePanel;
  [SerializeField] private GameObject _trailToggle;

  private bool isClear { get; set; } = false;
  public static float bestHit = 0;


  private void Awake()
  {
    SandboxSettings.isTrail = Settings.isSandbox;
    _trailToggle.SetActive( Settings.isSandbox );
    // Loaded here, not in Start: the panel is awake in normal rounds too, and OnDestroy saves it.
    bestHit = PlayerPrefs.GetFloat("recordRange", 0);
  }

  private void Start()
  {
    TextUpdate();
  }

  private void LateUpdate()
  {
    TextUpdate();
  }

  private void TextUpdate()
  {
    var sb = new StringBuilder();

    sb.Append( "Objectives.\n\n" );

    // A negative objective means there is no kill target, only the "Kill them all." line.
    if ( Settings.objective < 0 )
      sb.Append( "Kill them all." );
    else
    {
      var _achive = " ";

      if ( GameInfo.killCount >= Settings.objective )
      {
        // isClear makes the achievement sound play once per panel, even though the text is rebuilt
        // every frame.
        if ( !isClear )
        {
          isClear = true;
          AudioManager.instance.PlaySFX( "Game_Achieve" );
        }

        _achive = "Done.";
      }

      sb.AppendFormat( "Kill: {0}/{1} ", GameInfo.killCount, Settings.objective );
      sb.Append( _achive );
    }

    sb.Append( "\nAlive" );
    // The record keeps one decimal with digit grouping: 1234.56 becomes "1,234.6m".
    sb.AppendFormat("\n\nRecord:\n{0:#,##0.#}m", bestHit);

    _objectivePanel.text = sb.ToString();
  }

  private void OnDestroy()
  {
    if(!Settings.isSandbox)
      PlayerPrefs.SetFloat("recordRange", bestHit);
  }

  public void SetTrail( bool value )
  {
    SandboxSettings.isTrail = value;
  }
}
