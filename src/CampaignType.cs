/// <summary>
/// Activity entries; the value is the row index in CampaignUI (snatch, arena, tower, boss, tournament).
/// </summary>
public enum CampaignType
{
    CampaignType_Snatch,
    CampaignType_Arena,
    CampaignType_Tower,
    CampaignType_Boss,
    CampaignType_Tournament,
}
