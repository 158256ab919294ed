/*
 * Adds helpers on the fixed enemy-slot array: releasing slots, enumerating enemies with their
 * children, and per-line counting. It also compacts enemies' lines so empty lines close up, orders
 * enemies left to right within each of three lines, summons into the first empty slot and finds a
 * boss. Line counts include only valid, living, appeared enemies, and the line index is expected
 * to be 0 to 2.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public static class BattleEnemyDataExtension
{
	public static void Release(this BattleEnemyData[] data)
	{
		for(int i=0;i<data.Length;i++)
		{
			if( data[i] != null )
			{
				data[i].Release();
				data[i] = null;
			}
		}
	}
	/// <summary>
	/// Each qualifying enemy is yielded first, followed by one entry per child. Passing false also
	/// includes dead enemies.
	/// </summary>
	public static IEnumerable GetList(this BattleEnemyData[] data, bool isLivingOnly = true){
		for(int i=0;i<data.Length;i++){
			BattleEnemyData enemy = data[i];
			if(enemy != null && enemy.isValid()){
				if( enemy.isLiving || !isLivingOnly )
				{
					yield return new BattleEnemyDataSet(enemy);
					if(enemy.child != null){
						for(int c=0;c<enemy.child.Length;c++){
							yield return new BattleEnemyDataSet(enemy, enemy.child[c]);
						}
					}
				}
			}
		}
	}
	public static int GetExistLines(this BattleEnemyData[] enemyData){
		var lines = GetLineEnemyNum(enemyData);
		int nLine=0;
		for(int i=0;i<3;i++){
			if(lines[i] > 0){
				nLine++;
			}
		}
		return nLine;
	}
	/// <summary>
	/// A null array yields all zeros. A line index outside 0–2 would throw.
	/// </summary>
	public static int[] GetLineEnemyNum(this BattleEnemyData[] enemyData){
		int[] lineNum = new int[3];
		lineNum.Fill(0);
		
		int nLive=0;
		if(enemyData != null){
			for(int i=0;i<enemyData.Length;i++){
				if(enemyData[i] != null && enemyData[i].isValid()){
					if(enemyData[i].isLiving){
						if(enemyData[i].isAppear){
							lineNum[(int)enemyData[i].nLineOrg]++;
							nLive++;
						}
					}
				}
			}
		}
		
		return lineNum;
	}
	public static int UpdateLine(this BattleEnemyData[] enemyData){
		var lines = GetLineEnemyNum(enemyData);
		
		int nLive=0;
		int nLost=0;
		for(int i=0;i<3;i++){
			nLive+=lines[i];
			if(lines[i] == 0){
				nLost++;
			}else{
				for(int j=0;j<enemyData.Length;j++){
					if(enemyData[j] != null
						&& (int)(enemyData[j].nLineOrg) == i
							&& enemyData[j].isValid()
								&& enemyData[j].isLiving
									&& enemyData[j].isAppear
									){
						enemyData[j].nLine = (EnemyLine)((int)(enemyData[j].nLineOrg) - nLost);
					}
				}
			}
		}
		return nLive;
	}
	/// <summary>
	/// Within each line, living enemies are sorted by fHorizon ascending and given their rank and
	/// the line's total. Unlike UpdateLine, this includes enemies that have not appeared.
	/// </summary>
	public static void UpdateHorizon(this BattleEnemyData[] enemyData){
		for(int i=0;i<3;i++){
			ArrayList objList = new ArrayList();
			for(int j=0;j<enemyData.Length;j++){
				if(enemyData[j] != null
					&& enemyData[j].isValid()
					&& enemyData[j].isLiving
					&& (int)(enemyData[j].nLineOrg) == i
				    ){
					objList.Add(new BattleEnemyHorizonOrder( enemyData[j] ));
				}
			}
			if(objList.Count > 0){
				objList.Sort();
				for(int j=0;j<objList.Count;j++){
					(objList[j] as BattleEnemyHorizonOrder).enemy.SetHorizion(j, objList.Count);
				}
			}
		}
	}
	/// <summary>
	/// The new enemy takes the first null slot, and its slot index is passed into Set. With no free
	/// slot, nothing changes, the result is null and the index is -1.
	/// </summary>
	public static BattleEnemyData Summon(this BattleEnemyData[] enemyData, int nID, int nLevel, EnemyLine line, out int nDataIndex){
		
		nDataIndex = -1;
		for(int i=0;i<enemyData.Length;i++){
			if(enemyData[i] == null){
				enemyData[i] = new BattleEnemyData();
				enemyData[i].Set(nID, nLevel, line, 100, 1, i);
				enemyData.UpdateHorizon();
				nDataIndex = i;
				return enemyData[i];
			}
		}
		return null;
	}
	/// <summary>
	/// The first boss found is returned, alive or not.
	/// </summary>
	public static BattleEnemyData GetBossData(this BattleEnemyData[] enemyData)
	{
		for(int i=0;i<enemyData.Length;i++)
		{
			if(enemyData[i] != null)
			{
				if(enemyData[i].isBoss)
				{
					return enemyData[i];
				}
			}
		}
		return null;
	}
	class BattleEnemyHorizonOrder : System.IComparable
	{
		public BattleEnemyData enemy;
		public BattleEnemyHorizonOrder(BattleEnemyData e){
			enemy = e;
		}
		/// <summary>
		/// Orders ascending by fHorizon, so the smallest value gets rank 0.
		/// </summary>
		public int CompareTo(object obj)
		{
			if(enemy.fHorizon > (obj as BattleEnemyHorizonOrder).enemy.fHorizon)
			{
				return 1;
			}
			else if(enemy.fHorizon == (obj as BattleEnemyHorizonOrder).enemy.fHorizon)
			{
				return 0;
			}
			else
			{
				return -1;
			}
		}
	}
}
