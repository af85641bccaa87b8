// Stand-in for the Unity engine, which can't be had here: the engine types the scripts use, and the
// engine's part in running them (Awake, Start, Update, coroutines and awaits on the frame thread).
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	public class Object
	{
		public string name;

		/// <summary>
		/// Only a null reference tests false here, while Unity's Object also tests false once
		/// destroyed.
		/// </summary>
		public static implicit operator bool(Object o) => !ReferenceEquals(o, null);
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;

		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
	}

	public class MonoBehaviour : Component
	{
		internal bool started;

		public void StartCoroutine(IEnumerator routine)
		{
			if (Engine.Step(routine))
			{
				Engine.routines.Add(routine);
			}
		}
	}

	public class GameObject : Object
	{
		readonly List<Component> components = new List<Component>();

		public Transform transform { get; }
		public bool activeSelf { get; private set; } = true;

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T { gameObject = this, name = name };
			components.Add(component);
			Engine.Call(component, "Awake");
			return component;
		}

		public T GetComponent<T>() where T : Component => (T)components.Find(c => c is T);

		/// <summary>
		/// Only the flag is set, whereas Unity also calls OnEnable or OnDisable.
		/// </summary>
		public void SetActive(bool value) => activeSelf = value;

		internal List<Component> Components => new List<Component>(components);
	}

	public class Transform : Component
	{
		/// <summary>
		/// A plain field: setting it links nothing here, while Unity's parent setter re-parents the
		/// transform.
		/// </summary>
		public Transform parent;
		public Vector3 position;
		public Vector3 eulerAngles;

		/// <summary>
		/// Angles are just added and wrapped with %, so a negative sum stays negative. Unity turns
		/// through a quaternion and reports eulerAngles from 0 to 360.
		/// </summary>
		public void Rotate(float x, float y, float z) =>
			eulerAngles = new Vector3((eulerAngles.x + x) % 360, (eulerAngles.y + y) % 360, (eulerAngles.z + z) % 360);
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}
	}

	public class Light : Component
	{
		public float intensity = 1f;
	}

	public class Texture : Object { }

	public class Texture2D : Texture
	{
		byte[] data = new byte[0];

		/// <summary>
		/// Width and height are ignored here, unlike Unity.
		/// </summary>
		public Texture2D(int width, int height) { }

		/// <summary>
		/// The bytes are stored undecoded and true is always returned, while Unity's LoadImage
		/// decodes PNG or JPG data and returns false when it can't.
		/// </summary>
		public bool LoadImage(byte[] bytes)
		{
			data = bytes;
			return true;
		}

		// The engine's codecs are not rebuilt: each encoder gives its format's signature, then the texture's data.
		public byte[] EncodeToPNG() => Encode(0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A);
		public byte[] EncodeToJPG() => Encode(0xFF, 0xD8, 0xFF);
		public byte[] EncodeToEXR() => Encode(0x76, 0x2F, 0x31, 0x01);
		public byte[] EncodeToTGA() => Encode(0x00, 0x00, 0x02);

		byte[] Encode(params byte[] signature)
		{
			byte[] bytes = new byte[signature.Length + data.Length];
			signature.CopyTo(bytes, 0);
			data.CopyTo(bytes, signature.Length);
			return bytes;
		}
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
	}

	public static class Random
	{
		static readonly System.Random random = new System.Random();

		public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
	}

	public static class Mathf
	{
		public static bool Approximately(float a, float b) =>
			Math.Abs(a - b) <= 1e-6f * Math.Max(1f, Math.Max(Math.Abs(a), Math.Abs(b)));
	}

	public static class Debug
	{
		public static void Log(object message) => Console.Error.WriteLine(message);
		public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);
		public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
	}

	public static class Application
	{
		public static string dataPath;
		internal static bool quitting;

		public static void Quit() => quitting = true;
	}

	public class AsyncOperation
	{
		public virtual bool isDone { get; }
	}

	// The host's side of the engine: the frame loop that runs the scene's scripts.
	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<IEnumerator> routines = new List<IEnumerator>();
		static readonly FrameContext context = new FrameContext();

		// Plays frames for the given seconds, running input first on the frame thread; false once the application quit.
		public static bool Play(float seconds, Action input = null)
		{
			SynchronizationContext.SetSynchronizationContext(context);
			Application.quitting = false;
			if (input != null)
			{
				Guard(input);
			}
			Stopwatch clock = Stopwatch.StartNew();
			TimeSpan last = TimeSpan.Zero;
			while (!Application.quitting && clock.Elapsed.TotalSeconds < seconds)
			{
				Thread.Sleep(15);
				Time.deltaTime = (float)(clock.Elapsed - last).TotalSeconds;
				last = clock.Elapsed;
				Frame();
			}
			if (!Application.quitting)
			{
				return true;
			}
			objects.Clear();
			routines.Clear();
			while (context.posts.TryDequeue(out _)) { }
			return false;
		}

		static void Frame()
		{
			foreach (GameObject o in objects.ToArray())
			{
				foreach (Component c in o.Components)
				{
					if (c is MonoBehaviour m && !m.started)
					{
						m.started = true;
						Call(m, "Start");
					}
				}
			}
			foreach (GameObject o in objects.ToArray())
			{
				if (o.activeSelf)
				{
					o.Components.ForEach(c => Call(c, "Update"));
				}
			}
			foreach (IEnumerator routine in routines.ToArray())
			{
				bool running = false;
				Guard(() => running = Step(routine));
				if (!running)
				{
					routines.Remove(routine);
				}
			}
			for (int i = context.posts.Count; i > 0 && context.posts.TryDequeue(out var post); i--)
			{
				Guard(() => post.Key(post.Value));
			}
		}

		// A coroutine waits while its yielded operation isn't done; null waits one frame.
		internal static bool Step(IEnumerator routine) =>
			routine.Current is AsyncOperation op && !op.isDone || routine.MoveNext();

		internal static void Call(Component c, string method)
		{
			MethodInfo m = c is MonoBehaviour
				? c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null)
				: null;
			if (m != null)
			{
				Guard(() => m.Invoke(c, null));
			}
		}

		static void Guard(Action action)
		{
			try
			{
				action();
			}
			catch (Exception e)
			{
				Debug.LogError((e as TargetInvocationException)?.InnerException ?? e);
			}
		}

		class FrameContext : SynchronizationContext
		{
			public readonly ConcurrentQueue<KeyValuePair<SendOrPostCallback, object>> posts =
				new ConcurrentQueue<KeyValuePair<SendOrPostCallback, object>>();

			public override void Post(SendOrPostCallback d, object state) =>
				posts.Enqueue(new KeyValuePair<SendOrPostCallback, object>(d, state));
		}
	}
}
