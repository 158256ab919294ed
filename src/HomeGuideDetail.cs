/*
 * Shows one guide entry: its text wrapped to a fixed line length, and its banner image. OnStart
 * fills the view from cGuideDetail, which must be set beforehand because the banner and seen-flag
 * steps read it without a null check. If the guide has not been seen yet, it sends a seen-flag
 * update to the server and stores the returned game data. Back sends the cancel message to
 * objectReciever along with nCategoryID.
 */
using UnityEngine;
using System.Collections;

public class HomeGuideDetail : ExMonoBehaviour
{
    // Sub Objects
    public EventBannerIcon objBanner;
    public KTUIDrawFont objGuideText;
    public GameObject objectReciever;
    public HomeOverlayUIRoot overlayUIRoot;

    // Properties
    public ConstGuideDetail cGuideDetail;
    /// <summary>
    /// Maximum number of characters per displayed line before ProcessGuideText inserts a break.
    /// </summary>
    public int nLineLength = 21;
    public HomeGuideSelect.GuideCategories nCategoryID = HomeGuideSelect.GuideCategories.BEGIN;

    // Data
    private string szCancelMethod = string.Empty;

    protected override void OnAwake()
    {
        // The cancel method name is set in OnAwake so it is ready before any Back press.
        szCancelMethod = "OnCancelGuideDetail";
    }

    protected override void OnStart()
    {
        if( cGuideDetail != null  &&  objGuideText != null )
        {
            objGuideText.Text   = ProcessGuideText(cGuideDetail.text);
            objGuideText.gameObject.SetActive( true );
        }

        if( objBanner != null )
        {
            objBanner.resourceID    = cGuideDetail.imageID;
            objBanner.gameObject.SetActive( true );
        }

        // show →　seen
        if(GameData.Instance.guideFlags.IsSeen(cGuideDetail.id) == false)
        {
            StartCoroutine(UpdateGuideFlags());
        }
    }

    // ガイドを既読に更新
    private IEnumerator UpdateGuideFlags()
    {
        int[] aFlagData     = new int[1];
        // A single packed value carrying the guide ID and the Seen status is sent as a one-element
        // array.
        aFlagData[0]        = GuideFlag.CreateNetworkUpdateValue(cGuideDetail.id, GuideFlag.Status.Seen);

        AsyncProcess process    = new AsyncProcess( new AsyncProcess_Network<NetworkSendData_UpdateGuideFlag, NetworkReceiveData_UpdateGuideFlag>( new NetworkSendData_UpdateGuideFlag( aFlagData ) ) );
        yield return process.WaitEnd();
        // On failure the local data is left unchanged, so the guide stays unseen and the update is
        // tried again the next time it opens.
        if(process.isSuccess == true)
        {
            AsyncProcess_ResultData_Network<NetworkReceiveData_UpdateGuideFlag> result   = process.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_UpdateGuideFlag>;
            GameData.Instance.RecieveData(result.recieveData.gd);
        }
    }

    // 一定の文字数ごとに改行を挿入
    private string ProcessGuideText(string szDetailText)
    {
        // Existing line breaks are kept; each line is wrapped on its own so the counting restarts
        // after every original break.
        string[] aLineData  = szDetailText.Split(new char[] { '\n' });
        for(int nLineCnt=0; nLineCnt<aLineData.Length; nLineCnt++)
        {
            int nCount          = nLineLength;
            // Each inserted break moves the later text one place to the right, so the next break
            // is nLineLength characters past the break just inserted.
            while(nCount < aLineData[nLineCnt].Length)
            {
                aLineData[nLineCnt]    = aLineData[nLineCnt].Insert(nCount, "\n");
                nCount  += nLineLength + 1;
            }
        }

        return string.Join("\n", aLineData);
    }

    // ボタンが押された時
    public void OnPushButton(string name)
    {
        if( name == "Back" )    // 戻る
        {
            if( objectReciever != null )
            {
                // Passes the category so the receiver gets back the tab this guide came from.
                objectReciever.SendMessage(szCancelMethod, nCategoryID, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
