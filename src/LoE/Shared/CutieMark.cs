namespace LoE.Shared
{
	/// <summary>
	/// A talent mark. Filepath is the image's file name without ".png" under the cutie mark folder
	/// ("flip..." is drawn mirrored on the right side); ID 0 is no mark, and a pony code keeps 10 bits.
	/// </summary>
	public class CutieMark
	{
		public int ID;
		public string Name;
		public string Filepath;
		public string Description;

		public CutieMark(int id, string name, string filepath, string description)
		{
			ID = id;
			Name = name;
			Filepath = filepath;
			Description = description;
		}
	}
}
