using UnityEngine;

public partial class KTUIDragMoveMap
{
    /// <summary>
    /// Finds the collision point (posMoveColl: x, y in map units, z the radius) whose circle edge
    /// is nearest to the scroll (X, Y). coll is its centre and raw its radius, both in scroll
    /// units at the current scale; the return value is the distance from (X, Y) to coll. With no
    /// points the distance and radius are 0, so nothing is pulled back.
    /// </summary>
    private float GetNearScrollPoint(float X, float Y, out Vector3 coll, out float raw)
    {
        coll = new Vector3(X, Y, 0f);
        raw = 0f;
        float dis = 0f;
        if (this.posMoveColl == null)
        {
            return dis;
        }

        float fScale = this.scale * this.m_fScaleAdd;
        float fNear = float.MaxValue;
        for (int i = 0; i < this.posMoveColl.Length; i++)
        {
            // スクロール値はマップ座標の符号反転×スケール
            Vector3 pos = new Vector3(-this.posMoveColl[i].x * fScale, -this.posMoveColl[i].y * fScale, 0f);
            float r = this.posMoveColl[i].z * fScale;
            float x = X - pos.x;
            float y = Y - pos.y;
            float d = Mathf.Sqrt(x * x + y * y);
            if (d - r < fNear)
            {
                fNear = d - r;
                coll = pos;
                raw = r;
                dis = d;
            }
        }
        return dis;
    }
}
