using System.Collections.Generic;
using System.Linq;

namespace PBTEdit
{
	/// <summary>The values an enum parameter may take.</summary>
	public class TaskTypeEnum
	{
		public string[] ValueNames = new string[0];
	}

	/// <summary>A parameter of a task type. Type is the server's type name; ShortType its last part.</summary>
	public class TaskTypeParameter
	{
		public string Name;
		public string Type;
		/// <summary>Set for enum parameters.</summary>
		public TaskTypeEnum EnumType;

		public string ShortType { get { return Type.Substring(Type.LastIndexOf('.') + 1); } }

		public bool IsEnum { get { return EnumType != null; } }
	}

	/// <summary>A group of task types ("ParentTasks", "LeafTasks", "Decorators").</summary>
	public class TaskTypeCategory
	{
		public string Name;
		public List<TaskType> TaskTypes = new List<TaskType>();
	}

	/// <summary>A kind of task the server's behaviour trees know.</summary>
	public class TaskType
	{
		/// <summary>The value a new task's parameter starts with, by the parameter's type name; others start empty.</summary>
		public static readonly IDictionary<string, string> DefaultValues = new Dictionary<string, string>();

		public string Name;
		public TaskTypeCategory Category;
		public List<TaskTypeParameter> Parameters = new List<TaskTypeParameter>();

		/// <summary>A new task of this type with default parameter values (an enum's first value).</summary>
		public Task Create()
		{
			return new Task
			{
				TaskType = this,
				ParameterValues = Parameters.Select(p =>
				{
					string value;
					if (DefaultValues.TryGetValue(p.Type, out value)) return value;
					return p.IsEnum && p.EnumType.ValueNames.Length > 0 ? p.EnumType.ValueNames[0] : string.Empty;
				}).ToList(),
			};
		}
	}

	/// <summary>All task types, by category.</summary>
	public class TaskTypes
	{
		public List<TaskTypeCategory> TaskTypeCategories = new List<TaskTypeCategory>();

		public TaskType Find(string name)
		{
			return TaskTypeCategories.SelectMany(c => c.TaskTypes).FirstOrDefault(t => t.Name == name);
		}
	}
}
