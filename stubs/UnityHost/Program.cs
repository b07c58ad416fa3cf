// The start: does the Unity player's part for the client scripts, headless. It builds the scene's objects, fills
// their inspector fields with blank objects, runs frames, prints what the screen would show (each Text that
// changes, and Debug.Log), and turns typed lines into clicks, toggles and [ContextMenu] calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program
{
	public static void Main(string[] args)
	{
		var host = new Host(Host.SceneTypes(Assembly.Load("Assembly-CSharp")));
		host.Load();
		Console.WriteLine("Type 'help' for what can be clicked now.");
		for (string line; !PlayerLoop.QuitRequested && (line = Console.ReadLine()) != null && line.Trim() != "quit";)
			host.Execute(line);
	}
}

public class Host
{
	const float FrameTime = 0.05f, MaxWait = 5;
	static readonly string[] Messages = { "Awake", "OnEnable", "Start", "Update", "OnDisable", "OnDestroy" };
	readonly Type[] sceneTypes;
	readonly Dictionary<Text, string> shown = new Dictionary<Text, string>();
	readonly GameObject root = new GameObject("Scene");

	/// <summary>The scene's components by class name.</summary>
	public readonly Dictionary<string, MonoBehaviour> Scene = new Dictionary<string, MonoBehaviour>(StringComparer.OrdinalIgnoreCase);

	public Host(IEnumerable<Type> sceneTypes) => this.sceneTypes = sceneTypes.ToArray();

