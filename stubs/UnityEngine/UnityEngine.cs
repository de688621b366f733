/*
 * Stand-in for the Unity engine: a plain replacement of the few engine members that the game's
 * scripts call, so that they build and run outside the engine. The host (the example, the tests)
 * does the engine's part: it creates GameObjects and sends them Update and application messages.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

namespace UnityEngine {
	public static class Debug {
		/// <summary>
		/// Always true in this stub, unlike Unity, which gives false in a release build.
		/// </summary>
		public static bool isDebugBuild { get { return true; } }

		public static void Log( object message ) {
			Console.WriteLine( message );
		}
	}

	public static class Time {
		static readonly DateTime startTime = Process.GetCurrentProcess().StartTime;

		public static float realtimeSinceStartup {
			get { return ( float )( DateTime.Now - startTime ).TotalSeconds; }
		}
	}

	public static class Mathf {
		public static int Min( int a, int b ) {
			return Math.Min( a, b );
		}

		public static float InverseLerp( float a, float b, float value ) {
			return a == b ? 0f : Math.Clamp( ( value - a ) / ( b - a ), 0f, 1f );
		}
	}

	public struct Color {
		public float r, g, b, a;

		public Color( float r, float g, float b, float a = 1f ) {
			this.r = r; this.g = g; this.b = b; this.a = a;
		}

		public static Color red { get { return new Color( 1f, 0f, 0f ); } }
		public static Color white { get { return new Color( 1f, 1f, 1f ); } }

		public static Color Lerp( Color from, Color to, float t ) {
			t = Math.Clamp( t, 0f, 1f );
			return new Color( from.r + ( to.r - from.r ) * t, from.g + ( to.g - from.g ) * t, from.b + ( to.b - from.b ) * t, from.a + ( to.a - from.a ) * t );
		}

		public override string ToString() {
			return FormattableString.Invariant( $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})" );
		}
	}

	public class AnimationCurve {
		float timeStart, valueStart, timeEnd, valueEnd;

		public static AnimationCurve Linear( float timeStart, float valueStart, float timeEnd, float valueEnd ) {
			return new AnimationCurve { timeStart = timeStart, valueStart = valueStart, timeEnd = timeEnd, valueEnd = valueEnd };
		}

		public float Evaluate( float time ) {
			float t = Mathf.InverseLerp( timeStart, timeEnd, time );
			return valueStart + ( valueEnd - valueStart ) * t;
		}
	}

	public static class Application {
		/// <summary>
		/// Settable and starting at the working directory, unlike Unity, where this path is
		/// read-only and set for each platform.
		/// </summary>
		public static string persistentDataPath { get; set; } = Environment.CurrentDirectory;
		public static string streamingAssetsPath { get { return AppContext.BaseDirectory; } }
	}

	[AttributeUsage( AttributeTargets.Field )]
	public class SerializeField : Attribute {
	}

	[AttributeUsage( AttributeTargets.Field )]
	public class SpaceAttribute : Attribute {
	}

	public class Object {
		/// <summary>
		/// Clones a GameObject with its children and components; every field of a cloned component
		/// that referred into the original hierarchy is pointed at the clone.
		/// </summary>
		public static T Instantiate<T>( T original ) where T : Object {
			// Only a GameObject can be cloned in this stub; Unity also takes a component and
			// returns the matching component of the cloned object.
			var clones = new Dictionary<Object, Object>();
			var clone = Clone( original as GameObject, clones );
			foreach ( var copy in clones.Values ) {
				for ( var type = copy.GetType(); type != typeof( Object ); type = type.BaseType ) {
					foreach ( var field in type.GetFields( BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly ) ) {
						var value = field.GetValue( copy ) as Object;
						if ( value != null && clones.ContainsKey( value ) )
							field.SetValue( copy, clones[value] );
					}
				}
			}
			return clone as T;
		}

		static GameObject Clone( GameObject original, Dictionary<Object, Object> clones ) {
			var clone = new GameObject( original.name );
			clones[original] = clone;
			clone.components.Clear();
			foreach ( var component in original.components ) {
				var copy = component is Transform ? ( Component )Activator.CreateInstance( component.GetType() ) : ( Component )component.MemberwiseClone();
				copy.gameObject = clone;
				clone.components.Add( copy );
				clones[component] = copy;
			}
			foreach ( var child in original.transform.children )
				Clone( child.gameObject, clones ).transform.SetParent( clone.transform, false );
			return clone;
		}

		/// <summary>
		/// Detaches the object from its parent.
		/// </summary>
		public static void Destroy( Object obj ) {
			( obj as GameObject ).transform.SetParent( null, false );
		}
	}

	public class GameObject : Object {
		public string name;
		internal List<Component> components = new List<Component>();

		public GameObject( string name = "New Game Object" ) {
			this.name = name;
			AddComponent<Transform>();
		}

		public Transform transform { get { return GetComponent<Transform>(); } }

		/// <summary>
		/// A Transform added to the object replaces the one it had, as a RectTransform does.
		/// </summary>
		public T AddComponent<T>() where T : Component, new() {
			var component = new T();
			if ( component is Transform )
				components.RemoveAll( c => c is Transform );
			component.gameObject = this;
			components.Add( component );
			Call( component, "Awake", null );
			return component;
		}

		public T GetComponent<T>() where T : class {
			foreach ( var component in components )
				if ( component is T )
					return component as T;
			return null;
		}

		/// <summary>
		/// Calls the named method, private or not, on each component that has it.
		/// </summary>
		public void SendMessage( string methodName, object value = null ) {
			// A component without the method is skipped silently, whereas Unity by default logs an
			// error when no component receives the message.
			foreach ( var component in components.ToArray() )
				Call( component, methodName, value );
		}

		static void Call( Component component, string methodName, object value ) {
			var method = component.GetType().GetMethod( methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic );
			if ( method != null )
				method.Invoke( component, method.GetParameters().Length == 0 ? null : new[] { value } );
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }

		public T GetComponent<T>() where T : class {
			return gameObject.GetComponent<T>();
		}
	}

	public class MonoBehaviour : Component {
	}

	public class Transform : Component {
		Transform parent;
		internal List<Transform> children = new List<Transform>();

		public int childCount { get { return children.Count; } }

		public Transform GetChild( int index ) {
			return children[index];
		}

		/// <summary>
		/// worldPositionStays is ignored in this stub; in Unity it decides whether the world
		/// position is kept.
		/// </summary>
		public void SetParent( Transform parent, bool worldPositionStays ) {
			if ( this.parent != null )
				this.parent.children.Remove( this );
			this.parent = parent;
			if ( parent != null )
				parent.children.Add( this );
		}
	}

	public class RectTransform : Transform {
	}

	public class Sprite : Object {
	}
}

namespace UnityEngine.SceneManagement {
	public struct Scene {
		public string name { get; internal set; }
	}

	public static class SceneManager {
		static Scene activeScene;

		public static Scene GetActiveScene() {
			return activeScene;
		}

		public static void LoadScene( string sceneName ) {
			// The scene becomes active at once in this stub; in Unity, LoadScene finishes loading
			// in the next frame.
			activeScene = new Scene { name = sceneName };
		}
	}
}

namespace UnityEngine.UI {
	public class Image : MonoBehaviour {
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class Text : MonoBehaviour {
		public string text;
	}
}

namespace TMPro {
	public class TextMeshProUGUI : UnityEngine.MonoBehaviour {
		public string text;

		public void SetText( string format, float value ) {
			text = string.Format( System.Globalization.CultureInfo.InvariantCulture, format, value );
		}
	}
}
