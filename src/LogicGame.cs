/// <summary>
/// Declares a four-state system enum and a struct that pairs a Text with a type and a value.
/// </summary>
internal enum StateSystem
{
    MyTeam,
    UpgradeSkill,
    UpLevel,
    UpgradeFossil
}
internal struct TypeValue
{
    public UnityEngine.UI.Text txt;
    public int type;
    public int value;
}
