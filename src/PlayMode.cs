/// <summary>
/// Play modes. The names make up scene and UI object names, e.g. "Scene_Table_Normal".
/// </summary>
public enum PlayMode
{
    Normal,
    Sniper,
    Helicopter,
}
