/*
 * Fills a UI dropdown with nine language names, keeps its selection in step with the global
 * language in DataManager, and applies that language through LTLocalization. Start builds the name
 * list in a fixed order and calls InitMenu, which adds the options, applies the stored language
 * and selects the matching index. Dropdown_Language maps the selected index back to a
 * SystemLanguage. Only when that differs from the stored language does it store it, reapply
 * localization and raise onLanguageChange. The index order in Start, InitMenu and
 * Dropdown_Language must stay identical.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
public class HelpCanvasScript : MonoBehaviour {

	public Dropdown languageDropDown;

	/// <summary>
	/// Raised after a dropdown pick has changed DataManager.G_Language; the sender is this
	/// component and the args are empty.
	/// </summary>
	public event System.EventHandler onLanguageChange;

	/// <summary>
	/// Display names in dropdown order, so position i here is option index i.
	/// </summary>
	private List<string> DropDownLanguageString = new List<string>();
	// Use this for initialization
	void Start () {
		// The order of these adds fixes each language's index (Chinese 0, English 1, … Russian 8);
		// InitMenu and Dropdown_Language hard-code the same numbers.
		DropDownLanguageString.Add( GetLanguageString(SystemLanguage.Chinese) );
		DropDownLanguageString.Add( GetLanguageString(SystemLanguage.English) );
		DropDownLanguageString.Add( GetLanguageString(SystemLanguage.ChineseTraditional) );
		DropDownLanguageString.Add( GetLanguageString(SystemLanguage.Japanese) );
		DropDownLanguageString.Add( GetLanguageString(SystemLanguage.German) );
		DropDownLanguageString.Add( GetLanguageString(SystemLanguage.French) );
		DropDownLanguageString.Add( GetLanguageString(SystemLanguage.Spanish) );
		DropDownLanguageString.Add( GetLanguageString(SystemLanguage.Italian) );
		DropDownLanguageString.Add( GetLanguageString(SystemLanguage.Russian) );
		InitMenu();
	}

	public void InitMenu()
	{
		// AddOptions appends to any existing options, so calling InitMenu more than once adds the
		// nine names again.
		languageDropDown.AddOptions( DropDownLanguageString );
		
		UpdateMenu();

		// A stored language outside the nine matches no branch and leaves the dropdown on whatever
		// option it already showed.
		if ( DataManager.G_Language == SystemLanguage.Chinese ) {
			// If Dropdown_Language is hooked to the dropdown's value-changed callback, this
			// assignment reaches it. The language then already equals G_Language, so nothing is
			// stored or raised.
			languageDropDown.value = 0;
		} else if ( DataManager.G_Language == SystemLanguage.English ) {
			languageDropDown.value = 1;
		} else if ( DataManager.G_Language == SystemLanguage.ChineseTraditional ) {
			languageDropDown.value = 2;
		} else if ( DataManager.G_Language == SystemLanguage.Japanese ) {
			languageDropDown.value = 3;
		} else if ( DataManager.G_Language == SystemLanguage.German ) {
			languageDropDown.value = 4;
		} else if ( DataManager.G_Language == SystemLanguage.French ) {
			languageDropDown.value = 5;
		} else if ( DataManager.G_Language == SystemLanguage.Spanish ) {
			languageDropDown.value = 6;
		} else if ( DataManager.G_Language == SystemLanguage.Italian ) {
			languageDropDown.value = 7;
		} else if ( DataManager.G_Language == SystemLanguage.Russian ) {
			languageDropDown.value = 8;
		}
	}

	public void UpdateMenu()
	{
		// Pushes the current global language to the localization system; it is called at start and
		// after every accepted change.
		LTLocalization.ManualSetLanguage(DataManager.G_Language);
	}

	/// <summary>
	/// Takes no argument and reads the selection from the dropdown itself. It relies on the same
	/// index order as Start.
	/// </summary>
	public void Dropdown_Language()
	{
		int index = languageDropDown.value;
		// Stays Unknown if the index has no matching case.
		SystemLanguage tmp_lang = SystemLanguage.Unknown;

		if ( index == 0 ) {
			tmp_lang = SystemLanguage.Chinese;
		} else if ( index == 1) {
			tmp_lang = SystemLanguage.English;
		} else if ( index == 2) {
			tmp_lang = SystemLanguage.ChineseTraditional;
		} else if ( index == 3) {
			tmp_lang = SystemLanguage.Japanese;
		} else if ( index == 4) {
			tmp_lang = SystemLanguage.German;
		} else if ( index == 5) {
			tmp_lang = SystemLanguage.French;
		} else if ( index == 6) {
			tmp_lang = SystemLanguage.Spanish;
		} else if ( index == 7) {
			tmp_lang = SystemLanguage.Italian;
		} else if ( index == 8) {
			tmp_lang = SystemLanguage.Russian;
		}

		// Skips the update when the pick equals the stored language. For example, selecting
		// English while G_Language is already English does nothing, so listeners only hear about
		// real changes.
		if ( DataManager.G_Language != tmp_lang ) {
			DataManager.G_Language = tmp_lang;
			UpdateMenu();
			if (onLanguageChange != null)
			{
				onLanguageChange(this, System.EventArgs.Empty);
			}
		}
	}

	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Returns the label for one language. The nine offered in the dropdown get their own labels,
	/// other listed languages get English names, Unknown gets an empty string and any unlisted
	/// value gets null.
	/// </summary>
	private string GetLanguageString( SystemLanguage language ) {
		string result = null;
		switch(language) {
		case SystemLanguage.Afrikaans:
			result = "Afrikaans";
			break;
		case SystemLanguage.Arabic:
			result = "Arabic";
			break;
		case SystemLanguage.Basque:
			result = "Basque";
			break;
		case SystemLanguage.Belarusian:
			result = "Belarusian";
			break;
		case SystemLanguage.Bulgarian:
			result = "Bulgarian";
			break;
		case SystemLanguage.Catalan:
			result = "Catalan";
			break;
		case SystemLanguage.Chinese:
			result = "简体中文";
			break;
		case SystemLanguage.Czech:
			result = "Czech";
			break;
		case SystemLanguage.Danish:
			result = "Danish";
			break;
		case SystemLanguage.Dutch:
			result = "Dutch";
			break;
		case SystemLanguage.English:
			result = "English";
			break;
		case SystemLanguage.Estonian:
			result = "Estonian";
			break;
		case SystemLanguage.Faroese:
			result = "Faroese";
			break;
		case SystemLanguage.Finnish:
			result = "Finnish";
			break;
		case SystemLanguage.French:
			result = "Français";
			break;
		case SystemLanguage.German:
			result = "Deutsch";
			break;
		case SystemLanguage.Greek:
			result = "Greek";
			break;
		case SystemLanguage.Hebrew:
			result = "Hebrew";
			break;
		case SystemLanguage.Hungarian:
			result = "Hungarian";
			break;
		case SystemLanguage.Icelandic:
			result = "Icelandic";
			break;
		case SystemLanguage.Indonesian:
			result = "Indonesian";
			break;
		case SystemLanguage.Italian:
			result = "In Italiano";
			break;
		case SystemLanguage.Japanese:
			result = "日本語";
			break;
		case SystemLanguage.Korean:
			result = "Korean";
			break;
		case SystemLanguage.Latvian:
			result = "Latvian";
			break;
		case SystemLanguage.Lithuanian:
			result = "Lithuanian";
			break;
		case SystemLanguage.Norwegian:
			result = "Norwegian";
			break;
		case SystemLanguage.Polish:
			result = "Polish";
			break;
		case SystemLanguage.Portuguese:
			result = "Portuguese";
			break;
		case SystemLanguage.Romanian:
			result = "Romanian";
			break;
		case SystemLanguage.Russian:
			result = "русский";
			break;
		case SystemLanguage.SerboCroatian:
			result = "SerboCroatian";
			break;
		case SystemLanguage.Slovak:
			result = "Slovak";
			break;
		case SystemLanguage.Slovenian:
			result = "Slovenian";
			break;
		case SystemLanguage.Spanish:
			result = "El español";
			break;
		case SystemLanguage.Swedish:
			result = "Swedish";
			break;
		case SystemLanguage.Thai:
			result = "Thai";
			break;
		case SystemLanguage.Turkish:
			result = "Turkish";
			break;
		case SystemLanguage.Ukrainian:
			result = "Ukrainian";
			break;
		case SystemLanguage.Vietnamese:
			result = "Vietnamese";
			break;
		case SystemLanguage.ChineseSimplified:
			result = "简体中文";
			break;
		case SystemLanguage.ChineseTraditional:
			result = "繁體中文";
			break;
		case SystemLanguage.Unknown:
			result = "";
			break;
		default:
			result = null;
			break;
		}
		return result;
	}
}
