/*
 * Lays out one reward row: SetData stores a WealItem, writes its title and adds a goods cell for
 * each item, looking up each ID as a BasePrototype for icon, name and quality.
 */
using UnityEngine;

public class OfficialEventsWealItem : MonoBehaviour {

	public UILabel Lbl_Title;
	public Transform CellPanel;
	
	private GameObject goodsCellPrefab;
	
	WealItem wealItem;
	
	bool isDragLeft = false;
	
	void Awake() {
		goodsCellPrefab = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/GoodsCell") as GameObject;
	}
	
	public void SetData(WealItem item) {
		
		wealItem = item;
		
		show();
	}
	
	private void show() {
		Lbl_Title.text = wealItem.Title;
		
		int count = 0;
		
		int xOffset = -45;
		
		BasePrototype data = null;
		
		foreach (WealItemInfo var in wealItem.ItemList) {
			
			// Cells are 50 units apart from -45, so three items sit at x = -45, 5 and 55, each
			// scaled to 0.9.
			xOffset = -45 + 50 * count;
			
			data = PrototypeManager.Instance.GetPrototype<BasePrototype>(var.ID);
			
			GameObject go = NGUITools.AddChild(CellPanel.gameObject, goodsCellPrefab);
			go.GetComponent<GoodsCell>().SetGoodsCellData(var.ID, data.BackIcon1, data.Icon,"" + var.Num, Utilities.GetQualityColorStr(data.Quality) + data.Name, EnumGoodsCellNumPos.Right, false, false, data.Quality, true);
			go.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
			go.transform.localPosition = new Vector3(xOffset, 1f, 0f);
			
			count ++;
		}
	}
	
	void OnDrag(Vector2 delta) {
	}
	
	void OnPress(bool isPressed) {
	}
}
