using UnityEngine;

namespace EZCameraShake {
	//NOTE: If you declare this enum outside of this namespace it will be global,
	//but for semantic meaning it is best left this way.
	public enum CameraShakeState {
		/// <summary>
		/// The implicit values are 0 to 3 in order, so the default is FadingIn, not Inactive.
		/// </summary>
		FadingIn, FadingOut, Sustained, Inactive
	}

}
