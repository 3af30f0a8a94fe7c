/*
 * Closed-form jump and fall formulas under a constant gravity of -12.
 */
using UnityEngine;

public static class JumpingPhysics {
	private const float GRAVITY = -12;

	/// <summary>
	/// For a total air time T, the peak is 12*T*T/8; T = 1 gives 1.5.
	/// </summary>
	public static float MaxJumpHeight(float duration) {
		return (-GRAVITY / 8) * duration * duration;
	}

	/// <summary>
	/// Gives the launch speed that returns to the start after the given duration: T = 1 gives 6,
	/// and JumpHeightAtTime(6, 0.5) gives the 1.5 peak.
	/// </summary>
	public static float InitialJumpVelocity(float duration) {
		return (0.5f * -GRAVITY) * duration;
	}

	public static float UpdateVelocity(float currentVelocity, float deltaTime) {
		return currentVelocity + GRAVITY * deltaTime;
	}

	public static float DeltaHeight(float currentVelocity, float deltaTime) {
		return currentVelocity * deltaTime - (0.5f * GRAVITY) * (deltaTime * deltaTime);
	}

	public static float FreeFallHeightAtTime(float initialHeight, float time) {
		return initialHeight + (0.5f * GRAVITY) * time * time;
	}
	
	public static float JumpHeightAtTime(float initialVelocity, float time) {
		return initialVelocity * time + (0.5f * GRAVITY) * time * time;
	}

	public static float FreeFallDuration(float initialHeight) {
		return Mathf.Sqrt(2 * initialHeight / -GRAVITY);
	}
}
