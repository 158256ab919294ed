/*
 * Cycles a list of player IDs through two banner objects, so one card sits at objNow while the
 * other waits at objNext and slides in. SetPlayerData stores the search data and RefreshBunner
 * loads the first IDs. OnUpdate reveals both banners once, then counts time while there is more
 * than one ID or a pending change. After 5 seconds it slides the waiting banner toward objNow; on
 * arrival the two banners swap roles and sort orders, and the old one is parked at objNext with
 * the next ID, wrapping to the first. nBunnerIndex is -1 while nothing is shown.
 */
using UnityEngine;

public class SearchPlayerBunner : ExMonoBehaviour
{
    public const int nBuunerObjNum = 2;

    public const float fWaitTime = 5f;

    /// <summary>
    /// Index in nPopupPlayerID of the ID most recently loaded into a banner; the next swap loads
    /// the entry after it.
    /// </summary>
    private int nBunnerDataIndex;

    private int nBunnerNum;

    /// <summary>
    /// Seconds since the last swap; the slide starts once it reaches 5.
    /// </summary>
    private float fTime;

    /// <summary>
    /// Set once both banners have been scaled up; cleared only when the data is emptied.
    /// </summary>
    private bool bDisplay;

    /// <summary>
    /// Set by RefreshBunner when new data must replace the shown card even if only one ID exists;
    /// cleared on the next swap.
    /// </summary>
    private bool bChange;

    public SearchInfoOutlineData SearchDataBunner;

    public GameObject objNow;

    public GameObject objNext;

    private SearchPlayerBunner.BunnerInfo[] bunnnerInfo = new SearchPlayerBunner.BunnerInfo[2];

    public GameObject[] objBunner = new GameObject[2];

    /// <summary>
    /// Which of the two banners is currently shown; -1 means no data has been loaded yet.
    /// </summary>
    private int nBunnerIndex = -1;

    protected override void OnAwake()
    {
        base.OnAwake();
        // Needs objBunner to hold two objects, each with a SearchPlayerPremiumFile; both start at
        // scale (0,0,1) so they stay invisible until data arrives.
        for (int idx = 0; idx < 2; ++idx)
        {
            this.bunnnerInfo[idx] = new SearchPlayerBunner.BunnerInfo();
            this.bunnnerInfo[idx].playerFile = this.objBunner[idx].GetComponent<SearchPlayerPremiumFile>();
            this.bunnnerInfo[idx].objBunner = this.objBunner[idx];
            this.bunnnerInfo[idx].objBunner.transform.localScale = new Vector3(0f, 0f, 1f);
        }
    }

