// The player's means, typed one a line: the host turns each command into the input Unity would pass on,
// runs the frames until the game has answered, and tells what the player sees.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Holds the host's state across commands. `touching` lasts for the whole run. `output` and
/// `missed` are reset by each `Do`. `heard` and `opened` count what earlier `show` commands have
/// already reported.
/// </summary>
public static class Player
{
	/// <summary>
	/// One simulated frame of game time. `Step` advances by this amount, and `Run` and `Settle`
	/// measure time in multiples of it, so 1 s is 30 steps.
	/// </summary>
	const float Frame = 1f / 30f;
	/// <summary>
	/// Ordered (trigger, other collider) pairs that overlapped after the last `Step`. `Triggers`
	/// compares each frame's pairs with this set, so enter and exit messages go out only when a
	/// pair changes.
	/// </summary>
	static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
	static StringBuilder output;
	/// <summary>
	/// Set when a command names nothing reachable or lacks its number. `Do` then skips `Settle`, so
	/// a failed command uses no game time beyond what it already ran.
	/// </summary>
	static bool missed;
	/// <summary>
	/// How many played clips and opened links `Show` has already reported. The next `show` skips
	/// that many, so each is reported once.
	/// </summary>
	static int heard, opened;

	const string Help = @"Commands:
  click NAME [N]        click an object (button, card, die, location...); N picks the N-th of several with that name
  hold NAME [N] [SECS]  press and hold (long press, default 1 s)
  drag NAME [N] DX      press, drag sideways by DX pixels, release
  scroll DY             turn the mouse wheel by DY for one frame (zooms the map)
  key KEY               press a key (F5 saves, F9 loads; any KeyCode name)
  type NAME TEXT        type TEXT into an input field
  set NAME VALUE        set a slider (number), toggle (on/off) or dropdown (option text or number)
  wait SECS             let time pass
  show                  print what the player sees now
  help                  this list";

	/// <summary>
	/// The first word picks the command and the rest is passed on. `help`, `show`, `wait` and
	/// unknown words return at once, while the other commands fall through to `Settle` unless
	/// `missed` was set. An exception thrown while the game runs becomes a line of output,
	/// preferring its inner exception when there is one.
	/// </summary>
	public static string Do(string command)
	{
		output = new StringBuilder();
		missed = false;
		var words = command.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		// Blank lines and lines beginning with `#` produce no output and no frames.
		if (words.Length == 0 || words[0].StartsWith("#")) return "";
		string rest = string.Join(" ", words.Skip(1));
		try
		{
			switch (words[0].ToLowerInvariant())
			{
				case "help": Say(Help); return output.ToString();
				case "show": Show(); return output.ToString();
				case "click": Press(rest, 0f, 0f); break;
				// A single trailing number is read as SECS. So `hold Card 2` holds the first Card
				// for 2 s, and picking the N-th needs both numbers, as in `hold Card 2 1`.
				case "hold": { var (r, secs) = Number(rest, 1f); Press(r, secs, 0f); break; }
				// `Press` drags only when `dx` is nonzero. So `drag NAME 0` becomes a 0.2 s press
				// that ends in a click.
				case "drag": { var (r, dx) = Number(rest, float.NaN); if (float.IsNaN(dx)) { missed = true; Say("drag needs a distance: drag NAME DX"); } else Press(r, 0.2f, dx); break; }
				case "scroll":
					{
						var (_, dy) = Number(rest, float.NaN);
						if (float.IsNaN(dy)) { missed = true; Say("scroll needs the wheel's delta: scroll DY"); break; }
						// The wheel delta lasts exactly one frame and is cleared afterwards, so
						// later frames don't keep zooming.
						Input.mouseScrollDelta = new Vector2(0f, dy);
						Step();
						Input.mouseScrollDelta = Vector2.zero;
						break;
					}
				case "key":
					// The match is case-insensitive. The key is down for the one `Step` that
					// follows.
					if (Enum.TryParse(rest, true, out KeyCode key)) { Input.SetKeyDown(key); Step(); }
					else { missed = true; Say("No key named " + rest); }
					break;
				case "type": Enter(rest, true); break;
				case "set": Enter(rest, false); break;
				// Time passes exactly SECS and `Settle` is not run, so animations may still be
				// playing.
				case "wait": { var (_, secs) = Number(rest, 1f); Run(secs); return output.ToString(); }
				default: Say("Unknown command: " + words[0] + " (help lists the commands)"); return output.ToString();
			}
			if (!missed) Settle();
		}
		catch (Exception e)
		{
			Say("The game failed: " + (e.InnerException ?? e));
		}
		return output.ToString();
	}

