/*
 * Handles clicks on this interface: the SkipBtn hides it before the click passes to base handling.
 */
using UnityEngine;

public class UiDtDots : UiInterface {
	public UiDtDots() {
	}
	
	public override void Initialize() {
	    base.Initialize();
	}

	public override void ProcessClicked(UiItem item)
	{
		string itemName = item.GetName();

		if (itemName == "SkipBtn") {
			Debug.Log("Hiding On Skip");
			SetVisibility(false);
		} 
		base.ProcessClicked(item);
	}
}
