using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Xml.Linq;
using LoE.Shared;
using UnityEngine;

namespace LoE.Data
{
	/// <summary>
	/// The game's data tables, read from the data folder the server serves (a bundled copy sits in
	/// Assets/default/data). Each table stays null until its file has loaded.
	/// Files: CutieMarks.xml (CutieMark ID, Name, Filepath, Description attributes), Items.xml (Item ID,
	/// Name, Description, Icon, Price, ResourcePath, WearableSlots as WearablePosition names),
	/// Stats.xml (Stat ID as a Stats name, Current, Max, Min), Recipes.xml (Recipe ID, ItemID, Amount
	/// with Ingredient ItemID, Amount children) and Skills.json (an array of skills with ID, Name,
	/// Icon and Levels of Level, TargetDistance, TargetShapes by name).
	/// </summary>
	public static class StaticData
	{
		static Dictionary<int, CutieMark> cutieMarks;

		public static Dictionary<int, CutieMark> CutieMarks { get { return cutieMarks; } }
		public static Dictionary<int, Item> Items { get; private set; }
		public static Dictionary<int, Skill> Skills { get; private set; }
		public static Dictionary<LoE.Data.Stats, Stat> Stats { get; private set; }
		public static Dictionary<int, Recipe> Recipes { get; private set; }

		/// <summary>Loads every table from rootDirectory; a file that is missing or unreadable leaves its table null.</summary>
		public static void Load(string rootDirectory)
		{
			cutieMarks = Read(rootDirectory, "CutieMarks.xml", text => Elements(text, "CutieMark").ToDictionary(
				e => Int(e, "ID"), e => new CutieMark(Int(e, "ID"), Str(e, "Name"), Str(e, "Filepath"), Str(e, "Description"))));
			Items = Read(rootDirectory, "Items.xml", text => Elements(text, "Item").Select(ReadItem).ToDictionary(i => i.ID));
			Stats = Read(rootDirectory, "Stats.xml", text => Elements(text, "Stat").Select(e => new Stat(
				(LoE.Data.Stats)Enum.Parse(typeof(LoE.Data.Stats), Str(e, "ID")), Float(e, "Current"), Float(e, "Max"), Float(e, "Min"))).ToDictionary(s => s.ID));
			Recipes = Read(rootDirectory, "Recipes.xml", text => Elements(text, "Recipe").Select(e => new Recipe
			{
				ID = Int(e, "ID"),
				Result = new InventoryItem { ItemID = Int(e, "ItemID"), Amount = Int(e, "Amount") },
				Ingredients = e.Elements("Ingredient").Select(i => new InventoryItem { ItemID = Int(i, "ItemID"), Amount = Int(i, "Amount") }).ToList(),
			}).ToDictionary(r => r.ID));
			Skills = Read(rootDirectory, "Skills.json", text =>
			{
				var options = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };
				options.Converters.Add(new JsonStringEnumConverter());
				return JsonSerializer.Deserialize<List<Skill>>(text, options).ToDictionary(s => s.ID);
			});
		}

		static T Read<T>(string directory, string file, Func<string, T> parse) where T : class
		{
			string path = Path.Combine(directory, file);
			if (!File.Exists(path))
				return null;
			try
			{
				return parse(File.ReadAllText(path));
			}
			catch (Exception e)
			{
				Debug.LogError("Could not read " + path + ": " + e.Message);
				return null;
			}
		}

		static Item ReadItem(XElement e)
		{
			string slots = Str(e, "WearableSlots");
			// Wearable items are ItemEquipment, which the equipment window casts them to.
			Item item = slots.Length == 0 ? new Item() : new ItemEquipment();
			item.ID = Int(e, "ID");
			item.Name = Str(e, "Name");
			item.Description = Str(e, "Description");
			item.Icon = Int(e, "Icon");
			item.Price = Int(e, "Price");
			item.ResourcePath = Str(e, "ResourcePath");
			item.WearableSlots = slots.Length == 0 ? WearablePosition.None : (WearablePosition)Enum.Parse(typeof(WearablePosition), slots);
			return item;
		}

		static IEnumerable<XElement> Elements(string xml, string name)
		{
			return XDocument.Parse(xml).Root.Elements(name);
		}

		static string Str(XElement e, string name)
		{
			return (string)e.Attribute(name) ?? string.Empty;
		}

		static int Int(XElement e, string name)
		{
			return (int?)e.Attribute(name) ?? 0;
		}

		static float Float(XElement e, string name)
		{
			return (float?)e.Attribute(name) ?? 0f;
		}
	}
}