	static void Say(string s) => output.AppendLine(s);

	// "NAME ... 2.5" -> ("NAME ...", 2.5)
	static (string, float) Number(string s, float fallback)
	{
		// Splits off the last space-separated word if it parses as an invariant-culture float. For
		// example, "Card 2 -40" gives ("Card 2", -40), and "3" gives ("", 3). If the last word is
		// not a number, the whole string is kept and the fallback is returned.
		int i = s.LastIndexOf(' ');
		return float.TryParse(i < 0 ? s : s.Substring(i + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out float f)
			? (i < 0 ? "" : s.Substring(0, i), f) : (s, fallback);
	}

	// Active objects in the order of the hierarchy.
	static IEnumerable<GameObject> Objects()
	{
		return UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null).SelectMany(t => Tree(t.gameObject));
	}

	static IEnumerable<GameObject> Tree(GameObject g)
	{
		// Pruning at an inactive object drops its whole subtree, since none of its children are
		// active in the hierarchy either.
		if (!g.activeInHierarchy) yield break;
		yield return g;
		for (int i = 0; i < g.transform.childCount; i++)
			foreach (var c in Tree(g.transform.GetChild(i).gameObject)) yield return c;
	}

	// What the player calls an object: its name, or the label it shows (a location's place, a card's title, a survivor's name).
	static bool Called(GameObject g, string name)
	{
		// All comparisons ignore case. A location also answers to "TEXT #saveID", which tells
		// apart places that share a name.
		var loc = g.GetComponent<Location>();
		var card = g.GetComponent<Card>();
		var ch = g.GetComponent<Character>();
		return string.Equals(g.name, name, StringComparison.OrdinalIgnoreCase)
			|| loc != null && (string.Equals(loc.locationText, name, StringComparison.OrdinalIgnoreCase) || string.Equals(loc.locationText + " #" + loc.saveID, name, StringComparison.OrdinalIgnoreCase))
			|| card != null && card.titleText != null && string.Equals(card.titleText.text, name, StringComparison.OrdinalIgnoreCase)
			|| ch != null && ch.nameText != null && string.Equals(ch.nameText.text, name, StringComparison.OrdinalIgnoreCase);
	}

	// "NAME" or "NAME N": the N-th active object so called.
	static GameObject Find(string spec, Func<GameObject, bool> fits = null)
	{
		// The whole spec is tried as a name first, so names ending in digits still match. Only if
		// that finds nothing is a trailing integer split off as the index. For example, "Card 2"
		// with no object of that name returns the second "Card". An index below 1 or past the
		// matches sets `missed`.
		var all = Objects().Where(g => fits == null || fits(g)).ToList();
		var found = all.Where(g => Called(g, spec)).ToList();
		int n = 1, i = spec.LastIndexOf(' ');
		if (found.Count == 0 && i > 0 && int.TryParse(spec.Substring(i + 1), out n))
		{
			spec = spec.Substring(0, i);
			found = all.Where(g => Called(g, spec)).ToList();
		}
		if (found.Count >= n && n >= 1) return found[n - 1];
		missed = true;
		Say(found.Count == 0 ? "Nothing named \"" + spec + "\" can be reached now." : "There are only " + found.Count + " called \"" + spec + "\".");
		return null;
	}

