/*
 * Packs a set of sprite images into one atlas texture and serves sprites from it, using the base
 * SpriteImageReader load for IDs that are not packed. A caller creates an info object, Adds IDs,
 * passes it to PackedSpriteCreate and waits with WaitFinish. Each request takes a number from
 * nCreatePackedImageCount, and requests run in order as nCreatePackedImageCountFinish advances.
 * While any request is pending, Get defers through WaitPackedAndGet. A new pack replaces every
 * previously packed sprite.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//! Image loading base class (packing demand)
public abstract class PackImageReader : SpriteImageReader {
	/// <summary>
	/// Guards the request-number increment together with starting its coroutine.
	/// </summary>
	private object lockObjectCreatePackedImageCount = new object();//!< 排他用のLockObjcect.
	private volatile int nCreatePackedImageCountFinish = 1;//!< 完了回数.
	private volatile int nCreatePackedImageCount = 0;//!< パック画像作成回数.
	private Dictionary<int, Sprite> packedSpriteList = new Dictionary<int, Sprite>();//!< パック画像リスト.
	
	private Texture2D texAll;

	//! Create texture.
	protected virtual Texture2D CreatePackedTexture(){
		// Default atlas size; subclasses may override.
		return new Texture2D(4096, 4096);
	}

	//! パック画像作成中か
	public bool isCreatingPackedImage{
		get{
			// Finish starts one above Count, so equal or lower means a request is pending: after
			// two requests Count is 2 and Finish 1; when both finish, Finish is 3.
			return nCreatePackedImageCountFinish - nCreatePackedImageCount <= 0;
		}
	}
	
	//! Create packed sprite.
	public PackedSpriteInfo CreatePackedSpriteInfo(){
		return new __PackedSpriteInfo();
	}
	public void PackedSpriteCreate(PackedSpriteInfo info){
		lock(lockObjectCreatePackedImageCount){
			nCreatePackedImageCount++;
			StartCoroutine(PackedSpriteCreateFinishInside(nCreatePackedImageCount, info as __PackedSpriteInfo));
		}
	}
	public class PackedSpriteInfo{
		public volatile bool isFinish;
		public float progress{get{return (isFinish == false) ? __progress : 1f;}}	//!< Progress.
		
		protected float __progress;//!< Progress.
		protected List<int> __ids = new List<int>();
		public PackedSpriteInfo(){
			isFinish = false;
			__progress = 0f;
		}
		//! 登録.
		public void Add(int nID){
			if(__ids.Exists(delegate(int x) {
				return x == nID;
			}) == false) {
				__ids.Add(nID);
			}
		}
		//! 完了待ち.
		public IEnumerator WaitFinish(){
			while(isFinish == false) {
				yield return null;
			}
		}
	}
	//! 完全プライベート
	private class __PackedSpriteInfo : PackedSpriteInfo{
		public List<int> ids{get{return this.__ids;}}	//!< リスト.
		public void SetProgress(float fProgress){
			__progress = fProgress;
		}
	}
	//! Create packed sprite finish.
	private IEnumerator PackedSpriteCreateFinishInside(int nCount, __PackedSpriteInfo info){
		// Waits for this request's turn. A request whose number is no longer the latest gives up
		// its turn and is marked finished without packing.
		while(nCreatePackedImageCountFinish != nCount){
			if(nCreatePackedImageCount != nCount){
				nCreatePackedImageCountFinish++;
				info.isFinish = true;
				yield break;
			}
			yield return null;
		}

		bool isNeedCreate = false;
		for(int i=0;i<info.ids.Count;i++){
			// If every ID is already packed, the current atlas is kept.
			isNeedCreate |= !packedSpriteList.ContainsKey(info.ids[i]);
		}
		if(isNeedCreate == false){
			nCreatePackedImageCountFinish++;
			info.isFinish = true;
			yield break;
		}

		//================================
		Texture2D[] texs = new Texture2D[info.ids.Count];
		List<int> idsResult = new List<int>();
		// Progress weights: one unit per ID, five for building the atlas, 0.3 spare. With 10 IDs
		// the total is 15.3, so loading reaches 0.65 and the atlas 0.98; isFinish then forces 1.
		float	fTotalRate = 1f * info.ids.Count/*texAllの作成は5倍で計算する*/ + 5f/*最後に整理する時間の平均*/ + 0.3f;
		float	fProgress = 0f;

		//! Load all texture.
		texAll = null;
		// The old sprites are dropped before loading; Get defers meanwhile because a pack is
		// pending.
		packedSpriteList.Clear();
		int nTex = 0;
		for(int i=0;i<info.ids.Count;i++){
			ResourceReadAsync a = this.GetInside(info.ids[i]);
			yield return StartCoroutine(WaitForReadEnd(a));
			// Failed loads are skipped, keeping texs and idsResult index-aligned for the atlas
			// rects.
			texs[nTex] = ((a.resource != null) ? a.resource.texture : null);
			if(texs[nTex] != null){
				nTex++;
				idsResult.Add(info.ids[i]);
			}
			fProgress++;
			info.SetProgress(fProgress / fTotalRate);
		}
		
		if(nTex>0){
			Texture2D[] texsResult = new Texture2D[nTex];
			for(int i=0;i<nTex;i++){
				texsResult[i] = texs[i];
			}

			//! Create new texture.
			texAll = CreatePackedTexture();

			//! 同期版
			//! Create atlas.
			Rect[] uv = texAll.PackTextures(texsResult, 2);

			//! Create sprite.
			texAll.Apply(false, true);
			// The atlas step counts as five units of progress.
			fProgress += 5;
			info.SetProgress(fProgress / fTotalRate);
			// PackTextures returns rects normalized to 0 to 1, scaled here by the atlas size: xMin
			// 0.25 on width 4096 is pixel 1024.
			for(int i=0;i<idsResult.Count;i++){
				Sprite sprite = Sprite.Create(
					  texAll
					, new Rect(texAll.width * uv[i].xMin, texAll.height * uv[i].yMin, texAll.width * uv[i].width, texAll.height * uv[i].height)
					, this.GetPivot(idsResult[i])
				);
				packedSpriteList.Add(idsResult[i], sprite);
			}
			
			//! Cleanup.
			for(int i=0;i<nTex;i++){
				texs[i] = null;
				texsResult[i] = null;
			}
		}

		// Runs after the source texture references are dropped.
		Resources.UnloadUnusedAssets();

		info.isFinish = true;
		nCreatePackedImageCountFinish++;
	}

	//! Wait for the pack, then complete the result.
	private IEnumerator WaitPackedAndGet(int nID, ResourceReadAsync result){
		// Waits until no pack is pending, then takes the atlas sprite or falls back to a normal
		// load.
		while(isCreatingPackedImage){
			yield return null;
		}
		if(packedSpriteList.ContainsKey(nID)){
			result.resource = packedSpriteList[nID];
		}else{
			ResourceReadAsync a = base.Get(nID);
			yield return StartCoroutine(WaitForReadEnd(a));
			result.resource = a.resource;
		}
		result.isFinish = true;
	}


	//! Load sprite.
	public override ResourceReadAsync Get(int nID){
		// Three cases: packed sprites return at once, a pending pack returns a handle filled
		// later, and otherwise the base load is used.
		if(packedSpriteList.ContainsKey(nID)){
			//! It is already loaded
			ResourceReadAsync createSprite = new ResourceReadAsync();
			createSprite.resource = packedSpriteList[nID];
			createSprite.isFinish = true;
			return createSprite;
		}else{
			// While a pack is running, the result is filled in once the pack has finished.
			if(isCreatingPackedImage){
				//! 読み込み中で完成待ち
				ResourceReadAsync waitSprite = new ResourceReadAsync();
				StartCoroutine(WaitPackedAndGet(nID, waitSprite));
				return waitSprite;
			}else{
				return base.Get(nID);
			}
		}
	}
}
