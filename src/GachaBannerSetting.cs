/*
 * Edits gacha banner parameters, renders a large and a small banner through two GachaStillCreator
 * objects, and writes them as PNG files. Each property setter pushes a changed value into the
 * creators and raises isUpdateRequest. OnUpdate then has both creators redraw and copies their
 * textures into owned textures shown on two SpriteRenderers. It retries the copy on later frames
 * until both textures are available. Save requests set from outside are served in OnUpdate once no
 * copy is pending, and are dropped if one still is.
 */
using System;
using System.IO;
using UnityEngine;

public class GachaBannerSetting : ExMonoBehaviour
{
	/// <summary>
	/// Numbered from Monday = 1 to Sunday = 7. The int value is stored in the creators' nWeekday.
	/// </summary>
	public enum Weekday
	{
		Monday = 1,
		Tuesday,
		Wednesday,
		Thursday,
		Friday,
		Saturday,
		Sunday
	}

	public string filename = "ui_banner_event";

	public int startYear;

	public SpriteRenderer spriteDisp;

	public SpriteRenderer spriteDispSmall;

	public GachaStillCreator objCreator;

	public GachaStillCreator objCreatorSmall;

	/// <summary>
	/// Volatile, so each frame's read in OnUpdate sees the latest write to the flag.
	/// </summary>
	[HideInInspector]
	public volatile bool isSaveRequest;

	[HideInInspector]
	public volatile bool isSaveRequestSmall;

	[HideInInspector]
	public volatile bool isNeedUpdateTexture;

	/// <summary>
	/// Raised by the property setters and by OnStart, and cleared by OnUpdate once it has requested
	/// a redraw.
	/// </summary>
	private volatile bool isUpdateRequest;

	private Texture2D texture;

	private Texture2D textureSmall;

	/// <summary>
	/// Like the other setters, it writes only on change, so repeated assignments do not trigger
	/// redraws.
	/// </summary>
	public bool dateOnly
	{
		get
		{
			return this.objCreator.bDateOnly;
		}
		set
		{
			if (this.objCreator.bDateOnly != value)
			{
				this.objCreator.bDateOnly = value;
				this.objCreatorSmall.bDateOnly = value;
				this.isUpdateRequest = true;
			}
		}
	}

	public int id
	{
		get
		{
			return this.objCreator.nBannerID;
		}
		set
		{
			if (this.objCreator.nBannerID != value)
			{
				this.objCreator.nBannerID = value;
				this.objCreatorSmall.nBannerID = value;
				this.isUpdateRequest = true;
			}
		}
	}

	/// <summary>
	/// Only the large creator receives the start day. startMonth, endHour and endMinute likewise
	/// reach only the large creator.
	/// </summary>
	public int startDay
	{
		get
		{
			return this.objCreator.nStartDay;
		}
		set
		{
			if (this.objCreator.nStartDay != value)
			{
				this.objCreator.nStartDay = value;
				this.isUpdateRequest = true;
			}
		}
	}

	public int startMonth
	{
		get
		{
			return this.objCreator.nStartMonth;
		}
		set
		{
			if (this.objCreator.nStartMonth != value)
			{
				this.objCreator.nStartMonth = value;
				this.isUpdateRequest = true;
			}
		}
	}

	public int endDay
	{
		get
		{
			return this.objCreator.nEndDay;
		}
		set
		{
			if (this.objCreator.nEndDay != value)
			{
				this.objCreator.nEndDay = value;
				this.objCreatorSmall.nEndDay = value;
				this.isUpdateRequest = true;
			}
		}
	}

	public int endMonth
	{
		get
		{
			return this.objCreator.nEndMonth;
		}
		set
		{
			if (this.objCreator.nEndMonth != value)
			{
				this.objCreator.nEndMonth = value;
				this.objCreatorSmall.nEndMonth = value;
				this.isUpdateRequest = true;
			}
		}
	}

	public GachaBannerSetting.Weekday weekDay
	{
		get
		{
			return (GachaBannerSetting.Weekday)this.objCreator.nWeekday;
		}
		set
		{
			if (this.objCreator.nWeekday != (int)value)
			{
				this.objCreator.nWeekday = (int)value;
				this.objCreatorSmall.nWeekday = (int)value;
				this.isUpdateRequest = true;
			}
		}
	}

	public int endHour
	{
		get
		{
			return this.objCreator.nEndHour;
		}
		set
		{
			if (this.objCreator.nEndHour != value)
			{
				this.objCreator.nEndHour = value;
				this.isUpdateRequest = true;
			}
		}
	}

	public int endMinute
	{
		get
		{
			return this.objCreator.nEndMinute;
		}
		set
		{
			if (this.objCreator.nEndMinute != value)
			{
				this.objCreator.nEndMinute = value;
				this.isUpdateRequest = true;
			}
		}
	}

	/// <summary>
	/// Activates both creators before assigning defaults through the properties, so the values
	/// reach them and any change raises isUpdateRequest.
	/// </summary>
	protected override void OnAwake()
	{
		base.OnAwake();
		this.objCreator.gameObject.SetActive(true);
		this.objCreatorSmall.gameObject.SetActive(true);
		this.filename = "ui_banner_event";
		this.id = 2;
		this.startYear = DateTime.Now.Year;
		this.startDay = 1;
		this.startMonth = 1;
		this.endDay = 31;
		this.endMonth = 12;
		this.weekDay = GachaBannerSetting.Weekday.Monday;
		this.endHour = 23;
		this.endMinute = 59;
	}