	// The handlers of the first object from g upward that has any of type T, as Unity's event system bubbles.
	static List<T> Handlers<T>(GameObject g)
	{
		// Walks from `g` toward the root. Enabled handlers on the first object that has any are
		// returned. Disabled Behaviours don't count, and components that are not Behaviours always
		// do. The list is empty if no ancestor has one.
		for (var t = g.transform; t != null; t = t.parent)
		{
			var hs = t.GetComponents<T>().Where(h => !(h is Behaviour b) || b.isActiveAndEnabled).ToList();
			if (hs.Count > 0) return hs;
		}
		return new List<T>();
	}

	/// <summary>
	/// The position comes from `Input.mousePosition`, so events sent during a drag carry the
	/// pointer's progress.
	/// </summary>
	static PointerEventData Pointer(GameObject g, Vector2 delta) =>
		new PointerEventData(EventSystem.current) { position = Input.mousePosition, delta = delta };

	// A press on the object: down, time held or a sideways drag, up; a click when the pointer did not travel.
	static void Press(string spec, float held, float dx)
	{
		// Order: pointer down, one frame, then either ten drag frames or the held time, then
		// release. Up events and the click are delivered only while the object is still active,
		// and a final frame lets the game react.
		var g = Find(spec);
		if (g == null) return;
		var cam = Camera.main;
		// The pointer is put at the object's transform position.
		Input.mousePosition = g.transform.position;
		Input.SetMouseButton(0, true);
		foreach (var h in Handlers<IPointerDownHandler>(g)) h.OnPointerDown(Pointer(g, Vector2.zero));
		g.SendMessage("OnMouseDown", null, SendMessageOptions.DontRequireReceiver);
		Step();
		if (dx != 0f)
		{
			// The drag is split into ten equal frames. A dx of 50 moves the pointer 5 px per frame
			// and ends 50 px to the right.
			const int steps = 10;
			for (int i = 0; i < steps; i++)
			{
				var d = new Vector2(dx / steps, 0);
				Input.mousePosition += (Vector3)d;
				foreach (var h in Handlers<IDragHandler>(g)) h.OnDrag(Pointer(g, d));
				g.SendMessage("OnMouseDrag", null, SendMessageOptions.DontRequireReceiver);
				Step();
			}
		}
		else Run(held);
		// what the press brought up shows only while held: the release puts an expanded card away
		if (CardExpander.expandedCard != null)
			foreach (var line in Lines(CardExpander.instance.gameObject, "")) Say(line);
		Input.SetMouseButton(0, false);
		// If the press deactivated the target, no up or click events are sent. One frame runs and
		// the press ends.
		if (!g.activeInHierarchy) { Step(); return; }
		foreach (var h in Handlers<IPointerUpHandler>(g)) h.OnPointerUp(Pointer(g, Vector2.zero));
		g.SendMessage("OnMouseUp", null, SendMessageOptions.DontRequireReceiver);
		// A drag never counts as a click, because the pointer travelled.
		if (dx == 0f && g.activeInHierarchy)
		{
			foreach (var h in Handlers<IPointerClickHandler>(g)) h.OnPointerClick(Pointer(g, Vector2.zero));
			g.SendMessage("OnMouseUpAsButton", null, SendMessageOptions.DontRequireReceiver);
			// The Selectable is found by bubbling up from the object. A non-interactable one only
			// reports that it can't be pressed. Otherwise a Button's `onClick` is invoked or a
			// Toggle is flipped.
			var selectable = Handlers<Selectable>(g).FirstOrDefault();
			if (selectable != null && !selectable.interactable) Say(selectable.name + " can't be pressed now.");
			else if (selectable is Button b) b.onClick.Invoke();
			else if (selectable is Toggle t) t.isOn = !t.isOn;
		}
		Step();
	}

