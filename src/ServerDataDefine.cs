using UnityEngine;

public enum E_SEARCH_POWERPOP_RAREKIND
{
	// 衝撃口コミ
	NONE,

	RARE3,				// レア3のみ
	RARE4,				// レア4のみ
	RARE3ANDRARE4,		// レア3、レア4

	/// <summary>
	/// NONE is 0 and counted, so NUM_SEARCH_POP_RAREKIND is 4.
	/// </summary>
	NUM_SEARCH_POP_RAREKIND,	// 衝撃口コミ
}

public enum E_SEARCH_POWERPOP_KIND
{
	// 衝撃口コミ
	NONE,

	ONEANDHALFTIME,	// 確率 x 1.5
	DOUBLE,			// 確率 x 2
	TRIPLE,			// 確率　x 3
	
	NUM_SEARCH_POWERPOP_KIND,	// 衝撃口コミ
}
