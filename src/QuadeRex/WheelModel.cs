using System.Collections.Generic;

namespace QuadeRex
{
	/// <summary>
	/// Data Structure that tells the WheelGameDisplay how many wedges we have and
	/// what data each wedge should have.
	/// </summary>
	[System.Serializable]
	public class WedgeData
	{
		public int spriteIndex;
		public long chipAward;
		public string chipAwardText;
		public long weight;
	}

	public class WheelModel
	{
		public List<WedgeData> Wedges;
		public int TotalWeight;

		public int TargetSpinTime = 1500;             // how long (in ms) it'll take to reach terminal velocity
		public float MaxSpinSpeed = 3.0f;             // how fast the wheel should spin
		public bool SpinClockwise = true;             // direction wheel should travel
		// how long (in ms) the wheel will spin in response to the initialClick before it 
		// will start decelerating then terminate de its final position. This should be about 1.3s depending on 
		// whether or not we decide to change the perception of how hard something is to hit
		public int InitialReveseTime = 100;                 

		// pace animation paramaters
		public List<AnimationStep> AnimationConfig;






		public void InitAnimationData(AnimationStep[] animData)
		{
			AnimationConfig = new List<AnimationStep>();
			if(animData != null) {
				foreach(AnimationStep anim in animData) {
					AnimationConfig.Add(anim);
				}
			}
		}

		/// <summary>
		/// Calculates the total weight for our wedge selector
		/// </summary>
		public void CalcTotalWeight()
		{
			int weight = 0;
			foreach(WedgeData wd in Wedges) {
				weight += (int)wd.weight;
			}
			TotalWeight = weight;
		}

	}
}
