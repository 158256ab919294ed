/// <summary>
/// 戦闘指揮官内の指揮官データのクラス.
/// </summary>
public class FormationDataPlayer : SavedBaseData
{
	/// <summary>
	/// Player unique I.D.
	/// 
	/// 指揮官の提督固有のID.
	/// </summary>
	private ulong playerUID;

	/// <summary>
	/// Gets or sets the player.
	/// 
	/// プレイヤーのセット/ゲットが行われた場合
	/// このクラスはプレイヤーのuniqueIDを取得するため
	/// 使用しないことをオススメします.
	/// </summary>
	/// <value>The player.</value>
	public PlayerData player {
		// Returns null when the ID is 0 or the player is no longer in the roster.
		get {
			return GameData.Instance.playerData.GetPlayerFromUniqueID(this.playerUID);
		}

		set {
			if (value != null)
				this.playerUID = value.uniqueID;
			else
				this.playerUID = 0U;
		}
	}

	/// <summary>
	/// Gets or sets the position I.D.
	/// 
	/// 指揮官の戦闘指揮官内での配置決定を行います.
	/// </summary>
	/// <value>The position I.D.</value>
	public PlayerPosID posID { get; set; }

	/// <summary>
	/// データ有効チェックと同時に配置がちゃんと決まっているかどうかもチェックします.
	/// </summary>
	/// <returns><c>true</c>, if valid was ised, <c>false</c> otherwise.</returns>
	public override bool isValid()
	{
		// Relies on the roster lookup, so a slot whose player was removed becomes invalid.
		return this != null &&
				this.player != null &&
				this.posID.isValid();
	}

	public FormationDataPlayer()
	{
        this.player = null;
		this.posID = PlayerPosID.InvalidPos;
	}
	
	/// <summary>
	/// データの読み書きを行います.
	/// </summary>
	/// <returns>The RW inside.</returns>
	/// <param name="data">Data.</param>
	/// <param name="param">Parameter.</param>
	override protected SavedBaseData RWInside(DataRW data, object param)
	{
		// Save order is UID then position; position is stored as a single byte.
		this.playerUID = data.RW( this.playerUID );
		this.posID = (PlayerPosID)data.RW( (byte)this.posID );
		
		return this;
	}
	
	/// <summary>
	/// サーバーからデータを受け取ります.
	/// </summary>
	/// <returns>The data.</returns>
	/// <param name="_data">Data.</param>
	public override SavedBaseData RecieveData(NetworkData_Base _data)
	{
		NetworkData data = _data as NetworkData;

		this.playerUID = data.pid;
		// Re-assigning through the setter resets playerUID to 0 when the player is not in the
		// roster yet, so the roster must be received before formations.
		this.player = GameData.Instance.playerData.GetPlayerFromUniqueID(this.playerUID);
		this.posID = new PlayerPosID(data.pos);
		
		return this;
	}
	
	/// <summary>
	/// サーバーに戦闘指揮官データを送る際の送信データを作成します.
	/// </summary>
	/// <returns>The send data.</returns>
	public override NetworkData_Base CreateSendData()
	{
		NetworkData work = new NetworkData();

		work.pid = this.playerUID;
		work.pos = (byte)this.posID;
		
		return work;
	}
	
	/// <summary>
	/// 送信用のデータ構造体です.
	/// </summary>
	public class NetworkData : NetworkData_Base
	{
		public ulong pid;
		public byte pos;
	}
}
