// Stand-in for the Unity engine's ParticleSystem: nothing is emitted or simulated. It keeps its
// settings and whether it is playing (from Play until Stop, also for child systems), and the
// particles the code sets.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		/// <summary>One particle, as the code reads and writes it.</summary>
		public struct Particle
		{
			public Vector3 position { get; set; }
			public float lifetime { get; set; }
			public float startLifetime { get; set; }
		}

		[SerializeField]
		private bool _playOnAwake = true;

		[SerializeField]
		private float _emissionRate = 10f;

		[SerializeField]
		private bool _enableEmission = true;

		private float _time;
		private bool _isPlaying;
		private Particle[] _particles = new Particle[0];

		public bool isPlaying
		{
			get { return _isPlaying; }
		}

		/// <summary>The particles kept by SetParticles (none are emitted).</summary>
		public int particleCount
		{
			get { return _particles.Length; }
		}

		public bool playOnAwake
		{
			get { return _playOnAwake; }
			set { _playOnAwake = value; }
		}

		public float time
		{
			get { return _time; }
			set { _time = value; }
		}

		public float emissionRate
		{
			get { return _emissionRate; }
			set { _emissionRate = value; }
		}

		public bool enableEmission
		{
			get { return _enableEmission; }
			set { _enableEmission = value; }
		}

		public void Play()
		{
			Play(true);
		}

		public void Play(bool withChildren)
		{
			foreach (ParticleSystem system in Systems(withChildren))
			{
				system._isPlaying = true;
			}
		}

		public void Stop()
		{
			Stop(true);
		}

		public void Stop(bool withChildren)
		{
			foreach (ParticleSystem system in Systems(withChildren))
			{
				system._isPlaying = false;
			}
		}

		public void Clear()
		{
			foreach (ParticleSystem system in Systems(true))
			{
				system._particles = new Particle[0];
			}
		}

		public bool IsAlive()
		{
			return _isPlaying;
		}

		public int GetParticles(Particle[] particles)
		{
			int count = System.Math.Min(particles.Length, _particles.Length);
			System.Array.Copy(_particles, particles, count);
			return count;
		}

		public void SetParticles(Particle[] particles, int size)
		{
			int count = System.Math.Max(0, System.Math.Min(size, particles.Length));
			_particles = new Particle[count];
			System.Array.Copy(particles, _particles, count);
		}

		private ParticleSystem[] Systems(bool pWithChildren)
		{
			return pWithChildren ? _gameObject.CollectInChildren<ParticleSystem>(true) : new ParticleSystem[] { this };
		}
	}
}
