using System.Collections;

namespace BattleTurnResultWeaponCombo {
	/// <summary>
	/// 連携武器の武器攻撃部分を保持する
	/// </summary>
	public class ActionComboUse{

		/// <summary>武器攻撃者</summary>
		public ActorID actor;

		/// <summary>武器攻撃部分の回数</summary>
		public int nCombo;

		/// <summary>リンクさせる先</summary>
		public ArrayList connect = new ArrayList();

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public ActionComboUse()
		{
		}

		/// <summary>
		/// カスタムコンストラクタ
		/// </summary>
		/// <param name="act">行動対象プレイヤー</param>
		/// <param name="combo">攻撃回数</param>
		public ActionComboUse(ActorID act, int combo)
		{
			this.actor = act;
			this.nCombo = combo;
		}
	}

	public class ActionConnect{

		/// <summary>武器攻撃定義側のプレイヤーIDの参照</summary>
		public ActorID actor;

		/// <summary>何物をターゲットにするのか</summary>
		public ActorID actorTo;


		/// <summary>ターゲットにする方向。横か縦か</summary>
		public bool isHorizon;

		/// <summary>方向</summary>
		public int nDir;

		/// <summary>行動単位で紐付けるための要素</summary>
		public int nCombo;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public ActionConnect()
		{
		}

		/// <summary>
		/// カスタムコンストラクタ
		/// </summary>
		/// <param name="act">     武器攻撃定義側のプレイヤーIDの参照</param>
		/// <param name="to">      何物をターゲットにするのか</param>
		/// <param name="horizon"> ターゲットにする方向。横か縦か</param>
		/// <param name="dir">     方向</param>
		/// <param name="combo">   行動単位で紐付けるための要素</param>
		public ActionConnect(ActorID act, ActorID to, bool horizon, int dir, int combo)
		{
			this.actor = act;
			this.actorTo = to;
			this.isHorizon = horizon;
			this.nDir = dir;
			this.nCombo = combo;
		}

	}
}
