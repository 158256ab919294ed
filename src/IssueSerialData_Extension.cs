using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Returns a new array of the entries whose category equals category_id, in their original order.
/// It returns an empty array when none match.
/// </summary>
public static class IssueSerialData_Extension
{
	public static IssueSerialData[] FilterByCategoryID(this IssueSerialData[] dataList, int category_id)
	{
		List<IssueSerialData> dList = new List<IssueSerialData>();
		foreach (IssueSerialData data in dataList) {
			if (data.category == category_id) {
				dList.Add(data);
			}
		}
		return dList.ToArray();
	}
}
