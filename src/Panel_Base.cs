using System;
using UnityEngine;

/// <summary>
/// Base of the game's panels and pop-ups: showing, the resource bar, the wait message and message
/// boxes.
/// </summary>
public class Panel_Base : MonoBehaviour
{
	// The resource bar: metal, power and nutrient.
	[SerializeField]
	private UILabel _lblResources;

	// Set while a request waits for its reply.
	public static bool IsWaitMessage { get; private set; }

	public virtual void Start()
	{
	}

	protected virtual void OnDestroy()
	{
	}

	// Panels open at once here; isTween names the opening animation, which this build has none of.
	public void Show(bool show = true, bool isSound = false, bool isTween = false)
	{
		gameObject.SetActive(show);
		if (isSound)
		{
			GameSoundManager.PlayButtonSound();
		}
	}

	public void AddResources()
	{
		DataManager data = SingleTon<DataManager>.Instance;
		_lblResources.text = string.Format("{0} {1}  {2} {3}  {4} {5}", GlobalDefines.Const.METAL_RESOURCE_NAME, data.Metal, GlobalDefines.Const.POWER_RESOURCE_NAME, data.Power, GlobalDefines.Const.NUTRIENT_RESOURCE_NAME, data.Nutrient);
	}

	public void ShowWaitMessage(bool show, bool isDelay = false)
	{
		IsWaitMessage = show;
	}

	public GameObject ShowMessageBox(string title, string text, GlobalDefines.MessageType type, Action onOk = null)
	{
		return ShowMessageBox(title, text, string.Empty, type, onOk, null);
	}

	public GameObject ShowMessageBox(string title, string text, string okText, GlobalDefines.MessageType type, Action onOk, Action onCancel = null)
	{
		GameObject go = Instantiate(SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("Panel_MessageBox"));
		go.GetComponent<Panel_MessageBox>().SetMessage(title, text, okText, type, onOk, onCancel);
		KeyListener.GetClass().AddPopupObj(go);
		return go;
	}

	public void ShowMessageItemBox(string title, string text, Table_ItemConsumable item, string countText, Action onOk, Action onCancel)
	{
		GameObject go = ShowMessageBox(title, text, string.Empty, GlobalDefines.MessageType.AcceptCancel, onOk, onCancel);
		go.GetComponent<Panel_MessageBox>().AddNeedItem(Localization.Get(item.NameKey), countText, Common.COLOR_NORMAL);
	}

	// Closes this panel, whatever is open above it.
	public void OnBack()
	{
		Destroy(gameObject);
	}
}
