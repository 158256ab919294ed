/*
 * Previews one effect, chosen by index. The plus and minus buttons step the index within the
 * effect resource table. Exec loads the effect and its optional sound asynchronously, then spawns
 * the effect under the effect manager at the screen centre or on the first enemy or player.
 * OnPushButton is an iterator, so none of its code runs unless the caller enumerates it, for
 * example through StartCoroutine.
 */
using System.Collections;
using UnityEngine;

public class DebugEffectSimpleTest : MonoBehaviour {
	
	public DispLocation dispLocation;
	public int effectID;

	public GameObject objEffectID;

	public enum DispLocation : int {
		ScreenCenter = 0,
		Enemy,
		Player,
	}

	/// <summary>
	/// Keeps the label in step with edits made in the Inspector.
	/// </summary>
	private void OnValidate()
	{
		if (objEffectID != null) {
			objEffectID.ChangeText(effectID.ToString());
		}
	}

	public IEnumerator OnPushButton(string name)
	{
		switch (name) {
		case "Exec":
			{
				bool boSpriteStudio = false;

				ConstEffectResource effect = ConstData.Instance.effectResource[effectID];
				if (effect != null) {
					boSpriteStudio = effect.isSpriteStudio;
					int nSEID = effect.nSeID;

					ResourceManager<GameObject, GameObject>.ResourceReadAsync ep = SpriteEffectReader.Instance.Get(effectID);
					if (!ep.isFinish) {
						yield return StartCoroutine(SpriteEffectReader.WaitForReadEnd(ep));
					}

					ResourceManager<AudioClip, AudioClip>.ResourceReadAsync se = null;
					if (nSEID > 0) {
						ConstSEResource seResource = ConstData.Instance.seResource[nSEID];
						if (seResource != null) {
							se = SEReader.Instance.Get(seResource.filename);
							if (!se.isFinish) {
								yield return StartCoroutine(SEReader.WaitForReadEnd(se));
							}
						}
					}

					if (ep.resource != null) {
						float fScale = 1;
						// SpriteStudio effects are shown at 0.005 scale and all others at 1.
						if (boSpriteStudio) {
							fScale = 0.005f;
						}

						ActorID from;
						Vector3 pos = new Vector3(0, 0, 10);

						// ScreenCenter keeps the default position. Actor positions are halved in
						// depth, so a z of 20 becomes 10.
						switch (dispLocation) {
						case DispLocation.Enemy:
							from = new ActorID { nActorID = 0, isPlayer = false };
							pos = BattleMain.Instance.effectManager.GetActorPos(from);
							pos.z *= 0.5f;
							break;

						case DispLocation.Player:
							from = new ActorID { nActorID = 0, isPlayer = true };
							pos = BattleMain.Instance.effectManager.GetActorPos(from);
							pos.z *= 0.5f;
							break;
						}

						GameObject objEffect = (GameObject)Instantiate(ep.resource);
						objEffect.transform.parent = BattleMain.Instance.effectManager.transform;
						objEffect.transform.localPosition = pos;
						objEffect.transform.localScale = new Vector3(fScale, fScale, 1);
						objEffect.SetLayerChildAll(BattleMain.Instance.effectManager.gameObject);
						if (boSpriteStudio) {
							objEffect.AddComponent<EffectSpriteStudio>();
						} else {
							objEffect.AddComponent<EffectShuriken>();
						}

						if (se != null && se.resource != null) {
							SoundManager.Instance.PlaySE(se.resource, 1.0f);
						}
					}
				}
			}
			break;

		case "Button_Plus":
			AddEffectID(1);
			break;
			
		case "Button_Minus":
			AddEffectID(-1);
			break;

		case "Button_Plus10":
			AddEffectID(10);
			break;
			
		case "Button_Minus10":
			AddEffectID(-10);
			break;
		}
	}

	/// <summary>
	/// Clamps the index to the table: at 5, minus 10 gives 0, and with 120 entries, 115 plus 10
	/// gives 119.
	/// </summary>
	private void AddEffectID(int add)
	{
		effectID += add;
		if (effectID < 0) {
			effectID = 0;
		} else if (effectID >= ConstData.Instance.effectResource.Length) {
			effectID = ConstData.Instance.effectResource.Length - 1;
		}

		if (objEffectID != null) {
			objEffectID.ChangeText(effectID.ToString());
		}
	}
}
