/*
 * Holds the string constants used for wheel animation configuration: field keys, animation kind
 * names, interpolation names and target-type values. Matching is by exact, case-sensitive string
 * comparison. WheelAnimEaseOutToTarget's interpolation lookup is the only use shown.
 */
namespace QuadeRex
{
    public class ConfigKeys
    {
        public const string BACKGROUND_SPRITE = "backgroundSpriteName";
        public const string CHIP_AWARD_TEXT = "chipAwardText";
        public const string CHIP_AWARD_AMOUNT = "chipAward";
        public const string SEGMENT_COUNT = "segmentCount";
        public const string WEDGE_WEIGHT = "weight";
        public const string SPEED_DEPRECATED = "speed";
        public const string SPEED_FINAL = "speedFinal";
        public const string SPEED_INITIAL = "speedInitial";
        public const string DURATION = "duration";
        public const string CLOCKWISE = "clockwise";
        public const string PLAY_WHEEL_STOP_AUDIO = "playWheelStopAudio";
        public const string MIN_ROTATION = "minRotation";
        public const string INTERPOLATION_TYPE = "interpolationType";

        /// <summary>
        /// Animation kind names. Note that the ease-out name starts with an uppercase letter,
        /// unlike the others.
        /// </summary>
        public const string ANIM_TYPE_INTERP_FOR_DURATION = "interpolateRotateForDuration";
        public const string ANIM_TYPE_INTERP_TO_TARGET = "interpolateRotateToTarget";
        public const string ANIM_TYPE_ROTATE_FOR_DURATION = "rotateForDuration";
        public const string ANIM_TYPE_ROTATE_TO_TARGET = "rotateToTarget";
        public const string ANIM_TYPE_EASE_OUT_TO_TARGET = "EaseOutToTarget";

        /// <summary>
        /// Only the three "Out" names are matched by the ease-out animation; any other string,
        /// including the "In" names, falls back to linear.
        /// </summary>
        public const string INTERP_TYPE_LINEAR_IN = "linearEaseIn";
        public const string INTERP_TYPE_LINEAR_OUT = "linearEaseOut";
        public const string INTERP_TYPE_QUAD_IN = "quadraticEaseIn";
        public const string INTERP_TYPE_QUAD_OUT = "quadraticEaseOut";
        public const string INTERP_TYPE_CUBIC_IN = "cubicEaseIn";
        public const string INTERP_TYPE_CUBIC_OUT = "cubicEaseOut";

        //---------Utility Keys
        public const string TARGET_TYPE = "targetType";
        /// <summary>
        /// Used together with TARGET_TYPE and the TARGET_TYPE_ values below.
        /// </summary>
        public const string TARGET_VALUE = "targetValue";
        public const string ROTATION_OFFSET = "rotationOffset";

        public const string TARGET_TYPE_END = "end";
        public const string TARGET_TYPE_DEGREES = "degrees";
        public const string TARGET_TYPE_CURRENT = "current";
        public const string TARGET_TYPE_BEGIN = "being";
    }
}
