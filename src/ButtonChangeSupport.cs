/*
 * Switches a button between two GameObjects, keeping one of them active or hiding both, through
 * NGUITools.SetActive.
 */
using UnityEngine;

/// <summary>
/// Serializable lets Unity save and edit these two references inline on the owning component.
/// </summary>
[System.Serializable]
public class ButtonChangeSupport
{
	public GameObject _enableBt;
	public GameObject _disableBt;

	public void ButtonEnable() {
		NGUITools.SetActive(_enableBt, true);
		NGUITools.SetActive(_disableBt, false);
	}

	public void ButtonDisable() {
		NGUITools.SetActive(_enableBt, false);
		NGUITools.SetActive(_disableBt, true);
	}

	public void AllDisable() {
		NGUITools.SetActive(_enableBt, false);
		NGUITools.SetActive(_disableBt, false);
	}

	/// <summary>
	/// ButtonChoice(true) acts like ButtonEnable and ButtonChoice(false) like ButtonDisable.
	/// </summary>
	public void ButtonChoice(bool isEnable) {
		NGUITools.SetActive(_enableBt, isEnable);
		NGUITools.SetActive(_disableBt, !isEnable);
	}
}
