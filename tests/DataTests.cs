/*
 * Checks names across code and data. It scans every script under src for string literals passed to
 * tutorial, localization and notification calls, then checks that each name exists in the shipped
 * Resources files. It also cross-checks the data files: region lists against location types, quest
 * objectives against locations and regions, and every derived term against the language table.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.RegularExpressions;
using Xunit;

// Every name the scripts ask for by literal, and every name one data file gives another, is found in the shipped files.
public class DataTests
{
	/// <summary>
	/// CallerFilePath gives this file's own path at compile time, so src is found beside the tests
	/// folder whatever the working directory.
	/// </summary>
	static string Src([CallerFilePath] string self = "") => Path.GetFullPath(Path.Combine(Path.GetDirectoryName(self), "..", "src"));
	static string Res(string path) => Path.Combine(Src(), "Resources", path);
	static JsonElement Json(string path) => JsonDocument.Parse(File.ReadAllText(Res(path + ".json"))).RootElement;
	static string[] Names(string folder) => Directory.GetFiles(Res(folder)).Select(Path.GetFileNameWithoutExtension).ToArray();

	[Fact]
	public void EveryNameTheScriptsAskForIsShipped()
	{
		var code = string.Join("\n", Directory.GetFiles(Src(), "*.cs", SearchOption.AllDirectories).Select(File.ReadAllText));
		// Matches the call name followed by a quoted first argument that ends at a comma or a
		// closing parenthesis. For example, ShowTutorial("Map") yields Map. Calls whose argument
		// is a variable or an expression are not collected.
		string[] Literals(string call) => Regex.Matches(code, call + @"\(""([^""]+)""\s*[,)]").Select(m => m.Groups[1].Value).Distinct().ToArray();

		var tutorials = Json("Tutorials_EN");
		var asked = Literals(@"(?:Show|Start)Tutorial");
		// Without this check, a pattern that matched nothing would let the next assertion pass on
		// an empty set.
		Assert.NotEmpty(asked);
		Assert.All(asked, t => Assert.True(tutorials.TryGetProperty(t, out var tut) && tut.GetProperty("pages").GetArrayLength() > 0, "tutorial " + t));

		var types = Names("LocationContents");
		var regions = Names("RegionContents");
		Assert.Contains("Apartment", types);
		Assert.Contains("Camping Grounds", types);
		foreach (var r in regions)
			Assert.All(File.ReadAllLines(Res("RegionContents/" + r + ".txt")).Select(l => l.Split(':')[0].Trim()).Where(t => t.Length > 0 && t != "Total"), t => Assert.Contains(t, types));

		var quests = new[] { "Line_1_Quests", "Line_2_Quests" }.SelectMany(f => Json("Quests/" + f).GetProperty("Quests").EnumerateArray()).ToList();
		string Field(JsonElement e, string name) => e.TryGetProperty(name, out var v) ? v.GetString() : null;
		foreach (var o in quests.SelectMany(q => q.GetProperty("Objectives").EnumerateArray()))
		{
			var at = Field(o, "Location");
			// An objective's Location is either one of the placement keywords or a location type.
			// Region and Path add their own required names.
			Assert.True(new[] { "All", "Region", "Random", "HQ", "Path" }.Contains(at) || types.Contains(at), "location " + at);
			if (at == "Region") Assert.Contains(Field(o, "RegionName"), regions);
			if (at == "Path") Assert.All(new[] { Field(o, "LocationStart"), Field(o, "LocationEnd") }, t => Assert.Contains(t, types));
		}

		var table = Json("I2Languages");
		int languages = table.GetProperty("Languages").GetArrayLength();
		// Terms are built by prefixing: literal lookups, notification names under Notification/,
		// location types, achievements, quest descriptions, card titles for quests, objectives and
		// rewards, and every tutorial page text.
		var terms = Literals(@"ScriptLocalization\.Get").Concat(Literals(@"NotificationText\.Show")).Concat(Literals("OpenNotification").Select(n => "Notification/" + n))
			.Concat(types.Select(t => "Locations/" + t)).Concat(Enum.GetNames(typeof(AchievementID)).Select(a => "Achievement/" + a))
			.Concat(quests.Select(q => "Quest/Description/" + Field(q, "Name")))
			.Concat(quests.SelectMany(q => q.GetProperty("Objectives").EnumerateArray().Append(q).Select(o => Field(o, "Name"))).Concat(quests.Select(q => Field(q, "RewardName"))).Select(n => "CardTitle/" + n))
			.Concat(tutorials.EnumerateObject().SelectMany(t => t.Value.GetProperty("pages").EnumerateArray()).Select(p => "Tutorial/" + Field(p, "text")));
		// A term passes only if it has one text per listed language and none of them is empty.
		Assert.All(terms, t => Assert.True(table.GetProperty("Terms").TryGetProperty(t, out var texts) && texts.GetArrayLength() == languages
			&& texts.EnumerateArray().All(x => x.GetString().Length > 0), "term " + t));
	}
}
