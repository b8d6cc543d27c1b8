using System.ComponentModel;
using UnityEngine;
using DarkTonic.MasterAudio;

namespace BriraVel
{
    public class Options
    {
        public LanguageData CurrentLanguageData;
        // Mend: saves omit default values, so without these an off switch was left out and loaded
        // back as on.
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
