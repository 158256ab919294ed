/*
 * List selection dialog built on SelectDlgBase. The caller sets the text, passes the items through
 * Set, and supplies either a receiver object with method names or a Blocked waiter. Choosing an
 * item or cancelling builds a SelectedItem, sends it to the receiver at most once, hands it to the
 * waiter and exits.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// KTUIListSelect
/// 
/// history
/// 2014/11/13	別ファイルに分離
/// </summary>

//------------------------------
//Select
//------------------------------
public class KTUIListSelect : SelectDlgBase<KTUIListSelect_Item, KTUIListSelect_Item.ListData> {
	
	//Type
	//------------
	
	public class SelectedItem{
		public string szSelectedID;
		public SelectedItem(string _szSelectedID){
			szSelectedID = _szSelectedID;
		}
		public int nSelectedID{
			get{
				// The id "Cancel" reads as -1. Other ids are parsed as integers and an unparsable
				// one reads as 0, so "12" gives 12 and "abc" gives 0.
				if(szSelectedID == "Cancel")return -1;
				
				int id = 0;
				try{
					id = int.Parse(szSelectedID);
				}catch(System.Exception){}
				return id;
			}
		}
		public bool isDecide{
			get{
				return szSelectedID != "Cancel";
			}
		}
	}
	
	public class Blocked{
		public SelectedItem selectedItem;
		public volatile bool isSelect;
		
		public Blocked(){
			selectedItem = null;
			isSelect = false;
		}
		/// <summary>
		/// Coroutine that opens the dialog through KTUIRoot and points its result at this Blocked.
		/// It yields every frame until the dialog sets isSelect, after which selectedItem holds the
		/// outcome.
		/// </summary>
		public IEnumerator ListSelect(string message ,  GameObject parent , params KTUIListSelect_Item.ListData[] items){
			isSelect = false;
			
			KTUIListSelect obj = KTUIRoot.ListSelect(message , null , null , null , SE_ID.Default , items);
			if(parent != null)obj.gameObject.ToChildObjectNCTrans(parent);
			obj.resultReciever = this;
			
			while(!isSelect)yield return null;
		}
	}

	private KTUIListSelect_Item.ListData[] menus = null;
	
	public string text{get;set;}
	public GameObject recieveObject{get;set;}
	public string decideMethod{get;set;}
	public string cancelMethod{get;set;}
	public SE_ID se_Open{get;set;}
	public Blocked resultReciever{get;set;}
	
	public KTUIListSelect(){
		resultReciever = null;
		recieveObject = null;
		decideMethod = null;
		cancelMethod = null;
		text = "OK?";
		methodSelected = "OnSelectListSelect";
		methodCanceled = "OnCancelListSelect";
		se_Open = SE_ID.Default;
	}

	protected override void OnAwake(){
		base.OnAwake();
		Hook_BackButton();
		gameObject.SetLayerChildAll(gameObject);
	}
	[SerializeField] private GameObject textObject;
	public void CorrectListSize(){
		KTUIDrawFont df = textObject.GetComponent(typeof(KTUIDrawFont)) as KTUIDrawFont;
		if(df != null){
			df.Text = text;
			df.UpdateMesh(false , false);

			// Sets the text only to measure it. diff is the gap between the text rect and the
			// string height, scaled by textObject's y scale. The list range grows by diff and
			// moves up by half of it, then the text is cleared; OnStart later sets the text that
			// stays shown.
			float diff = (df.cTextRect.y - df.m_fStringHeight) * textObject.transform.localScale.y;
			listUI.objectRange.transform.localPosition += new Vector3 (0, diff * 0.5f , 0);
			listUI.objectRange.transform.localScale    += new Vector3 (0, diff, 0);
			listUI.UpdateRange();

			df.Text = string.Empty;
			df.UpdateMesh(false , false);
		}
	}

	protected override void OnStart(){
		base.OnStart();
		
		gameObject.Open(se_Open);
		textObject.ChangeText(text);
		textObject.SetActive(true);
	}
	
	//リスト要素の設定（呼び元から）
	public void Set(params KTUIListSelect_Item.ListData[] _menus){
		menus = _menus;
	}
	
	//アイテムの合計数
	protected override int GetItemNum(){
		return menus == null ? 0 : menus.Length;
	}
	
	//指定IDのアイテム情報を取得
	protected override KTUIListSelect_Item.ListData GetItemData(int nID){
		if(menus != null){
			if(nID >= 0 && nID < menus.Length){
				return menus[nID];
			}
		}
		return null;
	}
	
	//アイテムの選択解除
	private bool isSendMessage = false;
	protected override void OnCanceled(){
		SelectedItem cancel = new SelectedItem("Cancel");
		// isSendMessage allows one receiver message across cancel and select, for example a force
		// close after a selection.
		if(recieveObject != null && cancelMethod != null && !isSendMessage)recieveObject.SendMessage(cancelMethod , cancel , SendMessageOptions.DontRequireReceiver);
		if(resultReciever != null){
			resultReciever.selectedItem = cancel;
			resultReciever.isSelect = true;
		}
		isSendMessage = true;
		Exit ();
	}
	
	//アイテムの選択
	protected override bool OnSelected(Result result){
		SelectedItem item = new SelectedItem(result.item.id);
		if(recieveObject != null && decideMethod != null && !isSendMessage)recieveObject.SendMessage(decideMethod , item , SendMessageOptions.DontRequireReceiver);
		if(resultReciever != null){
			resultReciever.selectedItem = item;
			resultReciever.isSelect = true;
		}
		isSendMessage = true;
		Exit ();
		return true;
	}
	
	public override IEnumerator OnPushBackButton(){
		OnCanceled();
		SoundManager.Instance.PlaySE (SE_ID.Global_Dialog);
		yield break;
	}

	protected override void OnExit(){
		gameObject.CloseDirect(null);
	}

	/// <summary>
	/// A forced close goes through the cancel path, so a waiting Blocked is released with "Cancel".
	/// </summary>
	protected override void OnForceClose(){
		OnCanceled ();
	}
}
