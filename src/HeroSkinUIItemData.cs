/// <summary>
/// Read-only holder for one hero skin's id, icon, display name and open flag, all set in the
/// constructor.
/// </summary>
public class HeroSkinUIItemData
{
    public HeroSkinUIItemData(int skinId, string icon, string name, bool isOpen)
    {
        SkinID = skinId;
        Icon = icon;
        Name = name;
        IsOpen = isOpen;
    }

	public int SkinID {get; private set;}

	public string Icon {get; private set;}

	public string Name {get; private set;}

	public bool IsOpen {get; private set;}
}
