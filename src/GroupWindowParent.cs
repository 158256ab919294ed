/// <summary>
/// Builds a group window from a prefab the first time this object becomes visible, and places it at
/// the child named "GroupWindow". After that it only hides and shows the window as visibility
/// changes. Formation index, lock state and index display are copied into the window only at
/// creation, so they must be set before it first becomes visible.
/// </summary>
public class GroupWindowParent : ExMonoBehaviour {
	public UnityEngine.GameObject messageReciever;
	protected UnityEngine.GameObject objGroupWindow;
	private GroupWindow scriptGroupWindow;
	public UnityEngine.GameObject prefabGroupWindow;
	public int nFormationIndex { get; set; }
	public bool bShowFormationIndex { get; set; }
    public bool bLock { get; set; }
	/// <summary>
	/// Defaults: first formation, unlocked, index shown.
	/// </summary>
	protected override void OnAwake() {
		base.OnAwake();
		this.nFormationIndex = 0;
		this.bLock = false;
		this.bShowFormationIndex = true;
	}
	private void OnBecameInvisibleRenderCheckItem() {
		// Before the first visible event there is no window, so nothing is hidden.
		if( (this.objGroupWindow != null) ) {
			this.objGroupWindow.SetActive( false);
		}
	}

	private void OnBecameVisibleRenderCheckItem() {
		if( (this.objGroupWindow == null) ) {
			UnityEngine.GameObject objWindowPos = GameObjectExtension.FindFromNameInChild( this.gameObject, "GroupWindow", int.MaxValue);
			this.objGroupWindow = UnityEngine.Object.Instantiate< UnityEngine.GameObject >( this.prefabGroupWindow);
			this.objGroupWindow.CloneTransform( objWindowPos);
			this.scriptGroupWindow = this.objGroupWindow.GetComponent< GroupWindow >();
			// The formation is read once here, so changing nFormationIndex later does not affect
			// an existing window.
			this.scriptGroupWindow.formationData = GameData.Instance.formationData[ this.nFormationIndex];
			this.scriptGroupWindow.supportPlayerData = GameWorkData.Instance.friendPlayerData;
			this.scriptGroupWindow.messageReciever = this.messageReciever;
			this.scriptGroupWindow.objPlayerParent = this.objGroupWindow;
			// The window's mainScript is set only when the receiver has a BattleGroupSelect
			// component.
			BattleGroupSelect scriptGroupSelect = this.messageReciever.GetComponent< BattleGroupSelect >();
			if( (scriptGroupSelect != null) ) {
				this.scriptGroupWindow.mainScript = scriptGroupSelect;
			}
			// The lock overlay is only turned on, and only at creation.
			if( (this.bLock && this.scriptGroupWindow.objLocked != null) ) {
				this.scriptGroupWindow.objLocked.SetActive( true);
			}
			this.scriptGroupWindow.bShowIndex = this.bShowFormationIndex;
		}
		else {
			this.objGroupWindow.SetActive( true);
		}
	}

	public void OnPlayerWeaponCheange() {
		this.messageReciever.SendMessage( "OnPlayerWeaponCheange", UnityEngine.SendMessageOptions.DontRequireReceiver);
	}
	public void SetSceneTransit(bool isTransit) {
		// scriptGroupWindow is assigned only on first visibility, so this must be called after the
		// window exists.
		this.scriptGroupWindow.bSceneTransit = isTransit;
	}
	public void UpdateGroupWindow() {
		// Does nothing quietly if the window has not been built yet.
		if( (this.scriptGroupWindow != null) ) {
			this.scriptGroupWindow.OnPlayerChangeEquip();
		}
	}
}