	/// <summary>The scripts' scene components: the singletons, and the scripts with a [ContextMenu] item that no other script holds; of a class and its subclass, the subclass.</summary>
	public static IEnumerable<Type> SceneTypes(Assembly scripts)
	{
		var candidates = scripts.GetTypes().Where(t => typeof(MonoBehaviour).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters).ToList();
		var held = new HashSet<Type>(candidates.SelectMany(t => t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)).Select(f => f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType));
		var scene = candidates.Where(t => IsSingleton(t) || !held.Contains(t) && t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Any(m => m.IsDefined(typeof(ContextMenu)))).ToList();
		return scene.Where(t => !scene.Any(sub => sub != t && t.IsAssignableFrom(sub)));
	}

	static bool IsSingleton(Type type)
	{
		for (var t = type; t != null; t = t.BaseType)
			if (t.IsGenericType && (t.Name == "zfMonoBehaviourSingleton`1" || t.Name == "MonoBehaviourSingleton`1"))
				return true;
		return false;
	}

	/// <summary>Loads the scene: creates the objects and the main camera, fills the inspector fields, wakes everything and runs the first frames.</summary>
	public void Load()
	{
		root.SetActive(false);
		var camera = new GameObject("Main Camera", typeof(Camera), typeof(BitBenderGames.MobileTouchCamera)) { tag = "MainCamera" };
		camera.transform.SetParent(root.transform);
		foreach (var type in sceneTypes)
			Scene[type.Name] = (MonoBehaviour)NewChild(type.Name, root.transform, type);
		foreach (var component in Scene.Values.SelectMany(c => c.GetComponents<MonoBehaviour>()).ToList())
			Fill(component, 0);
		root.SetActive(true);
		RunFrames(MaxWait);
	}

	void Fill(Component component, int depth)
	{
		if (component.GetType().Assembly == typeof(GameObject).Assembly)
			return;
		for (var t = component.GetType(); t.Assembly == component.GetType().Assembly; t = t.BaseType)
			foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if ((field.IsPublic && !field.IsNotSerialized || field.IsDefined(typeof(SerializeField))) && field.GetValue(component) is null)
					field.SetValue(component, Blank(field.FieldType, field.Name, component.transform, depth));
	}

	/// <summary>What a loaded scene holds in an inspector field that nobody filled: a blank object, the scene's component of that type, an empty list or string.</summary>
	object Blank(Type type, string name, Transform parent, int depth)
	{
		var element = type.IsArray ? type.GetElementType() : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
		if (element != null)
			return type.IsArray ? Array.CreateInstance(element, 0) : Activator.CreateInstance(type);
		if (type == typeof(string))
			return "";
		if (type == typeof(GameObject))
			return NewChild(name, parent, null).gameObject;
		if (typeof(Component).IsAssignableFrom(type))
		{
			var inScene = Scene.Values.FirstOrDefault(type.IsInstanceOfType);
			if (inScene != null || type.IsAbstract || depth > 2)
				return inScene;
			var component = NewChild(name, parent, type);
			foreach (var script in component.GetComponents<MonoBehaviour>())
				Fill(script, depth + 1);
			return component;
		}
		return typeof(UnityEngine.Object).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(type) : null;
	}

	/// <summary>A blank object under the parent, carrying the component and what that component fetches from its own object.</summary>
	static Component NewChild(string name, Transform parent, Type type)
	{
		var go = new GameObject(name, typeof(RectTransform));
		go.transform.SetParent(parent, false);
		if (type == null || typeof(Transform).IsAssignableFrom(type))
			return go.transform;
		var component = go.AddComponent(type);
		foreach (var own in OwnComponents(type).Where(t => typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters))
			if (go.GetComponent(own) == null)
				go.AddComponent(own);
		return component;
	}

	/// <summary>The types that a script gets with GetComponent&lt;T&gt;() on itself or on its gameObject (found in its code, lambdas and iterators included).</summary>
	static IEnumerable<Type> OwnComponents(Type type)
	{
		var types = new List<Type>();
		for (var t = type; t.Assembly == type.Assembly; t = t.BaseType)
			types.Add(t);
		for (int k = 0; k < types.Count; k++)
			types.AddRange(types[k].GetNestedTypes(BindingFlags.NonPublic));
		foreach (var t in types)
			foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				var il = m.GetMethodBody()?.GetILAsByteArray() ?? new byte[0];
				for (int i = 1; i + 4 < il.Length; i++)
					if ((il[i] == 0x28 || il[i] == 0x6F) && Resolve(m, il, i + 1) is MethodInfo call && call.Name == "GetComponent" && call.IsGenericMethod
						&& call.DeclaringType.Assembly == typeof(GameObject).Assembly
						&& (il[i - 1] == 0x02 || i >= 6 && il[i - 6] == 0x02 && Resolve(m, il, i - 4) is MemberInfo self && (self.Name == "get_gameObject" || self.Name == "<>4__this")))
						yield return call.GetGenericArguments()[0];
			}
	}

	static MemberInfo Resolve(MethodInfo m, byte[] il, int at)
	{
		try
		{
			return m.Module.ResolveMember(BitConverter.ToInt32(il, at), m.DeclaringType.IsGenericType ? m.DeclaringType.GetGenericArguments() : null, m.IsGenericMethod ? m.GetGenericArguments() : null);
		}
		catch (ArgumentException)
		{
			return null;
		}
	}

	/// <summary>Runs frames until nothing waits any more (at most the given game seconds), then prints the texts that changed.</summary>
	public void RunFrames(float seconds)
	{
		PlayerLoop.RunUntilIdle(FrameTime, seconds);
		foreach (var text in UnityEngine.Object.FindObjectsOfType<Text>())
			if ((shown.TryGetValue(text, out var old) ? old : "") != text.text)
				Console.WriteLine(Path(text.transform) + ": " + (shown[text] = text.text));
	}

	string Path(Transform t) => t.parent == null || t.parent == root.transform ? t.gameObject.name : Path(t.parent) + "/" + t.gameObject.name;

	/// <summary>Carries out one typed line, then runs frames.</summary>
	public void Execute(string line)
	{
		var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		try
		{
			if (words.Length == 0 || words[0] == "wait")
			{
				RunFrames(words.Length > 1 ? float.Parse(words[1], CultureInfo.InvariantCulture) : MaxWait);
				return;
			}
			if (words[0] == "help" || words[0] == "list")
				List();
			else if (words[0] == "click" && words.Length == 2)
			{
				PlayerLoop.ReleaseMouseButton(0);
				Clickables()[int.Parse(words[1]) - 1].OnPointerClick(new PointerEventData(null));
			}
			else if (words[0] == "toggle" && words.Length >= 2)
			{
				var parts = words[1].Split('.');
				var toggle = (Toggle)Scene[parts[0]].GetType().GetField(parts[1], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(Scene[parts[0]]);
				toggle.isOn = !toggle.isOn;
				if (words.Length > 2)
					Call(Scene[parts[0]], words[2], new[] { toggle.isOn.ToString() });
			}
			else if (Scene.TryGetValue(words[0], out var component) && words.Length >= 2)
				Call(component, words[1], words.Skip(2).ToArray());
			else
				Console.WriteLine("Unknown line; type 'help'.");
		}
		catch (TargetInvocationException e)
		{
			Debug.LogException(e.InnerException);
		}
		catch (Exception e)
		{
			Console.WriteLine("Cannot do '" + line + "': " + e.Message);
		}
		RunFrames(MaxWait);
	}

	/// <summary>Calls a handler method (or a [ContextMenu] item) by name, converting the typed arguments to its parameters.</summary>
	static void Call(MonoBehaviour component, string name, string[] args)
	{
		var method = Handlers(component).FirstOrDefault(m => m.Name.Equals(name, StringComparison.OrdinalIgnoreCase) && m.GetParameters().Length == args.Length)
			?? component.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				.First(m => m.GetCustomAttributes<ContextMenu>().Any(c => c.menuItem.Equals(name, StringComparison.OrdinalIgnoreCase)));
		var values = method.GetParameters().Select((p, i) => Convert(args[i], p.ParameterType)).ToArray();
		method.Invoke(component, values);
	}

	static object Convert(string text, Type type)
	{
		if (type.IsEnum)
			return Enum.Parse(type, text, true);
		if (type == typeof(Guid))
			return Guid.Parse(text);
		return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
	}

	/// <summary>Public void methods of the scripts that take typed values: the handlers that a scene wires to buttons and toggles.</summary>
	static IEnumerable<MethodInfo> Handlers(MonoBehaviour component)
		=> component.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
			.Where(m => m.DeclaringType.Assembly == component.GetType().Assembly && !m.IsSpecialName && m.ReturnType == typeof(void) && !Messages.Contains(m.Name)
				&& m.GetParameters().All(p => p.ParameterType.IsPrimitive || p.ParameterType.IsEnum || p.ParameterType == typeof(string) || p.ParameterType == typeof(Guid)))
			.Concat(component.GetType().GetMethods(BindingFlags.Instance | BindingFlags.NonPublic).Where(m => m.IsDefined(typeof(ContextMenu))));

	static IPointerClickHandler[] Clickables()
		=> UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().OfType<IPointerClickHandler>().ToArray();

	/// <summary>Says what can be clicked now: the handlers of the active scene components, the clickable objects and the toggles.</summary>
	void List()
	{
		Console.WriteLine("<Component> <Method> [arguments]   click a button's handler or run a [ContextMenu] item:");
		foreach (var component in Scene.Values.Where(c => c.isActiveAndEnabled))
			Console.WriteLine("  " + component.GetType().Name + ": " + string.Join(", ", Handlers(component).Select(m =>
				m.Name + string.Concat(m.GetParameters().Select(p => " <" + p.ParameterType.Name + ">")) + (m.IsDefined(typeof(ContextMenu)) ? " [menu]" : ""))));
		var clickables = Clickables();
		Console.WriteLine("click <n>   click an object:");
		for (int i = 0; i < clickables.Length; i++)
			Console.WriteLine("  " + (i + 1) + " " + Path(((Component)clickables[i]).transform));
		Console.WriteLine("toggle <Component>.<Field> [<Method>]   switch a toggle (and call its handler with the new value):");
		foreach (var component in Scene.Values.Where(c => c.isActiveAndEnabled))
			foreach (var field in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Where(f => f.FieldType == typeof(Toggle)))
				if (field.GetValue(component) is Toggle toggle && toggle.isActiveAndEnabled)
					Console.WriteLine("  " + component.GetType().Name + "." + field.Name + (toggle.isOn ? " (on)" : " (off)"));
		Console.WriteLine("wait [seconds]   let time pass; quit   end");
	}
}
