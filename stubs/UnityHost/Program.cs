// The start: does the Unity player's part for the client scripts, headless. It builds the scene's objects, fills
// their inspector fields with blank objects, runs frames, prints what the screen would show (each scene object
// shown or hidden, each Text that changes or is shown again, and Debug.Log), and turns typed lines into clicks,
// toggles, [ContextMenu] calls, inspector values and opened push notifications. Its settings (--server, --device)
// make it one of two devices that share the stand-in game server's store file.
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
	/// <summary>
	/// Settings: <c>--server &lt;file&gt;</c>, the file that holds the stand-in game server's store (else it stays in memory);
	/// <c>--device &lt;name&gt;</c>, this device's id, which sign-in reads (else a new one).
	/// </summary>
	public static void Main(string[] args)
	{
		for (int i = 0; i + 1 < args.Length; i += 2)
			if (args[i] == "--server")
				GameServer.StoreFile = System.IO.Path.GetFullPath(args[i + 1]);
			else if (args[i] == "--device")
				PlayerPrefs.SetString("DeviceId", args[i + 1]);
		var host = Host.LoadScene();
		Console.WriteLine("Type 'help' for what can be clicked now.");
		for (string line; !PlayerLoop.QuitRequested && (line = Console.ReadLine()) != null && line.Trim() != "quit";)
			host.Execute(line);
	}
}

public class Host
{
	const float FrameTime = 0.05f, MaxWait = 5;
	const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
	static readonly string[] Messages = { "Awake", "OnEnable", "Start", "Update", "OnDisable", "OnDestroy" };
	readonly Type[] sceneTypes;
	readonly Dictionary<Text, string> shown = new Dictionary<Text, string>();
	/// <summary>The scene objects that the scripts showed or hid since the last print, each with the last value set; and each one's value last printed (hidden until shown, as a scene's panels are).</summary>
	readonly Dictionary<GameObject, bool> activeSet = new Dictionary<GameObject, bool>(), activePrinted = new Dictionary<GameObject, bool>();
	readonly GameObject root = new GameObject("Scene");
	/// <summary>Holds the blank prefabs: like assets, they are in no scene and only their clones run.</summary>
	readonly GameObject prefabs = new GameObject("Prefabs");

	/// <summary>The scene's components by class name.</summary>
	public readonly Dictionary<string, MonoBehaviour> Scene = new Dictionary<string, MonoBehaviour>(StringComparer.OrdinalIgnoreCase);

	public Host(IEnumerable<Type> sceneTypes) => this.sceneTypes = sceneTypes.ToArray();

	/// <summary>
	/// The scripts' scene components: the singletons, and the scripts that no other script holds and that stand in a scene for their
	/// own sake: those with a [ContextMenu] item, those that the code looks for in the scene (FindObjectsOfType), and start-up scripts
	/// (a Start that uses nothing of its own object). Of a class and its subclass, the subclass.
	/// </summary>
	public static IEnumerable<Type> SceneTypes(Assembly scripts)
	{
		var candidates = Scripts(scripts);
		var held = new HashSet<Type>(candidates.SelectMany(t => t.GetFields(Members)).Select(f => f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType));
		bool startsItself(Type t) => t.GetMethod("Start", Members) != null && !Fetches(t).Any(f => f.self);
		var scene = candidates.Where(t => IsSingleton(t) || !held.Contains(t) && (t.GetMethods(Members).Any(m => m.IsDefined(typeof(ContextMenu)))
			|| startsItself(t) || sought.Any(s => s.IsAssignableFrom(t)))).ToList();
		return scene.Where(t => !scene.Any(sub => sub != t && t.IsAssignableFrom(sub)));
	}

	/// <summary>The concrete script classes of the assembly, each read by <see cref="Fetches"/> (which also fills what other classes fetch, the sought types and the prefabs' parts).</summary>
	static List<Type> Scripts(Assembly assembly)
	{
		var scripts = assembly.GetTypes().Where(t => typeof(MonoBehaviour).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters).ToList();
		scripts.ForEach(t => Fetches(t));
		return scripts;
	}

