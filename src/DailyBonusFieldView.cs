/*
 * Holds inspector references for one daily bonus day slot: two labels, a background image, an
 * active color, a glow object and its DoozyUI element. It has no behaviour of its own.
 */
using UnityEngine;
using TMPro;
using DoozyUI;

public class DailyBonusFieldView : MonoBehaviour {

    [Header("Text Labels References")]
    public TextMeshProUGUI UpperLabelText;
    public TextMeshProUGUI MainInfoLabelText;

    public UnityEngine.UI.Image DaySpriteBackground;
    public Color ActiveDayColor;
    public GameObject ActiveDayGlowGB;

    public UIElement UIElement;
}
