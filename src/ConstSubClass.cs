/// <summary>
/// Constデータの構造体の基底クラス
/// </summary>
using UnityEngine;

/// <summary>
/// Element type for ConstSubClassArray and RW_C; they create instances through new().
/// </summary>
public abstract class ConstSubClass
{
	public abstract bool RW( DataRW DataRW );
	public abstract bool isValid();
}
