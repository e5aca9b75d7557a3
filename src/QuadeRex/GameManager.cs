using UnityEngine;

namespace QuadeRex
{
	public class GameManager : GenericSingleton<GameManager>
	{
		/// <summary>
		/// While false, PauseGame leaves Time.timeScale alone. PauseController lowers it after a pause
		/// and raises it again just before resuming.
		/// </summary>
		public bool allowTimeOverride = true;

		public void PauseGame(bool pause)
		{
			if (!allowTimeOverride)
			{
				return;
			}

			Time.timeScale = pause ? 0f : 1f;
		}
	}
}
