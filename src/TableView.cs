/*
 * Shows a long vertical list on an NGUI draggable panel. Only the rows that overlap the panel's
 * clip area stay live, and rows that scroll out are recycled through a stack. Awake finds or
 * builds the draggable panel, a content object with a collider and the scrollbar layout, then
 * hooks SwapItems to the panel's movingHandler. Rows come from two delegates: numOfRows gives the
 * count, and itemForRowAtIndexPath returns an item for an index, which the caller can take from
 * DequeueReusableItem or build with CreateNewItem. UpdateBounds, run from Start or ReloadData,
 * sizes the scroll bounds, works out the top row and rebuilds the visible rows; each later move
 * recomputes the top row and adds or drops rows at the edges. Rows sit at x 0 and stack downward
 * from y 0 in steps of cellHeight.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TableView : UIPanel {
	/// <summary>
	/// Called with a row index. The result must be non-null, since the table sets its ItemIndex and
	/// position right away.
	/// </summary>
	public delegate IListItem GetItem(TableView tableView, int index);
	
	/// <summary>
	/// A null delegate makes DataCount 0, so the list shows no rows.
	/// </summary>
	public delegate int NumOfRows(TableView tablew);
	
	public TableView.GetItem itemForRowAtIndexPath;
	public TableView.NumOfRows numOfRows;
	/// <summary>
	/// Lower bound for the width of the scroll bounds in UpdateBounds, and the horizontal step used
	/// in ResetPosition.
	/// </summary>
	public float cellWidth;
	/// <summary>
	/// Height of every row. It must be positive, since CaculateStartIndex and IsOnePage divide by
	/// it.
	/// </summary>
	public float cellHeight;
	
	public UIDraggablePanel dragPanel;
	public UIDragPanelContents content;
	/// <summary>
	/// Only y and z are written, in Update, so x stays 0.
	/// </summary>
	private Vector3 contentPosition = Vector3.zero;
	
	private UIPanel panel;
	
	/// <summary>
	/// Index of the row under the top edge of the clip area, clamped to 0..DataCount-1; with no
	/// data the clamp leaves it at -1.
	/// </summary>
	private int startIndex;
	
	/// <summary>
	/// Value of startIndex before the latest CaculateStartIndex. MoveItemsDown uses the gap between
	/// the two to know which rows to put back at the top.
	/// </summary>
	private int oldStartIndex;
	
	/// <summary>
	/// How much of the top row, in units, has scrolled above the top edge of the clip area.
	/// </summary>
	private float clippedItemSize;
	
	/// <summary>
	/// Live rows in top-to-bottom order. The code that adds rows assumes usingItems[0] is row
	/// startIndex.
	/// </summary>
	private List<IListItem> usingItems;
	
	/// <summary>
	/// Rows taken out of view. DisableQueueVisible hides them and DequeueReusableItem hands them
	/// back.
	/// </summary>
	private Stack<IListItem> cacheItems;
	
	public void Awake() {
		// Without an assigned panel, one among the children is used, or a new child is created.
		// The hard clip and its default range are applied only in this branch.
		if(null == dragPanel) {
			if(null != this.gameObject.GetComponentInChildren<UIDraggablePanel>()) {
				dragPanel = this.gameObject.GetComponentInChildren<UIDraggablePanel>();
			} else {
			GameObject go = new GameObject();
			dragPanel = go.AddComponent<UIDraggablePanel>();
			go.transform.parent = this.gameObject.transform; 
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;
			go.name = "DragablePanel";
			}
			dragPanel.GetComponent<UIPanel>().clipping = UIDrawCall.Clipping.HardClip;
			dragPanel.GetComponent<UIPanel>().clipRange = new Vector4(320, -400, 640, 800);
			dragPanel.scale.Set(0, 1, 0); //这个地方应该是1，但是1后面会导致顶层LO改变，所以地方改过来防止重复改变。
		}
		// The clip range of this UIPanel (centre x, centre y, width, height) drives all row layout
		// below.
		panel = dragPanel.gameObject.GetComponent<UIPanel>();
		// The content object gets a BoxCollider the size of the clip area, so a drag that starts
		// anywhere inside the view hits it.
		if(null == content) {
			GameObject go = new GameObject();
			content = go.AddComponent<UIDragPanelContents>();
			BoxCollider collider = go.AddComponent<BoxCollider>();
			go.transform.parent = panel.gameObject.transform;
			go.transform.localPosition = Vector3.zero; 
			go.transform.localScale = Vector3.one;
			go.name = "DragPanelContent";
			collider.center = new Vector3(panel.clipRange.x, panel.clipRange.y, 1);
			collider.size = new Vector3(panel.clipRange.z, panel.clipRange.w, 1);  
		}
		// Places the vertical scrollbar at the right edge of the clip area, inset by the width of
		// its foreground, and stretches its background to the clip height.
		if(null != dragPanel.verticalScrollBar) {
			float x = dragPanel.verticalScrollBar.foreground.gameObject.transform.localScale.x;
			float y = dragPanel.GetComponent<UIPanel>().clipRange.z;
			float z = dragPanel.verticalScrollBar.gameObject.transform.localPosition.z;
			dragPanel.verticalScrollBar.gameObject.transform.localPosition = new Vector3(y-x, 0, z);

			Vector3 oldScale = dragPanel.verticalScrollBar.background.gameObject.transform.localScale;
			oldScale.Set(oldScale.x, dragPanel.GetComponent<UIPanel>().clipRange.w, oldScale.z);
			dragPanel.verticalScrollBar.background.gameObject.transform.localScale = oldScale;
		}
		dragPanel.customizeBounds = true;
		usingItems = new List<IListItem>();
		cacheItems = new Stack<IListItem>();
		// Every panel movement is routed to SwapItems, which recycles rows.
		dragPanel.movingHandler+=this.SwapItems;
	}
	
	// Use this for initialization
	public void Start () {
		// Builds the first rows and hides the scrollbar by setting its alpha to 0.
		if(dragPanel.transform.childCount > 0) {
			dragPanel.UpdateScrollbars(true);
			UpdateBounds();
			if(dragPanel.verticalScrollBar != null)
				dragPanel.verticalScrollBar.alpha = 0;
		}
	}
	
	// Update is called once per frame
	public void Update () {
       // Restores the y scale to 1 each frame.
       dragPanel.scale.y = 1f;
	   //以下是根据Content的先前设定的位置来强制校正了内容区域的位置
		UIPanel panel = dragPanel.GetComponent<UIPanel>();
		// Pins the content object to the top edge of the clip area; with a clip range of (320,
		// -400, 640, 800) that is y = -400 + 400 = 0.
		contentPosition.y = panel.clipRange.y + panel.clipRange.w / 2;
		contentPosition.z = content.transform.localPosition.z;
		
		content.transform.localPosition = contentPosition;
	}
	
	
	//关闭的时候必须要调用，主要是回归原位的问题
	public void ResetPosition() {
		if (dragPanel != null)
		{
			dragPanel.ResetPosition();
		}
		if (usingItems == null || usingItems.Count == 0)
		{
			return;
		}
		MonoBehaviour mb = usingItems[0] as MonoBehaviour;
		Vector3 temp = mb.transform.localPosition;
		temp.y = 0f;        
		temp.x = 0f;        
		mb.transform.localPosition = temp;
		
		for (int i = 1; i < usingItems.Count; i++ )
		{
			MonoBehaviour mb1 = usingItems[i-1] as MonoBehaviour;
			MonoBehaviour mb2 = usingItems[i] as MonoBehaviour;
			if (mb1.transform.localPosition.x == 0f)
			{
					
				temp = mb2.transform.localPosition;
				temp.y = mb1.transform.localPosition.y - HeightForRowAtIndexPath(usingItems[i - 1].ItemIndex);
				temp.x = 0f;
				
				mb2.transform.localPosition = temp;
			}
			else
			{
				temp = mb2.transform.localPosition;
				temp.y = mb1.transform.localPosition.y;
				temp.x = mb1.transform.localPosition.x + cellWidth;
				
				mb2.transform.localPosition = temp;
					
			}
		}
	}
	
	public IListItem CreateNewItem(IListItem itemTemplate) {
		// itemTemplate must be a MonoBehaviour that implements IListItem. The clone is parented
		// under the drag panel.
		IListItem newItem = UnityEngine.Object.Instantiate(itemTemplate as MonoBehaviour) as IListItem;        
		AddChilde((newItem as MonoBehaviour).gameObject);
		return newItem;
		
	}
	
	/// <summary>
	/// Assigning Transform.parent keeps the world position and so changes the local values; the
	/// local position and scale are therefore saved and put back after reparenting.
	/// </summary>
	void AddChilde(GameObject obj) {
		//处理克隆产生错乱的问题，暂时不知道拥有glock的原因，以下可以解决错乱问题
		Vector3 old = obj.transform.localPosition;
		Vector3 cloneScale = obj.transform.localScale;
		obj.transform.parent = dragPanel.transform;
		obj.transform.localPosition = old;
		obj.transform.localScale = cloneScale;
		
	}
	
	int DataCount
	{
		get{
			// The delegate runs on every read, so the row count is fetched again at each use.
			return numOfRows == null ? 0 : numOfRows(this);
		}
	}
	
	public void ReloadData() {
		// Public entry to call after the data source changes; it rebuilds the bounds, the start
		// row and the visible rows.
		UpdateBounds();
	}
	
	void UpdateBounds() {
		// The bounds span at least the clip area, and their centre at -height/2 makes them run
		// from y 0 down to -height. Example: 20 rows of 100 in an 800-high clip give height 2000,
		// so the bounds run from 0 to -2000.
		float width = Mathf.Max(cellWidth, panel.clipRange.z);
		float height = Mathf.Max(DataCount * cellHeight, panel.clipRange.w);
		dragPanel.bounds = new Bounds(new Vector3(0, -height / 2, 0), new Vector3(width, height, 0));
		// Restricting may move the panel, so the start row is worked out only after it.
		dragPanel.RestrictWithinBounds(true);
		CaculateStartIndex();
		UpdateData();
	}
	
	void CaculateStartIndex() {
		oldStartIndex = startIndex;
		// Distance from y 0 down to the top edge of the clip area, that is, how far the list has
		// scrolled. Example with cellHeight 100 and a top edge at -250: the offset is 250,
		// startIndex = ceil(2.5) - 1 = 2 and clippedItemSize = 50, so row 2 (spanning -200 to
		// -300) is the top row with 50 units hidden.
		float itemPosition = -(panel.clipRange.y + panel.clipRange.w / 2);
		startIndex = Mathf.CeilToInt(itemPosition / cellHeight) - 1;
		clippedItemSize = itemPosition % cellHeight;
		
		// An offset of 0 or less gives -1 or lower, which is clamped to row 0.
		if(startIndex < 0)
			startIndex = 0;
		
		if(startIndex > DataCount - 1)
			startIndex = DataCount - 1;
	}
	
	void UpdateData() {
		Dictionary<string, object> itemCreators = new Dictionary<string, object>();
		IListItem item = null;
		// Returns every live row to the cache, last row first, so the old top row ends up on top
		// of the stack.
		while(usingItems.Count > 0) {
			item = usingItems[usingItems.Count - 1];
			
			EnqueueReusableItem(item);
			usingItems.RemoveAt(usingItems.Count - 1);
		}
		
		// With no data all cached rows are hidden and none are built.
		if(DataCount == 0) {
			DisableQueueVisible(); 
			return;
		}
		int remain = 0;
		
		float insetHeight = 0;
		float itemPosition = 0;
		
		itemPosition = -(panel.clipRange.y + panel.clipRange.w / 2);		
		// Counts rows until their total height, minus the hidden part of the top row, covers the
		// clip height. Example: with clip height 800, cellHeight 100 and clippedItemSize 50, the
		// loop stops at 900, so 9 rows are built.
		while ((remain < DataCount - startIndex) && //这个是用于记录是否超出数据源
			   ((insetHeight - clippedItemSize) < panel.clipRange.w))
		{
			insetHeight += HeightForRowAtIndexPath(startIndex + remain);
			remain += 1;
		}
		
		if(remain < 0) 
			remain = 0;
		
		//处理首页
		for(int i = 0; i < remain; i++) {
			//根据复用机制设定重新固定值到item
			if(i < usingItems.Count)
				item = usingItems[i];
			
			// Cached rows come back only if the delegate takes them from DequeueReusableItem.
			item = ItemForRowAtIndexPath(startIndex + i);
			item.ItemIndex = startIndex + i;

			//前面else地方产生glock的原因，上面直接产生item
			if(usingItems.Count == 0) {
				Vector3 old = (item as MonoBehaviour).transform.localPosition;
				old.y = clippedItemSize - itemPosition;
				old.x = 0;
				(item as MonoBehaviour).transform.localPosition = old;
			} else {
				Vector3 old = (item as MonoBehaviour).transform.localPosition;
				old.y = usingItems[usingItems.Count - 1].Position.y - 
					HeightForRowAtIndexPath(usingItems[usingItems.Count - 1].ItemIndex);
				old.x = 0;
				(item as MonoBehaviour).transform.localPosition = old;
			}
			//item处理通过协约注释来固定位置，x位置固定为0
			AddItem((item as MonoBehaviour).gameObject);
		}
		// Hides the cached rows that the rebuild did not take back.
		DisableQueueVisible();
	}
	
	void EnqueueReusableItem(IListItem item) {
		// Only stores the item; it stays visible until DisableQueueVisible runs.
		cacheItems.Push(item);
	}
	
	void DisableQueueVisible() {
		foreach(IListItem item in cacheItems) {
			item.Visible = false;
		}
	}
	
	float HeightForRowAtIndexPath(int index) {
		// An index outside the data gives height 0, so a row at either end adds no space for a
		// neighbour that does not exist.
		if(index < 0 || index >= DataCount) {
			return 0;
		}
		
		return cellHeight;
	}
	
	IListItem ItemForRowAtIndexPath(int index) {
		// itemForRowAtIndexPath must be set, since it is called here without a check.
		IListItem item = itemForRowAtIndexPath(this, index);
		item.ItemIndex = index;
		return item;
	}
	
	/// <summary>
	/// Returns null when the cache is empty. The caller must then build a row, for example with
	/// CreateNewItem.
	/// </summary>
	public IListItem DequeueReusableItem() {
		if(cacheItems.Count > 0) {
			IListItem item = cacheItems.Pop();
			item.Visible = true;
			return item;
		}

		return null;
	}
	
	void AddItem(GameObject obj) {
		// The GameObject must carry an IListItem component. The row is appended as the new bottom
		// row.
		IListItem item = obj.GetComponent(typeof(IListItem)) as IListItem;
		usingItems.Add(item);
		
		// Rows already under the drag panel keep their transform. Others are reparented with local
		// position and scale kept, as in AddChilde.
		if(obj.transform.parent != dragPanel.transform) {
			//处理克隆产生错乱的问题，暂时不知道拥有glock的原因，以下可以解决错乱问题
			Vector3 old = obj.transform.localPosition;
			Vector3 cloneScale = obj.transform.localScale;
			obj.transform.parent = dragPanel.transform;
			obj.transform.localPosition = old;
			obj.transform.localScale = cloneScale;
		}
	}
	
	void SwapItems(System.Object sender, EventArgs e) {
		if (DataCount == 0)
		{
			return;
		}
		
        // The event args must be a CustomEventArgs whose body is the Vector3 movement delta.
        Vector3 delta = (Vector3)(e as CustomEventArgs).body;
		Move(delta);
	}
	
	public void Move(Vector3 delta) {
		// Recomputes startIndex first, keeping the previous value in oldStartIndex for
		// MoveItemsDown.
		CaculateStartIndex();
		MoveItemsVertically(delta);
	}
	
	void MoveItemsVertically(Vector3 delta) {
		// A positive y delta reveals later rows and a negative one reveals earlier rows; zero
		// changes nothing.
		if(delta.y > 0) {
			MoveItemsUp();
		} else if(delta.y < 0) {
			MoveItemsDown();
		}
	}
	
	void MoveItemsUp() {
        // Top and bottom edges of the clip area.
        float maxBoundary = panel.clipRange.y + panel.clipRange.w / 2;
		float minBoundary = panel.clipRange.y - panel.clipRange.w / 2;
		
		//单页处理
		if(IsOnePage) return;
        // Drops rows from the top whose bottom edge is above the top edge of the clip area, always
        // keeping at least one.
        while(usingItems.Count > 0 && (usingItems[0] as MonoBehaviour).transform.localPosition.y -
			  HeightForRowAtIndexPath(usingItems[0].ItemIndex) > maxBoundary
              && usingItems.Count != 1) {
			EnqueueReusableItem(usingItems[0]);
			usingItems.RemoveAt(0);
		}
		
        float itemPosition = -(panel.clipRange.y + panel.clipRange.w / 2);
		if(!HasData) return;
		// Appends rows below while the last row's bottom edge is still above the bottom edge of
		// the clip area and rows remain. The new row's index is startIndex + usingItems.Count.
		while((usingItems.Count == 0 || (usingItems[usingItems.Count - 1] as MonoBehaviour).transform.localPosition.y -
              HeightForRowAtIndexPath(usingItems[usingItems.Count - 1].ItemIndex) > minBoundary)
              && startIndex + usingItems.Count <= DataCount -1  ) {
                  IListItem item = ItemForRowAtIndexPath(startIndex + usingItems.Count);
			item.ItemIndex = startIndex + usingItems.Count;
			
			// With no live rows, the first row is placed as in UpdateData, at clippedItemSize -
			// itemPosition.
			if(usingItems.Count == 0) {
				Vector3 old = (item as MonoBehaviour).transform.localPosition;
				old.y = -(itemPosition - clippedItemSize);
				old.x = 0;
				(item as MonoBehaviour).transform.localPosition = old;
			} else {
				Vector3 old = (item as MonoBehaviour).transform.localPosition;
				old.y = (usingItems[usingItems.Count - 1] as MonoBehaviour).transform.localPosition.y - 
					HeightForRowAtIndexPath(usingItems[usingItems.Count - 1].ItemIndex);
				old.x = 0;
				(item as MonoBehaviour).transform.localPosition = old;
			}
			AddItem((item as MonoBehaviour).gameObject);
		}
		// Hides the rows dropped above.
		DisableQueueVisible();
		
	}
	
	bool IsOnePage
	{
		get{
            // Example: an 800-high clip with cellHeight 100 holds 8 rows, so 8 or fewer rows count
            // as one page.
            return Mathf.CeilToInt(panel.clipRange.w / cellHeight) >= DataCount ? true : false;
		}
	}
	
	bool HasData
	{
		get{
			return DataCount > 0 ? true : false;
		}
	}
	
	void MoveItemsDown() {
        float minBoundary = panel.clipRange.y - panel.clipRange.w / 2;
		
		if(IsOnePage) return;
		// Drops rows from the bottom whose top edge is below the bottom edge of the clip area,
		// keeping at least one.
		while(usingItems.Count > 0 && (usingItems[usingItems.Count - 1] as MonoBehaviour).transform.localPosition.y < minBoundary
              && usingItems.Count != 1) { 
			EnqueueReusableItem(usingItems[usingItems.Count - 1]);
			usingItems.RemoveAt(usingItems.Count -1);
		}
		
		float itemPosition = -(panel.clipRange.y + panel.clipRange.w / 2);
		
		int remain = 0;
		float heights = 0;
		while(remain < DataCount - startIndex &&
              heights - clippedItemSize - itemPosition < panel.clipRange.w) {
			heights += HeightForRowAtIndexPath(startIndex + remain);
			remain += 1;
		}
		
		int begin = 1;
		// With no live rows, rows are rebuilt downward from startIndex. The first goes at the
		// clipped top position, and each next one goes a row height lower until the bottom edge is
		// covered or the data runs out.
		if(usingItems.Count == 0) { 
			if (startIndex >= DataCount) //出现glock的原因，startIndex明显比count大
				return;
			IListItem item = ItemForRowAtIndexPath(startIndex + usingItems.Count);
			item.ItemIndex = startIndex + usingItems.Count;
			
			Vector3 old = (item as MonoBehaviour).transform.localPosition;
			old.y = -(itemPosition - clippedItemSize);
			old.x = 0;
			(item as MonoBehaviour).transform.localPosition = old;
			
			AddItem((item as MonoBehaviour).gameObject);
			while((usingItems[usingItems.Count - 1] as MonoBehaviour).transform.localPosition.y -
				  HeightForRowAtIndexPath(usingItems[usingItems.Count - 1].ItemIndex) > minBoundary &&
                  startIndex + usingItems.Count <= DataCount - 1) { //解决这里索引溢出的问题
				item = ItemForRowAtIndexPath(startIndex + usingItems.Count);
				item.ItemIndex = startIndex + usingItems.Count;
				
				old = (item as MonoBehaviour).transform.localPosition;
				old.y = (usingItems[usingItems.Count - 1] as MonoBehaviour).transform.localPosition.y -
					HeightForRowAtIndexPath(usingItems[usingItems.Count - 1].ItemIndex);
				old.x = 0;
				(item as MonoBehaviour).transform.localPosition = old;
				
				AddItem((item as MonoBehaviour).gameObject);
				
			}
		} else {
			// Otherwise the rows from oldStartIndex - 1 down to startIndex are put at the top,
			// each one row height above the current top row. Example: oldStartIndex 5 and
			// startIndex 3 insert row 4, then row 3.
			for(; oldStartIndex - begin >= startIndex; begin++) {
				IListItem item = ItemForRowAtIndexPath(oldStartIndex - begin);
				item.ItemIndex = oldStartIndex - begin;
				Vector3 old = (item as MonoBehaviour).transform.localPosition;
				old.y = (usingItems[0] as MonoBehaviour).transform.localPosition.y +
					HeightForRowAtIndexPath(usingItems[0].ItemIndex - 1);
				old.x = 0;
				(item as MonoBehaviour).transform.localPosition = old;
				
				InsertItem(0, item);
			}
		}
		
		DisableQueueVisible();
	}
	
	void InsertItem(int index, IListItem item) {
		// After reparenting, item.Position and the scale are put back, as in AddChilde.
		usingItems.Insert(index, item);
		
		Vector3 old = item.Position;
		Vector3 cloneScale = (item as MonoBehaviour).transform.localScale;
		
		(item as MonoBehaviour).transform.parent = dragPanel.transform;
		(item as MonoBehaviour).transform.localPosition = old;
		(item as MonoBehaviour).transform.localScale = cloneScale;
	}
		
}
