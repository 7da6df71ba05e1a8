/*
 * Holds an item template id and a count, and looks up the matching PropsItemPrototype when
 * constructed. GetPropsItemData builds an instance from server JSON.
 */
using System.Collections.Generic;

public class PropsItemData
{
    public PropsItemPrototype propsItemPrototype;
    public int ItemNum { get; private set; }
    public int TemplateID { get; private set; }

    public PropsItemData(int num, int templateID)
    {
        ItemNum = num;
        TemplateID = templateID; 
        // TemplateID is assigned before this line because the prototype lookup reads it.
        propsItemPrototype = PrototypeManager.Instance.GetPrototype<PropsItemPrototype>(TemplateID);
    }

    public static PropsItemData GetPropsItemData(Dictionary<string, object> dicData)
    {
        int id = int.Parse(dicData["templateID"].ToString());
        int num = int.Parse(dicData["num"].ToString());

        // The constructor takes the count before the id, the reverse of the parse order above.
        PropsItemData itemData = new PropsItemData(num, id);
        return itemData;
    }

    /// <summary>
    /// 设置物品的新数量
    /// </summary>
    /// <param name="num"></param>
    public void SetItemNum(int num)
    {
        ItemNum = num;
    }
}
