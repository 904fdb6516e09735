using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the open pop-ups as a stack, so the back key closes the top one.
/// </summary>
public class KeyListener
{
	private static KeyListener _instance;

	private List<GameObject> _listPopupObj = new List<GameObject>();

	public static KeyListener GetClass()
	{
		if (_instance == null)
		{
			_instance = new KeyListener();
		}
		return _instance;
	}

	public void AddPopupObj(GameObject go)
	{
		_listPopupObj.Add(go);
	}

	// Pop-ups closed some other way are dropped first.
	public void DeletePopupObj()
	{
		_listPopupObj.RemoveAll((GameObject go) => go == null);
		if (_listPopupObj.Count > 0)
		{
			GameObject top = _listPopupObj[_listPopupObj.Count - 1];
			_listPopupObj.Remove(top);
			Object.Destroy(top);
		}
	}
}