	// type NAME TEXT / set NAME VALUE: the longest name that is an active field of the right kind.
	static void Enter(string rest, bool typing)
	{
		// Tries the longest name first and drops one word at a time. For `set` the last word is
		// always kept as the value. For `type` the value may be empty, which clears the field. For
		// example, "set Music Volume 0.5" tries "Music Volume" with "0.5", then "Music" with
		// "Volume 0.5".
		var words = rest.Split(' ');
		for (int i = words.Length - (typing ? 0 : 1); i >= 1; i--)
		{
			string spec = string.Join(" ", words.Take(i)), value = string.Join(" ", words.Skip(i));
			var fields = Objects().Where(g => Called(g, spec) && g.GetComponent<Selectable>() != null).ToList();
			if (fields.Count == 0) continue;
			// When several objects match, the first one in hierarchy order is changed.
			var s = fields[0].GetComponent<Selectable>();
			if (!s.interactable) { Say(s.name + " can't be changed now."); return; }
			switch (s)
			{
				case InputField f:
					f.text = value;
					// `onEndEdit` is raised by hand so that listeners waiting for the edit to end
					// run as they would after real typing.
					f.onEndEdit.Invoke(f.text);
					break;
				case Slider sl:
					// A value that is not a number throws, and `Do` reports it as a failure.
					sl.value = float.Parse(value, CultureInfo.InvariantCulture);
					break;
				case Toggle t:
					// Only "on", "true" and "1" turn the toggle on, and the match is
					// case-sensitive. Any other word turns it off.
					t.isOn = value == "on" || value == "true" || value == "1";
					break;
				case Dropdown d:
					int n = d.options.FindIndex(o => string.Equals(o.text, value, StringComparison.OrdinalIgnoreCase));
					// Option text is matched first. Otherwise the value is read as an index, and a
					// value that is neither throws into `Do`'s handler.
					d.value = n >= 0 ? n : int.Parse(value);
					break;
				default:
					Say(s.name + " takes no value.");
					return;
			}
			Step();
			return;
		}
		// Reached when no prefix names an active Selectable.
		missed = true;
		Say("No input field, slider, toggle or dropdown called so can be reached now: " + rest);
	}

	public static void Step()
	{
		EngineHost.Step(Frame);
		// Runs after the engine step, so trigger messages see the positions from that frame.
		Triggers();
	}

	public static void Run(float seconds)
	{
		// The 1e-4 margin absorbs float drift in `t`. Thirty additions of 1/30 can fall just under
		// 1, so 1 s would otherwise run 31 frames. Zero or negative seconds run no frames.
		for (float t = 0; t < seconds - 1e-4f; t += Frame) Step();
	}

	// Runs the frames until the game has answered: no finite tween plays for a while (at most 30 s of game time).
	public static void Settle()
	{
		// `quiet` counts time with no busy tween and resets whenever one plays. The loop stops
		// after 1.5 s of quiet (45 frames) or 30 s in all, so it always runs at least 45 frames.
		float quiet = 0;
		for (float t = 0; t < 30f && quiet < 1.5f; t += Frame)
		{
			Step();
			quiet = Busy() ? 0 : quiet + Frame;
		}
	}

	const System.Reflection.BindingFlags Inner = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static;

	// A tween that will end within 20 s is the game still answering; longer ones (a card shown until the player
	// clicks it away) and endless loops wait on the player.
	static bool Busy()
	{
		// Reads DOTween's private tween list through reflection. A 2 s tween with 1 s elapsed has
		// 1 s left and counts as busy. A 60 s tween with 1 s elapsed has 59 s left and does not.
		foreach (var t in (System.Collections.IEnumerable)typeof(DG.Tweening.DOTween).GetField("tweens", Inner).GetValue(null))
		{
			var ty = typeof(DG.Tweening.Tween);
			if ((bool)ty.GetField("active", Inner).GetValue(t) && (float)ty.GetProperty("FullDuration", Inner).GetValue(t) - (float)ty.GetField("elapsed", Inner).GetValue(t) < 20f) return true;
		}
		return false;
	}

