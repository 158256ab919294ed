/*
 * Builds a popup of passive skills, cloning one row from objSample for each skill and showing its
 * name, reading and explanation. With isRaceInfo it lists the race passives from the enemy's still
 * data. Otherwise it lists the enemy's own eight slots, then the dungeon passive and the
 * special-effect passives that the caller set before OnStart. The rows are laid out in one or two
 * columns, the window is resized to fit, and the template row is destroyed before opening. On
 * exit, OnDetail_Close is sent to messageReciever.
 */
using UnityEngine;

public class DetailEnemyPassive : KTUIWindowBase
{
	//----- property -----

	public ConstEnemyData enemyData{ 
		get;
		set;
		}
	public GameObject messageReciever;

	// 種族パッシブの詳細表示
	public bool isRaceInfo;

	//id/passiveID
	public int nDungeonPassiveID;
	
	//特殊効果
	public int[] anSpecialEffectPassives;

	public GameObject objSample;
	protected int nPassiveNum;
	/// <summary>
	/// Holds up to 8 rows; nPassiveNum counts how many are filled.
	/// </summary>
	protected GameObject[] arPassives = new GameObject[ 8 ];
	public GameObject objBaseWindow;
	public GameObject objWindowParent;
	public float fGap = 0.04f;
	public float fFrame = 0.12f; 

	public int nMaxRowNum = 4;

