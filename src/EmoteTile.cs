/// <summary>
/// A hotbar tile that runs an emote chat command when pressed. On release it either sends "/stand"
/// for sticky emotes or runs the same command again.
/// </summary>
public sealed class EmoteTile : ClickOrStickTile
{
	private string command;

	public EmoteTile(string icon, string command, bool isSticky = false)
	{
		this.command = command;
		IsSticky = isSticky;
		SpriteName = icon;
		Atlas = GetAtlasInstance("Sprites/Icons/Emotes");
	}

	public EmoteTile(EmoteData data)
	{
		if (data == null)
		{
			command = string.Empty;
		}
		else
		{
			// For example, an ECommandId of "wave" gives the command "/e wave".
			command = "/e " + data.ECommandId;
			SpriteName = data.Icon;
			Atlas = GetAtlasInstance("Sprites/Icons/Emotes");
			ToolTip = data.Description;
			IsSticky = data.IsSticky;
		}
	}

	public override void OnStart()
	{
		CommandHandler.Execute(command);
	}

	public override void OnEnd()
	{
		CommandHandler.Execute(IsSticky ? "/stand" : command);
	}
}