	// 2D trigger contacts, as the physics engine reports them: OnTriggerEnter2D / OnTriggerExit2D when boxes start or stop overlapping.
	static void Triggers()
	{
		// Only trigger colliders start a pair, but the second member may be any enabled collider.
		// When two triggers overlap, both (a, b) and (b, a) are recorded. Enter goes to new pairs
		// and exit to vanished ones.
		var colliders = UnityEngine.Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled).ToList();
		var now = new HashSet<(Collider2D, Collider2D)>();
		foreach (var a in colliders.Where(c => c.isTrigger))
			foreach (var b in colliders.Where(c => c != a && Overlap(a.transform, c.transform)))
				now.Add((a, b));
		foreach (var p in now.Where(p => !touching.Contains(p)).ToList()) p.Item1.SendMessage("OnTriggerEnter2D", p.Item2, SendMessageOptions.DontRequireReceiver);
		// Pairs whose first collider was destroyed get no exit message. Unity's null comparison
		// catches destroyed objects.
		foreach (var p in touching.Where(p => !now.Contains(p) && p.Item1 != null)) p.Item1.SendMessage("OnTriggerExit2D", p.Item2, SendMessageOptions.DontRequireReceiver);
		touching.Clear();
		touching.UnionWith(now);
	}

	static bool Overlap(Transform a, Transform b)
	{
		// Both shapes are treated as axis-aligned boxes around their positions: a RectTransform
		// uses its `sizeDelta`, anything else a 1×1 box. Rotation and scale are ignored. Two 1×1
		// boxes 0.8 apart in x and level in y overlap, since 1.6 < 2.
		Vector2 sa = a is RectTransform ra ? ra.sizeDelta : new Vector2(1, 1), sb = b is RectTransform rb ? rb.sizeDelta : new Vector2(1, 1);
		Vector3 d = a.position - b.position;
		return Mathf.Abs(d.x) * 2 < sa.x + sb.x && Mathf.Abs(d.y) * 2 < sa.y + sb.y;
	}

	// What the player sees: the active panels with their texts and controls, the cards, the dice, then the game's state.
	static void Show()
	{
		Say("== " + SceneManager.GetActiveScene().name + " (game time " + Time.time.ToString("0.0", CultureInfo.InvariantCulture) + " s)");
		foreach (var root in UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null))
			foreach (var line in Lines(root.gameObject, "")) Say(line);
		// The map, party and progress exist only in the game scene.
		if (SceneManager.GetActiveScene().name == "Game_scene") State();
		// what the player heard and which links opened since the last look
		var sounds = AudioSource.playedClips.Skip(heard).Select(c => c.name).ToList();
		var links = Application.openedURLs.Skip(opened).ToList();
		heard += sounds.Count;
		opened += links.Count;
		if (sounds.Count > 0) Say("-- heard: " + string.Join(", ", sounds));
		foreach (var url in links) Say("-- opened link: " + url);
	}

	static List<string> Lines(GameObject g, string indent)
	{
		var lines = new List<string>();
		// Locations and everything under them are left out, because `State` lists the map instead.
		if (!g.activeInHierarchy || g.GetComponent<Location>() != null) return lines;
		string own = Describe(g, out bool leaf);
		if (own != null) lines.Add(indent + own);
		var inner = new List<string>();
		// Below a described leaf, only a CharacterCard is searched further, and then only its
		// child cards and its "Inventory". A container with nothing of its own gets a "name:"
		// header, but only if something inside it printed. Each level is indented two more spaces.
		if (!leaf || g.GetComponent<CharacterCard>() != null)
			for (int i = 0; i < g.transform.childCount; i++)
			{
				var c = g.transform.GetChild(i).gameObject;
				if (leaf && c.GetComponent<Card>() == null && c.name != "Inventory") continue;
				inner.AddRange(Lines(c, indent + "  "));
			}
		if (own == null && inner.Count > 0) lines.Add(indent + g.name + ":");
		lines.AddRange(inner);
		return lines;
	}

	static string Quote(string s) => "\"" + s.Replace("\n", " ") + "\"";

	/// <summary>
	/// Returns the first non-empty Text on the object or its descendants, or null if there is none.
	/// </summary>
	static string Label(GameObject g) => g.GetComponentsInChildren<Text>().Select(t => t.text).FirstOrDefault(t => t.Length > 0);

	static string Describe(GameObject g, out bool leaf)
	{
		// The first matching kind wins. Cards, dice, survivors, the five control kinds and
		// starting dice are leaves. Plain texts and the starting-dice holder set `leaf` false, so
		// their children are still walked.
		leaf = true;
		var card = g.GetComponent<Card>();
		if (card != null) return DescribeCard(card);
		var die = g.GetComponent<Die>();
		if (die != null) return "die " + g.name + ": " + (die.Stopped() ? die.GetResult() : "rolling") + (die.Selected ? " (selected)" : "") + (die.Selectable ? "" : " (spent)");
		var ch = g.GetComponent<Character>();
		if (ch != null) return "survivor " + g.name + ": " + ch.Name + " (" + ch.gender + ")" + (ch.GetComponent<CardOutline>().image.enabled ? " <- chosen" : "");
		var sel = g.GetComponent<Selectable>();
		string off = sel != null && !sel.interactable ? " (disabled)" : "";
		switch (sel)
		{
			case Button _: return "[" + g.name + "]" + (Label(g) is string l && l != g.name ? " " + Quote(l) : "") + off;
			case Toggle t: return "toggle " + g.name + ": " + (t.isOn ? "on" : "off") + off;
			case Slider s: return "slider " + g.name + ": " + s.value.ToString(CultureInfo.InvariantCulture) + " (" + s.minValue + ".." + s.maxValue + ")" + off;
			case Dropdown d: return "dropdown " + g.name + ": " + (d.captionText != null ? d.captionText.text : d.value.ToString()) + " [" + string.Join(", ", d.options.Select(o => o.text)) + "]" + off;
			case InputField f: return "input " + g.name + ": " + Quote(f.text) + off;
		}
		if (g.GetComponent<PartyDie>() != null) return "die " + g.name + ": " + Faces(g.transform);
		// The starting-dice holder prints nothing of its own, but its dice below it are listed.
		if (g.GetComponent<GenerateStartingDice>() is GenerateStartingDice) { leaf = false; return null; }
		// A starting die's faces are the names of its child objects.
		if (g.name.StartsWith("StartingDie")) return "die " + g.name + ": " + string.Join(" ", Enumerable.Range(0, g.transform.childCount).Select(i => g.transform.GetChild(i).name));
		leaf = false;
		// a text shows while it is enabled and not faded out
		var graphic = (Graphic)g.GetComponent<Text>() ?? g.GetComponent<TMP_Text>();
		string shown = graphic is Text text ? text.text : graphic is TMP_Text tmp ? tmp.text : "";
		return shown.Length > 0 && graphic.enabled && graphic.color.a > 0f ? g.name + ": " + Quote(shown) : null;
	}

	static string Faces(Transform die) =>
		string.Join(" ", Enumerable.Range(0, die.childCount).Select(i => die.GetChild(i).GetComponent<Image>()).Where(i => i != null && i.enabled && i.sprite != null).Select(i => i.sprite.name.Replace("Icon_", "")));

	static string Icons(Transform parent) =>
		parent == null ? "" : string.Join(" ", parent.GetComponentsInChildren<Image>().Where(i => i.transform != parent && i.sprite != null).Select(i => i.sprite.name.Replace("Icon_", "")));

	static string DescribeCard(Card c)
	{
		// The type name becomes a prefix: FoodCard becomes "Food card", followed by the quoted
		// title.
		var s = new StringBuilder(c.GetType().Name.Replace("Card", " card") + " " + Quote(c.titleText.text));
		var countdown = (Text)SceneKit.Get(c, "countdownText");
		// The countdown is added only when its text is non-empty.
		if (countdown.text.Length > 0) s.Append(" countdown " + countdown.text);
		if (c.TagExplore) s.Append(" [explore]");
		if (c.TagRest) s.Append(" [rest]");
		if (c is DieCard d)
		{
			string i = Icons(d.inputParent), o = Icons(d.outputParent), n = Icons(d.negativeParent);
			if (i.Length > 0) s.Append(" needs " + i);
			if (o.Length > 0) s.Append(" gives " + o);
			if (n.Length > 0) s.Append(" else " + n);
			if (d.usable) s.Append(" (usable)");
			if (d.Activated) s.Append(" (dice spent)");
		}
		if (c is FoodCard f) s.Append(" food " + f.foodAmountText.text);
		if (c is SupplyCard sc) s.Append(" " + sc.amountText.text);
		if (c is QuestCard q) s.Append(" " + Quote(q.questText.text));
		// Null `dieIcons` print as an empty list. The second set is added after " / " only when
		// present.
		if (c is CharacterCard ch && ch.data != null) s.Append(" dice " + string.Join(",", ch.data.dieIcons ?? new string[0]) + (ch.data.dieIcons2 != null ? " / " + string.Join(",", ch.data.dieIcons2) : ""));
		if (CardExpander.expandedCard == c.transform) s.Append(" (expanded)");
		if (Picking(c)) s.Append(" (pick)");
		return s.ToString();
	}

	// A card the game highlights while it waits for the player to choose one: a survivor in CharacterSelection, another card in CardSelection.
	static bool Picking(Card c)
	{
		// A survivor card is marked while it is selectable and the character selection routine
		// runs. Any other card needs a visible outline during card selection.
		if (c is CharacterCard) return c.selectable && Waiting("CharacterSelection");
		var outline = c.GetComponent<CardOutline>();
		return outline != null && outline.image.enabled && Waiting("CardSelection");
	}

	// Whether a running coroutine is inside the game's routine of that name.
	static bool Waiting(string routine) =>
		((System.Collections.IEnumerable)typeof(EngineHost).GetField("coroutines", Inner).GetValue(null)).Cast<object>()
			.Any(co => ((System.Collections.IEnumerable)co.GetType().GetField("stack", Inner).GetValue(co)).Cast<object>().Any(e => e.GetType().Name.StartsWith("<" + routine + ">")));

	static void State()
	{
		var cam = Camera.main.transform.position;
		Say("-- camera at (" + string.Join(", ", new[] { cam.x, cam.y, cam.z }.Select(v => v.ToString("0.0", CultureInfo.InvariantCulture)))
			+ "), zoom " + CameraControl.zoomLevel.ToString("0.00", CultureInfo.InvariantCulture));
		Say("-- turn " + GameProgress.currentTurn + ", season " + GameProgress.seasonName + " (" + GameProgress.seasonProgress + "/" + GameProgress.currentSeasonLength + "), food " + GameProgress.food
			+ ", HQ level " + GameProgress.HQLevel + ", population " + GameProgress.currentPopulation + "/" + GameProgress.maxPopulation + ", failed crises " + GameProgress.failedCrises);
		// Empty quest slots are skipped.
		foreach (var q in new[] { GameProgress.currentQuestLine1, GameProgress.currentQuestLine2 }.Where(q => q != null))
			Say("-- project " + q.name + ": " + string.Join("; ", q.objectives.Select(o => o.name + " (" + o.countdown + ")")));
		Say("-- party: " + string.Join("; ", PartyManager.allCharacterCards.Select(c => c.name + (c.IsMainCharacter() ? " (main)" : "") + " dice " + string.Join(",", c.dieIcons)
			+ (c.dieIcons2 != null ? " / " + string.Join(",", c.dieIcons2) : "") + (c.modifier != null ? ", item " + c.modifier.name : "") + (c.book != null ? ", book " + c.book.name : "") + (c.injury != null ? ", injury " + c.injury.name : ""))));
		Say("-- map (party at " + (LocationMouseEvents.currentLocation ? LocationMouseEvents.currentLocation.locationText : "?") + "):");
		// The truth test skips destroyed locations and neighbours.
		foreach (var l in MapGenerator.locations.Where(l => l))
		{
			var things = l.searches.Select(x => "search").Concat(l.threats.Select(x => "threat " + x.name)).Concat(l.objectives.Select(x => "objective " + x.name))
				.Concat(l.crises.Select(x => "crisis " + x.name + " (" + x.countdown + ")")).Concat(l.hardships.Select(x => "hardship " + x.name));
			Say("  " + l.locationText + " #" + l.saveID + " (" + l.region + ")" + (HQ.location == l ? " HQ" : "") + (LocationMouseEvents.currentLocation == l ? " PARTY" : "")
				+ ": " + string.Join(", ", things) + " | roads to " + string.Join(", ", l.neighbors.Where(n => n).Select(n => n.locationText + " #" + n.saveID)));
		}
	}
}
