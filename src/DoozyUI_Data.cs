/*
 * Asset that stores lists of DoozyUI element names, button names and their sound settings, created
 * from the DoozyUI/Data asset menu.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "DoozyUI_Data", menuName ="DoozyUI/Data", order = 1)]
public class DoozyUI_Data : ScriptableObject
{
    public List<DoozyUI.UIElement.ElementName> elementNames;
    public List<DoozyUI.UIAnimator.SoundDetails> elementSounds;
    public List<DoozyUI.UIButton.ButtonName> buttonNames;
    public List<DoozyUI.UIButton.ButtonSound> buttonSounds;
}
