using UnityEngine;

/// <summary>
/// Base panel holding button callbacks and flags. Subclasses that override Awake must call the base
/// version so theTransform is cached.
/// </summary>
public class PanelScript : MonoBehaviour {

    //a few parameters stored generically in case we want to pass some params after puling down the panel
    public object parameter1;
    public object parameter2;
	public object parameter3;

	//can this panel be closed by a close button
	public bool smallCloseButtonNeedToDestroyPanel = true;

    // delegate function for checkbox button
    public delegate void CheckBoxButtonDelegate(bool iValue);
    /// <summary>
    /// Each delegate stays null until a caller assigns one.
    /// </summary>
    public CheckBoxButtonDelegate checkBoxButtonDelegate;

    //delegate function for yes button
    public delegate void YesButtonDelegate(PanelScript iPanelScript);
    public YesButtonDelegate yesButtonDelegate;

	public delegate void NoButtonDelegate(PanelScript iPanelScript);
	public NoButtonDelegate noButtonDelegate;
    
    //delegate function for close buttons
    public delegate void CloseButtonDelegate(PanelScript iPanelScript);
    public CloseButtonDelegate closeButtonDelegate;

    //delegate function for background close
    public delegate void BackgroundCloseButtonDelegate(PanelScript iPanelScript);
    public BackgroundCloseButtonDelegate backgroundCloseButtonDelegate;

	//pressed button will automatically destroy panel 
	public bool pressButtonDestroyPanel = true;

	//should pressing button play a sound or not as a general requirement
	public bool playClickSound = true;
	float PANEL_TEXT_BORDER_SIZE = 0.5f;

    public Transform theTransform;

    //
    // CONSTRUCTOR/DESTRUCTOR
    // =========================================================================
    //
    protected virtual void Awake()
    {
        theTransform = transform;
    }
}
