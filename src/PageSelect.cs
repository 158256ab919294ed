/*
 * Keeps a current page number between 1 and nMaxPage, shows both numbers in text objects, and
 * sends objReceiver a ChangePage message whenever the page changes. The left and right buttons
 * step one page with wraparound, and the Page button asks for a number through a numeric input.
 */
using UnityEngine;
using System.Collections;

public class PageSelect : ExMonoBehaviour
{
    public GameObject objReceiver;
    public GameObject objCurrent;
    public GameObject objMax;

    public int nMaxPage = 1;
    public int nPage = 1;

    #region 表示前の初期化処理

    protected override void OnAwake()
    {
        base.OnAwake();
    }

    /// <summary>
    /// 開始
    /// </summary>
    protected override void OnStart()
    {
        base.OnStart();
        ChangePage();
    }

    #endregion

    #region 機能

    public void ChangePage()
    {
        objCurrent.ChangeText(nPage.ToString());
        objMax.ChangeText(nMaxPage.ToString());
    }

    /// <summary>
    /// Out-of-range pages wrap: with nMaxPage 5, page 6 becomes 1 and page 0 becomes 5. The message
    /// carries no page, so the receiver reads nPage itself.
    /// </summary>
    protected void ChangeListPage(int page)
    {
        if (page < 1)
        {
            nPage = nMaxPage;
        }
        else if (page > nMaxPage)
        {
            nPage = 1;
        }
        else
        {
            nPage = page;
        }
        ChangePage();
        if (objReceiver != null)
        {
            objReceiver.SendMessage("ChangePage", SendMessageOptions.DontRequireReceiver);
        }
    }

    protected void NextPage()
    {
        ChangeListPage(nPage + 1);
    }

    protected void PreviousPage()
    {
        ChangeListPage(nPage - 1);
    }

    #endregion

    #region ボタン系

    /// <summary>
    /// ボタン押した時
    /// </summary>
    public IEnumerator OnPushButton(string name)
    {
        if (name == "LeftButton")
        {
            PreviousPage();
        }
        else if (name == "RightButton")
        {
            NextPage();
        }
        else if (name == "Page")
        {
            KTUIInputNumDetail.Blocked inputNum = new KTUIInputNumDetail.Blocked();
            // The input is limited to 1..nMaxPage and starts at the current page; if it is not
            // confirmed, the coroutine ends and the page stays.
            yield return StartCoroutine(inputNum.InputID(1, nMaxPage, this.nPage));
            if (inputNum.isDecide == true)
            {
                nPage = inputNum.nNum;
                ChangeListPage(nPage);
            }
            else
            {
                yield break;
            }
        }
    }

    #endregion
}
