// Project class (was missing): the MonkeyKing battle bonuses (the round's resultBonusType; 0 is no bonus).
namespace ValbeTia.Arcade.MonkeyKing
{
    public enum BonusType
    {
        None = 0,
        SpiderDemon_SpecialBonus101 = 101,
        ErLangShen_CharacterRoyalPick102 = 102,
        DragonKing_SuperBigFour103 = 103,
        PrinceIronFan_LuckyVenture_104 = 104
    }
}
