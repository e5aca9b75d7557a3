using UnityEngine;
using System;
using System.Collections.Generic;
using DoozyUI;

namespace QuadeRex
{
	/// <summary>
	/// Wheel spinner. Class is responsible for the logic behind the WHeel spinner.
	/// Handles calculating the random outcome (this is always determined ahead of time)
	/// as well as playing out the animation series that will brake upon the targeted end 
	/// when the outcome is produced.
	/// </summary>
    public class WheelSpinner: MonoBehaviour
    {
		public class SpinResultData
		{
			/// <summary>
			/// The count of times that the wheel has rolled through a payout on the way
			/// to its resting place.
			/// </summary>
			public int RespinCount = 0;

			/// <summary>
			/// Amount marker for beginning of the big win flow.
			/// </summary>
			public long WinAmount = 10000; // arbitrary Cap amount

			/// <summary>
			/// The index of the wedge that is the selected wedge for payout. Calculated
			/// at the start of the spin
			/// </summary>
			public int WinIndex = -1;

			private float FinalRotationPostBuffer = 3f;
			private float m_fFinalRotation;

			public float FinalRotation
			{
				get
				{
					return m_fFinalRotation;
				}
			}

			public void SetFinalRotationCenter(List<WheelWedge> wedgeMediators) {
				if(WinIndex >= 0 && WinIndex < wedgeMediators.Count)
				{
					m_fFinalRotation = wedgeMediators[WinIndex].RotationAroundWheel;
				}
			}
		}

		private Transform myTransform;

		[SerializeField]
		private GameObject WedgeRef;

		private WheelConfig wheelConfig;
		private WheelModel wheelModel;


		private List<WheelWedge> Wedges;
		private SpinResultData spinResult;

		private List<WheelAnimation> Anims;

		private bool spinInProgress;
		private WedgeData winningWedge;

		[SerializeField]
		private TextAsset wheelJSON;
		[SerializeField]
		private TextAsset wheelBustOutJSON;

		public static event System.Action<SpinResultData> OnSpinComplete;
		public static event System.Action<SpinResultData> OnSpinStarted;

		void Awake()
		{
			myTransform = transform;
			spinInProgress = false;
		}

		public void InitSpinner(bool isbusted)
        {
			ConfigManager.Instance.GetConfig(isbusted ? wheelBustOutJSON.name: wheelJSON.name, ConfigManager.EXTENSION.JSON, (config)=>{
				LoadConfig(config ?? (isbusted ? wheelBustOutJSON.text : wheelJSON.text));
			},() => {
				LoadConfig(isbusted ? wheelBustOutJSON.text : wheelJSON.text);
			});
		}

		private void LoadConfig(string text)
		{
			wheelConfig = JsonUtility.FromJson<WheelConfig>(text);

			wheelModel = new WheelModel();
			wheelModel.InitAnimationData(wheelConfig.animation);
			wheelModel.Wedges = new List<WedgeData>();
			if(wheelConfig.wedges!=null) {
				foreach(WedgeData wd in wheelConfig.wedges) {
					wheelModel.TotalWeight += (int)wd.weight;
					wheelModel.Wedges.Add(wd);
				}
			}
			wheelModel.CalcTotalWeight();
			InitWheel();

			if (LoadingScreenUI.HideLoadingScreenOnLoadingFinishEvent != null) {
				LoadingScreenUI.HideLoadingScreenOnLoadingFinishEvent();
			}
		}

