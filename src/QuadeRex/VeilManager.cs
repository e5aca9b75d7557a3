/*
 * Controls the black veil behind dialogs and a query blocker overlay. Awake stores the object's
 * UIElement in a static field that ShowVeil, HideVeil and IsAnyDialogActive use, so an instance
 * must have woken first. The static forced methods instead go through DoozyUI navigation by
 * category and element name.
 */
using UnityEngine;
using System.Collections.Generic;
using DoozyUI;

namespace QuadeRex {
	public class VeilManager : MonoBehaviour {
		private static UIElement veil;
		
		void Awake(){
			veil = GetComponent<UIElement>();
			if( veil != null ){
				Debug.Log("VEIL: Got UIElement reference");
			}else{
				Debug.Log("VEIL: UIElement == NULL");
			}
		}

		public void ShowVeil()
		{
			Debug.Log ("$$$ SHOW VEIL");
			veil.Show (false);
		}

		public void HideVeil()
		{
			Debug.Log ("??? HIDE VEIL");
			veil.Hide (false);
		}

		public static void ShowVeilForced()
		{
			NavigationPointerData navigationData = new NavigationPointerData();
			navigationData.show = new List<NavigationPointer>();
			navigationData.show.Add( new NavigationPointer( "UserInterfaces", "BlackVeil" ));
			UINavigation.Show( navigationData.show, false);
		}

		public static void HideVeilForced( bool instant = false )
		{
			NavigationPointerData navigationData = new NavigationPointerData();
			navigationData.hide = new List<NavigationPointer>();
			navigationData.hide.Add( new NavigationPointer("UserInterfaces", "BlackVeil" ));
			UINavigation.Hide(navigationData.hide, instant, false);
		}

		public static void ShowQueryBlocker()
		{
			NavigationPointerData navigationData = new NavigationPointerData();
			navigationData.show = new List<NavigationPointer>();
			navigationData.show.Add( new NavigationPointer( "UserInterfaces", "QueryBlocker" ));
			UINavigation.Show( navigationData.show, false);
		}

		public static void HideQueryBlocker()
		{
			NavigationPointerData navigationData = new NavigationPointerData();
			navigationData.hide = new List<NavigationPointer>();
			navigationData.hide.Add( new NavigationPointer("UserInterfaces", "QueryBlocker" ));
			// The query blocker always hides instantly, unlike the veil, whose hide speed the
			// caller chooses.
			UINavigation.Hide(navigationData.hide, true, false);
		}

		public static bool IsAnyDialogActive(){
			// Reports whether the veil is visible, which serves as the sign that a dialog is open.
			return veil.isVisible;
		}
	}
}
