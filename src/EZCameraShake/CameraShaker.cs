/*
 * A camera component that runs every active shake each frame after other updates, sums their
 * offsets and writes the total onto its own local position and rotation, measured from the rest
 * pose taken in Awake. Shakes come in through ShakeOnce or StartShake, and both pass through Add,
 * which stamps the default influences.
 */
using System.Collections.Generic;
using UnityEngine;

namespace EZCameraShake
{
	public class CameraShaker : MonoBehaviour
	{
		public static CameraShaker Instance;

		public Vector3 DefaultPosInfluence = new Vector3(0.15f, 0.15f, 0.15f);
		public Vector3 DefaultRotInfluence = new Vector3(1, 1, 1);
		public Vector3 RestPositionOffset;
		public Vector3 RestRotationOffset;

		List<CameraShakeInstance> shakes = new List<CameraShakeInstance>();

		void Awake()
		{
			Instance = this;
			RestPositionOffset = transform.localPosition;
			RestRotationOffset = transform.localEulerAngles;
		}

		void LateUpdate()
		{
			Vector3 pos = Vector3.zero, rot = Vector3.zero;
			// Walks backwards so RemoveAt never shifts an unvisited shake into an index already
			// passed.
			for (int i = shakes.Count - 1; i >= 0; i--)
			{
				CameraShakeInstance s = shakes[i];
				Vector3 v = s.UpdateShake();
				// Removed once its fade-out ends
				if (s.CurrentState == CameraShakeState.Inactive && s.DeleteOnInactive)
				{
					shakes.RemoveAt(i);
					continue;
				}
				pos += CameraUtilities.MultiplyVectors(v, s.PositionInfluence);
				rot += CameraUtilities.MultiplyVectors(v, s.RotationInfluence);
			}
			// Assigned rather than added, so with no shakes the transform returns exactly to its
			// rest offsets.
			transform.localPosition = RestPositionOffset + pos;
			transform.localEulerAngles = RestRotationOffset + rot;
		}

		// Shakes once: fades in over fadeInTime, then out over fadeOutTime, then is removed
		public CameraShakeInstance ShakeOnce(float magnitude, float roughness, float fadeInTime, float fadeOutTime)
		{
			return Add(new CameraShakeInstance(magnitude, roughness, fadeInTime, fadeOutTime));
		}

		// Starts a sustained shake that lasts until faded out
		public CameraShakeInstance StartShake(float magnitude, float roughness, float fadeInTime)
		{
			CameraShakeInstance s = new CameraShakeInstance(magnitude, roughness);
			// Stays in the list once faded out, adding a zero offset, so the returned instance can
			// be faded in again.
			s.DeleteOnInactive = false;
			// Drops fade to 0 first; without this the constructor's fade of 1 would make the
			// fade-in start, and end, at full strength.
			s.StartFadeOut(0);
			s.StartFadeIn(fadeInTime);
			return Add(s);
		}

		CameraShakeInstance Add(CameraShakeInstance s)
		{
			// Vector3 is a struct, so each shake gets its own copy and later changes to the
			// defaults leave existing shakes unchanged.
			s.PositionInfluence = DefaultPosInfluence;
			s.RotationInfluence = DefaultRotInfluence;
			shakes.Add(s);
			return s;
		}
	}
}
