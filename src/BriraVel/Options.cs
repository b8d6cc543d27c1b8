using UnityEngine;
using DarkTonic.MasterAudio;

namespace BriraVel
{
    public class Options
    {
        public LanguageData CurrentLanguageData;
        public bool AudioFXEnabled = true;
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
