/*
 * Window announcing a new sponsor. On awake it instantiates the sponsor detail prefab as a child
 * at posSponsorDetail's position, with percentages off and its inner window hidden. Set passes the
 * sponsor data to that detail, and Back closes the window once.
 */
using UnityEngine;

public class Home_ShowNewSponsor : KTUIWindowBase
{
    public Home_ShowNewSponsor()
    {
        this.isClosed = false;
    }
    public GameObject prefabSponsorDetail;
    public GameObject posSponsorDetail;

    private SponsorDetail sponsorDetail;
    public bool isClosed { get; set; }

    protected override void OnAwake()
    {
        base.OnAwake();

        // The static flag is raised only around Instantiate, so code that runs during
        // instantiation sees it, and it is lowered afterwards so later instances do not.
        SponsorDetail.isCreateChild = true;
        GameObject SponsorDetailInstance = (GameObject)GameObject.Instantiate(prefabSponsorDetail);
        SponsorDetail.isCreateChild = false;
        SponsorDetailInstance.ToChildObject(this.gameObject);
        SponsorDetailInstance.transform.localPosition = posSponsorDetail.transform.localPosition;
        SponsorDetailInstance.transform.localScale = Vector3.one;

        sponsorDetail = SponsorDetailInstance.GetComponent<SponsorDetail>();
        sponsorDetail.isPercentDisp = false;
        sponsorDetail.window.gameObject.SetActive(false);
    }

    /// <summary>
    /// Needs OnAwake to have run first, since sponsorDetail is created there.
    /// </summary>
    public void Set(SponsorDataOne sponsorData)
    {
        sponsorDetail.sponsor = sponsorData;
    }

    public void OnPushButton(string name)
    {
        if (this.isClosed == false && name == "Back")
        {
            this.gameObject.Close();
            this.isClosed = true;
        }
    }
}
