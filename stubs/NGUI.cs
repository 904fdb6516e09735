// Stand-in for the NGUI user-interface library: only the members the game's scripts call. Widgets
// hold their values; drawing is the engine's and is not done here.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class NGUITools
{
	public static void SetActive(GameObject go, bool state)
	{
		if (go)
		{
			go.SetActive(state);
		}
	}

	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = UnityEngine.Object.Instantiate(prefab);
		go.transform.SetParent(parent.transform);
		return go;
	}
}

public class UILabel : MonoBehaviour
{
	public string text = string.Empty;
}

public class UITexture : MonoBehaviour
{
	public Texture mainTexture;
}

public class UIButton : MonoBehaviour
{
}

public class UIPanel : MonoBehaviour
{
	// Rebuilds the panel's draw calls: drawing only, nothing to compute here.
	public void RebuildAllDrawCallsWithwidget()
	{
	}
}

public class UIScrollView : MonoBehaviour
{
	public UIPanel panel
	{
		get { return GetComponent<UIPanel>(); }
	}
}

public class UITable : MonoBehaviour
{
	public enum Sorting
	{
		None,
		Custom
	}

	public Sorting sorting;
	public Comparison<Transform> onCustomSort;
	public Action onReposition;
	public bool repositionNow;

	private void Start()
	{
		repositionNow = true;
	}

	// Active children come first, in onCustomSort's order when sorting is Custom.
	private void Update()
	{
		if (!repositionNow)
		{
			return;
		}
		repositionNow = false;
		List<Transform> rows = transform.children.Where(t => t.gameObject.activeSelf).ToList();
		if (sorting == Sorting.Custom && onCustomSort != null)
		{
			rows = rows.OrderBy(t => t, Comparer<Transform>.Create(onCustomSort)).ToList();
		}
		transform.children.RemoveAll(rows.Contains);
		transform.children.InsertRange(0, rows);
		if (onReposition != null)
		{
			onReposition();
		}
	}
}

public class UIPopupList : MonoBehaviour
{
	public List<string> items = new List<string>();
	public List<EventDelegate> onChange = new List<EventDelegate>();
	private string mValue;

	public string value
	{
		get { return mValue; }
		set
		{
			if (mValue != value)
			{
				mValue = value;
				EventDelegate.Execute(onChange);
			}
		}
	}
}

public class UIToggle : MonoBehaviour
{
	public static UIToggle current;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	private bool mValue;

	public bool value
	{
		get { return mValue; }
		set
		{
			if (mValue != value)
			{
				mValue = value;
				current = this;
				EventDelegate.Execute(onChange);
				current = null;
			}
		}
	}
}

public class EventDelegate
{
	public delegate void Callback();

	private readonly Callback mCallback;

	public EventDelegate(Callback call)
	{
		mCallback = call;
	}

	public static void Add(List<EventDelegate> list, Callback callback)
	{
		list.Add(new EventDelegate(callback));
	}

	public static void Execute(List<EventDelegate> list)
	{
		foreach (EventDelegate d in list.ToArray())
		{
			d.mCallback();
		}
	}
}

// Text from the Localization asset, one "key=value" a line; a key it lacks is shown as itself.
public static class Localization
{
	private static Dictionary<string, string> mDictionary;

	public static string Get(string key)
	{
		if (mDictionary == null)
		{
			TextAsset asset = (TextAsset)Resources.Load("Localization");
			mDictionary = asset.text.Split('\n').Where(l => l.Contains('=')).Select(l => l.TrimEnd('\r').Split('=', 2)).ToDictionary(kv => kv[0], kv => kv[1]);
		}
		string value;
		return mDictionary.TryGetValue(key, out value) ? value : key;
	}

	public static string Format(string key, params object[] parameters)
	{
		return string.Format(Get(key), parameters);
	}
}
