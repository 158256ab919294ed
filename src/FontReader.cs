using UnityEngine;

public class FontReader
{
	private static FontReader __Instance;
	public FontDataSet[] fontSet = new FontDataSet[16];

	public FontReader () { }

	/// <summary>
	/// Created and initialised lazily on first access.
	/// </summary>
	public static FontReader Instance {
		get {
			if(__Instance == null){
				__Instance = new FontReader();
				__Instance.Init();
			}
			return __Instance;
		}
	}

	/// <summary>
	/// フォントセットを内部に展開
	/// </summary>
	public void Init(){
		var cBase = new FontDataSet();
		// The base font only supplies texture and materials for the others and is not stored in
		// fontSet.
		cBase.Init("201X_normal_font", "201X_normal_font_0" );
		
		{
			fontSet [(int)FontType.Normal] = new FontDataSet();
			fontSet [(int)FontType.Normal].Init ("201X_normal_font3", "201X_normal_font_0", cBase, 0, 1538, 8);
			
			fontSet[(int)FontType.Number] = new FontDataSet();
			// Number shares from Normal, which itself shares from the base, so lookups can chain
			// two levels.
			fontSet[(int)FontType.Number].Init("201X_normal_font2", "201X_normal_font_0", fontSet[(int)FontType.Normal], 0, 1618, 6 );
		}
	}

	public FontDataSet Get(FontType font){ return fontSet[(int)font]; }
}
