/*
 * Produces one camera shake as a per-frame offset: a fade factor ramps between 0 and 1 while the
 * state moves from FadingIn through Sustained to FadingOut and Inactive, and smooth noise sampled
 * at an advancing tick supplies the motion. The owner calls UpdateShake once per frame and then
 * reads CurrentState to learn whether the shake has ended.
 */
using UnityEngine;

namespace EZCameraShake
{
	public class CameraShakeInstance
	{
		public float Magnitude;
		public float Roughness;
		public float ScaleMagnitude = 1;
		public float ScaleRoughness = 1;
		public Vector3 PositionInfluence;
		public Vector3 RotationInfluence;
		public bool DeleteOnInactive = true;

		/// <summary>
		/// Shared by every instance and never reset, so each new shake starts its tick 53.7 further
		/// along the noise than the last and concurrent shakes do not move in step.
		/// </summary>
		static int count;
		CameraShakeState state = CameraShakeState.Sustained;
		bool once;
		float fade = 1, fadeInTime, fadeOutTime, tick;

		// A sustained shake at full strength until faded out
		public CameraShakeInstance(float magnitude, float roughness)
		{
			Magnitude = magnitude;
			Roughness = roughness;
			tick = count++ * 53.7f;
		}

		// A one-shot shake: fades in, then straight out
		public CameraShakeInstance(float magnitude, float roughness, float fadeInTime, float fadeOutTime) : this(magnitude, roughness)
		{
			once = true;
			this.fadeOutTime = fadeOutTime;
			fade = 0;
			StartFadeIn(fadeInTime);
		}

		public CameraShakeState CurrentState { get { return state; } }

		public void StartFadeIn(float time)
		{
			fadeInTime = time;
			state = time > 0 ? CameraShakeState.FadingIn : CameraShakeState.Sustained;
			if (time <= 0)
				fade = 1;
		}

		public void StartFadeOut(float time)
		{
			fadeOutTime = time;
			state = time > 0 ? CameraShakeState.FadingOut : CameraShakeState.Inactive;
			if (time <= 0)
				fade = 0;
		}

		// Advances the fade and the noise, returning this frame's offset
		public Vector3 UpdateShake()
		{
			float dt = Time.deltaTime;
			// At 60 frames a second with fadeInTime 0.5, each frame adds 1/30, so fade reaches 1
			// after 30 frames.
			if (state == CameraShakeState.FadingIn && (fade += dt / fadeInTime) >= 1)
			{
				fade = 1;
				state = CameraShakeState.Sustained;
			}
			else if (state == CameraShakeState.FadingOut && (fade -= dt / fadeOutTime) <= 0)
			{
				fade = 0;
				state = CameraShakeState.Inactive;
			}
			// A one-shot turns to fading out on the frame it becomes sustained; with a fadeOutTime
			// of 0 or less it goes straight to Inactive and returns a zero offset that frame.
			if (once && state == CameraShakeState.Sustained)
				StartFadeOut(fadeOutTime);
			tick += dt * Roughness * ScaleRoughness;
			float m = Magnitude * ScaleMagnitude * fade;
			// Three offsets along the same noise give each axis its own motion.
			return new Vector3(Noise(tick), Noise(tick + 101.3f), Noise(tick + 211.7f)) * m;
		}

		// Smooth value noise in -1..1
		static float Noise(float x)
		{
			int i = (int)System.Math.Floor(x);
			float f = x - i, a = Hash(i);
			// Eases between the hashes at the two neighbouring integers with f*f*(3-2f); for x =
			// 2.5, f is 0.5 and the result lies halfway between them.
			return a + (Hash(i + 1) - a) * f * f * (3 - 2 * f);
		}

		static float Hash(int n)
		{
			n = (n << 13) ^ n;
			// The multiplications wrap around and the mask clears the sign bit, leaving 0..2^31-1;
			// dividing by 2^30 and subtracting 1 puts the result in -1..1.
			return ((n * (n * n * 15731 + 789221) + 1376312589) & 0x7fffffff) / 1073741824f - 1f;
		}
	}
}
