/*
 * Holds one id-keyed value and notifies Owner through DoPropertyChanged when Content changes.
 * SetValueWithoutEvent updates the value silently.
 */
using System;

public class PropertyItem {
	public int ID;
	private Object content;
	public IDynamicProperty Owner;

	public PropertyItem(int id, Object content) {
		ID = id;
		this.content = content;
	}

	public Object Content {
		get { return content; }
		set {
			// Compares references, so two separately boxed equal numbers still count as a change.
			if (value != content) {
				Object oldContent = this.content;
				this.content = value;
				if (Owner != null) {
					Owner.DoPropertyChanged(ID, oldContent, content);
				}
			}
		}
	}

	public void SetValueWithoutEvent(object content) {
		this.content = content;
	}
}
