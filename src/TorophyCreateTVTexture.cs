/*
 * Builds the scene for one trophy news still from a serialized layout in the trophy resource, then
 * fills it with the trophy's data. Init recreates each object's name and transform, adds sprite
 * and text components and recurses into children. It then fills objects named Image_… or Text_…
 * from torophyData. Icons created along the way are queued in readWait; once none of them is
 * unfinished, OnUpdate counts frames, and renderTextureReady turns true on the second such frame.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;

public class TorophyCreateTVTexture : ExMonoBehaviour
{
	public TorophyResourceData resource { get; set; }
	public TorophyData torophyData { get; set; }
	public bool renderTextureReady {get {return nUpdateFrame>1;}}

	GameObject objRoot;
	int nUpdateFrame = 0;

	/// <summary>
	/// nImageID values at or above this mark enemy entries, and the amount above it indexes enemy
	/// data; smaller values index player data.
	/// </summary>
	const int nImageID_EnemyOffset = 1000000;

	const string szPrefixImage = "Image_";
	const string szPrefixText = "Text_";

	//=========

	public enum ComponentType
	{
		Finish = 0,
		Child = 1,
		Sprite,
		Text,
	}
	
	/// <summary>
	/// IsReadFinish never waits for entries that are neither ResourceIcon nor EnemyIcon.
	/// </summary>
	ArrayList readWait = new ArrayList();
		
	//==============================================================
	
protected override void OnStart()
{
	base.OnStart();

	//================================

	if(resource!=null)
	{
		objRoot = gameObject.CreateChildObject("Root");
		objRoot.transform.localPosition = new Vector3(0,0,1.0f);
		
		DataRW data = DataRW.CreateReader(resource.script);
		// The layout begins with a count and that many script ID strings, which are read and
		// discarded so that Init starts at the object tree.
		int nSubMax = data.RW_MSU(0);
		for(int i=0;i<nSubMax;i++)
			data.RW(string.Empty);	// スクリプトID
					
		Init(objRoot,data);
	}
}

protected override void OnUpdate()
{
	base.OnUpdate();

	if(IsReadFinish()) nUpdateFrame++;
}

	//==============================================================
	
	private bool IsReadFinish()
	{
		for(int i=0;i<readWait.Count;i++)
		{
			if(readWait[i] is ResourceIcon)
			{
				ResourceIcon icon = readWait[i] as ResourceIcon;
				if(icon.isFinish==false)
					return false;
			}
			else if(readWait[i] is EnemyIcon)
			{
				EnemyIcon icon = readWait[i] as EnemyIcon;
				if(icon.isFinish==false)
					return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Case-insensitive prefix match that requires text after the prefix, and drops one leading
	/// underscore from the rest. For example, Time_HM with prefix Time gives HM, and Image_03 with
	/// Image_ gives 03.
	/// </summary>
	private bool isPrefixHit(string str,string prefix,out string command)
	{
		command = string.Empty;

		if(str.Length>prefix.Length
		&& String.Compare(str.Substring(0,prefix.Length),prefix,true)==0)
		{
			command = str.Substring(prefix.Length);
			if(command.Length>=1 && command[0]=='_')
			{
				command = command.Substring(1);
			}

			return true;
		}

		return false;
	}

	/// <summary>
	/// Reads one object record: name, position, Euler rotation and scale, then component records
	/// tagged by ComponentType until Finish. Fields must be read in exactly this order to stay
	/// aligned with the data.
	/// </summary>
	private void Init(GameObject objParent,DataRW dataParent)
	{
		DataRW data = dataParent.CreateSub();
		
		// 名前、位置、回転、拡大率
		{
			string name = data.RW(string.Empty);
			GameObject obj = objParent.CreateChildObject(name);
			
			float wx;
			float wy;
			float wz;
			
			wx = data.RW(0f);
			wy = data.RW(0f);
			wz = data.RW(0f);
			
			obj.transform.localPosition = new Vector3(wx,wy,wz);
			
			wx = data.RW(0f);
			wy = data.RW(0f);
			wz = data.RW(0f);
			
			obj.transform.localEulerAngles = new Vector3(wx,wy,wz);
			
			wx = data.RW(0f);
			wy = data.RW(0f);
			wz = data.RW(0f);
			
			obj.transform.localScale = new Vector3(wx,wy,wz);
			
			for(;;)
			{
				ComponentType type = (ComponentType)data.RW_MSU(0);
				// Name-based filling runs only after all of the object's records, so components
				// made by its Text or Child records already exist.
				if(type==ComponentType.Finish)
				{
					string command;
					if(isPrefixHit(obj.name,szPrefixImage,out command))
					{
						InitImage(obj,command);
					}
					else if(isPrefixHit(obj.name,szPrefixText,out command))
					{
						InitText(obj,command);
					}

					data.FinishSub();
					break;
				}
				
				switch(type)
				{
				case ComponentType.Sprite:
					CreateSprite(obj,data);
					break;
				case ComponentType.Text:
					CreateText(obj,data);
					break;
				case ComponentType.Child:
					Init(obj,data);
					break;
				}
			}
		}
	}
	
	private void CreateSprite(GameObject obj,DataRW dataParent)
	{
		SpriteRenderer sprite = obj.AddSpriteRenderer();
		
		// A sprite record holds an RGBA colour and a resource texture index. The source rect (x,
		// y, width, height) follows only when the index is 0 or more; -1 leaves the sprite empty.
		DataRW data = dataParent.CreateSub();
		{
			float wr = data.RW(1f);
			float wg = data.RW(1f);
			float wb = data.RW(1f);
			float wa = data.RW(1f);
			sprite.color = new Color(wr,wg,wb,wa);
			
			int nIndex = data.RW_MS(-1);
			if(nIndex>=0)
			{
				float wx = data.RW(0f);
				float wy = data.RW(0f);
				float w1 = data.RW(0f);
				float w2 = data.RW(0f);
				
				sprite.sprite = Sprite.Create(resource.objects[nIndex] as Texture2D,
											new Rect(wx,wy,w1,w2),
											new Vector2(0.5f,0.5f));
			}
			else
			{
				sprite.sprite = null;
			}
		}
		data.FinishSub();
	}
	
	private void CreateText(GameObject obj,DataRW dataParent)
	{
		DataRW data = dataParent.CreateSub();
		{
			KTUIDrawFont text = obj.AddTextComponect(string.Empty);
			
			text.eFontType = (FontType)data.RW_MSU(0);
			text.eAnchor = (TextAnchor)data.RW_MSU(4);
			text.eAlignment = (TextAlignment)data.RW_MSU(0);
			text.Text = data.RW(string.Empty);
			
			float wr = data.RW(1f);
			float wg = data.RW(1f);
			float wb = data.RW(1f);
			float wa = data.RW(1f);
			text.cTextColor = new Color(wr,wg,wb,wa);

			text.fFrameSize = data.RW(0.0f);
			wr = data.RW(0f);
			wg = data.RW(0f);
			wb = data.RW(0f);
			wa = data.RW(1.0f);
			text.cTextFrameColor = new Color(wr,wg,wb,wa);

			text.IsUseRect = data.RW(false);
			text.IsKinsoku = data.RW(true);

			text.eRectType = (KTUIDrawFontSetting.RectType)data.RW_MSU(1);
			float wx = data.RW(1.0f);
			float wy = data.RW(1.0f);
			text.cTextRect = new Vector2(wx,wy);
			
			// The four font texture fields after the index are present only when the index is 0 or
			// more, so the record length varies.
			int nIndex = data.RW_MS(-1);
			if(nIndex>=0)
			{
				text.cFontTexture = resource.objects[nIndex] as Texture2D;
				text.IsGlobalFontTexture = data.RW(false);
				wx = data.RW(36.0f);
				wy = data.RW(36.0f);
				text.cFontTextureScale = new Vector2(wx,wy);
				wx = data.RW(0.0f);
				wy = data.RW(0.0f);
				text.cFontTextureOffset = new Vector2(wx,wy);
			}
		}
		data.FinishSub();
	}

	private void InitImage(GameObject obj,string text)
	{
		// The suffix selects a slot in nImageID. A slot value of 1000012 creates a damaged still
		// of enemy 12 at scale 0.6, while 12 creates a large face icon for player 12.
		int nID = int.Parse(text);
		int nIndex = torophyData.nImageID[nID];
		if(nIndex>=nImageID_EnemyOffset)
		{
			nIndex -= nImageID_EnemyOffset;

			obj.AddComponent<MeshFilter>();
			obj.AddComponent<MeshRenderer>();
			obj.AddComponent<EnemySpriteRenderer>();

			EnemyIcon icon = obj.AddComponent<EnemyIcon>();

			icon.nImageID  = ConstData.Instance.enemyStill[ConstData.Instance.enemyStaticData[nIndex].nImageID].nStillID;
			icon.nColorID  = ConstData.Instance.enemyStaticData[nIndex].nColorID;
			icon.nTypeID   = EnemyImageType.Damaged;
			icon.fBaseScale = 0.6f;
			
			readWait.Add(icon);
		}
		else
		{
			obj.AddSpriteRenderer();
			FaceIcon icon = obj.AddComponent<FaceIcon>();
		
			icon.isLarge = true;
			icon.faceID  = ConstData.Instance.playerData[nIndex].nImageID;
		
			readWait.Add(icon);
		}
	}

	private void InitText(GameObject obj,string text)
	{
		if(string.Compare(text,"Explain",true)==0)
		{
			obj.ChangeText(ProcessText(torophyData.torophy.telop[torophyData.nTelopID]));
		}
		else
		{
			string param;
			if(isPrefixHit(text,"Time",out param))
			{
				// szDate must hold the hour at characters 11–12 and the minutes at 14–15. Only the
				// HM suffix reformats it; otherwise the whole string is shown.
				string str = torophyData.szDate;
				int nHour = int.Parse(str.Substring(11,2));
				int nMinawt = int.Parse(str.Substring(14,2));
				
				if(String.Compare(param,"HM",true)==0)
					str = string.Format("{0:D2}：{1:D2}".Localize(),nHour,nMinawt);
				
				obj.ChangeText(str);
			}
			else if(isPrefixHit(text,"Image",out param))
			{
				// param starts with a two-digit slot. For 03_2 it shows slot 3's name, and the 2
				// after the separator wraps that name with the player's team name.
				int nID = int.Parse(param.Substring(0,2));
				int nLarge = 0;

				string szText = string.Empty;

				szText = GetImageName(nID);

				if(param.Length >= 4){
					nLarge = int.Parse(param.Substring(3));
				}
				if(nLarge == 2) {
					szText = string.Format("\"{0}\"隊\n{1} 氏".Localize(), GameData.Instance.selfData.name, szText);
				}
				obj.ChangeText(szText);
			}
			else
			{
				KTUIDrawFontSetting setting = obj.GetComponent<KTUIDrawFontSetting>();
				if(setting!=null)
				{
					setting.Text = ProcessText(setting.Text);
				}
			}
		}
	}

	private string GetImageName(int nIndex)
	{
		int nID = torophyData.nImageID[nIndex];
		if(nID>=nImageID_EnemyOffset)
		{
			nID -= nImageID_EnemyOffset;
			return ConstData.Instance.enemyStaticData[nID].name;
		}
		else
		{
			return ConstData.Instance.playerData[nID].name;
		}
	}

	/// <summary>
	/// Replaces [NAME_nn] for each slot whose value is above 0 (slot 3 gives [NAME_03]), and
	/// [PLAYER] with the player's name. With no nImageID, the text comes back unchanged.
	/// </summary>
	private string ProcessText(string text)
	{
		if(torophyData.nImageID!=null)
		{
			for(int i=0;i<torophyData.nImageID.Length;i++)
			{
				if(torophyData.nImageID[i]>0)
				{
					string str = string.Format("[NAME_{0:D2}]",i);
					
					text = text.Replace(str,GetImageName(i));
				}
			}

			text = text.Replace("[PLAYER]",GameData.Instance.selfData.name);
		}
		
		return text;
	}
}
