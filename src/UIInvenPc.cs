using System;
using UnityEngine;

/// <summary>
/// Base of the rows that show one unit; a row's click runs the callback it was given.
/// </summary>
public class UIInvenPc : MonoBehaviour
{
	[SerializeField]
	protected UILabel _lblName;

	protected ClientPcInfo _pcInfo;

	private Action _callback;

	protected void SetPcInfo(ClientPcInfo pc, Action callback, string text)
	{
		_pcInfo = pc;
		_callback = callback;
		_lblName.text = text;
	}

	public void OnClick()
	{
		_callback();
	}

	public int GetTableIndex()
	{
		return _pcInfo.Index;
	}

	public int GetRank()
	{
		return _pcInfo.Grade;
	}

	public int GetLevel()
	{
		return _pcInfo.Level;
	}
}
