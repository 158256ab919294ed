using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ConstDungeonSub : ConstBaseData {
	public enum ClearConcition{
		And,
		Or,
	}
	
	public enum DetailUI{
		None  = 0,
		Normal  = 1,
		List,
	}
	
	public enum DispType
	{
		None,
		Normal,
		Face,
	}
	
	public enum PlayableStatus{
		Enable,			/* プレイ可能 */
		NotExist,		/* 階層自体が存在していない */
		NotCleared,		/* 前ダンジョンがクリアしてないためプレイ不可能 */
		RaidOther,		/* レイド(マルチ)プレイ中で他のダンジョンなので選択不可能 */
		Unknown,		/* 不明(ここに来るようだと問題のある実装をしている可能性があります) */
		ForceEventCleared,	/* 運営により強制配置されているイベントダンジョンなのでプレイ可能だが、このダンジョンのボスを既に倒してしまっているのでプレイ不可能 */
	}
	
	public string name = string.Empty;
	public int categoryID;
	private int __categoryID_bak = 0;		/* 一応キャッシュしとく... */
	private ConstDungeonCategory __category_bak = null;
	public  ConstDungeonCategory category {
		get{
			if( this.categoryID != this.__categoryID_bak ){
				this.__categoryID_bak	= this.categoryID;
				this.__category_bak		= ( categoryID <= 0 ) ? null : ConstData.Instance.dungeonCategory[this.categoryID];
			}
			return this.__category_bak;
		}
	}
	public int sortID;
	public int nPosX;
	public int nPosY;
	public DungeonType type;
	public DispType dispType;
	public int dispTypeParam;	/* 難易度もどきの星の数 */
	public int nLevelNormal;
	public int nLevelHell;
	public int nLevel{
		get{ return (ClientUserData.Instance.eWorldType!=WorldType.Hell)?(this.nLevelNormal):(this.nLevelHell);}
	}
	public ClearConcition clearCondition;
	public const int NUM_NEEDCLEAR = 8;
	public const int NUM_HELL_CONDITION = 4;
	public int[] nNeedClear = new int[NUM_NEEDCLEAR];
	public bool isHideIfDisable;	/* プレイ不可能だった場合にダンジョン一覧に非表示にするかどうか */
	public bool isExistHell;
	public int nDetailUI = 1;
	public bool bShowYahooSearch = false;
	
	public struct HellCondition{
		public int condition;
		public int param1;
		public int param2;
		public int param3;
		public void RW(DataRW data){
			this.condition	= data.RW_MSU( this.condition ); 
			this.param1		= data.RW_MS( this.param1 ); 
			this.param2		= data.RW_MS( this.param2 ); 
			this.param3		= data.RW_MS( this.param3 ); 
		}
	}
	public HellCondition[] hellCondition = new HellCondition[4];
	public bool isAlwaysHellCondition;
	
	public int nForceRoute;
	public int[] anForceRouteBlock = new int[7];
	private bool __isRaidDungeon = false;
	public bool isRaidDungeon{
		get{ return this.__isRaidDungeon;}
	}
	
	public bool isForceEvent{
		get{ return (this.category!=null)?(this.category.isForceEvent):(false);}
	}
	
	private int[] detailList;
	private int[] stageList;
	public  System.Collections.IEnumerable GetDetailList( bool isPlayableOnly = false ){
		if( detailList != null ){
			for( int i = 0; i < detailList.Length; i++ ){
				ConstDungeonDetail detail	= ConstData.Instance.dungeonDetail[ detailList[i] ];
				if( detail != null && detail.isValid() ){
					if( isPlayableOnly && !detail.isPlayable( WorldType.Auto ) ){
						continue;
					}
					yield return detail;
				}
			}
		}
	}
	
	public ConstDungeonDetail[] GetDetailByStage( int nStage ){
		if( this.detailList != null ){
			List<ConstDungeonDetail> detailList = new List<ConstDungeonDetail>();
			for( int i = 0; i < this.stageList.Length; i++ ){
				if( this.stageList[i] == nStage ){
					ConstDungeonDetail detail	= ConstData.Instance.dungeonDetail[ this.detailList[i] ];
					if( detail != null && detail.isValid() ){
						detailList.Add( detail );
					}
				}
			}
			
			if( detailList.Count > 0 ){
				return detailList.ToArray();
			}
		}
		
		return null;
	}
	
	public int GetStageByDetail( ConstDungeonDetail detail ){
		if( this.detailList != null ){
			for( int i = 0; i < this.stageList.Length; i++ ){
				if( this.detailList[i] == detail.id ){
					return this.stageList[i];
				}
			}
		}
		
		return -1;
	}
	
	public bool isDisp( WorldType eWorldType = WorldType.Auto ){
		/* 地獄アイコンが無効だったら非表示に */
		if( eWorldType.ConvAuto() == WorldType.Hell && !this.isExistHell ){
			return false;
		}
		
		if( this.isPlayable( eWorldType ) ){
			return true;
		}
		
		return ( this.type == DungeonType.Extra ) ? false : ( (this.isHideIfDisable) ? false : true );
	}
	
	public bool isPlayable( WorldType eWorldType = WorldType.Auto, bool isIgnoreExist = false ){
		return ( this.GetPlayableInfo( eWorldType, isIgnoreExist ) == PlayableStatus.Enable ) ? true : false;
	}
	public bool isSelectable( WorldType eWorldType = WorldType.Auto, bool isIgnoreExist = false ){
		return ( this.isPlayable( eWorldType, isIgnoreExist ) || this.isForceEvent );
	}
	
	public PlayableStatus GetPlayableInfo( WorldType eWorldType = WorldType.Auto, bool isIgnoreExist = false ){
		
		if( eWorldType.ConvAuto() == WorldType.Hell && !isIgnoreExist && !this.isExistHell ){
			return PlayableStatus.NotExist;
		}
		
		if( this.type == DungeonType.Last && !isForceEvent ){
			foreach( ConstDungeonSub dungeon in this.category.GetSubList() ){
				if( (dungeon.type == DungeonType.Normal) && (!dungeon.IsCleard( eWorldType )) ){
					return PlayableStatus.NotCleared;
				}
			}
		}
		if( this.type == DungeonType.Extra ){
			foreach( ConstDungeonSub dungeon in this.category.GetSubList() ){
				if( eWorldType.ConvAuto() == WorldType.Hell && !dungeon.isExistHell ){
					continue;
				}
				if( (dungeon.type == DungeonType.Normal) || (dungeon.type == DungeonType.Last) ){
					if( !dungeon.IsRankSCleard( eWorldType ) ){
						return PlayableStatus.NotCleared;
					}
				}
			}
		}
		
		bool bResult = (this.clearCondition == ClearConcition.And) ? true : false;
		if( this.nNeedClear != null ){
			for (int i = 0; i < nNeedClear.Length; i++)
			{
				if( this.nNeedClear[i] > 0 ){
					ConstDungeonSub needData	= ConstData.Instance.dungeonSub[ this.nNeedClear[i] ];
					if( needData != null && needData.isValid() ){
						switch( this.clearCondition ){
							case ClearConcition.And:/* 必要なステージ全てが必要 */
								if( !needData.IsCleard( eWorldType ) ){
									return PlayableStatus.NotCleared;
								}
								break;
							case ClearConcition.Or:/* 必要なステージどれか一つが必要 */
								if( needData.IsCleard( eWorldType ) ){
									bResult = true;
									i = this.nNeedClear.Length;
								}
								break;
						}
					}
				}
			}
		}
		if( !bResult ){
			return PlayableStatus.NotCleared;
		}
	
		if( this.isRaidDungeon ){
			if( GameData.Instance.eventWorkData == null ){
				return PlayableStatus.Unknown;
			}
			if( GameData.Instance.eventWorkData.nMulti_DungeonSub != 0 && GameData.Instance.eventWorkData.nMulti_DungeonSub != this.id ){
				return PlayableStatus.RaidOther;
			}
		}
		
		/* 強制イベントの場合のみ、ボスを倒してしまっていた場合の対処 */
		if( this.isForceEvent ){
			if( this.IsCleard( eWorldType ) ){
				return PlayableStatus.ForceEventCleared;
			}
		}
		
		/* プレイ可能なダンジョンがあったら可能で良いんじゃまいか */
		foreach( ConstDungeonDetail detail in this.GetDetailList( false ) ){
			if( detail.isPlayable( eWorldType ) ){
				return PlayableStatus.Enable;
			}
		}
		
		return PlayableStatus.NotCleared;
	}
	
	public ConstDungeonDetail GetLastDungeon(){
		foreach( ConstDungeonDetail detail in this.GetDetailList( false ) ){
			if( detail.type == DungeonType.Last ){
				return detail;
			}
		}
		
		return null;
	}
	
	public bool IsRankSCleard( WorldType eWorldType = WorldType.Auto){
		foreach( ConstDungeonDetail detail in this.GetDetailList( false ) ){
			if( (!GameData.Instance.GetDungeonClearFlag( eWorldType ).IsDungeonClear( detail.id )) || 
				(GameData.Instance.GetDungeonClearFlag( eWorldType ).GetDungeonClearRank( detail.id ) != BattleRank.S ) ){
				return false;
			}
		}
		return true;
	}
	public BattleRank GetClearRank( WorldType eWorldType = WorldType.Auto){
		int total = 0;
		BattleRank rank = BattleRank.S;
		BattleRank clearRank = BattleRank.None;
		foreach( ConstDungeonDetail detail in this.GetDetailList( false ) ){
			if( ( detail.type == DungeonType.Normal ) || ( detail.type == DungeonType.Last ) || ( detail.type == DungeonType.Extra ) ){
				total++;
				clearRank = GameData.Instance.GetDungeonClearFlag( eWorldType ).GetDungeonClearRank( detail.id );
				if( clearRank < rank ){
					rank = clearRank;
				}
			}
		}
		if( total <= 0 ){
			rank = BattleRank.None;
		}
		return rank;
	}
	
	public bool IsCleard( WorldType eWorldType = WorldType.Auto){
		if( this.type == DungeonType.Extra ){
			foreach( ConstDungeonDetail detail in this.GetDetailList( false ) ){
				if( !GameData.Instance.GetDungeonClearFlag( eWorldType ).IsDungeonClear( detail.id ) ){
					return false;
				}
			}
			return true;
		}
		
		if( eWorldType.ConvAuto() == WorldType.Hell && !this.isExistHell && !this.isForceEvent ){
			return this.isPlayable( eWorldType, true );
		}
		
		
		ConstDungeonDetail detailLast = this.GetLastDungeon();
		if( detailLast != null ){
			return GameData.Instance.GetDungeonClearFlag( eWorldType ).IsDungeonClear( detailLast.id );
		}
		
		return false;
	}
	
	public bool IsNewDungeon( WorldType eWorldType = WorldType.Auto ){
		return (this.GetClearRate( eWorldType ) < 0.0001f );
	}
	
	public float GetClearRate( WorldType eWorldType = WorldType.Auto){
		int total	 = 0;
		int clear = 0;
		foreach( ConstDungeonDetail detail in this.GetDetailList( false ) ){
			if( (detail.type == DungeonType.Normal) || (detail.type == DungeonType.Last) ){
				total++;
				if( GameData.Instance.GetDungeonClearFlag( eWorldType ).IsDungeonClear( detail.id ) ){
					clear++;
				}
			}
		}
		return (total <= 0) ? 1.0f : ( (float)clear / (float)total );
	}
	
	public bool IsHellConditionValid( WorldType eWorldType = WorldType.Auto ){
		if( !this.isAlwaysHellCondition && eWorldType.ConvAuto() != WorldType.Hell ){
			return false;
		}
		
		for( int i = 0; i < 4; i++ ){
			if( this.hellCondition[i].condition > 0 ){
				return true;
			}
		}
		
		return false;
	}
	
	public bool CheckHellCondition( int nFormationIndex, PlayerData friendData ){
		for( int i = 0; i < 4; i++ ){
			if( this.hellCondition[i].condition > 0 ){
				if( this.hellCondition[i].CheckCondition( nFormationIndex, friendData ) == false ){
					return false;
				}
			}
		}
		
		return true;
	}
	
	public bool HasHellConditionType( HellConditionType type ){
		for( int i = 0; i < 4; i++ ){
			if( this.hellCondition[i].condition > 0 && this.hellCondition[i].condition == (int)type ){
				return true;
			}
		}
		return false;
	}
	
	/*virtual*/public override bool SetupCsv( ConstBaseData[] data ){
		ConstDungeonSub[] dungeonSubList = (ConstDungeonSub[])data;
		
		/* detailListの作成 */
		for( int i = 0; i < dungeonSubList.Length; i++ ){
			ConstDungeonSub dungeonSub	= dungeonSubList[i];
			if( dungeonSub == null || !dungeonSub.isValid() ){
				continue;
			}
			
			int nDetailNum = 0;
			for( int j = 0; j < ConstData.Instance.dungeonDetail.Length; j++ ){
				ConstDungeonDetail detail	= ConstData.Instance.dungeonDetail[j];
				if( detail == null || !detail.isValid() ){
					continue;
				}
				
				if( detail.subDungeonID == dungeonSub.id ){
					nDetailNum++;
				}
			}
			if( nDetailNum <= 0 ){
				continue;
			}
			
			dungeonSub.detailList = new int[nDetailNum];
			nDetailNum = 0;
			for( int j = 0; j < ConstData.Instance.dungeonDetail.Length; j++ ){
				ConstDungeonDetail detail	= ConstData.Instance.dungeonDetail[j];
				if( detail == null || !detail.isValid() ){
					continue;
				}
				
				if( detail.subDungeonID == dungeonSub.id ){
					dungeonSub.detailList[nDetailNum] = detail.id;
					nDetailNum++;
				}
			}
			
			/* stageListの作成 */
			dungeonSub.stageList = new int[nDetailNum];
			ValueExtension.Fill( dungeonSub.stageList, 0, 0 );
			
			bool bChanged;
			int nCnt = 2048;
			do{
				nCnt--;
				bChanged = false;
				for( int j = 0; j < nDetailNum; j++ ){
					ConstDungeonDetail detail	= ConstData.Instance.dungeonDetail[ dungeonSub.detailList[j] ];
					int nSortIndex = dungeonSub.GetNeedClearStage( detail );
					if( dungeonSub.stageList[j] < nSortIndex + 1 ){
						dungeonSub.stageList[j] = nSortIndex + 1;
						bChanged = true;
					}
				}
			}while( bChanged && nCnt >= 0 );
			
			if( bChanged ){
				Debug.LogError( string.Format("ダンジョン階層 ID={0} のダンジョン詳細のクリア条件がおかしいっぽい", dungeonSub.id ) );
				return false;
			}
		}
		
		return true;
	}
	
	public bool isDungeonDetail( int nDetailID ){
		if( this.detailList == null ){
			return false;
		}
		for( int i = 0; i < this.detailList.Length; i++ ){
			if( this.detailList[i] == nDetailID ){
				return true;
			}
		}
		return false;
	}
	
	/* Private Functions */
	
	private int GetNeedClearStage( ConstDungeonDetail detail ){
		if( detail != null ){
			int nStageID1 = this.GetDetailStage( detail.nNeedClear1 );	//階層n-1の最大階層数 
			int nStageID2 = this.GetDetailStage( detail.nNeedClear2 );	//階層n-2の最大階層数 
			int nStageID3 = this.GetDetailStage( detail.nNeedClear3 );	//階層m-1の最大階層数 
			int nResult = -1;	//結果  
			
			switch( detail.needClearType ){
				case ConstDungeonDetail.NeedClearType.And:		//n-1階 and (n-2階 and n-3 階)  
					nResult = Mathf.Max( new int[]{ nStageID1, nStageID2, nStageID3 } );
					//結果に従った階層数を返す(妥当性不明)
					break;
					
				case ConstDungeonDetail.NeedClearType.Or:		//n-1階 or (n-2階 or n-3階 )  
					nResult = Mathf.Min( new int[]{ nStageID1, Mathf.Max( 0, nStageID2 ), Mathf.Max( 0, nStageID3 ) } );	//m階のデータがが無ければ-1 
					break;
					
				case ConstDungeonDetail.NeedClearType.OneAndAny1:	//n-1階 and (n-2階 or n-3階 )   
					nResult = Mathf.Max( nStageID1, Mathf.Min( nStageID2, Mathf.Max( 0, nStageID3 ) ) );	//m階のデータがが無ければ-1
					break;
					
				case ConstDungeonDetail.NeedClearType.Any2:	//n-1階 or (n-2階 and n-3階 )  
					nResult = Mathf.Min( new int[]{ nStageID1, Mathf.Max( 0, nStageID2 ), Mathf.Max( 0, nStageID3 ) } );	//m階のデータがが無ければ-1
					break;
					
				case ConstDungeonDetail.NeedClearType.OneOrOther2:	//n-1階 or (n-2階 and n-3階 )  
					nResult = Mathf.Min( nStageID1, Mathf.Max( nStageID2, nStageID3, 0 ) );	//m階のデータがが無ければ-1
					break;
			}
			
			return nResult;
		}
		return -1;
	}
	
	private int GetDetailStage( int nDetailID ){
		if( nDetailID <= 0 ){ return -1; }
		
		int nIndex = this.GetDetailIndex( nDetailID );
		if( nIndex < 0 ){
			return this.GetNeedClearStage( ConstData.Instance.dungeonDetail[nDetailID] );
		}
		
		return this.stageList[nIndex];
	}
	
	private int GetDetailIndex( int nDetailID ){
		for( int i = 0; i < this.detailList.Length; i++ ){
			if( this.detailList[i] == nDetailID ){
				return i;
			}
		}
		return -1;
	}
	
	/* AccessCSV - COMPILED - DO NOT EDIT */
	/*virtual*/protected override bool RW( DataRW data ){
		this.id				= (int)data.RW_MS( (uint)this.id );
		this.categoryID		= data.RW_MSU( this.categoryID );
		this.name			= data.RW( this.name );
		this.sortID			= data.RW_MSU( this.sortID );
		this.nPosX			= data.RW_MS( this.nPosX );
		this.nPosY			= data.RW_MS( this.nPosY );
		this.type			= (DungeonType)data.RW_MS( (uint)this.type );
		this.dispType		= (DispType)data.RW_MS( (uint)this.dispType );
		this.dispTypeParam	= data.RW_MSU( this.dispTypeParam );
		this.nLevelNormal	= data.RW_MSU( this.nLevelNormal );
		for( int i = 0; i < NUM_NEEDCLEAR; i++ ) {
			this.nNeedClear[i] = data.RW_MSU( this.nNeedClear[i] );
		}
		this.clearCondition	= (ClearConcition)data.RW_MSU( (int)this.clearCondition );
		this.isHideIfDisable	= data.RW( this.isHideIfDisable );
		if( data.isBinary ){
			this.detailList = data.RWArray_MSU2( this.detailList );
			this.stageList	= data.RWArray_MSU2( this.stageList );
		}
		this.nDetailUI		= data.RW_MSU( this.nDetailUI );
		this.isExistHell	= data.RW( this.isExistHell );
		this.nLevelHell		= data.RW_MSU( this.nLevelHell );
		for( int i = 0; i < 4; i++ ){
			this.hellCondition[i].RW( data );
		}
		this.__isRaidDungeon		= data.RW( this.__isRaidDungeon );
		this.bShowYahooSearch		= data.RW( this.bShowYahooSearch );
		this.isAlwaysHellCondition	= data.RW( this.isAlwaysHellCondition );
		this.nForceRoute = data.RW_MSU( this.nForceRoute );
		for( int i = 0; i < this.anForceRouteBlock.Length; i++ ){
			this.anForceRouteBlock[i]	= data.RW_MSU( this.anForceRouteBlock[i] );
		}
		return true;
	}
	/* End */
}
