/*
 * Draws one assault dungeon row. OnChangeItemData fills the static text, remaining count and
 * indicator from the constant table and the in-progress assault data. Update streams in the banner
 * sprite and refreshes the time-limit label. The banner ID stored in nMapStillID is polled each
 * frame from DungeonStillReader until the loaded sprite matches. An item with nEventID 0 is shown
 * as the stop entry instead of a dungeon.
 */
using System;
using UnityEngine;

public class HomeAssaultEventSelectItem : SelectDlgItemBase<AssaultDungeonData>
{
	public SpriteRenderer mapRenderer;
	public GameObject objName;
	public GameObject objRemain100;
	public GameObject objRemain51;
	public GameObject objRemain1;
	public GameObject objFormation;
	public GameObject objFloor;
	public GameObject objAttempt;
	public GameObject objParts;
	public GameObject objStop;
	public KTUIBoundObject boundObject;
	public GameObject objLimit;
	public GameObject objLimitText;
	
	/// <summary>
	/// Zero means there is no banner to load.
	/// </summary>
	int nMapStillID;
	/// <summary>
	/// Holds the last value written to the limit label, so the text is rebuilt only when the shown
	/// unit changes. int.MinValue forces the first write; -1 marks ended, 0 the under-a-minute text
	/// and int.MaxValue the blank over-a-year text.
	/// </summary>
	int nTimePrev = int.MinValue;

	void Update()
	{
		if(this.nMapStillID != 0)
		{
			var read = DungeonStillReader.Instance.Get(this.nMapStillID, true);
			if(read.isFinish && read.resource != this.mapRenderer.sprite)
			{
				this.mapRenderer.sprite = read.resource;
			}
		}
		if(this.objLimit.activeSelf)
		{
			// Seconds left until dEnd by server time, truncated to int.
			int span = (int)(TimeSpan.FromTicks(this.itemData.dEnd.Display.Ticks).TotalSeconds - TimeSpan.FromTicks(NetworkDateTime.ServerTimeNow.Ticks).TotalSeconds);

			string szSpan = null;
			if(span < 0)
			{
				if(this.nTimePrev != -1)
				{
					szSpan = "終了".Localize();
					this.nTimePrev = -1;
				}
			}
			// 1分以内
			else if(span < 60)
			{
				if(this.nTimePrev != 0)
				{
					szSpan = "まもなく終了".Localize();
					this.nTimePrev = 0;
				}
			}
			// 1時間以内
			else if(span < 3600)
			{
				span = span / 60;
				if(this.nTimePrev != span)
				{
					szSpan = string.Format("あと {0}分".Localize(), span);
					this.nTimePrev = span;
				}
			}
			// 10時間以内
			else if(span < 36000)
			{
				// For example, 5000 s is 83 minutes, shown as 1 hour 23 minutes; the cache holds
				// minutes.
				span = span / 60;
				if(this.nTimePrev != span)
				{
					szSpan = string.Format("あと {0}時間{1}分".Localize(), (span / 60), (span % 60));
					this.nTimePrev = span;
				}
			}
			// 1日以内
			else if(span < 86400)
			{
				span = span / 3600;
				if(this.nTimePrev != span)
				{
					szSpan = string.Format("あと {0}時間".Localize(), span);
					this.nTimePrev = span;
				}
			}
			// 1週間以内
			else if(span < 604800)
			{
				// For example, 200000 s is 55 hours, shown as 2 days 7 hours; the cache holds
				// hours.
				span = span / 3600;
				if(this.nTimePrev != span)
				{
					szSpan = string.Format("あと {0}日{1}時間".Localize(), (span / 24), (span % 24));
					this.nTimePrev = span;
				}
			}
			// 1年以内
			else if(span < 31536000)
			{
				span = span / 86400;
				if(this.nTimePrev != span)
				{
					szSpan = string.Format("あと {0}日".Localize(), span);
					this.nTimePrev = span;
				}
			}
			else if(this.nTimePrev != int.MaxValue)
			{
				szSpan = string.Empty;
				this.nTimePrev = int.MaxValue;
			}
			if(szSpan != null)
			{
				this.objLimitText.ChangeText(szSpan);
			}
		}
	}

	protected override void OnChangeItemData()
	{
		if(this.itemData.nEventID == 0)
		{
			this.objParts.SetActive(false);
			this.objStop.SetActive(true);
		}
		else
		{
			var c = ConstData.Instance.assaultDungeon[this.itemData.nEventID];
			if(c == null)
			{
				return;
			}

			// Clearing the sprite keeps a reused row from showing the previous banner while Update
			// loads the new one.
			this.mapRenderer.sprite = null;
			this.nMapStillID = c.nBannerID;
			this.objName.ChangeText(c.name);

			// The remaining count comes from the constant table unless this row is the event in
			// progress, in which case the live nRemain is shown.
			if(GameWorkData.Instance.dataAssaultEvent.dbAssaultData == null || GameWorkData.Instance.dataAssaultEvent.dbAssaultData.nEventID == 0 || GameWorkData.Instance.dataAssaultEvent.dbAssaultData.nEventID != this.itemData.nEventID)
			{
				this.objRemain100.ChangeText(c.nRemain.ToString());
				this.objRemain51.ChangeText(c.nRemain.ToString());
				this.objRemain1.ChangeText(c.nRemain.ToString());
			}
			else
			{
				this.objRemain100.ChangeText(GameWorkData.Instance.dataAssaultEvent.dbAssaultData.nRemain.ToString());
				this.objRemain51.ChangeText(GameWorkData.Instance.dataAssaultEvent.dbAssaultData.nRemain.ToString());
				this.objRemain1.ChangeText(GameWorkData.Instance.dataAssaultEvent.dbAssaultData.nRemain.ToString());
			}
			this.objFormation.ChangeText(c.nFormationLimit + " 部隊".Localize());
			this.objFloor.ChangeText(c.nFloors + " Floors".Localize());
			if(GameWorkData.Instance.dataAssaultEvent.dbAssaultData != null)
			{
				if(GameWorkData.Instance.dataAssaultEvent.dbAssaultData.nEventID > 0)
				{
					if(GameWorkData.Instance.dataAssaultEvent.dbAssaultData.nEventID == this.itemData.nEventID)
					{
						this.objAttempt.SetActive(true);
						// Live remaining divided by the table's starting count picks one of three
						// indicators. For example, 60 of 100 gives 0.6, which shows objRemain51;
						// above 0.99 shows objRemain100, and 0.5 or less shows objRemain1.
						var rate = (float)GameWorkData.Instance.dataAssaultEvent.dbAssaultData.nRemain / (float)c.nRemain;
						if(rate > 0.99f)
						{
							this.objRemain100.SetActive(true);
						}
						else if(rate > 0.5f)
						{
							this.objRemain51.SetActive(true);
						}
						else
						{
							this.objRemain1.SetActive(true);
						}
					}
					else
					{
						this.objRemain100.SetActive(true);
					}
				}
				else
				{
					this.objRemain100.SetActive(true);
				}
			}
			else
			{
				this.objRemain100.SetActive(true);
			}
			
			// Rows with a visible limit get a taller bound, 1.6 instead of 1.2, shifted down by
			// 0.2 to hold the limit label.
			if(this.itemData.nShow > 0)
			{
				this.objLimit.SetActive(true);
				this.boundObject.bound = new Rect(0.0f, -0.2f, 5.4f, 1.6f);
			}
			else
			{
				this.boundObject.bound = new Rect(0.0f, 0.0f, 5.4f, 1.2f);
			}
		}
	}
}
