// Stand-in for Unity's physics, rendering, audio and particle components: state only. Physics is not
// simulated; the host sends OnTriggerEnter/Exit and OnCollisionStay/Exit as the engine would. A force
// changes the velocity as if it acted for one physics step, whenever it is added.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode { Force, Acceleration = 5 }

	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		public float mass = 1, maxAngularVelocity = 7;
		public bool isKinematic;

		public Vector3 position { get => transform.position; set => transform.position = value; }
		public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			if (!isKinematic) velocity += force * (Time.fixedDeltaTime / (mode == ForceMode.Force ? mass : 1));
		}

		public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
		{
			if (!isKinematic)
				angularVelocity = Vector3.ClampMagnitude(angularVelocity + rotation * torque * (Time.fixedDeltaTime / (mode == ForceMode.Force ? mass : 1)), maxAngularVelocity);
		}

		public void MovePosition(Vector3 p) => position = p;
		public void WakeUp() { }
	}

	public class Collider : Behaviour
	{
		public bool isTrigger;
	}

	public class BoxCollider : Collider { }
	public class Collision { }
	public class Animation : Behaviour { }

	public class Renderer : Behaviour
	{
		public Material material;
	}

	public class MeshRenderer : Renderer { }

	public class Material : Object
	{
		public Shader shader;
		Dictionary<int, float> floats = new Dictionary<int, float>();
		public Material(Shader shader) { this.shader = shader; }
		public void SetFloat(int id, float value) => floats[id] = value;
		public float GetFloat(int id) => floats.GetValueOrDefault(id);
	}

	// The shaders that exist are the ones the host has made.
	public class Shader : Object
	{
		static Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
		static List<string> properties = new List<string>();

		public Shader(string name) { this.name = name; shaders[name] = this; }
		public static Shader Find(string name) => shaders.GetValueOrDefault(name);

		public static int PropertyToID(string name)
		{
			if (!properties.Contains(name)) properties.Add(name);
			return properties.IndexOf(name);
		}
	}

	public class AudioClip : Object
	{
		public float length;

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, length = (float)lengthSamples / frequency };
		}
	}

	// Plays until stopped or until its clip's length has passed; lastOneShot is the last clip
	// PlayOneShot was given.
	public class AudioSource : Behaviour
	{
		public AudioClip clip, lastOneShot;
		public float volume = 1, pitch = 1;
		bool playing;
		float time, one_shot_time;

		public bool isPlaying => playing && clip != null || lastOneShot != null && one_shot_time < lastOneShot.length;
		public void Play() { playing = true; time = 0; }
		public void Stop() => playing = false;
		public void Pause() => playing = false;
		public void PlayOneShot(AudioClip c) { lastOneShot = c; one_shot_time = 0; }

		internal override void Tick(float dt)
		{
			one_shot_time += dt;
			if (playing && clip != null && (time += dt) >= clip.length) playing = false;
		}
	}

	// Stops by itself after its duration; on stopping it sends OnParticleSystemStopped to its object.
	public class ParticleSystem : Component
	{
		public float duration = 1;
		public bool isPlaying;
		float time;

		public void Play() { isPlaying = true; time = 0; }

		public void Stop()
		{
			if (!isPlaying) return;
			isPlaying = false;
			gameObject.SendMessage("OnParticleSystemStopped", SendMessageOptions.DontRequireReceiver);
		}

		internal override void Tick(float dt)
		{
			if (isPlaying && (time += dt) >= duration) Stop();
		}
	}
}
