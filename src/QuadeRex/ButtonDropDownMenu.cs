/*
 * Forwards a button click to the HUD's drop-menu toggle event.
 */
using QuickEngine.Common;
using UnityEngine;

namespace QuadeRex
{
    public class ButtonDropDownMenu : MonoBehaviour
    {
		public void OnButtonClick()
		{
			HUD.ToggleDropMenu.Invoke();
		}
    }
}