    protected override void OnStart()
    {
        base.OnStart();
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();
        if (this.SearchDataBunner == null)
        {
            return;
        }

        // Runs once after data is loaded: the shown banner gets order 0 and the waiting one order
        // 1, so the waiting card draws on top when it slides in.
        if (this.nBunnerIndex >= 0 && !this.bDisplay)
        {
            for (int i = 0; i < 2; ++i)
            {
                this.bunnnerInfo[i].objBunner.transform.localScale = new Vector3(1f, 1f, 1f);
                SetSortingLayer set = this.bunnnerInfo[i].objBunner.GetComponent<SetSortingLayer>();
                set.OrderInLayer = (this.nBunnerIndex != i) ? 1 : 0;
                set.UpdateChildSortingLayer();
            }

            this.bDisplay = true;
        }

        // Time only advances when there are two or more IDs to rotate or a forced change is
        // pending, so a single ID stays put.
        if ((this.nBunnerNum <= 1 && this.bChange == false) == false)
        {
            if (this.bDisplay)
            {
                this.AddTime();
            }
        }

        if (this.fTime >= 5f && this.nBunnerIndex >= 0 && this.bDisplay)
        {
            // Moves the waiting banner right by 20 units per second, clamped to objNow's x, so it
            // only arrives when it starts to the left of objNow.
            Vector3 vecNextPosition = this.bunnnerInfo[(this.nBunnerIndex != 0) ? 0 : 1].objBunner.transform.localPosition;
            this.bunnnerInfo[(this.nBunnerIndex != 0) ? 0 : 1].objBunner.transform.localPosition = new Vector3(Mathf.Min(this.objNow.transform.localPosition.x, vecNextPosition.x + (GameMath.DeltaTime() * 20f)), vecNextPosition.y, vecNextPosition.z);

            Vector3 vecNextPosition2 = this.bunnnerInfo[(this.nBunnerIndex != 0) ? 0 : 1].objBunner.transform.localPosition;
            // Exact comparison is reliable because Mathf.Min sets x to exactly objNow's x on the
            // arriving frame.
            if (vecNextPosition2.x == this.objNow.transform.localPosition.x)
            {
                this.bunnnerInfo[(this.nBunnerIndex != 0) ? 1 : 0].objBunner.transform.localPosition = this.objNext.transform.localPosition;
                SetSortingLayer setSortingLayer = this.bunnnerInfo[(this.nBunnerIndex != 0) ? 1 : 0].objBunner.GetComponent<SetSortingLayer>();
                setSortingLayer.OrderInLayer = 1;
                setSortingLayer.UpdateChildSortingLayer();
                setSortingLayer = this.bunnnerInfo[(this.nBunnerIndex != 0) ? 0 : 1].objBunner.GetComponent<SetSortingLayer>();
                setSortingLayer.OrderInLayer = 0;
                setSortingLayer.UpdateChildSortingLayer();
                // Example with 3 IDs: the first load leaves index 1, this swap makes it 2, and the
                // next swap wraps 3 back to 0.
                this.nBunnerDataIndex++;
                if (this.nBunnerDataIndex >= this.nBunnerNum)
                {
                    this.nBunnerDataIndex = 0;
                }

                // The banner that just left is loaded with the next ID while it is parked at
                // objNext, ready for the following slide.
                this.bunnnerInfo[(this.nBunnerIndex != 0) ? 1 : 0].playerFile.SetPlayer(this.SearchDataBunner.nPopupPlayerID[this.nBunnerDataIndex]);

                this.nBunnerIndex = ((this.nBunnerIndex == 0) ? 1 : 0);
                this.bChange = false;
                this.fTime = 0f;
            }
        }
    }

    public void SetPlayerData(SearchInfoOutlineData SearchData)
    {
        this.SearchDataBunner = SearchData;
        this.RefreshBunner();
    }

    private void RefreshBunner()
    {
        // No data: both banners are hidden and moved back to their world start positions, and the
        // index returns to -1 so the next load starts fresh.
        if (this.SearchDataBunner == null || this.SearchDataBunner.nPopupPlayerID.Length == 0)
        {
            this.nBunnerIndex = -1;
            this.nBunnerDataIndex = 0;

            for (int idx = 0; idx < 2; ++idx)
            {
                this.bunnnerInfo[idx].objBunner.transform.localScale = new Vector3(0f, 0f, 1f);
                this.bunnnerInfo[idx].objBunner.transform.position = ((idx == 0) ? this.objNow.transform.position : this.objNext.transform.position);
            }

            this.bDisplay = false;
            this.nBunnerNum = 0;
        }
        else
        {
            this.nBunnerNum = this.SearchDataBunner.nPopupPlayerID.Length;
            this.nBunnerDataIndex = 0;
            if (this.nBunnerIndex < 0)
            {
                // First load fills banner 0 and, if there are at least two IDs, banner 1;
                // nBunnerDataIndex ends on the last ID loaded (0 or 1).
                for (int idx = 0; idx < 2 && idx < this.nBunnerNum; ++idx)
                {
                    this.bunnnerInfo[idx].playerFile.SetPlayer(this.SearchDataBunner.nPopupPlayerID[idx]);
                    this.nBunnerDataIndex = idx;
                }

                this.nBunnerIndex = 0;
            }
            else
            {
                // Data replaced while showing: the waiting banner gets the first new ID, and fTime
                // is set to 5 with bChange so the slide begins on the next frame.
                this.bunnnerInfo[(this.nBunnerIndex != 0) ? 0 : 1].playerFile.SetPlayer(this.SearchDataBunner.nPopupPlayerID[this.nBunnerDataIndex]);
                this.bChange = true;
                this.fTime = 5f;
            }
        }
    }

    public void AddTime()
    {
        this.fTime += GameMath.DeltaTime();
    }

    public class BunnerInfo
    {
        public SearchPlayerPremiumFile playerFile;

        public GameObject objBunner;

        public bool isImageOk;
    }
}
