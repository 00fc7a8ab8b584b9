// Stands in for the Unity engine, which these machines lack: the components the game's scripts
// call. Nothing is drawn and no sound is made; a played sound is printed instead.
namespace UnityEngine
{
	public class Material
	{
		public Color color;
	}

	public class Renderer : Component
	{
		public Material material = new Material();
	}

	public class Camera : Component
	{
		public Color backgroundColor;
	}

	public class AudioSource : Component
	{
		public bool isPlaying;

		/// <summary>
		/// The speaker's stand-in: prints "sound" and the object's name on standard output.
		/// </summary>
		public void Play()
		{
			isPlaying = true;
			System.Console.WriteLine("sound " + gameObject.name);
		}

		public void Stop()
		{
			isPlaying = false;
		}
	}

	public class Animation : Component
	{
		/// <summary>
		/// The clip last asked to play.
		/// </summary>
		public string clip;

		public void Play(string animation)
		{
			clip = animation;
		}
	}
}
