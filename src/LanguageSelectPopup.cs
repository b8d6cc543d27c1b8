using UnityEngine;
using BriraVel;

/// <summary>
/// The "language_select" popup. Each of its buttons is named by the ID of a language in the data
/// (Localization/LanguageData.json); a tap uses that language, keeps it with the options and goes
/// back to the settings.
/// </summary>
public class LanguageSelectPopup : MonoBehaviour
{
	public void OnClick_Language(tk2dUIItem item)
	{
		Profile.GetOptions().ChangeLanguage(new LanguageData { ID = item.name });
		Profile.GetInstance().SaveProfile(false, true, false, false);
		PopUpGUIController.Instance.Close();
	}
}
