/*
 * When the sibling UILayout reports a new aspect ratio, copies the row count, cell size and UI
 * scale from the matching betterLayout entry onto the sibling BetterList. An aspect with no match
 * leaves the list unchanged.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(BetterList))]
[RequireComponent(typeof(UILayout))]
public class BetterListLayout : MonoBehaviour {

	[System.Serializable]
	public class BetterLayout{
		public float aspect;
		public int rowsCount;
		public Vector2 cellSize;
		public Vector2 uiScale;
	}

	public List<BetterLayout> betterLayout;

	// Use this for initialization
	void Start () {
		GetComponent<UILayout>().onLayoutChanged += OnLayoutChanged;
	}

	public void OnLayoutChanged(float aspect){
		Debug.Log ("OnLayoutChanged : aspect = " + aspect);

		// Approximately allows only a tiny tolerance, so the stored aspects must match almost
		// exactly. The first match wins.
		BetterLayout layout = betterLayout.Find(x=> Mathf.Approximately(x.aspect, aspect));
		if(layout!=null){
			BetterList list = GetComponent<BetterList>();
			list.rowsCount = layout.rowsCount;
			list.cellSize = layout.cellSize;
			list.uiScale = layout.uiScale;
		}
	}
}
