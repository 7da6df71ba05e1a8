/// <summary>
/// Values as the callers use them; nothing ties them to fixed numbers, so they are numbered in order.
/// </summary>
public enum PetUIState
{
    PetUI_Info,
    PetUI_Feed,
    PetUI_Comprehend,
    PetUI_Inherit,
}
