using System.Collections.Generic;
using LoE.Shared;

namespace LoE.Data
{
	/// <summary>A crafting recipe from Recipes.xml: the ingredients that make the result.</summary>
	public class Recipe
	{
		public int ID;
		public InventoryItem Result;
		public List<InventoryItem> Ingredients = new List<InventoryItem>();
	}
}
