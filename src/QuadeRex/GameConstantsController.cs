using System;
using UnityEngine;

namespace QuadeRex
{
	/// <summary>
	/// Fills GameConstants from the constants config: the local TextAsset, or the text ConfigManager
	/// fetched remotely.
	/// </summary>
	public class GameConstantsController : MonoBehaviour
	{
		[Serializable]
		public class GameConstantsConfig
		{
			public int StartingBalance;
			public int BigSpinCost;
			public int BustOutMinBalance;
			public int BustOutFreeChips;
			public string AdWarningText;
		}

		public string assetBundleContainerName = "configs";
		public string jsonName = "game-constants";
		public TextAsset jsonConstants;

		public void Init()
		{
			if (jsonConstants == null)
			{
				Debug.LogError("GameConstantsController.Init: no constants config");
				return;
			}

			Apply(jsonConstants.text);
		}

		public void InitFromText(string text)
		{
			// ConfigManager hands on null when the remote download failed: fall back to the local copy.
			if (string.IsNullOrEmpty(text))
			{
				Init();
				return;
			}

			Apply(text);
		}

		void Apply(string text)
		{
			// Keys the text leaves out keep the local config's values.
			GameConstantsConfig config = JsonUtility.FromJson<GameConstantsConfig>(jsonConstants.text);
			JsonUtility.FromJsonOverwrite(text, config);

			GameConstants.StartingBalance = config.StartingBalance;
			GameConstants.BigSpinCost = config.BigSpinCost;
			GameConstants.BustOutMinBalance = config.BustOutMinBalance;
			GameConstants.BustOutFreeChips = config.BustOutFreeChips;
			GameConstants.AdWarningText = config.AdWarningText;
		}
	}
}
