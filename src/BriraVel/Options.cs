using System.ComponentModel;
using UnityEngine;
using DarkTonic.MasterAudio;

namespace BriraVel
{
    public class Options
    {
        public LanguageData CurrentLanguageData;
        // Saves omit default values; these defaults make an off switch load back as off.
        [DefaultValue(true)]
        public bool AudioFXEnabled = true;
        [DefaultValue(true)]
        public bool MusicEnabled = true;

        public void UpdateLanguage()
        {
            ChangeLanguage(CurrentLanguageData);
        }

        /// <summary>
        /// Stores whatever Localizator returns, which may differ from the requested language.
        /// </summary>
        public void ChangeLanguage(LanguageData language)
        {
            CurrentLanguageData = Localizator.ChangeLanguage(language);
        }
    }
}