		/// <summary>
		/// After having a good config(the correct amounts of wedge templates we should be using)
		/// translate those into proper Mediators so that we can get the right display of the wedge.
		/// </summary>
		public void InitWheel()
		{
			float rotationAmount = 360f / wheelConfig.wedges.Length;
			float lastRotation = 0;
			int biggestWin = int.MinValue;

			Wedges = new List<WheelWedge>();
			for (int i = 0; i < wheelConfig.wedges.Length; i++)
			{
				GameObject wedgeObj = GameObject.Instantiate(WedgeRef);
				wedgeObj.name = "WheelWedge" + i.ToString();
				wedgeObj.transform.SetParent(myTransform);
				wedgeObj.transform.SetAsFirstSibling();
				wedgeObj.transform.localScale = Vector3.one;

				WheelWedge newWedge = wedgeObj.GetComponent<WheelWedge>();
				newWedge.SetupWedge(wheelConfig.wedges[i].spriteIndex, wheelConfig.wedges[i].chipAwardText);
				newWedge.RotateAround(transform.position, new Vector3(0, 0, 1), lastRotation);

				// for the last peg, we want it to not be rotated on the wheel so that it's
				// easier to line it up with the position marker
				if(i == (wheelConfig.wedges.Length-1))
				{
					newWedge.SetLastPeg();
				}

				newWedge.transform.localPosition = Vector3.zero;

				Wedges.Add(newWedge);
				lastRotation += rotationAmount;

				if (biggestWin < wheelConfig.wedges [i].chipAward) {
					biggestWin = (int)wheelConfig.wedges [i].chipAward;
				}

			}

			// Store biggest win for this wheel model
			GameConstants.BigWinTriggerAmount = biggestWin;
		}


		public void SpinWheel()
		{
			Debug.Log("WheelSpinner::SpinWheel");
			spinResult = GenerateSpinResult();
			
			spinResult.SetFinalRotationCenter(Wedges);
			
			Anims = new List<WheelAnimation>();
			foreach(AnimationStep anim in wheelModel.AnimationConfig) {
				WheelAnimation newAnim = WheelAnimFactory.CreateAnim(anim, spinResult);
				if(newAnim != null) {
					Anims.Add(newAnim);
				}
			}
			
			
			spinInProgress = true;

			if (OnSpinStarted != null) {
				OnSpinStarted(spinResult);
			}
		}

		private float AnimateSingleFrame(int deltaT, float currentRotation)
		{
			float retRotation = 0;
			if (Anims.Count > 0) {
				retRotation = Anims [0].Update(deltaT, currentRotation);
				
				if (Anims [0].Complete ()) {
					Anims.RemoveAt(0);
				}
			} else {
				SpinComplete();
			}
			return retRotation;
		}
		void LateUpdate()
		{
			if (spinInProgress) {
				
				float rotateBy = 0;
				int iTimeSinceLastFrame = (int)(Time.deltaTime * 1000);
				// the 360 becnause we will have rotation that is a negative value ~ -3f, which represents the wheel slowing down
				float currentRotation = 360f - transform.localRotation.eulerAngles.z;
				rotateBy = AnimateSingleFrame(iTimeSinceLastFrame, currentRotation);

				transform.Rotate (new Vector3 (0, 0, rotateBy));

			}
		}


		/// <summary>
		/// Generates the data for the outcome of the spin. Decides what wedge is winning 
		/// based off our total accumulated weight and how many weights we have accumulated 
		/// as we've looked at wedges. in the end the final results of the spin will return
		/// this data. We approach the wedges from the wedge with the lowest weight accumulated to 
		/// The heaviest weight wedge, randomly thowing ourselves into the group.
		/// </summary>
		/// <returns>The spin result.</returns>
		private SpinResultData GenerateSpinResult()
		{
			int random = UnityEngine.Random.Range(0, wheelModel.TotalWeight);
			int accWeight = 0;
			SpinResultData result = new SpinResultData();
			foreach(WedgeData wd in wheelModel.Wedges) {
				accWeight += ((int)wd.weight);
				if(random < accWeight) {
					// winning wedge!
					winningWedge = wd;
					result.WinAmount = winningWedge.chipAward;
					result.WinIndex = wheelModel.Wedges.IndexOf(wd);
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// Called when we are done animating the wheel to its final resting place so that we
		/// are able to call back to all interested parties.
		/// </summary>
		void SpinComplete()
		{
			spinInProgress = false;

			if(OnSpinComplete != null) {
				OnSpinComplete(spinResult);
			}
		}
    }
}
