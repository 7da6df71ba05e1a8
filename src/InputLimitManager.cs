/// <summary>
/// Checks what the player typed (names, passwords, chat...) before it is sent. An illegal input
/// shows the caller's tip (a language text id; 0 shows none) and answers false.
/// </summary>
public class InputLimitManager
{
    private static InputLimitManager instance;
    public static InputLimitManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new InputLimitManager();
            }
            return instance;
        }
    }

    /// <summary>
    /// 输入是否合法：空的或只有空白的输入不合法
    /// </summary>
    /// <param name="tipsParam">LoginUIModifyPwd passes 0 here; no caller shows another use of it</param>
    public bool CheckInputLegal(string text, WordLimitEnum limitType, int tipsId = 0, int tipsParam = 0)
    {
        if (string.IsNullOrEmpty(text) || text.Trim().Length == 0)
        {
            if (tipsId != 0)
            {
                UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(tipsId));
            }
            return false;
        }
        return true;
    }

    /// <summary>
    /// 邮箱格式是否合法
    /// </summary>
    public bool IsEmail(string email)
    {
        return FileTools.ValidationIsEmail(email);
    }
}
