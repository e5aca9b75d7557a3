/*
 * Holds an unlockable's text fragments and builds display strings from them. ReturnString picks
 * the array for the requested kind and swaps each # token for a value: the win count, a singular
 * or plural word, or a cost or minimum bet from GameConstants. It then joins the pieces with
 * spaces.
 */
using UnityEngine;
using System.Text;

namespace QuadeRex {
	public class UnlockableData : MonoBehaviour {
		[HideInInspector]
		public bool isUnlocked;
		[HideInInspector]
		public bool ForceUpsell;

		public enum string_type {
			winrequirements,
			unlocked,
			fanfare
		}

		//the formatted lines to use for showing hands requirements
		public string[] winReqTexts;

		//the formatted lines to use for showing the game is unlocked
		public string[] unlockedTexts;

		//the formatted lines to use for fanfare at the end
		public string[] fanfareTexts;

		public string ReturnString(string_type type, int winsReq) {
			StringBuilder builder = new StringBuilder();
			string[] strArr = null;
			switch(type){
				case string_type.winrequirements:
					strArr = winReqTexts;
					break;
				case string_type.unlocked:
					strArr = unlockedTexts;
					break;
				case string_type.fanfare:
					strArr = fanfareTexts;
					break;
			}
			// Whole items are matched, so each token must be its own entry; {"Win", "#amount",
			// "#hands"} with winsReq 3 gives "Win 3 hands " with a trailing space.
			foreach(var str in strArr){
				switch(str){
					case "#amount":
						builder.Append(winsReq.ToString());
						break;
					case "#hands":
						builder.Append((winsReq == 1) ? "hand" : "hands");
						break;
					case "#BigSpinCost":
						builder.Append(GameConstants.BigSpinCost.ToScoringFormatNoK());
						break;
					case "#AcesEightsMinBet":
						builder.Append(GameConstants.minAcesEights.ToScoringFormatNoK());
						break;
					case "#DeucesJokersWildsMinBet":
						builder.Append(GameConstants.minDeucesJokersWild.ToScoringFormatNoK());
						break;
					case "#DeucesWildMinBet":
						builder.Append(GameConstants.minDeucesWild.ToScoringFormatNoK());
						break;
					case "#DoubleBonusMinBet":
						builder.Append(GameConstants.minDoubleBonus.ToScoringFormatNoK());
						break;
					default:
						builder.Append(str);
						break;
				}
				builder.Append(" ");
			}
			// Turns literal backslash-n pairs in the stored text into real line breaks.
			return builder.ToString().Replace("\\n", "\n");
		}
	}
}
