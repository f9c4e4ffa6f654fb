namespace MideLix.Shipyard.Utilities.Extensions
{
	using System.Collections;
	using UnityEngine;

	/// <summary>
	/// This script provides some helpful methods to animate floats and vectors. Use only for basic animations.
	/// May cause performance issues at scale.
	/// </summary>
	public static class PoorTweens
	{
		/// <summary>
		/// Animates a float between the specified number (from -> to) in a given duration. Calls the step method
		/// in our script for every frame of the animation.
		/// </summary>
		public static YieldInstruction FloatTween(this MonoBehaviour caller, float from, float to, float duration, System.Action<float> step)
		{
			// Time is unscaled, so the tween still runs while Time.timeScale is zero.
			IEnumerator FloatLerp()
			{
				float elapsed = 0;

				// The first frame, at 0, is included; a duration of 0 goes straight to the final call.
				while (elapsed < duration)
				{
					float val = Mathf.Lerp(from, to, elapsed / duration);
					step?.Invoke(val);

					yield return null;
					elapsed += Time.unscaledDeltaTime;
				}
				
				// Ensures the last value is exactly the target, since elapsed time rarely lands on
				// the duration.
				step?.Invoke(to);
			}
			
			// The coroutine is tied to the caller and stops if it is disabled or destroyed,
			// skipping the final step.
			return caller.StartCoroutine(FloatLerp());
		}


		/// <summary>
		/// Animates a vector2 between the specified number (from -> to) in a given duration. Calls the step method
		/// in our script for every frame of the animation.
		/// </summary>
		public static YieldInstruction VectorTween(this MonoBehaviour caller, Vector2 from, Vector2 to, float duration, System.Action<Vector2> step)
		{
			// Same timing rules as the float version, applied per axis.
			IEnumerator VectorLerp()
			{
				float elapsed = 0;

				while (elapsed < duration)
				{
					float val_x = Mathf.Lerp(from.x, to.x, elapsed / duration);
					float val_y = Mathf.Lerp(from.y, to.y, elapsed / duration);
					step?.Invoke(new Vector2(val_x, val_y));

					yield return null;
					elapsed += Time.unscaledDeltaTime;
				}
				
				step?.Invoke(to);
			}
			
			return caller.StartCoroutine(VectorLerp());
		}
	}
}
