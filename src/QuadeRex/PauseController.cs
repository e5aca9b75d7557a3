/*
 * Forwards pause and unpause requests to the GameManager singleton.
 */
using UnityEngine;

namespace QuadeRex {
	public class PauseController : MonoBehaviour {
		
		//============================================================================
		// Public Member Variables
		//============================================================================
		
		public GameManager thisGameController;
		
		//============================================================================
		// Public Event Handlers
		//============================================================================

		public void OnPause(){
			OnPauseEvent(true);
		}
		public void OnUnpause(){
			OnPauseEvent(false);
		}
		
		//============================================================================
		// Private/Protected Member Functions
		//============================================================================
		
		protected void OnPauseEvent( bool isPause ){
			Debug.Log("OnPauseEvent in Unity ::" + isPause);
			// On unpause, allowTimeOverride is already true when PauseGame runs. On pause, it is
			// set false only after PauseGame returns.
			if (isPause == false)
			{
				GenericSingleton<GameManager>.Instance.allowTimeOverride = true;
			}
			GenericSingleton<GameManager>.Instance.PauseGame(isPause);
			if (isPause == true)
			{
				GenericSingleton<GameManager>.Instance.allowTimeOverride = false;
			}
		}
	}

}
