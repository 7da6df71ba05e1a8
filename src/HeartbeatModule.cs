/*
 * Handles heartbeat replies by finding the first message in msgList that has a body and passing
 * that body to PlayerModule to refresh the player's status.
 */
using System.Collections.Generic;

public class HeartbeatModule : BaseObject
{
    /// <summary>
    /// Resolved in OnLoad, so Heartbeat must not be called before the module is loaded.
    /// </summary>
    private PlayerModule playerModule;

    public HeartbeatModule() 
    {
        AutoRegisterToModuleManager = true;
    }

    protected override void OnLoad()
    {
        playerModule = ModuleManager.Instance.GetModule<PlayerModule>();
        base.OnLoad();
    }

    protected override void OnRelease()
    {
        base.OnRelease();
    }

    public void Heartbeat(ChatChannel chatChannel, Notification notify)
    {
        Dictionary<string, object> respData = notify.Content as Dictionary<string, object>;

        if (respData.ContainsKey("msgList"))
        {
            List<object> msgList = respData["msgList"] as List<object>;

            if (msgList != null && msgList.Count > 0)
            {
                foreach (object listData in msgList)
                {	
                    Dictionary<string, object> liData = listData as Dictionary<string, object>;
                    if (liData.ContainsKey("body"))
                    {
                        Dictionary<string, object> body = liData["body"] as Dictionary<string, object>;
                        playerModule.LoadPlayerStatusEntityData(body);
                        // Only the first message with a body is applied; later ones are ignored.
                        break;
                    }
                }
            }
        }
    }
}
