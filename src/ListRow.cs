using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One row of a list drawn by code: a label, and the item it shows. NGUI's click on the row is
/// passed to the list's OnRowClick with the item.
/// </summary>
public class ListRow : MonoBehaviour
{
	public GameObject list;
	public UILabel label;
	public object item;

	/// <summary>
	/// Makes count rows under the list, rowHeight apart, named prefix1 to prefixN.
	/// </summary>
	public static List<ListRow> Make(GameObject list, string prefix, int count, float rowHeight)
	{
		List<ListRow> rows = new List<ListRow>();
		for (int r = 0; r < count; r++)
		{
			GameObject go = new GameObject(prefix + (r + 1));
			go.transform.parent = list.transform;
			go.transform.localPosition = new Vector3(0, -rowHeight * r, 0);
			ListRow row = go.AddComponent<ListRow>();
			row.list = list;
			row.label = go.AddComponent<UILabel>();
			rows.Add(row);
		}
		return rows;
	}

	public void Set(object shown, string text)
	{
		item = shown;
		label.text = text;
	}

	void OnClick()
	{
		if (item != null)
		{
			list.SendMessage("OnRowClick", item, SendMessageOptions.DontRequireReceiver);
		}
	}
}
