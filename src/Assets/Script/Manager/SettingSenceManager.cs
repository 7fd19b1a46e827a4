/*
 * Runs a settings screen. Start loads music, sound, image-quality and push-message choices from
 * PlayerPrefs, and OnDestroy writes them back. Each choice is a property whose setter updates the
 * tk2d buttons, sliders and sprites, so click handlers only flip or step a property. Music volume
 * reaches the AudioSource taken from the parent in Awake, either directly or through an iTween
 * fade. Handlers are attached in OnEnable and removed in OnDisable. Other buttons log out, open
 * web pages, toggle an about panel, start a tutorial level or delete saved data.
 */
using UnityEngine;

public class SettingSenceManager : MonoBehaviour
{

    /// <summary>
    /// Holds the on/off state behind isMusicOn; assigning the field directly skips the check mark,
    /// slider and volume updates the setter performs.
    /// </summary>
    bool _isMusicOn;

    /// <summary>
    /// Keeps the last chosen music level even while music is off, so switching music back on
    /// restores that level instead of 0.
    /// </summary>
    float _musicVolume;

    bool _isSoundOn;

    /// <summary>
    /// Starts true, but the imgQuality setter overwrites it each time quality is set, and only the
    /// isEffectOn setter copies it to GlobalData.isOpenTX.
    /// </summary>
    bool _isEffectOn = true;

    float _soundVolume;

    public tk2dSprite qualitySprite;

    /// <summary>
    /// After the imgQuality setter runs this lies in 1..3.
    /// </summary>
    int _imgQuality;

    bool _isPushMsg;

    public tk2dUIItem MusicCheckBtn;
    public tk2dUIItem SoundCheckBtn;
    public tk2dUIScrollbar MusicSlider;
    public tk2dUIScrollbar SoundSlider;
    public tk2dUIItem QualityLeftBtn;
    public tk2dUIItem QualityRightBtn;
    public tk2dUIItem PushMsgBtn;
    public tk2dUIItem LogOutBtn;
    public tk2dUIItem PrivacyPolicyBtn;
    public tk2dUIItem ServiceAgreementBtn;
    public tk2dUIItem AboutUsBtn;
    public tk2dUIItem CallBackBtn;
    public tk2dUIItem HelpBtn;
    public tk2dUIItem TutorialBtn;
    public tk2dUIItem DeleteDataBtn;

    public tk2dUIItem AboutUsPanelBtn;
    public GameObject AboutUsPanel;

    /// <summary>
    /// Found on the parent in Awake; every music volume change in this class is applied to it.
    /// </summary>
    AudioSource audio;

    /// <summary>
    /// Set in Awake, so it refers to whichever instance woke last.
    /// </summary>
    public static SettingSenceManager instance;

    public bool isMusicOn
    {
        get
        {
            return _isMusicOn;
        }
        set
        {
            _isMusicOn = value;
            MusicCheckBtn.transform.FindChild("Check").renderer.enabled = _isMusicOn;
            MusicSlider.barUIItem.enabled = _isMusicOn;
            MusicSlider.thumbBtn.enabled = _isMusicOn;
            // Turning on restores the slider to the stored level and fades the volume there over
            // 0.5 s after a 0.2 s delay; turning off disables the slider's bar and thumb, shows 0
            // and silences at once.
            if (_isMusicOn)
            {
                MusicSlider.Value = musicVolume;
                iTween.AudioTo(audio.gameObject, iTween.Hash("volume", musicVolume, "time", 0.5f, "delay", 0.2f));
            }
            else
            {
                // The slider shows 0 but _musicVolume keeps the earlier level, which OnDestroy
                // saves.
                MusicSlider.Value = 0;
                audio.volume = 0;
            }
        }
    }

