/*
 * Immutable pair of flags parsed from the "first" and "second" server fields through the static
 * factory.
 */
using System.Collections.Generic;

public class OfficialEventsChickenData
{
    public OfficialEventsChickenData(bool first, bool second)
    {
        First = first;
        Second = second;
    }

    public bool First { get; private set; }

    public bool Second { get; private set; }

    public static OfficialEventsChickenData GetOfficialEventsChickenData(Dictionary<string, object> dicData)
    {
        // Both keys must be present. bool.Parse accepts "true" in any letter case, and a stored
        // bool also works because its ToString gives "True" or "False".
        bool first = bool.Parse(dicData["first"].ToString());
        bool second = bool.Parse(dicData["second"].ToString());
        OfficialEventsChickenData eventsData = new OfficialEventsChickenData(first, second);
        return eventsData;
    }

    public override string ToString()
    {
        return string.Format("[OfficialEventsChickenData: First={0}, Second={1}]", First, Second);
    }

    

}
