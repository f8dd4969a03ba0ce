/*
 * What the scene builders share: objects made as a scene holds them, buttons each in its own place
 * on the screen, and a component's unset UI, view and asset fields filled with fresh child objects.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

public static class SceneKit
{
	static int buttons;

	/// <summary>A new scene: buttons are placed from the screen's corner again.</summary>
	public static void Begin() { buttons = 0; }

	public static T Add<T>(string name, Transform parent, Vector3 at = default(Vector3)) where T : Component { return (T)Add(typeof(T), name, parent, at); }

	public static Component Add(Type type, string name, Transform parent, Vector3 at = default(Vector3))
	{
		var go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.position = at;
		return type == typeof(Transform) ? go.transform : go.AddComponent(type);
	}

	/// <summary>The UI camera (orthographic, a unit a pixel, the screen's centre at the origin) and the UIManager on it.</summary>
	public static void AddUIManager(Transform parent)
	{
		var uiCamera = Add<Camera>("UICamera", parent, new Vector3(0, 0, -10));
		uiCamera.orthographic = true;
		uiCamera.orthographicSize = 384;
		uiCamera.gameObject.AddComponent<UIManager>().uiCamera = uiCamera;
	}

	/// <summary>A state of the UI, named after its type, with a layer as its view and its UI fields filled.</summary>
	public static T State<T>(UIStatesController states) where T : UIController { return (T)State(typeof(T), states); }

	public static UIController State(Type type, UIStatesController states)
	{
		var state = (UIController)Add(type, type.Name, states.transform);
		state.rootControler = states;
		state.view = state.gameObject.AddComponent<UILayer>();
		return Fill(state);
	}

	public static UIButton Button(string name, Transform parent, UIButtonView view)
	{
		var button = Add<UIButton>(name, parent);
		button.view = view;
		button.size = new Vector2(40, 40);
		button.position = new Vector3(buttons % 20 * 48 - 456, -340 + buttons++ / 20 * 48, 0);
		return button;
	}

	static readonly Type[] filled = { typeof(UIElement), typeof(UIButtonView), typeof(UITextRenderer), typeof(Renderer), typeof(MeshFilter), typeof(Animation), typeof(AudioSource), typeof(UnitAnimation), typeof(CreatureInfoBar), typeof(Sprite), typeof(Transform) };

	/// <summary>Fills the component's unset UI, view and asset fields with fresh child objects, as a scene holds them.</summary>
	public static T Fill<T>(T target) where T : Component
	{
		foreach (FieldInfo f in target.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			Type type = f.FieldType;
			if (type.IsArray && Asset(type.GetElementType()) && ((Array)f.GetValue(target)).Length == 0)
			{
				Array one = Array.CreateInstance(type.GetElementType(), 1);
				one.SetValue(NewAsset(type.GetElementType()), 0);
				f.SetValue(target, one);
			}
			if (f.GetValue(target) as Object != null) continue;
			if (Asset(type)) f.SetValue(target, NewAsset(type));
			else if (type == typeof(UIButton)) f.SetValue(target, Button(f.Name, target.transform, Add<UIButtonView>("View", target.transform)));
			else if (filled.Any(t => t.IsAssignableFrom(type)))
			{
				Component component = Add<Transform>(f.Name, target.transform);
				if (type != typeof(Transform)) component = (Component)component.gameObject.AddComponent(type == typeof(Renderer) ? typeof(MeshRenderer) : type);
				if (component is UIElement && component.GetComponent<Renderer>() == null) component.gameObject.AddComponent<MeshRenderer>();
				if (component is UIIndicator) { Add<UIView>("Off", component.transform); Add<UIView>("On", component.transform); }
				f.SetValue(target, component is Transform ? component : Fill(component));
			}
		}
		return target;
	}

	static bool Asset(Type type)
	{
		return type == typeof(AnimationClip) || type == typeof(AudioClip) || type == typeof(Material) || type == typeof(Texture) || type == typeof(Mesh);
	}

	static Object NewAsset(Type type)
	{
		return type == typeof(AudioClip) ? new AudioClip("clip", 0.2f) : (Object)Activator.CreateInstance(type);
	}
}
