// Stand-in for the Unity engine: ParticleEmitter (legacy particles: settings and Emit; particles live out their energy).
using System.Collections.Generic;

namespace UnityEngine
{
	public class ParticleEmitter : Component
	{
		public bool emit = true;
		public float minSize = 0.1f, maxSize = 0.1f;
		public float minEnergy = 3f, maxEnergy = 3f;
		public float minEmission = 50f, maxEmission = 50f;
		public Vector3 worldVelocity, localVelocity;
		private List<float> energies = new List<float>();

		public int particleCount { get { return energies.Count; } }

		public void Emit(Vector3 pos, Vector3 velocity, float size, float energy, Color color) { energies.Add(energy); }

		internal override void EngineStep(float dt)
		{
			for (int i = energies.Count - 1; i >= 0; i--)
				if ((energies[i] -= dt) <= 0f) energies.RemoveAt(i);
		}
	}
}
