using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The inbox news, one row each, unread ones marked; clicking a row opens its details.
/// </summary>
public class NewsPage : MonoBehaviour
{
	public int rowsCount = 8;
	public float rowHeight = 40;
	public List<ListRow> rows = new List<ListRow>();
	/// <summary>
	/// Shown instead of the list when there is no news.
	/// </summary>
	public GameObject defaultMsg;

	void Start()
	{
		if (rows.Count == 0)
			rows = ListRow.Make(gameObject, "NewsRow", rowsCount, rowHeight);
		Refresh();
	}

	void OnEnable()
	{
		InboxManager.OnReceiveIMNews += OnReceiveIMNews;
		Refresh();
	}

	void OnDisable()
	{
		InboxManager.OnReceiveIMNews -= OnReceiveIMNews;
	}

	void OnReceiveIMNews(List<IMNews> news)
	{
		Refresh();
	}

	void Refresh()
	{
		List<IMNews> news = InboxManager.instance != null ? InboxManager.instance.news : new List<IMNews>();
		for (int r = 0; r < rows.Count; r++)
		{
			if (r < news.Count)
				rows[r].Set(news[r], (news[r].isRead ? string.Empty : "[FFF000]") + news[r].title);
			else
				rows[r].Set(null, string.Empty);
		}
		if (defaultMsg)
			defaultMsg.SetActive(news.Count == 0);
	}

	void OnRowClick(IMNews item)
	{
		InboxUIHandler.instance.OpenNews(item);
	}
}
