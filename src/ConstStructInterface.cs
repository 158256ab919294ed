/// <summary>
/// 定数データ内の構造体（ConstStructArrayの要素）
/// </summary>
public interface ConstStructInterface
{
	// 読み書き（失敗時false）
	bool RW( DataRW data );

	// 有効なデータか（無効な要素は書き出さない）
	bool isValid();
}
