using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace PBTEdit
{
	/// <summary>
	/// Behaviour trees and task type sets as XML.
	/// Types: &lt;TaskTypes&gt;&lt;Category Name&gt;&lt;TaskType Name&gt;&lt;Parameter Name Type&gt;
	/// (an enum parameter holds &lt;Value&gt; elements).
	/// Tree: &lt;Task Type [Hidden]&gt; with an optional &lt;Description&gt;, a &lt;Parameter&gt; per value in
	/// order, then its child &lt;Task&gt; elements.
	/// </summary>
	public static class PBT
	{
		public static TaskTypes GetTaskTypes(XmlReader reader)
		{
			var types = new TaskTypes();
			foreach (XElement c in XElement.Load(reader).Elements("Category"))
			{
				var category = new TaskTypeCategory { Name = (string)c.Attribute("Name") };
				foreach (XElement t in c.Elements("TaskType"))
				{
					category.TaskTypes.Add(new TaskType
					{
						Name = (string)t.Attribute("Name"),
						Category = category,
						Parameters = t.Elements("Parameter").Select(p => new TaskTypeParameter
						{
							Name = (string)p.Attribute("Name"),
							Type = (string)p.Attribute("Type") ?? string.Empty,
							EnumType = p.Elements("Value").Any() ? new TaskTypeEnum { ValueNames = p.Elements("Value").Select(v => v.Value).ToArray() } : null,
						}).ToList(),
					});
				}
				types.TaskTypeCategories.Add(category);
			}
			return types;
		}

		/// <summary>Reads a tree whose task types are all in types.</summary>
		public static Task Deserialize(XmlReader reader, TaskTypes types)
		{
			return Read(XElement.Load(reader), types);
		}

		public static void Serialize(XmlWriter writer, Task root)
		{
			Write(root).WriteTo(writer);
		}

		static Task Read(XElement e, TaskTypes types)
		{
			string name = (string)e.Attribute("Type");
			TaskType type = types.Find(name);
			if (type == null)
				throw new InvalidDataException("Unknown task type " + name);
			var description = e.Element("Description");
			return new Task
			{
				TaskType = type,
				Hidden = (bool?)e.Attribute("Hidden") ?? false,
				Description = description == null ? null : description.Value,
				ParameterValues = e.Elements("Parameter").Select(p => p.Value).ToList(),
				Subtasks = e.Elements("Task").Select(t => Read(t, types)).ToList(),
			};
		}

		static XElement Write(Task task)
		{
			var e = new XElement("Task", new XAttribute("Type", task.TaskType.Name));
			if (task.Hidden)
				e.Add(new XAttribute("Hidden", true));
			if (task.Description != null)
				e.Add(new XElement("Description", task.Description));
			e.Add(task.ParameterValues.Select(v => new XElement("Parameter", v ?? string.Empty)));
			e.Add(task.Subtasks.Select(Write));
			return e;
		}
	}
}
