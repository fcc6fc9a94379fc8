using UnityEngine;

/// <summary>
/// One row of the support chat: the message text, its time and, for an answer from support, the
/// admin's name. Setting a message also measures how many lines its text wraps to (linesCount),
/// which SupportChatView uses to lay the rows out. A null message empties the row.
/// </summary>
public class SupportChatIcon : MonoBehaviour
{
	public UILabel messageLabel;
	public UILabel timeLabel;
	public UILabel adminLabel;
	public GameObject adminBackground;
	public GameObject userBackground;
	public GameObject selectedObject;
	/// <summary>
	/// Characters that fit on one line of messageLabel.
	/// </summary>
	public int charsPerLine = 40;

	public int linesCount;

	void Awake()
	{
		if (messageLabel == null) messageLabel = utiles.findChildByName<UILabel>(gameObject, "messageLabel");
		if (timeLabel == null) timeLabel = utiles.findChildByName<UILabel>(gameObject, "timeLabel");
		if (adminLabel == null) adminLabel = utiles.findChildByName<UILabel>(gameObject, "adminLabel");
		if (messageLabel == null) messageLabel = GetComponentInChildren<UILabel>();
	}

	public void setSupportMessage(SupportChatView.SupportMessage message, int index, bool selected)
	{
		if (messageLabel == null) Awake();
		if (selectedObject) selectedObject.SetActive(selected && message != null);
		if (message == null)
		{
			linesCount = 0;
			SetLabel(messageLabel, null);
			SetLabel(timeLabel, null);
			SetLabel(adminLabel, null);
			if (adminBackground) adminBackground.SetActive(false);
			if (userBackground) userBackground.SetActive(false);
			return;
		}
		bool fromAdmin = !string.IsNullOrEmpty(message.AdminName);
		linesCount = CountLines(message.Message);
		SetLabel(messageLabel, message.Message);
		SetLabel(timeLabel, message.TimeInSeconds > 0 ? utiles.UnixTimeStampToDateTime(message.TimeInSeconds).ToString("HH:mm dd/MM/yyyy") : string.Empty);
		SetLabel(adminLabel, fromAdmin ? message.AdminName : null);
		if (adminBackground) adminBackground.SetActive(fromAdmin);
		if (userBackground) userBackground.SetActive(!fromAdmin);
	}

	static void SetLabel(UILabel label, string text)
	{
		if (label == null) return;
		label.text = text ?? string.Empty;
		label.enabled = text != null;
	}

	/// <summary>
	/// Words wrap at charsPerLine; a word longer than a line takes as many lines as it needs.
	/// </summary>
	int CountLines(string text)
	{
		if (string.IsNullOrEmpty(text)) return 1;
		int perLine = Mathf.Max(1, charsPerLine);
		int lines = 0;
		foreach (string paragraph in text.Split('\n'))
		{
			int used = 0;
			lines++;
			foreach (string word in paragraph.Split(' '))
			{
				int len = word.Length;
				if (used > 0 && used + 1 + len > perLine)
				{
					lines++;
					used = 0;
				}
				if (used > 0) used++;
				while (len > perLine)
				{
					lines++;
					len -= perLine;
				}
				used += len;
			}
		}
		return lines;
	}
}
