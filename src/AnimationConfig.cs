using UnityEngine;
//Java-> Since one cannot declare static fields in a non-static inner class, we had to wrap the constant fields of the
//nested classes with another wrapper class.
public class AnimationConfig : MonoBehaviour
{
		public const float MOVABLE_OBJECT_LIFT_TIME = 0.1f;
        public static float MOVABLE_OBJECT_TRAVEL_TO_DESTINATION_TIME = 0.1f;
        public const float LEVEL_FADE_OUT_TIME = 1.5f;
}