	protected override void OnStart()
	{
		base.OnStart();
		// Forces one redraw even if every default matched the creators' existing values.
		this.isUpdateRequest = true;
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();
		if (this.isUpdateRequest)
		{
			this.objCreator.UpdateSprite();
			this.objCreatorSmall.UpdateSprite();
			this.isNeedUpdateTexture = true;
			this.isUpdateRequest = false;
		}
		// The copied textures are rebuilt each frame until both creators return a texture.
		// Sprite.Create centres the pivot.
		if (this.isNeedUpdateTexture)
		{
			bool isDone = false;
			bool isDoneSmall = false;
			Texture2D texture = this.objCreator.GetTexture();
			if (null != texture)
			{
				this.CreateTexture(texture, false);
				this.spriteDisp.sprite = Sprite.Create(this.texture, new Rect(0f, 0f, (float)this.texture.width, (float)this.texture.height), new Vector2(0.5f, 0.5f));
				isDone = true;
			}
			texture = this.objCreatorSmall.GetTexture();
			if (null != texture)
			{
				this.CreateTexture(texture, true);
				this.spriteDispSmall.sprite = Sprite.Create(this.textureSmall, new Rect(0f, 0f, (float)this.textureSmall.width, (float)this.textureSmall.height), new Vector2(0.5f, 0.5f));
				isDoneSmall = true;
			}
			// Stays pending while either texture is still missing, so the next frame retries.
			this.isNeedUpdateTexture = (!isDoneSmall || !isDone);
		}
		if (this.isSaveRequest)
		{
			if (!this.isNeedUpdateTexture)
			{
				// Large banner path beside the project data folder. D4 pads the id (2 becomes
				// 0002), and D2 pads the two-digit year, the month and the day.
				string path = Application.dataPath + string.Format("/../../Html/rotation_banner/banner/{0}_m_{1:D4}_{2:D2}{3:D2}{4:D2}.png", new object[]
				{
					this.filename,
					this.id,
					this.startYear % 100,
					this.startMonth,
					this.startDay
				});
				this.SaveTexture(path, false);
				this.isSaveRequest = false;
			}
			else
			{
				// A request that arrives while textures are pending is cleared without saving.
				this.isSaveRequest = false;
			}
		}
		if (this.isSaveRequestSmall)
		{
			if (!this.isNeedUpdateTexture)
			{
				string path2 = Application.dataPath + string.Format("/../../Html/rotation_banner/banner/{0}_s_{1:D4}_{2:D2}{3:D2}{4:D2}.png", new object[]
				{
					this.filename,
					this.id,
					this.startYear % 100,
					this.startMonth,
					this.startDay
				});
				this.SaveTexture(path2, true);
				this.isSaveRequestSmall = false;
			}
			else
			{
				this.isSaveRequestSmall = false;
			}
		}
	}

	private void CreateTexture(Texture2D tex, bool bIsSmall)
	{
		// Reallocates only when no texture exists yet or the source size has changed. Otherwise
		// the existing texture is overwritten in place.
		if (!bIsSmall && (this.texture == null || this.texture.width != tex.width || this.texture.height != tex.height))
		{
			this.texture = new Texture2D(tex.width, tex.height, tex.format, false);
			this.texture.anisoLevel = tex.anisoLevel;
			this.texture.wrapMode = tex.wrapMode;
			this.texture.filterMode = tex.filterMode;
		}
		else if (bIsSmall && (this.textureSmall == null || this.textureSmall.width != tex.width || this.textureSmall.height != tex.height))
		{
			this.textureSmall = new Texture2D(tex.width, tex.height, tex.format, false);
			this.textureSmall.anisoLevel = tex.anisoLevel;
			this.textureSmall.wrapMode = tex.wrapMode;
			this.textureSmall.filterMode = tex.filterMode;
		}
		// Copies pixel by pixel. GetPixel requires the source texture to be readable.
		for (int i = 0; i < tex.height; i++)
		{
			for (int j = 0; j < tex.width; j++)
			{
				Color pixel = tex.GetPixel(j, i);
				if (bIsSmall)
				{
					this.textureSmall.SetPixel(j, i, new Color(pixel.r, pixel.g, pixel.b, pixel.a));
				}
				else
				{
					this.texture.SetPixel(j, i, new Color(pixel.r, pixel.g, pixel.b, pixel.a));
				}
			}
		}
		if (bIsSmall)
		{
			// Apply uploads the SetPixel changes so that the sprite shows them.
			this.textureSmall.Apply();
		}
		else
		{
			this.texture.Apply();
		}
	}

	private void SaveTexture(string path, bool bIsSmall)
	{
		// Encodes the owned copy, which holds whatever CreateTexture last wrote for that size.
		byte[] array = (!bIsSmall) ? this.texture.EncodeToPNG() : this.textureSmall.EncodeToPNG();
		if (array != null)
		{
			FileStream fileStream = File.Create(path);
			fileStream.Write(array, 0, array.Length);
			fileStream.Close();
		}
	}
}
