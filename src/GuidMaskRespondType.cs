/// <summary>
/// Values as the callers use them; nothing ties them to fixed numbers, so they are numbered in order.
/// </summary>
public enum GuidMaskRespondType
{
    MaskRespond_OpenUI,
    MaskRespond_Button,
    MaskRespond_CloseUI,
}
