using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils {

	/// <summary>
	/// Unity provides access to very few particle system parameters through code. This utility
	/// provides an ability to alter same important particle system parameters, such as its main
	/// color, simulation speed and shape scale.
	/// </summary>
	public class ParticleSystemHelper : MonoBehaviour {

		/// <summary>
		/// Optional in the inspector; when left empty, Awake falls back to the ParticleSystem on
		/// this same GameObject, so every setter needs one of the two present.
		/// </summary>
		[SerializeField]
		private ParticleSystem particleSystem;

		/// <summary>
		/// The setters all use this field, so they must not be called before Awake has run.
		/// </summary>
		private void Awake() {
			if ( particleSystem == null ) {
				particleSystem = GetComponent<ParticleSystem>();
			}
		}

		/// <summary>
		/// Set the main color of the particle system.
		/// </summary>
		public void SetColor( Color targetColor ) {
			// Get access to the module.
			ParticleSystem.MainModule main = particleSystem.main;

			// Set the desired value.
			main.startColor = targetColor;
		}

		/// <summary>
		/// Sets the simulation speed multiplier.
		/// </summary>
		public void SetSimulationSpeed( float targetValue ) {
			// Get access to the module.
			ParticleSystem.MainModule main = particleSystem.main;

			// Set the desired value.
			main.simulationSpeed = targetValue;
		}

		/// <summary>
		/// Set the particle's shape scale (by changing its shape's transform).
		/// </summary>
		public void SetShapeScale( float targetValue ) {
			// Get access to the module.
			ParticleSystem.ShapeModule shape = particleSystem.shape;

			// Set the desired value.
			shape.scale = new Vector3( targetValue, targetValue, targetValue );
		}

		/// <summary>
		/// Set the emission rate for this particle system.
		/// </summary>
		public void SetEmissionRate( float targetValue ) {
			// Get access to the module.
			ParticleSystem.EmissionModule emission = particleSystem.emission;

			// Set the desired value.
			emission.rateOverTime = targetValue;
		}

		/// <summary>
		/// Set the animation frame for this particle system.
		/// </summary>
		public void SetSpriteSheetFrame( int targetValue ) {
			// Get access to the module.
			ParticleSystem.TextureSheetAnimationModule textureAnimation = particleSystem.textureSheetAnimation;

			// Set the desired value.
			ParticleSystem.MinMaxCurve minMaxCurve = textureAnimation.startFrame;
			// Setting both ends of the curve to the same value pins the start frame, so every new
			// particle begins on exactly this frame instead of a random one in a range.
			minMaxCurve.constantMin = targetValue;
			minMaxCurve.constantMax = targetValue;

			// Set the parameter back.
			textureAnimation.startFrame = minMaxCurve;
		}

	}

}