    public float musicVolume
    {
        get
        {
            return _musicVolume;
        }
        set
        {
            // This setter does not touch audio.volume; only the isMusicOn setter and
            // SetSliderVolume do.
            _musicVolume = value;
            // In Start this runs before isMusicOn is loaded, so _isMusicOn is still false and the
            // slider is first positioned by the isMusicOn setter instead.
            if (isMusicOn == true)
            {
                MusicSlider.Value = _musicVolume;
            }
        }
    }

    public bool isSoundOn
    {
        get
        {
            return _isSoundOn;
        }
        set
        {
            _isSoundOn = value;
            SoundCheckBtn.transform.FindChild("Check").renderer.enabled = _isSoundOn;
            SoundSlider.barUIItem.enabled = _isSoundOn;
            SoundSlider.thumbBtn.enabled = _isSoundOn;
            if (_isSoundOn)
            {
                SoundSlider.Value = soundVolume;
            }
            else
            {
                SoundSlider.Value = 0;
            }
        }
    }

    public float soundVolume
    {
        get
        {
            return _soundVolume;
        }
        set
        {
            _soundVolume = value;
            if (isSoundOn == true)
            {
                SoundSlider.Value = _soundVolume;
            }
        }
    }

    int imgQuality
    {
        get { return _imgQuality; }
        set
        {
            // Clamps the input, e.g. 0 becomes 1 and 4 becomes 3, so the stepping in SwitchQuality
            // can never leave 1..3.
            if (value < 1)
            {
                value = 1;
            }
            if (value > 3)
                value = 3;
            _imgQuality = value;
            // The arrow that points past an end is disabled and shows arrow_0; e.g. at quality 1
            // the left button stops responding.
            QualityLeftBtn.enabled = _imgQuality != 1;
            QualityRightBtn.enabled = _imgQuality != 3;
            qualitySprite.SetSprite("Level_" + _imgQuality);
            if (_imgQuality == 1)
            {
                QualityLeftBtn.transform.FindChild("Arrow").GetComponent<tk2dSprite>().SetSprite("arrow_0");
            }
            else
                QualityLeftBtn.transform.FindChild("Arrow").GetComponent<tk2dSprite>().SetSprite("arrow_1");
            if (_imgQuality == 3)
            {
                QualityRightBtn.transform.FindChild("Arrow").GetComponent<tk2dSprite>().SetSprite("arrow_0");
            }
            else
                QualityRightBtn.transform.FindChild("Arrow").GetComponent<tk2dSprite>().SetSprite("arrow_1");

            //判断是否开启大招
            if (imgQuality > 1)
            {
                isEffectOn = true;
            }
            else
                isEffectOn = false;

        }
    }

    public bool isPushMsg
    {
        get { return _isPushMsg; }
        set
        {
            _isPushMsg = value;
            // Each state swaps the background, dot and text sprites between the _0 and _1 sets and
            // mirrors the dot x between -0.45 and 0.45 and the text x between 0.1 and -0.1.
            if (isPushMsg)
            {
                PushMsgBtn.GetComponent<tk2dSprite>().SetSprite("msgBG_1");
                PushMsgBtn.transform.FindChild("DotSprite").localPosition = new Vector3(0.45f, 0.03f, -0.01f);
                PushMsgBtn.transform.FindChild("DotSprite").GetComponent<tk2dSprite>().SetSprite("msgDot_1");
                PushMsgBtn.transform.FindChild("Text").localPosition = new Vector3(-0.1f, 0, -0.01f);
                PushMsgBtn.transform.FindChild("Text").GetComponent<tk2dSprite>().SetSprite("msgText_1");
            }
            else
            {
                PushMsgBtn.GetComponent<tk2dSprite>().SetSprite("msgBG_0");
                PushMsgBtn.transform.FindChild("DotSprite").localPosition = new Vector3(-0.45f, 0.03f, -0.01f);
                PushMsgBtn.transform.FindChild("DotSprite").GetComponent<tk2dSprite>().SetSprite("msgDot_0");
                PushMsgBtn.transform.FindChild("Text").localPosition = new Vector3(0.1f, 0, -0.01f);
                PushMsgBtn.transform.FindChild("Text").GetComponent<tk2dSprite>().SetSprite("msgText_0");
            }
        }
    }