	/*--------------------------------------------------------------------*/
	protected override void OnStart()
	{
		base.OnStart();

		if ( isRaceInfo == true )
		{
			// The race comes from the still entry named by the enemy's nImageID.
			ConstEnemyStill stillParam = ConstData.Instance.enemyStill[ enemyData.nImageID ];
			ConstEnemyRace race = stillParam.race;

			for ( int i = 0; i < 8; i++ )
			{
				ConstPassiveSkill skill = race.passive( i );
				string name = "なし".Localize();
				string rubi = string.Empty;
				string explain = string.Empty;

				if ( skill != null )
				{
					GameObject obj = (GameObject)Instantiate( objSample );
					// Clones share the template's parent, so they are placed in the same space.
					obj.transform.parent = objSample.transform.parent;

					name = skill.name;
					rubi = skill.rubi;
					explain = skill.explain;

					GameObjectExtension.ChangeText( obj.FindFromNameInChild( "Name" ), name );
					GameObjectExtension.ChangeText( obj.FindFromNameInChild( "Rubi" ), rubi );
					GameObjectExtension.ChangeText( obj.FindFromNameInChild( "Explain" ), explain );

					arPassives[ nPassiveNum++ ] = obj;
				}
			}
		}
		else
		{

			for ( int i = 0; i < 8; i++ )
			{
				ConstPassiveSkill skill = enemyData.passive( i );
				string name = "なし".Localize();
				string rubi = string.Empty;
				string explain = string.Empty;

				if ( skill != null )
				{
					GameObject obj = (GameObject)Instantiate( objSample );
					obj.transform.parent = objSample.transform.parent;

					name = skill.name;
					rubi = skill.rubi;
					explain = skill.explain;

					GameObjectExtension.ChangeText( obj.FindFromNameInChild( "Name" ), name );
					GameObjectExtension.ChangeText( obj.FindFromNameInChild( "Rubi" ), rubi );
					GameObjectExtension.ChangeText( obj.FindFromNameInChild( "Explain" ), explain );

					arPassives[ nPassiveNum++ ] = obj;
				}
			}

			//改造パッシブ
			if (nDungeonPassiveID> 0)
			{
				ConstPassiveSkill skill = ConstData.Instance.passiveSkill[nDungeonPassiveID];
				string name = "なし".Localize();
				string rubi = string.Empty;
				string explain = string.Empty;

				// Extra entries are added only while fewer than 8 rows exist, so when all eight
				// own slots are filled they are skipped.
				if (skill != null && nPassiveNum < arPassives.Length)
				{
					GameObject obj = (GameObject)Instantiate( objSample );
					obj.transform.parent = objSample.transform.parent;

					name = skill.name;
					rubi = skill.rubi;
					explain = skill.explain;

					GameObjectExtension.ChangeText( obj.FindFromNameInChild( "Name" ), name );
					GameObjectExtension.ChangeText( obj.FindFromNameInChild( "Rubi" ), rubi );
					GameObjectExtension.ChangeText( obj.FindFromNameInChild( "Explain" ), explain );

					arPassives[ nPassiveNum++ ] = obj;
				}
			}
			//特殊パッシブ
			foreach (var id in anSpecialEffectPassives)
			{
				ConstPassiveSkill skill = ConstData.Instance.passiveSkill[id];
				string name = "なし".Localize();
				string rubi = string.Empty;
				string explain = string.Empty;

				if (skill != null && nPassiveNum < arPassives.Length)
				{
					GameObject obj = (GameObject)Instantiate( objSample );
					obj.transform.parent = objSample.transform.parent;
					name = skill.name;
					rubi = skill.rubi;
					explain = skill.explain;

					GameObjectExtension.ChangeText( obj.FindFromNameInChild( "Name" ), name );
					GameObjectExtension.ChangeText( obj.FindFromNameInChild( "Rubi" ), rubi );
					GameObjectExtension.ChangeText( obj.FindFromNameInChild( "Explain" ), explain );

					arPassives[ nPassiveNum++ ] = obj;
				}
			}
		}

		{
			int nRowNum = 1;
			int nCountNum = nPassiveNum;
			// More than nMaxRowNum rows switch to two columns of nMaxRowNum rows each; the loop
			// below starts a new column every nCountNum rows.
			if ( nPassiveNum > nMaxRowNum )
			{
				nRowNum = 2;
				nCountNum = nMaxRowNum;
			}

			float x = objSample.GetComponent<KTUIBoundObject>().bound.width;
			float y = objSample.GetComponent<KTUIBoundObject>().bound.height;

			// lefter and upper center the grid on the parent. Example: 6 rows of size 1 by 0.3
			// with fGap 0.04 give 2 columns of 4, lefter -0.52 and upper 0.51. Rows 0-3 go down
			// from y 0.51 in steps of 0.34 at x -0.52, and rows 4-5 sit at x 0.52.
			float lefter = - ( x + fGap ) / 2 * ( nRowNum - 1 );

			float upper = ( y + fGap ) / 2 * ( nCountNum - 1 );
			float offsetx = lefter;
			float offsety = upper;

			for ( int i = 0; i < nPassiveNum; i++ )
			{
				if ( i > 0 && i % nCountNum == 0 )
				{
					offsety = upper;
					offsetx += x + fGap;
				}
				arPassives[ i ].transform.localPosition = new Vector3( offsetx, offsety, arPassives[ i ].transform.localPosition.z );
				offsety -= y + fGap;
			}

			gameObject.FindFromNameInChildWithCache("BaseWindow", ref objBaseWindow);
			// Half of the base window's height is read before the resize below changes it.
			float offset = objBaseWindow.GetComponent<KTUIDrawWindow>().size.y / 2;

			// Window size is the grid plus its gaps plus fFrame on both sides, which is 2.28 by
			// 1.56 in the example above.
			float sizex = nRowNum * x + ( nRowNum - 1 ) * fGap + fFrame * 2;
			float sizey = nCountNum * y + ( nCountNum - 1 ) * fGap + fFrame * 2;

			objBaseWindow.GetComponent<KTUIDrawWindow>().size.x = sizex;
			objBaseWindow.GetComponent<KTUIDrawWindow>().size.y = sizey;
			gameObject.FindFromNameInChildWithCache("WindowParent", ref objWindowParent);
			// Raising WindowParent by sizey/2 above -offset keeps the window's lower edge at
			// -offset, whatever its new height.
			objWindowParent.transform.localPosition = new Vector3( 0.0f, -offset + sizey / 2, 1.0f );


			// The template is removed after cloning so it does not appear as an extra row.
			Destroy( objSample );

			objWindowParent.Open( SE_ID.Default );
		}
	}

	/*--------------------------------------------------------------------*/
	private void SetParam( string name, int nValue )
	{
		GameObjectExtension.ChangeText( gameObject.FindFromNameInChild( name ), nValue.ToString() );
	}

	/*--------------------------------------------------------------------*/
	private void SetParam( string name, string value )
	{
		GameObjectExtension.ChangeText( gameObject.FindFromNameInChild( name ), value );
	}

	/*--------------------------------------------------------------------*/
	public void OnPushButton(string name)
	{
		if (name == "Back")
		{ // もどる
			Exit();
		}
	}

	/*--------------------------------------------------------------------*/
	protected override void OnExit()
	{
		// The receiver may ignore the message; the window is then closed directly.
		messageReciever.SendMessage( "OnDetail_Close", SendMessageOptions.DontRequireReceiver );

		gameObject.FindFromNameInChildWithCache("WindowParent", ref objWindowParent);
		gameObject.CloseDirect( objWindowParent );

	}
}