	/// <summary>A subclass of the framework's MonoBehaviourSingleton&lt;T&gt; (zfMonoBehaviourSingleton&lt;T&gt; is one).</summary>
	static bool IsSingleton(Type type)
	{
		for (var t = type; t != null; t = t.BaseType)
			if (t.IsGenericType && t.Name == "MonoBehaviourSingleton`1")
				return true;
		return false;
	}

	/// <summary>
	/// The game's scene, loaded, as the start and the tests use it; with what the code reads of it and no blank object gives: the cult
	/// of each cult track (in the order fire, water, earth, air in which CultsManager reads them), a miracle's owner slots (one per copy of
	/// the miracle: one of miracles 0 to 3, three of the others, as GameContentCreator lays them out) and the level entries of the upgrade tracks.
	/// </summary>
	public static Host LoadScene()
	{
		var host = new Host(SceneTypes(typeof(MessageManager).Assembly));
		host.Load();
		var tracks = (CultDataHolder[])Field(CultsManager._, "cultDataHolders");
		for (int i = 0; i < tracks.Length; i++)
			typeof(CultDataHolder).GetField("CultType", Members).SetValue(tracks[i], garvoVo.Logic.TXM.Model.RessourceType.CultFire + i);
		var miracles = (MiracleDataHolder[])Field(MiraclesManager._, "miracleDataHolders");
		for (int i = 0; i < miracles.Length; i++)
			for (int copy = 0; copy < (i < 4 ? 1 : 3); copy++)
			{
				((List<Image>)Field(miracles[i], "OwnerImages")).Add((Image)NewChild("OwnerImages" + copy, miracles[i].transform, typeof(Image), Type.EmptyTypes));
				((List<GameObject>)Field(miracles[i], "BlockedGameObjects")).Add(NewChild("BlockedGameObjects" + copy, miracles[i].transform, null, Type.EmptyTypes).gameObject);
			}
		// The upgrade tracks' prefabs hold one entry a level under their second child, which RaceScreenUpgradeDataHolder.Upgraded walks to.
		foreach (var track in host.prefabs.GetComponentsInChildren<RaceScreenUpgradeDataHolder>(true))
			for (var levels = NewChild("Levels", track.transform, null, Type.EmptyTypes); levels.transform.childCount < 5;)
				NewChild("Level" + levels.transform.childCount, levels.transform, null, Type.EmptyTypes);
		return host;
	}

