/*
 * A MonoBehaviour singleton that exposes two TextAssets. Inst finds an existing instance in the
 * scene or creates one under a "Managers" object kept across scene loads. On Start it clears both
 * text assets and then calls ExtractionMSGLoad.
 */
using UnityEngine;

public class ExtractionMSGReader : MonoBehaviour
{
	private TextAsset mtxta_jp;
	private TextAsset mtxta_lcl;
	private static ExtractionMSGReader instance;

	public TextAsset txta_jp { get { return mtxta_jp; } }
	public TextAsset txta_lcl { get { return mtxta_lcl; } }

	/*!
	 * インスタンス型プロパティ
	 */
	public static ExtractionMSGReader Inst
	{
		get
		{
			if (instance==null)
			{
				// A new object is created only when the scene has none; it is parented under
				// "Managers", and DontDestroyOnLoad on that parent keeps both objects alive.
				instance = FindObjectOfType(typeof(ExtractionMSGReader)) as ExtractionMSGReader;
				if (instance==null)
				{
					if (instance==null)
					{
						GameObject	obj					= new GameObject("ExtractionMSGReader");
						instance						= obj.AddComponent<ExtractionMSGReader>();
					}
					GameObject	GameObj = GameObject.Find("Managers");
					if (GameObj == null)
					{
						GameObj = new GameObject("Managers");
					}
					DontDestroyOnLoad(GameObj);
					instance.transform.parent = GameObj.transform;
				}
			}
			return instance;
		}
	}



	/*!
	 * 起動開始
	 */
	private void  Start()
	{
		mtxta_jp = null;
		mtxta_lcl = null;
		Inst.ExtractionMSGLoad();
	}

	public void ExtractionMSGLoad()
	{

	}
}
