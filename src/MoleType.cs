/// <summary>
/// Mole kinds. Each model object under a mole is named by its lowercased kind, e.g. "cheak".
/// Values 1 to 6 are the ones MolePicker may favour.
/// </summary>
public enum MoleType
{
    None,
    Normal,
    Cheak,
    Pickaxe,
    Sunglass,
    Radio,
    Funk,
    Stone,
    Carrot,
    Doctor,
    Dead,
}
