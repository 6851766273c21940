/// <summary>
/// Scene names that GameManager and PrologueManager pass to SceneManager.LoadScene.
/// </summary>
public class Defines
{
    public const string SCENE_MAINMENU = "Scene_Mainmenu";
    public const string SCENE_GAMEPLAY = "Scene_Gameplay";
    public const string SCENE_TABLE_NORMAL = "Scene_Table_Normal";
    public const string SCENE_TABLE_SNIPER = "Scene_Table_Sniper";
}
