/// <summary>
/// 効果音ID
/// </summary>
public enum SE_ID
{
	/// <summary>
	/// None and Default are negative, so they sit below ID_Start and outside the range of real IDs.
	/// </summary>
	None			= -2,
	Default			= -1,
	ID_Start		= 0,
	/// <summary>
	/// ButtonOK shares value 0 with ID_Start, and each later member is one more than the one
	/// before.
	/// </summary>
	ButtonOK		= 0,
	ButtonCancel,
	ButtonError,
	ButtonChange,
	Battle_GetDrop_B,
	Global_Dialog,
	Global_Flick,
	Global_Scroll,
	Global_Notice,
	Global_Credit,
	/// <summary>
	/// Entries marked __Deleted keep their place so every later member keeps its number; removing
	/// one would shift all following values.
	/// </summary>
	__Deleted_SE__Global_GetGeneral,
	__Deleted_SE__Global_GetItem,
	Top_Start,
	Global_Focus,
	__Deleted_SE__Home_FreeGauge,
	__Deleted_SE__Home_ZoneImage,
	__Deleted_SE__Home_Emergency,
	__Deleted_SE__Home_SortieButton,
	Home_Opekosan,
	Battle_OpenWar,
	Battle_TurnStart,
	Battle_SkillPlace,
	Battle_DamagePlace,
	Battle_EnemyPop,
	Battle_EnemyDestroy,
	Battle_BossPop,
	Battle_BossDestroy,
	Battle_Move,
	Battle_WeaponUse,
	Battle_Countdown,
	Battle_FormationCombo,
	Battle_WeaponDischarge,
	Battle_SkillDischarge,
	Battle_GeneralChange,
	Battle_EnemySplit,
	Battle_EnemyRevive,
	__Deleted_SE__Battle_EnemyParalyze,
	Battle_GetDrop,
	Battle_March,
	Battle_AreaClear,
	Battle_ZoneClear,
	Battle_ExpGauge,
	__Deleted_SE__Battle_Score,
	Battle_Grade,
	/// <summary>
	/// __Deleted__44 is value 44: ButtonOK is 0 and each member adds one.
	/// </summary>
	__Deleted__44,
	Boss_Landing,
	Battle_PlayerAction,
	ButtonOK_Large,
	Battle_Boss_Warning,
	Jingle_Sortie,
	Gacha_Chara_1,
	Gacha_Chara_2,
	SwordFight,
	FlickOff,
	BlowOff,
	__Deleted_SE__WeaponAppear,
	__Deleted_SE__WeaponFlash,
	__Deleted_SE__WeaponUnion,
	RankUp,
	LevelUp,
	Success,
	GreatSuccess,
	Failure,
	Battle_WeaponGaugeMax,
	BattleCriticalHit,
	ChargeGate,
	Battle_GunshinKourin,
	EFF_0153,
	EFF_0154,
	EFF_0155,
	/// <summary>
	/// NUM is 70, the count of members from ID_Start, deleted placeholders included.
	/// </summary>
	NUM,
}
