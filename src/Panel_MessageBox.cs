/*
 * Fills a message box's title, body and OK label, adds need rows as labels under a list object,
 * and on either button destroys the box before calling the stored callback. Because Unity's
 * Destroy takes effect at the end of the frame, the callback still runs in the same call.
 */
using System;
using UnityEngine;

/// <summary>
/// A message box with rows of what is needed; OK and Cancel close it, then run their callback.
/// </summary>
public class Panel_MessageBox : Panel_Base
{
	[SerializeField]
	private UILabel _lblTitle;

	[SerializeField]
	private UILabel _lblText;

	[SerializeField]
	private UILabel _lblOk;

	[SerializeField]
	private GameObject _goNeedList;

	private Action _onOk;

	private Action _onCancel;

	public void SetMessage(string title, string text, string okText, GlobalDefines.MessageType type, Action onOk, Action onCancel)
	{
		_lblTitle.text = title;
		_lblText.text = text;
		// An empty OK text falls back to the localized "Accept" for AcceptCancel and "OK"
		// otherwise.
		_lblOk.text = string.IsNullOrEmpty(okText) ? Localization.Get((type == GlobalDefines.MessageType.AcceptCancel) ? "Accept" : "OK") : okText;
		_onOk = onOk;
		_onCancel = onCancel;
	}

	public void AddNeedItem(string name, string value, string color, bool showEffect = false, string effect = "")
	{
		GameObject row = new GameObject(name);
		row.transform.SetParent(_goNeedList.transform);
		// For name "Core", value "1" and color "[FFFFFF]" with no effect, the row reads "Core
		// [FFFFFF]1[-]"; Trim drops the trailing space.
		row.AddComponent<UILabel>().text = (name + " " + color + value + "[-] " + (showEffect ? effect : string.Empty)).Trim();
	}

	public void OnBtnOk()
	{
		OnBack();
		if (_onOk != null)
		{
			_onOk();
		}
	}

	public void OnBtnCancel()
	{
		OnBack();
		if (_onCancel != null)
		{
			_onCancel();
		}
	}
}
