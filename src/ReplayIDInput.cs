/*
 * Implements a dialog that takes a replay ID typed into an edit box. It enables its decide button
 * only while the text forms a valid ID. On decide it sends the text to objReciever through Unity's
 * SendMessage, then closes itself. Validation runs every frame from OnUpdate, and button presses
 * arrive through OnPushButton by button name.
 */
using System;

public class ReplayIDInput : ExMonoBehaviour
{
    public KTUIEditBox editBox;
    public KTUIButton btnDecide;
    public KTUIButton btnPaste;
    public UnityEngine.GameObject objPaste;

    /// <summary>
    /// Object that receives OnIDInput when the ID is confirmed. It may stay null, in which case the
    /// dialog just closes.
    /// </summary>
    public UnityEngine.GameObject objReciever
    {
        get;
        set;
    }

    protected override void OnAwake()
    {
        base.OnAwake();

        Hook_HelpMessage();
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();

        // Re-evaluated each frame, so the button state follows edits as they are typed.
        btnDecide.enable = IsValidID(editBox.text);
        btnPaste.enable = IsValidID(GetClipboardString());
    }

    public void OnPushButton(string name)
    {
        if (name == "InputID_Decide")
        {
            if (objReciever != null)
            {
                // Sends the raw edit box text, not the trimmed copy that IsValidID checked.
                // DontRequireReceiver means no error is raised if the receiver has no OnIDInput
                // handler.
                objReciever.SendMessage("OnIDInput", editBox.text, UnityEngine.SendMessageOptions.DontRequireReceiver);
            }
            gameObject.Close();
        }

        if (name == "ID_Paste")
        {
            Paste();
        }

        if (name == "Back")
        {
            gameObject.Close();
        }
    }

    private string GetClipboardString()
    {
        return string.Empty;
    }

    private void Paste()
    {
    }

    private bool CheckValidNum(string str)
    {
        foreach (var c in str)
        {
            if ('0' <= c && c <= '9')
            {
                ;
            }
            else
            {
                return false;
            }
        }

        return true;
    }

    //英数字をチェック
    private bool CheckValidChar(string str)
    {
        foreach (var c in str)
        {
            if ('a' <= c && c <= 'z')
            {
                ;
            }
            else if ('A' <= c && c <= 'Z')
            {
                ;
            }
            else if ('0' <= c && c <= '9')
            {
                ;
            }
            else
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// After trimming spaces, tabs and line breaks, accepts either 16 ASCII letters or digits, or
    /// 19 characters made of four such groups of 4 split by hyphens at indexes 4, 9 and 14. For
    /// example, "ab12-CD34-ef56-GH78" passes, while the 15-character "ab12CD34ef56GH7" fails. Null
    /// or empty input returns false.
    /// </summary>
    private bool IsValidID(string id)
    {
        if (id == null || id == string.Empty)
        {
            return false;
        }

        id = id.Trim(' ', '\t', '\n', '\r');

        if (id.Length == 16)
        {
            //チェック
            return CheckValidChar(id);
        }
        else if(id.Length == 19)
        {
            //チェック② XXXX-XXXX-XXXX-XXXX
            if (id.Substring(4, 1) != "-"
            || id.Substring(9, 1) != "-"
            || id.Substring(14, 1) != "-")
            {
                return false;
            }

            return CheckValidChar(id.Substring(0, 4))
                && CheckValidChar(id.Substring(5, 4))
                && CheckValidChar(id.Substring(10, 4))
                && CheckValidChar(id.Substring(15, 4));
        }

        return false;
    }

    public override string GetHelpMessage()
    {
        return "閲覧したいリプレイのIDを入力してください。".Localize();
    }
}
