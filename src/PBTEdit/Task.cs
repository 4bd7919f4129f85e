using System.Collections.Generic;
using System.Linq;

namespace PBTEdit
{
	/// <summary>A node of a behaviour tree: its type, a value per parameter of the type, and its children.</summary>
	public class Task
	{
		public TaskType TaskType;
		public List<string> ParameterValues = new List<string>();
		public List<Task> Subtasks = new List<Task>();
		/// <summary>An editor's note; null when there is none.</summary>
		public string Description;
		/// <summary>Whether the editor shows the task folded.</summary>
		public bool Hidden;

		public Task DeepCopy()
		{
			return new Task
			{
				TaskType = TaskType,
				ParameterValues = new List<string>(ParameterValues),
				Subtasks = Subtasks.Select(t => t.DeepCopy()).ToList(),
				Description = Description,
				Hidden = Hidden,
			};
		}
	}
}
