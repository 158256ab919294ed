/*
 * Serializable holder of constants only: leader bonus amounts for HP, attack and speed, and
 * per-action wait amounts grouped in the nested weaponWait class. There are no fields or methods
 * to initialise.
 */
using UnityEngine;

[System.Serializable]
public class BattleParam
{
	// リーダー補正用にどのくらい補正するかのパラメータ
	public const int nLeaderBonusHP = 10;
	public const int nLeaderBonusAttack = 10;
	public const int nLeaderBonusSpeed = 10;

	// 武器種ごとの待ち時間
	public class weaponWait {
		public const int turn = 100;
		public const int damage	= 200;
		public const int skillDamage = 100;
		public const int heal	= 100;
		/// <summary>
		/// The two RateMax values are floats, unlike the integer wait amounts around them.
		/// </summary>
		public const float healRateMax = 2;

		public const int healGet = 50;
		public const int skill	= 40;
		public const int skillCombo	= 50;
		public const int kizunaCombo = 40;
		public const int attack	= 60;
		public const float attackRateMax = 5;
		public const int charge 	= 80;
		public const int support	= 20;
		public const int supportGet	= 20;
		public const int cover		= 25;
		public const int coverGet	= 20;
	};
}
