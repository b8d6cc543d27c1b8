/*
 * Drives a settings screen where two toggles write the music and sound-effect switches into the
 * profile's options, then apply and save them. A disconnect button is shown or hidden to match the
 * authentication state, and a flag sprite follows the current language. Every subscription made in
 * Awake is removed again in OnDestroy.
 */
using UnityEngine;
using BriraVel;
using System;

public class SettingsGUI : MonoBehaviour
{
    public GUIToggle Toggle_Music;
    public GUIToggle Toggle_Sounds;
    public GameObject FBDisconnectButton;
    public tk2dSprite Flag;

    void Awake()
    {
        Toggle_Music.OnToggled += OnMusicToggle;
        Toggle_Sounds.OnToggled += OnSoundsToggle;
        // Subscribing and then calling Authenticated with the current value sets the button
        // straight away, not only on the next change.
        IQLogic.GetInstance().IQF.authenticationModel.AuthenticatedEvent += this.Authenticated;
        Authenticated(IQLogic.GetInstance().IQF.authenticationModel.Authenticated);
        Setup();
    }

    private void OnDestroy()
    {
        Toggle_Music.OnToggled -= OnMusicToggle;
        Toggle_Sounds.OnToggled -= OnSoundsToggle;
        IQLogic.GetInstance().IQF.authenticationModel.AuthenticatedEvent -= this.Authenticated;
    }
    
    private void Update()
    {
        // Runs every frame so the flag picks up a language change made elsewhere; an ID of EN
        // selects the sprite named en.
        if(Profile.Loaded)
            Flag.SetSprite(Profile.GetOptions().CurrentLanguageData.ID.ToLower());
    }

    private void Setup()
    {
        // Without a loaded profile the toggles keep whatever state they already had.
        if (!Profile.Loaded)
            return;

        Options options = Profile.GetOptions();
        Toggle_Music.Setup(options.MusicEnabled);
        Toggle_Sounds.Setup(options.AudioFXEnabled);
    }

    public void Authenticated(bool auth)
    {
        FBDisconnectButton.SetActive(auth);
    }

    public void OnClick_FBDisconnect()
    {
        PopUpGUIController.Instance.Open("disconnect_confirm");
    }

    /// <summary>
    /// Updates Options, applies it and saves it.
    /// </summary>
    public void OnMusicToggle(bool isEnabled)
    {
        Profile.GetOptions().MusicEnabled = isEnabled;
        Profile.ApplyOptions();
        // Saves the switch, so a restart keeps it.
        Profile.GetInstance().SaveProfile(false, true, false, false);
    }

    public void OnSoundsToggle(bool isEnabled)
    {
        Profile.GetOptions().AudioFXEnabled = isEnabled;
        Profile.ApplyOptions();
        // Saves the switch, so a restart keeps it.
        Profile.GetInstance().SaveProfile(false, true, false, false);
    }

    public void OnClick_LanguageSelect()
    {
        PopUpGUIController.Instance.Open("language_select");
    }

    public void ChangeLanguageClickHandler()
    {
    }
}
