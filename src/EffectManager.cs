/*
 * Builds battle effects: it clones prefab objects and attaches animation components for sprites,
 * text, particles and flying sprites, and it holds the sprites that damage number displays use.
 * Sprite-based effects go through CreateInstantiateSprite, which clones objBaseSprite, parents it,
 * sets its sprite and layers it against the parent before adding the requested component.
 */
using UnityEngine;

public class EffectManager : CameraBase {
	/// <summary>
	/// Cast to int to index spriteNumbers, so this order must match that array.
	/// </summary>
	public enum Number_ColorID
	{
		Other=0,
		DamageCritical,
		Heal,
		DamageNormal,
		DamageDown,
		DamageUp,
		Poison,
	};

	public GameObject objBaseSprite;
	public GameObject objBaseText;
	public GameObject objTrailRenderer;

	public Sprite spriteCritical;
	public Sprite spriteFatal;
	public Sprite[] spriteRaceAttack;
	public Sprite[] spriteRaceDeffence;
	public Sprite spriteCommonAttack;
	public Sprite spriteCommonDeffence;

	public EffectManager_Number[] spriteNumbers;

	private Type CreateInstantiateSprite<Type>(string name, Sprite sprite, Vector3 pos, int nSortingOrderOffset = 0, GameObject parent = null) where Type : MonoBehaviour{
		// Without a parent, the clone goes under this object and pos is used as is. With a parent,
		// pos is first converted through the parent's camera with ConvPos.
		if(parent == null){
			parent = this.gameObject;
		}else{
			pos = parent.GetCameraBase().ConvPos(this, pos);
		}
		GameObject objSprite = Instantiate(objBaseSprite, pos, Quaternion.identity) as GameObject;
		objSprite.transform.parent = parent.transform;
		objSprite.name = name;
		objSprite.transform.position = pos;
		SpriteRenderer spriteRenderer = objSprite.GetComponent<Renderer>() as SpriteRenderer;
		// If the prefab has no SpriteRenderer, the clone gets no sprite.
		if(spriteRenderer != null){
			spriteRenderer.sprite = sprite;
		}

		objSprite.SetLayerChildAll(parent, nSortingOrderOffset);

		Type disp = objSprite.AddComponent<Type>();
		return disp;
	}
	
	public AnimationSprite CreateAnimeSprite(string name, Sprite sprite, Vector3 pos, string script = null, AnimationTime spriteTime = null){
		AnimationSprite disp = CreateInstantiateSprite<AnimationSprite>(name, sprite, pos);
		if(script != null){
			disp.SetAnime(script);
		}
		if(spriteTime != null){
			disp.animationTime = spriteTime;
		}
		return disp;
	}
	public AnimationSprite CreateAnimeText(string name, string text, Vector3 pos, string script = null, AnimationTime spriteTime = null){
		GameObject objSprite = Instantiate(objBaseText, pos, Quaternion.identity) as GameObject;
		objSprite.name = name;
		objSprite.layer = this.gameObject.layer;

		// Text starts hidden and takes this object's layer, sorting layer and order.
		objSprite.GetComponent<Renderer>().enabled = false;
		objSprite.GetComponent<Renderer>().sortingLayerID = this.GetComponent<Renderer>().sortingLayerID;
		objSprite.GetComponent<Renderer>().sortingOrder = this.GetComponent<Renderer>().sortingOrder;
		objSprite.ChangeText(text);
		
		AnimationSprite disp = objSprite.AddComponent<AnimationSprite>();
		if(script != null){
			disp.SetAnime(script);
		}
		if(spriteTime != null){
			disp.animationTime = spriteTime;
		}
		return disp;
	}
	
	public void DispParticle(Vector3 pos, AnimationParticleInfo info, AnimationTime spriteTime = null, GameObject parent = null){
		Rect rect = new Rect(pos.x, pos.y, 0, 0);
		DispParticle(rect, pos.z, info, spriteTime, parent);
	}

	public void DispParticle(Rect rect, float fZ, AnimationParticleInfo info, AnimationTime spriteTime = null, GameObject parent = null){
		// Picks a random count in the info's range and scatters each particle uniformly inside the
		// rect. The point overload passes a zero-size rect, so all its particles start at one
		// spot.
		int nParticleNum = GameMath.rand((uint)info.particleNumRange1, (uint)info.particleNumRange2);
		for(int i=0; i<nParticleNum; i++){
			Vector3 pos = new Vector3(rect.x + rect.width * GameMath.randF(),
			                          rect.y + rect.height * GameMath.randF(), fZ);
			AnimationParticle disp = CreateInstantiateSprite<AnimationParticle>("Particle", info.sprite, pos, 0, parent);
			disp.info = info;
			if(spriteTime != null){
				disp.animationTime = spriteTime;
			}
		}
	}

	public void DispFlying(Sprite sprite, Vector3 posFrom, Vector3 posTo, float fTime, float fScale = 1.0f, float fHeight = 2.0f, AnimationTime spriteTime = null){
		AnimationFlying flying = CreateInstantiateSprite<AnimationFlying>("Flying", sprite, posFrom);
		// Applies a uniform scale, then hands the flight parameters and trail prefab to
		// AnimationFlying.
		flying.gameObject.transform.localScale = new Vector3(fScale, fScale, fScale);
		flying.posFrom = posFrom;
		flying.posTo = posTo;
		flying.fTotalTime = fTime;
		flying.fFlyingHeight = fHeight;
		flying.trailObj = objTrailRenderer;
		if(spriteTime != null){
			flying.animationTime = spriteTime;
		}
	}

}
