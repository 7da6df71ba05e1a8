/// <summary>
/// 音效编号(AudioPrototype). The festival firecracker sounds are the ids OfficialFestivalFangBianPaoUI
/// plays for the copper (1031678) and gold (1031679) firecrackers.
/// </summary>
public class AudioPrototypeId
{
	public const int Festival_BaiBooming = 1031678;
	public const int Festival_HongBooming = 1031679;
}
