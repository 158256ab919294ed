/*
 * Defines one action-type constant row whose id, name and icon id are read and written, in that
 * order, by a single RW override.
 */
using UnityEngine;

public class ConstActionType : ConstBaseData
{
    public string name { get; set; }
    public int iconID { get; set; }

    public ConstActionType()
    {
        name = string.Empty;
        iconID = 0;
    }

    protected override bool RW(DataRW data)
    {
        id = (int)data.RW_MS((uint)id);
        name = data.RW(name);
        iconID = (int)data.RW_MS((uint)iconID);

        return true;
    }
}