    public bool isEffectOn
    {
        get { return _isEffectOn; }
        // Writing through to GlobalData.isOpenTX lets other code read the choice without a
        // reference to this manager.
        set { _isEffectOn = value; GlobalData.isOpenTX = _isEffectOn; }
    }

    void Awake()
    {
        instance = this;

        // Requires the parent object to carry an AudioSource; the music setters and
        // SetSliderVolume use it.
        audio = transform.parent.GetComponent<AudioSource>();
    }

    /// <summary>
    /// Both quality arrows share SwitchQuality, and both about buttons share AboutUsBtnClick; each
    /// handler tells them apart by the sender passed through OnClickUIItem.
    /// </summary>
    void OnEnable()
    {
        MusicCheckBtn.OnClick += SwitchMusic;

        SoundCheckBtn.OnClick += SwitchSound;

        QualityLeftBtn.OnClickUIItem += SwitchQuality;
        QualityRightBtn.OnClickUIItem += SwitchQuality;

        PushMsgBtn.OnClick += SwitchPushMsg;

        LogOutBtn.OnClick += LogOutClick;

        PrivacyPolicyBtn.OnClick += PrivacyPolicyClick;

        ServiceAgreementBtn.OnClick += ServiceAgreementClick;

        AboutUsBtn.OnClickUIItem += AboutUsBtnClick;

        CallBackBtn.OnClick += CallBackBtnClick;

        HelpBtn.OnClick += HelpBtnClick;

        TutorialBtn.OnClick += TutorialBtnClick;

        DeleteDataBtn.OnClick += DeleteData;

        AboutUsPanelBtn.OnClickUIItem += AboutUsBtnClick;
    }

    /// <summary>
    /// Removes exactly the handlers added in OnEnable, so disabling and re-enabling the screen does
    /// not attach them twice.
    /// </summary>
    void OnDisable()
    {
        MusicCheckBtn.OnClick -= SwitchMusic;

        SoundCheckBtn.OnClick -= SwitchSound;

        QualityLeftBtn.OnClickUIItem -= SwitchQuality;
        QualityRightBtn.OnClickUIItem -= SwitchQuality;
        PushMsgBtn.OnClick -= SwitchPushMsg;

        LogOutBtn.OnClick -= LogOutClick;

        PrivacyPolicyBtn.OnClick -= PrivacyPolicyClick;

        ServiceAgreementBtn.OnClick -= ServiceAgreementClick;

        AboutUsBtn.OnClickUIItem -= AboutUsBtnClick;

        CallBackBtn.OnClick -= CallBackBtnClick;

        HelpBtn.OnClick -= HelpBtnClick;


        TutorialBtn.OnClick -= TutorialBtnClick;

        DeleteDataBtn.OnClick -= DeleteData;

        AboutUsPanelBtn.OnClickUIItem -= AboutUsBtnClick;
    }

    void Start()
    {
        // Volumes load before the on flags so the on setters can show the saved levels; default
        // level is 0.5.
        musicVolume = PlayerPrefs.GetFloat("MusicVolume", 0.5f);
        soundVolume = PlayerPrefs.GetFloat("SoundVolume", 0.5f);

        // The stored strings come from bool.ToString in OnDestroy ("True"/"False"), which
        // bool.Parse accepts; the default is on.
        isMusicOn = bool.Parse(PlayerPrefs.GetString("MusicSetting", "True"));
        isSoundOn = bool.Parse(PlayerPrefs.GetString("SoundSetting", "True"));

        // A stored value outside 1..3 is clamped by the setter; the default is the highest
        // quality, 3.
        imgQuality = PlayerPrefs.GetInt("ImgQuality", 3);

        isPushMsg = bool.Parse(PlayerPrefs.GetString("PushMsgSetting", "True"));
    }

