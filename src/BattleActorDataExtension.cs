using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Operations over a side's actor array. A member is a non-null, valid, normal actor: summons and
/// spies are never counted as members.
/// </summary>
public static class BattleActorDataExtension
{
	// 計算開始時に呼び出す
	public static void StartCalcActorAction(BattleActorData[] actors)
	{
		if(actors == null) return;
		for(int i=0;i<actors.Length;i++){
			if(actors[i] != null){
				actors[i].StartCalcActorAction();
			}
		}
	}
	// アクター処理後に呼び出す
	public static void FinishCalcActorAction(BattleActorData[] actors)
	{
		if(actors == null) return;
		for(int i=0;i<actors.Length;i++){
			if(actors[i] != null){
				actors[i].FinishCalcActorAction();
			}
		}
	}
	/// <summary>
	/// Party-wide passives: the effects of every living, valid actor in the array, in array order.
	/// </summary>
	public static IEnumerable GetPassiveEffectList(this BattleActorData[] actors, PassiveSkillEffectID effectID, BattleActorData targetActor = null)
	{
		if(actors == null) yield break;
		for(int i=0;i<actors.Length;i++){
			if(actors[i] != null && actors[i].isValid() && actors[i].isLiving){
				foreach(object effect in actors[i].GetPassiveEffectList(effectID, targetActor)){
					yield return effect;
				}
			}
		}
	}
	static bool isMember(BattleActorData actor)
	{
		return actor != null && actor.isValid() && actor.isNormalActor;
	}
	// 生存メンバー数
	public static int GetLivingMemberNum(this BattleActorData[] actors)
	{
		int nNum = 0;
		if(actors != null){
			for(int i=0;i<actors.Length;i++){
				if(isMember(actors[i]) && actors[i].isLiving){
					nNum++;
				}
			}
		}
		return nNum;
	}
	// 死亡メンバー
	public static T[] GetDeadMembers<T>(this T[] actors) where T : BattleActorData
	{
		List<T> dead = new List<T>();
		if(actors != null){
			for(int i=0;i<actors.Length;i++){
				if(isMember(actors[i]) && actors[i].isDead){
					dead.Add(actors[i]);
				}
			}
		}
		return dead.ToArray();
	}
	// 死亡メンバー数
	public static int GetDeadMemberNum(this BattleActorData[] actors)
	{
		return GetDeadMembers(actors).Length;
	}
	/// <summary>
	/// Living, valid actors with a rate of 1; null when there are none, as the target getters give.
	/// </summary>
	public static BattleActorData.ExtensionParam[] ToExtensionParam(this BattleActorData[] actors)
	{
		if(actors == null) return null;
		List<BattleActorData.ExtensionParam> list = new List<BattleActorData.ExtensionParam>();
		for(int i=0;i<actors.Length;i++){
			if(actors[i] != null && actors[i].isValid() && actors[i].isLiving){
				list.Add(BattleActorData.ExtensionParam.Create(actors[i]));
			}
		}
		return (list.Count > 0) ? list.ToArray() : null;
	}
	/// <summary>
	/// Picks nNum of the ToExtensionParam entries without repeat on the battle random, each pick
	/// swapping the last unused entry into its place; with nNum or fewer entries all are kept.
	/// </summary>
	public static BattleActorData.ExtensionParam[] ToExtensionParamRandomN(this BattleActorData[] actors, int nNum)
	{
		BattleActorData.ExtensionParam[] list = ToExtensionParam(actors);
		if(list == null || list.Length <= nNum) return list;

		BattleActorData.ExtensionParam[] hit = new BattleActorData.ExtensionParam[nNum];
		for(int n=0;n<nNum;n++){
			int nr = GameMath.btlRand(list.Length - n);
			hit[n] = list[nr];
			list[nr] = list[list.Length - n - 1];
		}
		return hit;
	}
	/// <summary>
	/// Moves the entries of actor to the end, the others keeping their order.
	/// </summary>
	public static BattleActorData.ExtensionParam[] ToLast(this BattleActorData.ExtensionParam[] list, BattleActorData actor)
	{
		if(list == null) return null;
		List<BattleActorData.ExtensionParam> result = new List<BattleActorData.ExtensionParam>();
		List<BattleActorData.ExtensionParam> last = new List<BattleActorData.ExtensionParam>();
		for(int i=0;i<list.Length;i++){
			if(list[i].actor == actor){
				last.Add(list[i]);
			}else{
				result.Add(list[i]);
			}
		}
		result.AddRange(last);
		return result.ToArray();
	}
	public static BattleActorData[] ToActorArray(this BattleActorData.ExtensionParam[] list)
	{
		if(list == null) return null;
		BattleActorData[] actors = new BattleActorData[list.Length];
		for(int i=0;i<list.Length;i++){
			actors[i] = list[i].actor;
		}
		return actors;
	}
}
