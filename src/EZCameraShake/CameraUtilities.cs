using UnityEngine;

namespace EZCameraShake
{
	public class CameraUtilities
	{
		// This is a SmoothDamp that works with Euler Angles
		public static Vector3 SmoothDampEuler(Vector3 current, Vector3 target, ref Vector3 velocity, float smoothTime)
		{
			// SmoothDampAngle takes the short way round, so 350 to 10 degrees moves 20, not 340;
			// each axis keeps its own velocity.
			return new Vector3(Mathf.SmoothDampAngle(current.x, target.x, ref velocity.x, smoothTime),
							   Mathf.SmoothDampAngle(current.y, target.y, ref velocity.y, smoothTime),
							   Mathf.SmoothDampAngle(current.z, target.z, ref velocity.z, smoothTime));
		}


		// Vector3 doesn't offer component-wise multiplication
		public static Vector3 MultiplyVectors(Vector3 v, Vector3 w)
		{
			v.x *= w.x;
			v.y *= w.y;
			v.z *= w.z;
			return v;
		}
	}
}