    void OnDestroy()
    {
        PlayerPrefs.SetString("MusicSetting", isMusicOn.ToString());

        PlayerPrefs.SetString("SoundSetting", isSoundOn.ToString());

        // The backing fields are saved, not the slider values, so a level chosen before muting
        // survives the mute.
        PlayerPrefs.SetFloat("MusicVolume", _musicVolume);
        PlayerPrefs.SetFloat("SoundVolume", _soundVolume);

        PlayerPrefs.SetInt("ImgQuality", imgQuality);

        PlayerPrefs.SetString("PushMsgSetting", isPushMsg.ToString());
    }

    /// <summary>
    /// Ignores a slider whose channel is off; music changes go straight to audio.volume, while
    /// sound changes are only stored.
    /// </summary>
    void SetSliderVolume(tk2dUIScrollbar slider)
    {
        if (slider == MusicSlider && isMusicOn)
        {
            _musicVolume = slider.Value;
            audio.volume = _musicVolume;
        }
        else if (slider == SoundSlider && isSoundOn)
        {
            _soundVolume = slider.Value;
        }
    }

    void SwitchMusic()
    {
        isMusicOn = !isMusicOn;
        // After switching off, stopping iTween on the audio object keeps a fade still pending from
        // an earlier switch-on from raising the volume the setter just zeroed.
        iTween.Stop(audio.gameObject);
    }

    void SwitchSound()
    {
        isSoundOn = !isSoundOn;
    }

    /// <summary>
    /// The sender decides the direction; at either end the setter's clamp leaves the quality
    /// unchanged.
    /// </summary>
    void SwitchQuality(tk2dUIItem btn)
    {
        if (btn == QualityLeftBtn)
        {
            imgQuality--;
        }
        else if (btn == QualityRightBtn)
        {
            imgQuality++;
        }
    }

    void SwitchPushMsg()
    {
        isPushMsg = !isPushMsg;
    }

    /// <summary>
    /// Sends the logout request first, then leaves for the login scene.
    /// </summary>
    void LogOutClick()
    {
        //退出到登录界面
        KBEMgr.Instance.reqLogout();
        GlobalData.LoadLevel("LoginScene");
    }

    void PrivacyPolicyClick()
    {
        Application.OpenURL("http://www.studio.example/service/policy.html");
    }

    void ServiceAgreementClick()
    {
        Application.OpenURL("http://www.studio.example/service/userAgreement.html");
    }

    /// <summary>
    /// AboutUsBtn opens the panel and AboutUsPanelBtn closes it; any other sender changes nothing.
    /// </summary>
    void AboutUsBtnClick(tk2dUIItem btn)
    {
        if (btn == AboutUsBtn)
        {
            AboutUsPanel.SetActive(true);
        }
        else if (btn == AboutUsPanelBtn)
        {
            AboutUsPanel.SetActive(false);
        }
    }
    /// <summary>
    /// Only writes a log message.
    /// </summary>
    void CallBackBtnClick()
    {
        Debug.Log("反馈");
    }
    /// <summary>
    /// Only writes a log message.
    /// </summary>
    void HelpBtnClick()
    {
        Debug.Log("帮助");
    }

    /// <summary>
    /// Sets the mode and stage in GlobalData before loading, so the loading scene sees them when it
    /// sets up GameScene.
    /// </summary>
    void TutorialBtnClick()
    {
        GlobalData.gameModeType = GameModeType.None;
        GlobalData.stageID = MapTheme.Forest;
        GlobalData.LoadLevel("PVELoadingScene", "GameScene");
    }

    /// <summary>
    /// Removes saved game data through LoadingSaveData; the PlayerPrefs settings written by this
    /// class are not touched here.
    /// </summary>
    void DeleteData()
    {
        LoadingSaveData.GetInstance().Delete();
    }
}
