/// <summary>
/// Enumerates six button kinds, whose members take the default values 0 through 5.
/// </summary>
public enum BUTTON_TYPE
{
    NEXT,
    PREV,
    COLOR,
    MARK,
    PARTS,
    CANNON
}
