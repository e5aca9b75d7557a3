/*
 * Applies a per-aspect-ratio scale and anchored position to this object. On first use it reads the
 * screen's aspect ratio once, floors both parts, and picks the first ScaleSettings entry whose
 * AspectWidth and AspectHeight match exactly. For example, a ratio of 16 by 9 selects an entry
 * holding 16 and 9. If no entry matches, nothing changes.
 */
using UnityEngine;

namespace QuadeRex
{
    /// <summary>
    /// Based on the article 
    /// http://answers.unity3d.com/questions/844752/ugui-scale-all-objects-in-a-scrollable-grid-layout.html
    /// </summary>
    [ExecuteInEditMode]
    public class ScaleListGrid : MonoBehaviour
    {
        double widthAspect, heightAspect;
        public double WidthAspect
        {
            get { return widthAspect; }
            set { widthAspect = value; }
        }
        public double HeightAspect
        {
            get { return heightAspect; }
            set { heightAspect = value; }
        }

        protected RectTransform rectTransform;

        /// <summary>
        /// The ratio is computed once and cached, so later resolution changes are not picked up,
        /// even when forced is set.
        /// </summary>
        bool isPrepared = false;

		public ScaleObject[] ScaleSettings;

        public bool forced;

		void OnEnable()
		{
			Scale();
		}

		void LateUpdate()
		{
			// With forced set, the lookup and assignment rerun every frame, reapplying the matched
			// values over any other changes.
			if (forced)
			{
				Scale();
			}
		}

		public void Scale()
		{
			PrepareScreen();
			if (ScaleSettings == null)
			{
				return;
			}

			foreach (ScaleObject item in ScaleSettings)
			{
				// Exact equality against the floored values means an entry matches only when it
				// stores the same whole numbers; null entries are skipped.
				if (item != null && item.AspectWidth == widthAspect && item.AspectHeight == heightAspect)
				{
					transform.localScale = item.GridScale;
					rectTransform.anchoredPosition = item.GridPosition;
					break;
				}
			}
		}

        void PrepareScreen()
        {
            if (isPrepared) return;

            rectTransform = GetComponent<RectTransform>();

            Vector2 ratio = AspectRatio.GetAspectRatio(Screen.width, Screen.height);
            widthAspect = Mathf.FloorToInt(ratio.x);
            heightAspect = Mathf.FloorToInt(ratio.y);

            isPrepared = true;
        }

    }
}
