/*
 * Maps scene objects to battle actor IDs. Start replaces any targets set in the Inspector with the
 * first enemy object and takes the player object's parent as the source.
 */
using UnityEngine;

public class DebugEffectTest : MonoBehaviour {
	public GameObject effectFrom;
	public GameObject[] effectTo;
	
	public ConstEffectData effectData;
	public ConstEffectCustom customData;
	public int effectReplace1, effectReplace2;
	
	public int nTestEffectParam = 999;
	
	private void Start()
	{
		effectTo = new GameObject[1];
		effectTo[0] = BattleMain.Instance.enemySet.GetEnemyObject(0);
		
		GameObject player = BattleMain.Instance.playerSet.GetPlayerObject(ActorID.InvalidActor);
		if (player != null) {
			if (player.transform.parent != null) {
				effectFrom = player.transform.parent.gameObject;
			}
		}
	}
	
	public void OnPushButton(string name)
	{
	}
	
	public void PlayTestEffect()
	{
	}

	/// <summary>
	/// A piece is matched by its data's index in BattleData, and a negative index means it was not
	/// found. An object with a PlayerPiece is never checked as an enemy.
	/// </summary>
	private ActorID GetActor(GameObject obj) {
		if (obj != null) {
			PlayerPiece player = obj.GetComponent<PlayerPiece>();
			if (player != null) {
				if (player.battlePlayerData != null) {
					int nActor = ValueExtension.Find(BattleData.Instance.playerData, player.battlePlayerData);
					if (nActor >= 0) {
						return new ActorID { nActorID = nActor, isPlayer = true };	
					}
				}
			} else {
				EnemyPiece enemy = obj.GetComponent<EnemyPiece>();
				if (enemy != null) {
					int nActor = ValueExtension.Find(BattleData.Instance.enemyData, enemy.enemyData);
					if (nActor >= 0) {
						return new ActorID { nActorID = nActor, isPlayer = false };
					}
				}
			}
		}
		return ActorID.InvalidActor;
	}
	
	/// <summary>
	/// Keeps only the targets that resolve, in their order, so three targets with the middle one
	/// unresolved give two IDs. Returns null if none resolve.
	/// </summary>
	private ActorID[] GetActors() {
		if (effectTo.Length > 0) {
			ActorID[] tmp = new ActorID[effectTo.Length];
			int n = 0;
			
			for (int i = 0; i < effectTo.Length; i++)
			{
				if (effectTo[i] != null) {
					ActorID actor = GetActor(effectTo[i]);
					if (actor != ActorID.InvalidActor) {
						tmp[n] = actor;
						n++;
					}
				}
			}
			
			if (n > 0) {
				ActorID[] ret = new ActorID[n];
				for (int i = 0; i < n; i++)
				{
					ret[i] = tmp[i];
				}
				return ret;
			}
		}
		
		return null;		
	}
}
