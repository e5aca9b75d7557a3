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
			NavigationPointerData _ShowNotificationDataPointer = new NavigationPointerData();
			_ShowNotificationDataPointer.show = new List<NavigationPointer>();
			_ShowNotificationDataPointer.show.Add( new NavigationPointer( "UserInterfaces", "BlackVeil" ));
			UINavigation.Show( _ShowNotificationDataPointer.show, false);
		}

		public static void HideVeilForced( bool instant = false )
		{
			NavigationPointerData _HideNotificationDataPointer = new NavigationPointerData();
			_HideNotificationDataPointer.hide = new List<NavigationPointer>();
			_HideNotificationDataPointer.hide.Add( new NavigationPointer("UserInterfaces", "BlackVeil" ));
			UINavigation.Hide(_HideNotificationDataPointer.hide, instant, false);
		}

		public static void ShowQueryBlocker()
		{
			NavigationPointerData _ShowNotificationDataPointer = new NavigationPointerData();
			_ShowNotificationDataPointer.show = new List<NavigationPointer>();
			_ShowNotificationDataPointer.show.Add( new NavigationPointer( "UserInterfaces", "QueryBlocker" ));
			UINavigation.Show( _ShowNotificationDataPointer.show, false);
		}

		public static void HideQueryBlocker()
		{
			NavigationPointerData _HideNotificationDataPointer = new NavigationPointerData();
			_HideNotificationDataPointer.hide = new List<NavigationPointer>();
			_HideNotificationDataPointer.hide.Add( new NavigationPointer("UserInterfaces", "QueryBlocker" ));
			UINavigation.Hide(_HideNotificationDataPointer.hide, true, false);
		}

		public static bool IsAnyDialogActive(){
			return veil.isVisible;
		}
	}
}