	/// <summary>Loads the scene: creates the objects and the main camera, fills the inspector fields, wakes everything and runs the first frames.</summary>
	public void Load()
	{
		root.SetActive(false);
		prefabs.SetActive(false);
		var camera = new GameObject("Main Camera", typeof(Camera), typeof(BitBenderGames.MobileTouchCamera)) { tag = "MainCamera" };
		camera.transform.SetParent(root.transform);
		var scripts = Scripts(sceneTypes.First().Assembly);
		foreach (var type in sceneTypes)
			Scene[type.Name] = (MonoBehaviour)NewChild(type.Name, root.transform, type, Type.EmptyTypes);
		// A holder whose class names an interface of components (AIHolderBase<IAIObject<..>, ..>) keeps those components below it.
		foreach (var holder in Scene.Values.ToList())
			for (var t = holder.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (var held in t.GetGenericArguments().Where(a => a.IsInterface))
					foreach (var type in scripts.Where(s => held.IsAssignableFrom(s) && !Scene.ContainsKey(s.Name)))
						NewChild(type.Name, holder.transform, type, Type.EmptyTypes);
		foreach (var component in root.GetComponentsInChildren<MonoBehaviour>(true))
			Fill(component, 0);
		GameObject.ActiveSet += (go, active) => { if (Top(go.transform) == null) activeSet.Remove(go); else activeSet[go] = active; };
		root.SetActive(true);
		RunFrames(MaxWait);
	}

	void Fill(Component component, int depth)
	{
		if (component.GetType().Assembly == typeof(GameObject).Assembly)
			return;
		var fetched = Fetches(component.GetType());
		for (var t = component.GetType(); t.Assembly == component.GetType().Assembly; t = t.BaseType)
			foreach (var field in t.GetFields(Members | BindingFlags.DeclaredOnly))
				if ((field.IsPublic && !field.IsNotSerialized || field.IsDefined(typeof(SerializeField))) && field.GetValue(component) is null)
				{
					var uses = fetched.Where(f => f.field != null && f.field.MetadataToken == field.MetadataToken && f.field.Module == field.Module).ToList();
					bool prefab = prefabParts.TryGetValue((field.Module, field.MetadataToken), out var parts) | field.Name.EndsWith("Prefab");
					var carried = uses.Where(f => f.component != null).Select(f => f.component).Concat(parts ?? Enumerable.Empty<Type>());
					if (!field.FieldType.IsArray)
						field.SetValue(component, Blank(field.FieldType, field.Name, prefab ? prefabs.transform : component.transform, depth, carried));
					else
					{
						// As many elements as the code reaches by a fixed index, or as the scene holds where it reaches them by a variable.
						var element = field.FieldType.GetElementType();
						var array = Array.CreateInstance(element, uses.Select(f => f.index + 1).Append(Elements.GetValueOrDefault(t.Name + "." + field.Name)).Max());
						for (int i = 0; i < array.Length; i++)
							array.SetValue(element.Assembly == t.Assembly && element.IsDefined(typeof(SerializableAttribute), false) ? Entry(element, i, field.Name + i, component.transform, depth)
								: Blank(element, field.Name + i, component.transform, depth, carried), i);
						field.SetValue(component, array);
					}
				}
	}

	/// <summary>
	/// The elements of the arrays that the code reaches only by a variable, as the game's scene holds them: one per power action, exchange
	/// and miracle that GameContentCreator lays out, per player seat (five), per terraform colour, per step of a cult track (0 to 10),
	/// per priest slot of a track, per marker on a step (one a player), the three bridge and three shovel icons of a player's row, and
	/// one faction button per faction.
	/// </summary>
	static readonly Dictionary<string, int> Elements = new Dictionary<string, int>
	{
		["PowerActionsManager.powerActionDatas"] = 6, ["ExchangesManager.exchangeActionDatas"] = 8, ["MiraclesManager.miracleDataHolders"] = 12,
		["PlayerInfosManager.playerInfos"] = 5, ["PlayersManager.playerDataHolders"] = 5, ["ScoresManager.Rows"] = 5, ["TXMRunningGame.Players"] = 5, ["PlayersManager.factionButtons"] = 20,
		["LeftSideTerraformManager.terraformButtons"] = 7, ["RaceViewManager.terraformButtons"] = 7, ["TerraformViewManager.ColorButtons"] = 7,
		["CultDataHolder.CultFields"] = 11, ["CultDataHolder.PlacedPriests"] = 4, ["CultFieldData.MeepleSlots"] = 5, ["PlayerInfo.Bridges"] = 3, ["PlayerInfo.Terraform"] = 3,
		["SmallProfileManager.RankImages"] = 5, // the small profile's rank images, one a place from the best
	};

	/// <summary>The i-th entry of an array of a script's [Serializable] class (a FactionButton): the i-th value of its enum field and blank objects in the others.</summary>
	object Entry(Type type, int i, string name, Transform parent, int depth)
	{
		var entry = Activator.CreateInstance(type);
		foreach (var f in type.GetFields())
			f.SetValue(entry, f.FieldType.IsEnum ? Enum.GetValues(f.FieldType).GetValue(i) : Blank(f.FieldType, name, parent, depth, Enumerable.Empty<Type>()));
		return entry;
	}

	/// <summary>What a loaded scene holds in an inspector field that nobody filled: a blank object (carrying what the scripts get from it; of an abstract script class, its one subclass), the scene's component of that type, an empty list or string.</summary>
	object Blank(Type type, string name, Transform parent, int depth, IEnumerable<Type> carried)
	{
		if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			return Activator.CreateInstance(type);
		if (type == typeof(string))
			return "";
		if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
		{
			var inScene = Scene.Values.FirstOrDefault(type.IsInstanceOfType);
			var concrete = type.IsAbstract ? type.Assembly.GetTypes().Where(t => !t.IsAbstract && type.IsAssignableFrom(t)).ToList() : new List<Type> { type };
			if (inScene != null || concrete.Count != 1 || depth > 2)
				return inScene;
			type = concrete[0];
			var component = NewChild(name, parent, type == typeof(GameObject) ? null : type, carried);
			foreach (var script in component.GetComponents<MonoBehaviour>())
				Fill(script, depth + 1);
			return type == typeof(GameObject) ? component.gameObject : (object)component;
		}
		return typeof(UnityEngine.Object).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(type) : null;
	}

	/// <summary>A blank object under the parent, carrying the component, what that component gets from its own object, and the given components.</summary>
	static Component NewChild(string name, Transform parent, Type type, IEnumerable<Type> carried)
	{
		var go = new GameObject(name, typeof(RectTransform));
		go.transform.SetParent(parent, false);
		var component = type == null || typeof(Transform).IsAssignableFrom(type) ? go.transform : go.AddComponent(type);
		var parts = (type == null ? Enumerable.Empty<Type>() : Own(type)).Concat(carried).ToList();
		for (int i = 0; i < parts.Count; i++)
			if (typeof(Component).IsAssignableFrom(parts[i]) && !parts[i].IsAbstract && !parts[i].ContainsGenericParameters && go.GetComponent(parts[i]) == null)
			{
				go.AddComponent(parts[i]);
				parts.AddRange(Own(parts[i]));
			}
		return component;
	}

	/// <summary>What a script gets from its own object.</summary>
	static IEnumerable<Type> Own(Type type)
		=> type.Assembly == typeof(GameObject).Assembly ? Enumerable.Empty<Type>() : Fetches(type).Where(f => f.self).Select(f => f.component);

	static readonly Dictionary<Type, List<(bool self, FieldInfo field, Type component, int index)>> fetches = new Dictionary<Type, List<(bool, FieldInfo, Type, int)>>();
	static readonly Dictionary<(Module, int), HashSet<Type>> prefabParts = new Dictionary<(Module, int), HashSet<Type>>();
	static readonly HashSet<Type> sought = new HashSet<Type>();

	/// <summary>
	/// Read from a script's code (lambdas and iterators included): the components it gets with GetComponent&lt;T&gt;() from its own
	/// object (self), from the object in one of its fields, or from another object (neither: one it spawned or was handed); and the
	/// fixed indexes it reads its array fields at (component null). What it gets from a singleton (X._ or X.Instance), or from that
	/// singleton's field, goes to X's list; what it looks for in the scene (FindObjectsOfType) to <see cref="sought"/>. A prefab (a GameObject field of another script, read directly or
	/// through a getter by a method that spawns or instantiates) gets the components that such a method gets from other objects (prefabParts).
	/// </summary>
	static List<(bool self, FieldInfo field, Type component, int index)> Fetches(Type type)
	{
		if (fetches.TryGetValue(type, out var found))
			return found;
		found = fetches[type] = new List<(bool, FieldInfo, Type, int)>();
		var spawnedInto = new List<(List<FieldInfo> prefabs, FieldInfo field)>();
		var types = new List<Type>();
		for (var t = type; t.Assembly == type.Assembly; t = t.BaseType)
			types.Add(t);
		for (int k = 0; k < types.Count; k++)
			types.AddRange(types[k].GetNestedTypes(BindingFlags.NonPublic));
		foreach (var m in types.SelectMany(t => t.GetMethods(Members | BindingFlags.Static | BindingFlags.DeclaredOnly)))
		{
			var il = m.GetMethodBody()?.GetILAsByteArray() ?? new byte[0];
			var prefabs = new List<FieldInfo>();
			var parts = new List<Type>();
			bool spawns = false;
			for (int i = 1; i + 6 < il.Length; i++)
			{
				// ldfld, stfld, call, callvirt: the member that the token after the opcode names.
				bool isCall = il[i] == 0x28 || il[i] == 0x6F;
				var member = isCall || il[i] == 0x7B || il[i] == 0x7D ? Resolve(m, il, i + 1) : null;
				if (member == null)
					continue;
				if (il[i] != 0x7D && !types.Contains(member.DeclaringType) && member.DeclaringType?.Assembly == type.Assembly
					&& ((member as FieldInfo)?.FieldType == typeof(GameObject) || (member as MethodInfo)?.ReturnType == typeof(GameObject)))
					prefabs.AddRange(member is MethodInfo getter ? FieldsRead(getter) : new[] { (FieldInfo)member });
				else if (isCall && member is MethodInfo spawn && (spawn.Name == "spawn" || spawn.Name == "Instantiate"))
					spawns = true;
				else if (il[i] == 0x7D && spawns && member is FieldInfo into && into.FieldType == typeof(GameObject))
					spawnedInto.Add((prefabs, into));
				else if (il[i] == 0x7B && (il[i + 5] >= 0x16 && il[i + 5] <= 0x1E || il[i + 5] == 0x1F) && member is FieldInfo array && array.FieldType.IsArray)
					found.Add((false, array, null, il[i + 5] == 0x1F ? il[i + 6] : il[i + 5] - 0x16));
				else if (isCall && member is MethodInfo find && find.Name.StartsWith("FindObject") && find.IsGenericMethod)
					sought.Add(find.GetGenericArguments()[0]);
				else if (isCall && member is MethodInfo call && (call.Name == "GetComponent" || call.Name == "GetComponentInChildren" && il[i - 2] == 0x9A) && call.IsGenericMethod && call.DeclaringType.Assembly == typeof(GameObject).Assembly)
				{
					// Walks back over the receiver (this or a singleton, its fields, .gameObject, .transform) to ldarg.0 or the singleton.
					FieldInfo field = null;
					Type singleton = null;
					int at = il[i - 1] == 0x16 || il[i - 1] == 0x17 ? i - 1 : i; // past GetComponentInChildren's includeInactive
					// Or an element of an array field (this.field[index]; of GetComponentInChildren, only that): the array read nearest before it.
					for (int back = at - 6; il[at - 1] == 0x9A && back > at - 16 && back > 0; back--)
						if (il[back] == 0x7B && il[back - 1] == 0x02 && Resolve(m, il, back + 1) is FieldInfo elements && elements.FieldType.IsArray)
						{
							field = elements;
							at = back;
							break;
						}
					for (int steps = 0; steps < 4 && il[at - 1] != 0x02 && at >= 5 && (il[at - 5] == 0x7B || il[at - 5] == 0x28 || il[at - 5] == 0x6F); steps++, at -= 5)
					{
						var step = Resolve(m, il, at - 4);
						if (step is FieldInfo f && f.Name != "<>4__this")
							field = f;
						else if (step is MethodInfo getter && getter.IsStatic && (getter.Name == "get__" || getter.Name == "get_Instance"))
						{
							singleton = getter.ReturnType;
							break;
						}
						else if (step == null || step is MethodInfo get && get.Name != "get_gameObject" && get.Name != "get_transform")
							break;
					}
					bool fromThis = il[at - 1] == 0x02;
					var got = call.GetGenericArguments()[0];
					if (singleton != null)
						Fetches(singleton).Add((field == null, field, got, -1));
					else
					{
						found.Add((fromThis && field == null, fromThis ? field : null, got, -1));
						if (!fromThis)
							parts.Add(got);
					}
				}
			}
			foreach (var prefab in spawns ? prefabs : new List<FieldInfo>())
			{
				prefabParts.TryAdd((prefab.Module, prefab.MetadataToken), new HashSet<Type>());
				prefabParts[(prefab.Module, prefab.MetadataToken)].UnionWith(parts);
			}
		}
		// A clone kept in a field also carries what the script gets from that field.
		foreach (var (prefabList, into) in spawnedInto)
			foreach (var prefab in prefabList)
				prefabParts[(prefab.Module, prefab.MetadataToken)].UnionWith(found.Where(f => f.field == into && f.component != null).Select(f => f.component));
		return found;
	}

	/// <summary>The GameObject fields that a getter returns (reads).</summary>
	static IEnumerable<FieldInfo> FieldsRead(MethodInfo getter)
	{
		var il = getter.GetMethodBody()?.GetILAsByteArray() ?? new byte[0];
		for (int i = 0; i + 4 < il.Length; i++)
			if (il[i] == 0x7B && Resolve(getter, il, i + 1) is FieldInfo field && field.FieldType == typeof(GameObject))
				yield return field;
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

	/// <summary>Runs frames until nothing waits any more (at most the given game seconds) and the game's queues are idle, then prints the texts that changed.</summary>
	public void RunFrames(float seconds)
	{
		PlayerLoop.RunUntilIdle(FrameTime, seconds);
		while (!MessageManager._.AreQueuesEmpty())
			PlayerLoop.RunUntilIdle(FrameTime, 0);
		// Each scene object that the scripts showed or hid (not a pooled clone as it is taken or put back); a text is printed again when an object of its scene component is shown, as a question asked again waits there.
		var opened = new List<Transform>();
		foreach (var (go, active) in activeSet.Where(s => s.Key != null && Top(s.Key.transform) != null && activePrinted.GetValueOrDefault(s.Key) != s.Value))
		{
			Console.WriteLine(Path(go.transform) + ((activePrinted[go] = active) ? " shown" : " hidden"));
			if (active)
				opened.Add(Top(go.transform));
		}
		activeSet.Clear();
		foreach (var text in UnityEngine.Object.FindObjectsOfType<Text>())
			if ((shown.TryGetValue(text, out var old) ? old : "") != text.text || opened.Contains(Top(text.transform)))
				Console.WriteLine(Path(text.transform) + ": " + (shown[text] = text.text));
	}

	/// <summary>The object of the scene component (the child of the scene's root) that holds t, or null for an object out of the scene.</summary>
	Transform Top(Transform t) => t == null || t.parent == root.transform ? t : Top(t.parent);

	string Path(Transform t) => t.parent == null || t.parent == root.transform ? t.gameObject.name : Path(t.parent) + "/" + t.gameObject.name;

	/// <summary>Carries out one typed line (a '#' and what follows it is a comment), then runs frames.</summary>
	public void Execute(string line)
	{
		var words = line.Split('#')[0].Split(' ', StringSplitOptions.RemoveEmptyEntries);
		try
		{
			if (words.Length == 0 || words[0] == "wait")
			{
				var seconds = words.Length > 1 ? float.Parse(words[1], CultureInfo.InvariantCulture) : MaxWait;
				GameServer.Call(() => GameServer.ClockAdvance += TimeSpan.FromSeconds(seconds)); // the time passes on the stand-in server's clock too
				RunFrames(seconds);
				return;
			}
			if (words[0] == "help" || words[0] == "list")
				List(words.Length > 1 ? words[1] : null);
			else if (words[0] == "click" && (words.Length == 2 || words.Length == 3))
			{
				// The n-th clickable object of the list, or of those at a path or below it (the rows of a list, the scrolls on offer).
				PlayerLoop.ReleaseMouseButton(0);
				var clickables = Clickables();
				var (target, handler) = int.TryParse(words[1], out int n) ? clickables[n - 1]
					: clickables.Where(c => (Path(c.target.transform) + "/").StartsWith(words[1] + "/")).ElementAt(words.Length == 3 ? int.Parse(words[2]) - 1 : 0);
				handler.Invoke(target, handler.GetParameters().Length == 0 ? null : new object[] { new PointerEventData() });
			}
			else if (words[0] == "toggle" && words.Length >= 2)
			{
				var parts = words[1].Split('.');
				var toggle = (Toggle)Field(Scene[parts[0]], parts[1]);
				toggle.isOn = !toggle.isOn;
				if (words.Length > 2)
					Call(Scene[parts[0]], words[2], new[] { toggle.isOn.ToString() });
			}
			else if (words[0] == "set" && words.Length == 3)
			{
				// An inspector field of a scene component, or of a component below one (UctAIObject under AIHolder).
				var parts = words[1].Split('.');
				var target = Scene.GetValueOrDefault(parts[0]) ?? root.GetComponentsInChildren<MonoBehaviour>(true).First(c => c.GetType().Name.Equals(parts[0], StringComparison.OrdinalIgnoreCase));
				var field = target.GetType().GetField(parts[1], Members);
				field.SetValue(target, Convert(words[2], field.FieldType));
			}
			else if (words[0] == "push" && words.Length <= 2)
			{
				// For no game, for a game's id, or for the held game of a number's place in help's list.
				var id = words.Length == 1 ? Guid.Empty.ToString() : int.TryParse(words[1], out int held) ? GameHolder._.Games.Keys.ElementAt(held - 1).ToString() : words[1];
				OneSignal.builder.notificationOpenedDelegate(new OSNotificationOpenedResult { notification = new OSNotification { payload = new OSNotificationPayload
					{ additionalData = new Dictionary<string, object> { ["Id"] = id } } } });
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

	/// <summary>The value of an object's field, private ones too.</summary>
	static object Field(object target, string name) => target.GetType().GetField(name, Members).GetValue(target);

	/// <summary>Calls a handler method (or a [ContextMenu] method; the scripts name each after its item) by name, converting the typed arguments to its parameters.</summary>
	static void Call(MonoBehaviour component, string name, string[] args)
	{
		var method = Handlers(component).First(m => m.Name.Equals(name, StringComparison.OrdinalIgnoreCase) && m.GetParameters().Length == args.Length);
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

	/// <summary>The active objects that take a click, with the method a click calls: an IPointerClickHandler, or the OnClick or Clicked handler that a scene wires to the object's button.</summary>
	static List<(MonoBehaviour target, MethodInfo handler)> Clickables()
		=> UnityEngine.Object.FindObjectsOfType<MonoBehaviour>()
			.Select(m => (m, m is IPointerClickHandler ? typeof(IPointerClickHandler).GetMethod("OnPointerClick") : m.GetType().GetMethod("OnClick", Type.EmptyTypes) ?? m.GetType().GetMethod("Clicked", Type.EmptyTypes)))
			.Where(c => c.Item2 != null).ToList();

	/// <summary>Says what can be clicked now: the handlers of the active scene components, the clickable objects and the toggles.</summary>
	void List(string only)
	{
		if (only != null)
		{
			foreach (var m in Handlers(Scene[only]))
				Console.WriteLine("  " + only + " " + m.Name + string.Concat(m.GetParameters().Select(p => " <" + p.ParameterType.Name + ">")) + (m.IsDefined(typeof(ContextMenu)) ? "   [ContextMenu]" : ""));
			return;
		}
		Console.WriteLine("<Component> <Method> [arguments]   click a button's handler or run a [ContextMenu] item (help <Component> for the arguments):");
		foreach (var component in Scene.Values.Where(c => c.isActiveAndEnabled))
		{
			var names = Handlers(component).Select(m => m.Name).Distinct().ToList();
			if (names.Count > 0)
				Console.WriteLine("  " + component.GetType().Name + ": " + string.Join(", ", names.Take(12)) + (names.Count > 12 ? ", ... (" + (names.Count - 12) + " more)" : ""));
		}
		var clickables = Clickables();
		Console.WriteLine("click <n> (or click <path> [<n>])   click an object (or the n-th at or below that path):");
		for (int i = 0; i < clickables.Count; i++)
			Console.WriteLine("  " + (i + 1) + " " + Path(clickables[i].target.transform));
		Console.WriteLine("toggle <Component>.<Field> [<Method>]   switch a toggle (and call its handler with the new value):");
		foreach (var component in Scene.Values.Where(c => c.isActiveAndEnabled))
			foreach (var field in component.GetType().GetFields(Members).Where(f => f.FieldType == typeof(Toggle)))
				if (field.GetValue(component) is Toggle toggle && toggle.isActiveAndEnabled)
					Console.WriteLine("  " + component.GetType().Name + "." + field.Name + (toggle.isOn ? " (on)" : " (off)"));
		Console.WriteLine("set <Component>.<Field> <value>   set a scene component's inspector field, e.g. set AIHolder.SelectedAI 2 (the AI objects: "
			+ string.Join(", ", AIHolder._.AIObjects().Select((ai, i) => i + " " + ai.GetType().Name)) + ")");
		Console.WriteLine("push [<gameId> | <n>]   open a push notification for that game, or the n-th held game (held: " + string.Join(", ", GameHolder._.Games.Keys) + ") or for none");
		Console.WriteLine("wait [seconds]   let time pass; quit   end");
	}
}
