/// <summary>
/// Declares shared types: three click-callback delegates that each take one item object, enums for
/// game, upgrade and skill states, and plain data structs PokiInfo, FossilInfo and ItemActionInfo.
/// </summary>
public delegate void ActionClickItemUpgradeSkill(ItemUpgradeSkill param);
public delegate void ActionClickItemMyTeam(ItemMyTeam param);
public delegate void ActionClickItemUpgradeLevel(ItemUpgradeLevel param);

public enum StateGame
{
    Play,
    Win,
    GameOver
}
public enum TypeSkill : int
{
    DanhNhieuThang,
    DanhMotThang,
    TuHoiMau,
    HoiMauCaTeam,
    TangDameCaTeam,
    TuTangDame,
    GiamDameNhieuThang,
    GiamDameMotThang,
    KhoaSkillNhieuThang,
    KhoaSkillMotThang,
    DanhNhieuThangTuChoang,
    DanhMotThangTuChoang,
    MatLuotNhieuThang,
    MatLuotMotThang,
    HoiSinh,
    MatMauNhieuThangTheoLuot,
    MatMauMotThangTheoLuot,
    PhanDonMotThang,
    DanhRandomMotThang,
    DanhNhieuThangKhoaSkill,
    DanhMotThangKhoaSkill,
    DanhNhieuThangHoiMau,
    DanhThangCuoiCung,
}
public struct PokiInfo
{
    public string Id;
    public int Type;
    public string Name;
    public string Path;
    public string IdNext;
    public int Level;
    public int Star;
    public int MaxLevel;
    public int BonusHP;
    public int BonusAtk;
    public int Hp;
    public int Atk;
    public int Exp;
    public string atkNormal;
    /// <summary>
    /// Held as a plain int, not TypeSkill, so it can hold values outside 0 to 22.
    /// </summary>
    public int TypeSkill;
    public int BuffHp;
    public int BuffAtk;
    public int Turn;
    public int Dame;
    public string Des;
    public int state;
}
public enum StateUpgrade
{
    UpgradeSkill,
    UpgradLevel,
    FossilElement
}

public struct FossilInfo 
{
    public string Id;
    public int Type;
    public int Star;
    public int Count;
    public int Price;
    public string Name;
    public string Des;
}

public struct ItemActionInfo
{
    public int Type;
    public int Count;
    public int Stage;
}
