/*
 * Records the play mode for a menu button's string and opens the matching table scene.
 * "helicopter" only records the mode, and unknown strings do nothing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlaymodePanel : MonoBehaviour
{
  public void OnPlaymodeClick( string playmode )
  {
    AudioManager.instance.Click();

    switch ( playmode )
    {
      case "normal":
      {
        // LoadScene finishes on a later frame, so setting the mode after the call still precedes
        // the new scene.
        SceneManager.LoadScene( "Scene_Table_Normal" );
        Settings.playMode = PlayMode.Normal;
      }
      break;

      case "sniper":
      {
        SceneManager.LoadScene( "Scene_Table_Sniper" );
        Settings.playMode = PlayMode.Sniper;
      }
      break;

      case "helicopter":
      {
        print("Todo. Go to helicopter scene.");
        Settings.playMode = PlayMode.Helicopter;
      }
      break;
    }
  }
}
