/*
 * Holds one face-expression row of an ID, a face ID and a face type, and passes them through a
 * DataRW in that order.
 */
using System;

//表情変更衣装管理テーブル
public class ConstFacialExpressionFaceID : ConstBaseData
{
	public ConstFacialExpressionFaceID()
	{
	}

	public int		nFaceID		{get; set;}		//表情ID
	public int		nFaceType	{get; set;}		//表情タイプ

	//仮想メソッド
	protected override bool RW(DataRW data)
	{
		id = (int)data.RW_MS((UInt32)id);
		nFaceID = data.RW_MSU(nFaceID);
		nFaceType = data.RW_MSU(nFaceType);
		return(true);
	}
}
