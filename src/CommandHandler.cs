/*
 * Implements a slash-command console. Commands are delegates stored by name in a static table.
 * Execute either splits a braced block into semicolon-separated commands and runs each one
 * recursively, or tokenizes a single line and calls the matching delegate with a CommandProcessor.
 * Awake fills the table with scripting, game and staff commands, most of which act locally or send
 * an RPC, and then runs the default script. Registration is gated by the user's access level at
 * the moment of registration. Timed commands wait in a list sorted by due time, and Update drains
 * it each frame, showing any output in the chat box.
 */
using LoE.Shared;
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;
using System.Linq;
using PNet;
using PNetU;

/// <summary>
/// Everything except isFrames is static, so all instances share one command table and one timer
/// list. Each built-in registers with override on, so a repeated Awake replaces the built-ins
/// rather than duplicating them.
/// </summary>
public class CommandHandler : MonoBehaviour
{
	#region static variables

	/// <summary>
	/// Space, tab and newline; used to trim blocks, block entries and script lines.
	/// </summary>
	private static readonly char[] trimChars = { ' ', '\t', '\n' };
	
	/// <summary>
	/// Index 0 opens a command block and index 1 closes it.
	/// </summary>
	private static readonly char[] braces = { '{', '}' };
	/// <summary>
	/// Separates commands inside a block only; outside braces a semicolon is ordinary text to
	/// ParseArguments.
	/// </summary>
	private static readonly char splitChar = ';';

	/// <summary>
	/// Records whether DrawFrameRate is currently subscribed to MonoBehaviours.onGUI, so that
	/// /frames true does not subscribe it a second time.
	/// </summary>
	private bool isFrames = false;
	
	/// <summary>
	/// Run by /load at the end of Awake; a relative path like this resolves against the process
	/// working directory.
	/// </summary>
	private static readonly string defaultScript = "default.script";

	/// <summary>
	/// A command receives its parsed call and returns text to show. An empty string means no
	/// output, and block execution, /load and Update all drop empty results.
	/// </summary>
	public delegate string Command( CommandProcessor args );
	/// <summary>
	/// Keyed by the full command word including its slash, e.g. "/tele". Execute looks the name up
	/// on every call, so a later re-registration or removal takes effect immediately, aliases
	/// included.
	/// </summary>
	private static Dictionary<string,Command> commandList = new Dictionary<string,Command>();
	
	/// <summary>
	/// Maps a due time in seconds on the Time.time clock to the command text. Because the list is
	/// sorted, index 0 is always the earliest due. Assigning to an existing key replaces that
	/// entry, so two timers landing on the same instant keep only the later one.
	/// </summary>
	private static SortedList<float, string> timerCallbacks = new SortedList<float, string>();
	
	#endregion
	
	#region public funtions
	
	/// <summary>
	/// Runs one command line or a braced block and returns the combined output. For a block, it
	/// scans from after the opening brace and cuts a new entry at each top-level semicolon. At the
	/// closing brace, which must be the last character, each non-empty trimmed entry runs
	/// recursively, and non-empty results are joined with newlines. Example: "{/a x; /b}" gives the
	/// entries "/a x" and " /b", which run in that order.
	/// </summary>
	public static string Execute( string command )
	{
		// go for blocks first
		if( command.StartsWith(braces[0].ToString()) )
		{
			// Only the outside is trimmed, so the opening brace stays at index 0; that is why both
			// the scan and the first entry start at 1.
			string block = command.Trim(trimChars);
				
			List<string> newCommandlines = new List<string>();
			// Start index of the entry being collected; it moves past each top-level semicolon.
			int newCommandlineStart = 1;
			
			for( int i = 1; i < block.Length; ++i )
			{
				// Quotes are not tracked here, so a brace or semicolon inside quotes still counts
				// as block syntax.
				if( block[i] == braces[0] ) // block inside block
				{
					// Depth counting starts at this opening brace. The loop stops with i on the
					// matching closing brace, and the for loop's ++i then steps past it, so the
					// nested block, semicolons and all, stays inside the current entry. With no
					// match, i runs to the end and the missing-brace message is returned.
					int depth = 0;
					while( i < block.Length )
					{
						if( block[i] == braces[0] )
						{
							++depth;
						} else if( block[i] == braces[1] ) {
							--depth;
						}

						if( depth == 0 )
							break;
						++i;
					}
				} else if( block[i] == braces[1] ) {  // closing block found
					// A closing brace before the end means text follows the block, as in "{/a}
					// /b", which is rejected.
					if( i != block.Length - 1 )
						return "unexpected \"" + braces[1] + "\".";
					
					// Adds the text after the last semicolon; an empty tail, as in "{/a;}", adds
					// nothing.
					if( newCommandlineStart < i )
						newCommandlines.Add( block.Substring(newCommandlineStart, i - newCommandlineStart) );
					
					string returnValue = string.Empty;
					
					// do block
					foreach( string newCommand in newCommandlines )
					{
						string newTrimmedCommand = newCommand.Trim(trimChars);
						// Entries that are only whitespace, such as the gap in ";;", are skipped.
						if( newTrimmedCommand.Length == 0 ) continue;
						
						// The recursion lets an entry be a nested block of its own.
						string returnLine = Execute(newTrimmedCommand);
						
						if( returnLine.Length > 0 )
							returnValue += returnLine + "\n";
					}
					
					// cut off last newline added
					return returnValue.TrimEnd(new char[]{'\n'});
				} else if( block[i] == splitChar ) {  // end of command found
					
					// Two semicolons in a row give an empty range and add nothing.
					if( newCommandlineStart < i )
						newCommandlines.Add( block.Substring(newCommandlineStart, i - newCommandlineStart) );
					
					newCommandlineStart = i + 1;
				}
			}
			// Reached only when the scan ends without a top-level closing brace, e.g. "{/a; /b".
			return "expected \"" + braces[1] + "\". forgot one?";
		}
		
		//now get to the actual execution
		string[] args = ParseArguments( command );
		
		// args[0] is the command word, and the full token array is handed to CommandProcessor.
		if( commandList.ContainsKey( args[0] ) )
			return commandList[args[0]]( new CommandProcessor( args ) );
		
		return "command not found: " + args[0];
	}

	/// <summary>
	/// Splits a line on spaces outside double quotes. Those spaces become newlines, the string is
	/// split with empty entries dropped, and each token's ends are trimmed of spaces and quotes.
	/// Example: /rename Old "New Name" gives "/rename", "Old" and "New Name". Tabs are not
	/// separators, and an unmatched quote keeps the rest of the line together as one token.
	/// </summary>
	private static string[] ParseArguments(string commandLine)
	{
		char[] parmChars = commandLine.ToCharArray();
		bool inQuote = false;
		for (int index = 0; index < parmChars.Length; index++)
		{
			if (parmChars[index] == '"')
				inQuote = !inQuote;
			if (!inQuote && parmChars[index] == ' ')
				parmChars[index] = '\n';
		}
		string[] parms = (new string(parmChars)).Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
		for(int i = 0; i < parms.Length; i++)
		{
			parms[i] = parms[i].Trim(new char[] {' ', '"'});
		}
		return parms;
	}

    /// <summary>
    /// Joins the tokens from startIndex to the end with single spaces, e.g. ["a","b","c"] from 1
    /// gives "b c"; an empty array gives an empty string. Forwarding commands use it to rebuild
    /// text, so the original spacing collapses to single spaces.
    /// </summary>
    private static string JoinToEnd(string[] source, int startIndex)
    {
        if (source.Length > 0)
            return String.Join(" ", source, startIndex, source.Length - startIndex);
        else
            return String.Empty;
    }
	
	/// <summary>
	/// The overloads fill in defaults: access level 1 and allowOverride true unless they are given.
	/// </summary>
	public static void Register( string name, Command command )
	{
		Register( name, 1, command );
	}
		
	public static void Register( string name, bool allowOverride, Command command )
	{
		Register( name, allowOverride, 1, command );
	}
				
	public static void Register( string name, int accLvl, Command command )
	{
		Register( name, true, accLvl, command );
	}
	
	/// <summary>
	/// In multiplayer, a command above the user's gameAccess is never added, so it is missing from
	/// /help and Execute reports it as not found. The check runs once, at registration, so a later
	/// change of access level adds or removes nothing. With allowOverride the new delegate replaces
	/// any existing one; otherwise a duplicate only logs a warning and the first one stays.
	/// </summary>
	public static void Register( string name, bool allowOverride, int accLvl, Command command )
	{
		if( !TwilightSparkle.IsSinglePlayer && TwilightSparkle.logdata.gameAccess.Value < accLvl) return;

		if( allowOverride )
		{
			commandList[name] = command;
		} else {
			if( commandList.ContainsKey(name) )
				Debug.LogWarning(name + " is already registered!");
			else 
				commandList.Add( name, command );
		}
	}
		
	/// <summary>
	/// Alias overloads use the same defaults as Register: level 1 and allowOverride true.
	/// </summary>
	public static void RegisterAlias( string alias, string command )
	{
		RegisterAlias( alias, 1, command );
	}

	public static void RegisterAlias( string alias, int accLvl, string command )
	{
		RegisterAlias(alias, true, accLvl, command);
	}

	public static void RegisterAlias( string alias, bool allowOverride, string command )
	{
		RegisterAlias( alias, allowOverride, 1, command );
	}

	/// <summary>
	/// Creates a command that re-executes a fixed command string. Only the target's first word is
	/// checked, e.g. "/server shutdown" checks "/server". If that command is not in the table yet,
	/// no alias is made and nothing is reported, so each alias must be registered after its target.
	/// </summary>
	public static void RegisterAlias( string alias, bool allowOverride, int accLvl, string command )
	{
		if( TwilightSparkle.IsSinglePlayer || TwilightSparkle.logdata.gameAccess.Value >= accLvl )
		{
			// Takes the text before the first space; if there is no space, or the space is at
			// index 0 or 1, the whole string is used.
			string cmdStr = command.Substring(0, command.IndexOf(" ")>1 ? command.IndexOf(" ") : command.Length);
			if (commandList.ContainsKey(cmdStr))
			{
                // The target text runs fresh through Execute on each call, with the alias call's
                // arguments appended after a space, so the alias follows any later change to the
                // target's delegate.
                Register(alias, allowOverride, (cmd) => Execute(command + " " + JoinToEnd(cmd.args, 0)));
			}
		}
	}
		
	/// <summary>
	/// Removing an unregistered name does nothing. Aliases pointing at a removed command stay in
	/// the table and report it as not found when run.
	/// </summary>
	public static void RemoveCommand( string command )
	{
		commandList.Remove( command );
	}
	
	#endregion 
	// END PUBLIC FUNCTIONS
	
	#region game core
	
	// basic scripting
	void Awake()
	{
#region /function

        // Defines a user command that runs a stored body with its own call's arguments appended. A
        // leading "overwrite" allows replacing an existing command, built-ins included; without it
        // an existing name is refused. The new command is added straight to the table, so
        // Register's access-level gate does not apply to it.
        Register("/function", true, (cmd) =>
		{
			// At least a name and one word of the body are needed.
			if( cmd.Length < 2 )
			{
				return "syntax: " + cmd.command + " [overwrite] <name> <command [arguments]>|<commandblock>";
			}

            bool overwrite;
            string name;

			if( cmd.args[0] == "overwrite")
            {
                overwrite = true;
                name = cmd.args[1];
			} else {
                overwrite = false;
                name = cmd.args[0];
			}
            
			// Names must begin with a slash, the same form every built-in uses.
			if( !name.StartsWith("/") )
			{
                return "\"" + name + "\" is not a valid command name! forgot the \"/\"?";
			} else if( commandList.ContainsKey( name ) )
			{
				if( overwrite )
				{
					// Removing first lets the Add below succeed, since Add throws on an existing
					// key.
					commandList.Remove( name );
				} else {
                    return "\"" + name + "\" is already registered!";
				}
			}
            
            commandList.Add(name, delegate(CommandProcessor cmd2)
            {
                // The body is read from the defining call's arguments when the new command runs.
                // Index 2 or 1 skips "overwrite", if present, and the name. The caller's own
                // arguments are all added.
                return Execute(JoinToEnd(cmd.args, overwrite ? 2 : 1) + " " + JoinToEnd(cmd2.args, 0));
			});

            return "\"" + name + "\" successfully registered.";
		});
		
#endregion
#region /forget

        // Removes any name from the table, built-ins and /forget itself included, until something
        // registers it again.
        Register("/forget", true, delegate(CommandProcessor cmd)
		{
			if( cmd.Length != 1 )
			{
				return "syntax: " + cmd.command + " <command>";
			}
			
			string commandName;
			cmd.Process(out commandName, 1);
			
			if( commandList.Remove(commandName) )
			{
				return "successfully removed " + commandName;
			} else {
				return commandName + " is not registered!";
			}
		});
		
#endregion
#region /load
        // Runs a script file as one command per line, skipping blank lines and lines starting with
        // #, and returns the non-empty outputs joined with newlines. Each line goes through
        // Execute on its own, so a block must fit on a single line.
        Register("/load", true, delegate(CommandProcessor cmd)
		{
			if( cmd.Length != 1 )
			{
				return "syntax: " + cmd.command + " <scriptFileName>";
			}
			
			string filename;
			cmd.Process( out filename, 1 );
			
			if( ! File.Exists( filename ) )
			{
				return "file " + filename + " not found.";
			}
			
			string returnValue = string.Empty;
			
			StreamReader sr = new StreamReader(new FileStream(filename, FileMode.Open));
			while(!sr.EndOfStream)
			{
				// Trimming happens before the # test, so indented comment lines are skipped too.
				string nextCommand = sr.ReadLine().Trim(trimChars);
				if(nextCommand.Length == 0 || nextCommand.StartsWith("#"))
					continue;
					
				string returnLine = Execute(nextCommand);
				
				if( returnLine.Length > 0 )
					returnValue += returnLine + "\n";
			}
			sr.Close();
			
			// cut off last newline added
			return returnValue.TrimEnd(new char[]{'\n'});
		});
		
#endregion
#region /timer
        // Schedules a command after a delay in milliseconds, converted to seconds on the Time.time
        // clock. Example: at Time.time 12.0, a delay of 1500 stores the command under key 13.5.
        // Nothing is returned now; the command's output reaches the chat box when Update runs it.
        Register("/timer", true, delegate(CommandProcessor cmd)
        {
			if( cmd.Length < 2 )
			{
				return "syntax: " + cmd.command + " <millisecondsToWait> <command [arguments]>|<commandblock>";
			}
				
			int timeToWait;
			string fail;
			if( !cmd.Process( out timeToWait, out fail ) )
			{
				return fail + " is not a number.";
			}
			
			string todo;
			cmd.Process(out todo, 0);
			
			// Time.time is scaled game time, so a changed Time.timeScale stretches or shrinks the
			// real delay.
			timerCallbacks[Time.time + timeToWait/1000f] = todo;
			return string.Empty;
		});
		
#endregion
#region /stop
        Register("/stop", true, delegate(CommandProcessor cmd)
        {
			if( cmd.Length != 1 )
			{
				return "syntax: " + cmd.command + " <command [arguments]>|<commandblock>";
			}
			
			string toStop;
			cmd.Process( out toStop, 1 );
			
			// The argument must equal the stored text exactly. When several timers match,
			// IndexOfValue returns the lowest index, so the one due first is cancelled.
			if( timerCallbacks.ContainsValue(toStop) )
			{
				int idx = timerCallbacks.IndexOfValue(toStop);
				timerCallbacks.RemoveAt(idx);
				return "successfully stopped " + toStop;
			} else {
				return "there is no timer that tries to execute " + toStop + "!";
			}
		});
#endregion

		//game-specific commands

#region /logout
		Register( "/logout", delegate(CommandProcessor cmd) {
			// The farewell is added to the local chat box before the connection is dropped.
			ChatBox.Instance.AddMessage("See you next time!", string.Empty, ChatType.SupportWhisper);
			NetworkMenu.Instance.Disconnect();
			return string.Empty;
		});
		
		// Comes after /logout so that RegisterAlias finds its target.
		RegisterAlias("/bye", true, "/logout");
#endregion

#region /players
        Register("/players", true, delegate(CommandProcessor cmd)
		{
			CleanByName();

			// Single-player and players below access level 3 get the room list built locally. Staff
			// ask the server instead, and the answer comes back asynchronously, so the command
			// itself returns nothing.
			if(TwilightSparkle.IsSinglePlayer || TwilightSparkle.logdata.gameAccess.Value < 3)
			{
				var stringNames = Array.ConvertAll(Player.Players.ToArray(), delegate(Player player) { return player.name;} );
				// With no players, this yields just the prefix.
				return "Players in room: " + String.Join(", ", stringNames);
			}
			else
			{
				// query the server for the player list with staff details
				Net.RPC( 202, new ByteSerializer(1) );
			}
			return string.Empty;
		});
		
#endregion
#region /npcs
        Register("/npcs", 2, delegate(CommandProcessor cmd)
        {
			CleanByName();
			
			var stringNames = Array.ConvertAll(Player.NPCs.ToArray(), delegate(Player npc) { return npc.name;} );
			return "NPCs in room: " + String.Join(", ", stringNames);
		});

#endregion
#region /help
        Register("/help", delegate(CommandProcessor cmd)
        {
			// Lists only what the table holds now: commands gated out by access level or removed
			// with /forget are absent, and /function commands are present.
			return ("Currently registered commands:\n" + String.Join(", ", commandList.Keys.ToArray()));
		});
		
#endregion
#region /report
        // All arguments are joined into the reported name, so a multi-word name needs no quotes;
        // with no arguments nothing happens. The reason typed in the dialog is sent on RPC 207
        // with leading byte 2 only when Submit is pressed, and Cancel sends nothing.
        Register("/report", delegate(CommandProcessor cmd)
		{
			if( cmd.args.Length > 0 )
			{
				string name = String.Join(" ", cmd.args);
				MessageBox.TextBoxTwoButton("Report a Player", "Why are you reporting "+name+"?\n\n<b>NOTE: Only report players who are purposely breaking the rules or need emergency assistance. Abusing this feature will result in severe consequences.</b>", "Submit", "Cancel",  delegate(string text){ Net.RPC( 207, new ByteSerializer(2), new StringSerializer(name), new StringSerializer(text) ); }, delegate(string text){ return; }, 128);
			}
			return string.Empty;
		});
#endregion
#region /whisper
		Register("/whisper", delegate(CommandProcessor cmd) {
			string receiverPartialName, msg;
			// The message is read only after a recipient was obtained, and failure of either shows
			// the syntax.
			if (!cmd.Process(out receiverPartialName, 1) || !cmd.Process(out msg, 0))
			{
				return "Syntax: /whisper PlayerName Message";
			}

			Net.RPC( PacketType.ChatMessage, new PNet.ByteSerializer((byte)ChatType.Whisper), new StringSerializer(receiverPartialName), new StringSerializer(msg) );
			return string.Empty;
		});
		
		RegisterAlias("/w", "/whisper");
#endregion
#region /block
		Register("/block", delegate(CommandProcessor cmd) {
			return "Sorry, but blocking players isn't supported yet. :(";
		});
#endregion

#region /editnav
		Register("/editnav", 3, delegate(CommandProcessor cmd) {
			NavEditor.IsShowing = true;
			return string.Empty;
		});
#endregion
#region /donav
		// Sends the start and end points last stored by /startnav and /endnav.
		Register("/donav", 3, delegate(CommandProcessor cmd) {
			Net.RPC( 210, new ByteSerializer( 57 ), new Vector3Serializer(NavMeshScene.Instance.startNav), new Vector3Serializer(NavMeshScene.Instance.endNav) );
			return string.Empty;
		});
#endregion
#region /localnav
		Register("/localnav", 3, delegate(CommandProcessor cmd) {
			NavMeshScene.Instance.DoLocalNavigation();
			return string.Empty;
		});
		#endregion
		#region /nnav
		Register("/nnav", 3, delegate(CommandProcessor cmd) {
			NavMeshScene.Instance.NextNav();
			return string.Empty;
		});
#endregion
#region /startnav
		Register("/startnav", 3, delegate(CommandProcessor cmd) {
			// Stores the local player's current position as the start point for /donav.
			NavMeshScene.Instance.startNav = Player.local.trans.position;
			return string.Empty;
		});
#endregion
#region /endnav
		Register("/endnav", 3, delegate(CommandProcessor cmd) {
			// Stores the local player's current position as the end point for /donav.
			NavMeshScene.Instance.endNav = Player.local.trans.position;
			return string.Empty;
		});
#endregion
#region /editpbt
		Register("/editpbt", 3, delegate(CommandProcessor cmd) {
			// More than one argument is rejected; one argument opens the editor on that name, and
			// none passes null.
			if (cmd.Length > 1)
			{
				return "syntax: " + cmd.command + " [GameObject PBT filename]";
			}
			if (cmd.Length == 1)
			{
				PBTEditor.Instance.Show(cmd.args[0]);
			}
			else 
			{
				PBTEditor.Instance.Show(null);
			}
			return string.Empty;
		});

        #endregion
        #region /playervisible

        Register("/playervisible", delegate(CommandProcessor cmd)
        {
            bool enable;
            // Only a value that Process accepts as a bool changes rendering; anything else shows
            // the syntax.
            if (cmd.Process(out enable))
            {
                Player.local.ncc.SetRenderingState(enable);
            }
            else
            {
                return "Syntax: /playervisible <true/false>";
            }
            return string.Empty;
        });

#endregion
#region /stuck

		Register(
			"/stuck", delegate(CommandProcessor cmd)
			{
				// Sends the fixed text "unstuck me" as a support-whisper chat message.
				Net.RPC( PacketType.ChatMessage, ASerializable<ByteSerializer, byte>.Instance.Update((byte)ChatType.SupportWhisper), ASerializable<StringSerializer, string>.Instance.Update("unstuck me"));
				return string.Empty;
			}
		);

        #endregion
        #region /cinemacamera

        Register("/cinemacamera", delegate(CommandProcessor cmd)
        {
            bool enableCamera;
            if (cmd.Process(out enableCamera))
            {
                CinemaCamera.Instance.SetState(enableCamera);
            }
            else
            {
                return "Syntax: /cinemacamera <true/false>";
            }

            return string.Empty;
        });

        RegisterAlias("/cc", "/cinemacamera");

#endregion
#region /keydown
		Register("/keydown", 2, delegate(CommandProcessor cmd) {
			if (cmd.Length != 1)
			{
				return "syntax: " + cmd.command + " <internalKeyName>";
			}
			// The name must match an internal input name; /keys lists the keys of CInput.inputs.
			CInput.Press(cmd.args[0]);
			return string.Empty;
		});
#endregion
#region /keyup
		Register("/keyup", 2, delegate(CommandProcessor cmd) {
			if (cmd.Length != 1)
			{
				return "syntax: " + cmd.command + " <internalKeyName>";
			}
			// Releases the input pressed by /keydown under the same internal name.
			CInput.Release(cmd.args[0]);
			return string.Empty;
		});
#endregion
#region /keys
		Register("/keys", 2, delegate(CommandProcessor cmd) {
			string allKeys = "currently registered keys:\n";
			allKeys += String.Join(", ", CInput.inputs.Keys.ToArray());
			return allKeys;
		});
#endregion

#region /say
		Register("/say", 2, delegate(CommandProcessor cmd) {
			if (cmd.Length < 1)
			{
				return "nothing said.";
			}
            // Sends every argument, rejoined with spaces, as a support announcement through the
            // chat box.
            ChatBox.Instance.SendMessage(ChatType.SupportAnnounce, JoinToEnd(cmd.args, 0));
			return string.Empty;
		});

        Register("/print", 2, delegate(CommandProcessor cmd)
		{
			if (cmd.Length < 1)
			{
				return string.Empty;
			}
            // Returns its arguments as output, so a script or block can print text.
            return JoinToEnd(cmd.args, 0);
		});

		Register("/quiet", 2, delegate(CommandProcessor cmd) {
			if (cmd.Length < 1)
			{
				return "syntax: " + cmd.command + " <command [arguments]>|<commandblock>";
			}
            // Runs the rest of the line as a command and discards its output, e.g. to keep a
            // timer's result out of the chat.
            Execute(JoinToEnd(cmd.args, 0));
			return string.Empty;
		});
#endregion

#region /invite
		Register("/invite", delegate(CommandProcessor cmd) {
			string playerName;
			if(cmd.Process(out playerName, 1))
			{
				// invite player to the party :D
				Net.RPC( (byte)GroupRPCs.Group, new ByteSerializer((byte)GroupRPCs.Party_Invite), new StringSerializer(playerName) );
				return "Invited " + playerName + " to join your party.";
			} else {
				return "Invalid parameters. You have to specify who you want to invite!";
			}
		});
		
		RegisterAlias("/i", "/invite");
#endregion
#region /joinparty
		Register("/joinparty", 3, delegate(CommandProcessor cmd) {
			if(cmd.Length != 1)
			{
				return "syntax: " + cmd.command + " <party member>";
			}
			
			string memberName;
			if(cmd.Process(out memberName, 1))
			{
				Net.RPC( (byte)GroupRPCs.Group, new ByteSerializer((byte)GroupRPCs.Party_Join), new IntSerializer(-1), new StringSerializer(memberName) );
				return string.Empty;
			} else {
				return "Invalid parameters. You have to specify a party member.";
			}
		});
		
#endregion

#region /leaveparty
		Register("/leaveparty", delegate(CommandProcessor cmd) {
			Net.RPC( (byte)GroupRPCs.Group, new PNet.ByteSerializer((byte)GroupRPCs.Party_Leave));
			return string.Empty;
		});
		
#endregion
#region /frames
		Register("/frames", 2, delegate(CommandProcessor cmd) {

			if( cmd.Length != 1 )
			{
				return "syntax: " + cmd.command + " true/false";
			}
			
			// Any argument other than "true" unsubscribes, and removing a handler that is not
			// subscribed has no effect on the delegate.
			if(cmd.args[0] == "true" && !isFrames)
			{
				isFrames = true;
				MonoBehaviours.onGUI += DrawFrameRate;
			}
			else
			{
				isFrames = false;
				MonoBehaviours.onGUI -= DrawFrameRate;
			}
			return string.Empty;
		});
#endregion
#region /position
		Register("/position", 2, delegate(CommandProcessor cmd) {

			if( cmd.Length != 1 )
			{
				return "syntax: " + cmd.command + " true/false";
			}
			
			// Any argument other than "true" removes DrawPosition from onGUI.
			if(cmd.args[0] == "true")
				MonoBehaviours.onGUI += DrawPosition;
			else
				MonoBehaviours.onGUI -= DrawPosition;
					
			return string.Empty;
		});
#endregion
#region /ms
		Register("/ms", 2, delegate(CommandProcessor cmd) {
			if (cmd.Length != 1)
			{
				return "syntax: " + cmd.command + " sensitivity";
			}

			float sensitivity;
			string failMsg;
            if (cmd.Process(out sensitivity, out failMsg))
            {
                PegasusFlying.mouseControlSensitivityModifier = sensitivity;
                return "Mouse sensitivity set to " + failMsg;
            }
            else
            {
                return failMsg + " is not a number.";
            }
		});
#endregion
#region /daylength
		// Accepts a positive number of hours and sets DayLength. The reply shows it as
		// hours:minutes, with a 0 padded when the minutes are under 10; e.g. 1.5 gives "1:30." and
		// 2.25 gives "2:15.".
		Register("/daylength", 2, delegate(CommandProcessor cmd) {
			if (cmd.Length != 1)
			{
				return "syntax: " + cmd.command + " <hours>";
			}

			DayNightController dayController = DayNightController.Instance;
			if (dayController == null)
			{
				return "Daytime controller not found!";
			}

			float hour;
			// Zero and negative values are rejected along with non-numbers.
			if (!cmd.Process(out hour) || hour <= 0)
			{
                return "Hour must be a number greater 0.";
			}
				
			dayController.DayLength = hour;

			return "Time set to " + 
				Mathf.Floor(hour) + ":" + 
				((hour%1*60) < 10 ? "0" : string.Empty) + 
				(hour%1*60)+ ".";
		});
		DayNightController.Instance.RegisterTimeCommand();
#endregion
#region /walkspeed
		Register("/walkspeed", 2, delegate(CommandProcessor cmd) {
			// Checked first so that a missing local player gets the error text instead of a null
			// dereference.
			if (Player.local == null) return "Error while setting movement speed multiplier.";

			float walkSpeedMult;
			if (cmd.Process(out walkSpeedMult))
			{
				Player.local.movement.multiplier = walkSpeedMult;
				return "Set movement speed multiplier to " + walkSpeedMult + ".";
			}
			else
			{
				return "Error while setting movement speed multiplier.";
			}
		});
#endregion
#region /flyspeed
		Register("/flyspeed", 2, delegate(CommandProcessor cmd) {
			if (Player.local == null) return "Error while setting flying speed multiplier.";

			float flySpeedMult;
			if (cmd.Process(out flySpeedMult))
			{
				Player.local.pegasusFlying.multiplier = flySpeedMult;
				return "Set flying speed multiplier to " + flySpeedMult + ".";
			}
			else
			{
				return "Error while setting flying speed multiplier.";
			}
		});
#endregion
#region /getreports
		// Tries an integer id first, then a name, and with neither asks for everything. All three
		// requests go out on RPC 207 with leading bytes 4, 5 and 3, the RPC that /report uses with
		// byte 2.
		Register("/getreports", 3, delegate(CommandProcessor cmd) {
			int id;
			if (cmd.Process(out id)) //id, char name, or an empty string ["" or null]
			{
				Net.RPC(207, new ByteSerializer(4), new IntSerializer(id));
			}
			else
			{
				string name;
				if (cmd.Process(out name, 1)) //id, char name, or an empty string ["" or null] 
				{
					Net.RPC(207, new ByteSerializer(5), new StringSerializer(name));
				}
				else
				{
					Net.RPC(207, new ByteSerializer(3));
				}
			}
			return string.Empty;
		});
		
		
	
#endregion
#region /removereport
		Register("/removereport", 3, delegate(CommandProcessor cmd) {
			int id;
			// Needs an integer id and sends it on RPC 207 with leading byte 6.
			if (cmd.Process(out id))
			{
				Net.RPC(207, new ByteSerializer(6), new IntSerializer(id));
			}
			else
			{
				return "Format: /removereport Id";
			}
			return string.Empty;
		});
#endregion
#region /summon
		// Sends one RPC 206 for each name obtained, asking to place that player 1.5 units ahead of
		// and 0.5 above the local player. Names are collected with a trailing ", ", which
		// Substring removes, e.g. "A, B, " becomes "A, B".
		Register("/summon", 3, delegate(CommandProcessor cmd) {

			if (cmd.Length == 0)
            {
                return "Format: /summon <name(s)>\n" +
                       "Summon player(s) <name(s)> right in front of you. You can specify multiple names to summon a group of people.";
			}
			
			string targetString;
			string name = string.Empty;
			
			Transform playerTrans = Player.local.trans;
			while(cmd.Process(out targetString,1))
			{
				Net.RPC(206, new StringSerializer(targetString), new Vector3Serializer(playerTrans.position + playerTrans.up*0.5f + playerTrans.forward*1.5f));
				name += targetString + ", ";
			}
			
			if (name != string.Empty)
			{
				return "Attempting to summon " + name.Substring(0, name.Length - 2) + ".";
			}
			return "You must enter the name of the player that you want to teleport!";
		});
		
		RegisterAlias("/s", true, "/summon");
#endregion
	#region /teleto
		// Needs exactly one argument that resolves to a Player. lastLoc is saved before moving so
		// that /back can return.
		Register("/teleto", 2, delegate(CommandProcessor cmd) {

			if (cmd.Length != 1)
                return "Format: /teleto <name>\nTeleport yourself right in front of player <name>.";
            
			Player playerObject;
			string playerName;
			
			if (cmd.Process(out playerObject, out playerName))
			{
				Player.local.ncc.lastLoc = Player.local.trans.position;
				// The offset takes only the target's forward y and z, scaled by 1.5; a target
				// facing (0,0,1) puts you 1.5 units further along z.
				Player.local.trans.position = playerObject.position + new UnityEngine.Vector3(0, playerObject.trans.forward.y, playerObject.trans.forward.z) * 1.5f;
				return "You teleported to " + playerObject.name + ".";
			}
			else
			{
				return playerName + " does not exist.";
			}
		});
				
		RegisterAlias("/tt", true, "/teleto");	
#endregion
#region /tele
		// Branches are tried in order: no arguments means the surface under the mouse, then three
		// numbers as coordinates, then a word read with the '@' marker as a named point, then a
		// plain name. Anything else shows the format. A name after coordinates or a location sends
		// the move to the server on RPC 206 instead of moving the local player.
		Register("/tele", 2, delegate(CommandProcessor cmd) {
			
			string name;
			string locationName;
			float x;
			float y;
			float z;
			
			if (cmd.Length == 0)
			{
				Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
				RaycastHit hit;
				if (Physics.Raycast(ray, out hit))
				{
					Player.local.ncc.lastLoc = Player.local.trans.position;
					// Lifts the position 0.4 units off the hit surface along its normal; lastLoc
					// is saved first for /back.
					Player.local.trans.position = hit.point + hit.normal * .4f;
					return "You teleported yourself.";
				}
				else
				{
					return "Place your mouse over surface to teleport.";
				}
			}
			else if (cmd.Process(out x) && cmd.Process(out y) && cmd.Process(out z))
			{
				Vector3 pos = new Vector3(x, y, z);
				if (!cmd.Process(out name, 1))
				{
					Player.local.ncc.lastLoc = Player.local.trans.position;
					Player.local.trans.position = pos;
					return "Teleported to position " + pos + ".";
				}
				else
				{
					Net.RPC(206, new StringSerializer(name), new Vector3Serializer(pos));
					return "Attempting to teleport " + name + " to position " + pos + ".";
				}
			}
			else if (cmd.Process(out locationName, '@'))
			{
				// The reserved word "locations" lists the keys of POI.list instead of teleporting.
				if (locationName != "locations")
				{
					Vector3 result;
					if (POI.GetPoint(locationName, out result))
					{
						if (!cmd.Process(out name, 1))
						{
							Player.local.ncc.lastLoc = Player.local.trans.position;
							Player.local.trans.position = result;
							return "Teleported to location \"" + locationName + "\".";
						}
						else
						{
							Net.RPC(206, new StringSerializer(name), 
									new Vector3Serializer(result));
							return "Attempting to teleport " + name + " to position " + result + "."; 
						}
					}
					return "Cannot find location \"" + locationName + "\". Type \"/tele @locations\" to get a list of locations you can teleport to.";
				}
				else
				{
					string str = "Teleport Locations: ";
					string[] locNames = POI.list.Keys.ToArray();
					// Separators go only between names, giving e.g. "a, b".
					for (int i = 0; i < locNames.Length; i++)
						str += locNames[i] + (i < locNames.Length-1 ? ", " : string.Empty);
					return str;
				}
			}
			else if(cmd.Process(out name, 1))
			{
				if (name == "help")
				{
					return "Format: /tele, /tele <name>, /tele @<location> <optional:name>, /tele #<x y z> <optional:name>\nTeleport yourself or player <name> to where your mouse is " +
					       "pointing, a predefined location, or a position on the map.";
				}
				else
				{
					Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
					RaycastHit hit;
					if (Physics.Raycast(ray, out hit))
					{
						Vector3 pos = hit.point + hit.normal * .4f;
						Net.RPC(206, new StringSerializer(name), 
							new Vector3Serializer(pos));
							return "Attempting to teleport " + name + " to position " + pos + "."; 
					
					}
					else
					{
						return "Place your mouse over surface to teleport.";
					}
				}
			}
			
			return "Format: /tele, /tele <name>, /tele @<location> <optional:name>, /tele #<x y z> <optional:name>\nTeleport yourself or player <name> to where your " +
				   "mouse is pointing, a predefined location, or a position on the map.";
		});
		
		RegisterAlias("/t", true, "/tele");		
#endregion
#region /roomswitch
		// With two names, moves that player to the room; with one, moves the local player to it.
		// Both use RPC 206 with a default Vector3Serializer in place of a position.
		Register("/roomswitch", 3, delegate(CommandProcessor cmd) {
            string name;
            string destRoom;
			
			if (cmd.Process(out name, 1))
			{
				if (cmd.Process(out destRoom, 1))
				{
					Net.RPC(206, new StringSerializer(name), new Vector3Serializer(), new StringSerializer(destRoom));
					return "Attempting to move " + name + " to room " + destRoom + ".";
				}
				else
				{
					Net.RPC(206, new StringSerializer(Player.local.name), new Vector3Serializer(), new StringSerializer(name));
					return "Attempting to move to room " + name + ".";
				}
			}
			return "Syntax: /roomswitch <destinationRoom>\n/roomswitch <playerName> <destinationRoom>";
		});	
#endregion

#region /back

		// Without arguments, swaps the current position with lastLoc, so a second /back returns to
		// where the first started. With a name, that player's own network view is asked on every
		// peer to move it to its lastLoc.
		Register("/back", 2, delegate(CommandProcessor cmd) {
			Player playerObject;
			string playerName;
			
			if (cmd.Length == 0)
			{
				NetworkCharacterController ncc = Player.local.ncc;
				Vector3 currPos = Player.local.trans.position; 
				Player.local.trans.position = ncc.lastLoc;
				ncc.lastLoc = currPos;
				return "You teleported yourself back.";
			}
		
			if (cmd.args[0] != "help")
			{
				if (cmd.Process(out playerObject, out playerName))
				{
					NetworkCharacterController ncc = playerObject.ncc;
					ncc.netview.RPC(201, UnityEngine.RPCMode.All, new Vector3Serializer(ncc.lastLoc) );
					return "You teleported " + playerName + " back.";
				}
				else if (playerName == Player.local.name)
				{
					return "You don't need to provide your name to teleport yourself. Just leave the name blank.";
				}
				else
				{
					return playerName + " does not exist.";
				}
			}
			else
			{
				return "Format: /back <optional:name>\nTeleport yourself or player <name> to their last location.";
			}
		});
		
#endregion

#region /lock
		Register("/lock", 3, delegate(CommandProcessor cmd) {

			// Both no argument and "help" show the format.
			if (cmd.Length == 0 || cmd.args[0] == "help")
			{
				return "Format: /lock <name>\nLock player <name> in place.";
			}
			string name;
			if (cmd.Process(out name, 1))
			{
				Net.RPC(208, new StringSerializer(name), new BoolSerializer(true));
				return "You locked " + name + "'s movement.";
			}
			else
			{
				return "You must specify who is getting locked.";
			}
		});
		
		RegisterAlias("/freeze", true, "/lock");
		
#endregion

#region /unlock
		// /lock and /unlock share RPC 208; only the bool differs.
		Register("/unlock", 3, delegate(CommandProcessor cmd) {
			
			if (cmd.Length == 0 || cmd.args[0] == "help")
			{
				return "Format: /unlock <name>\nUnlock player <name>.";
			}
			string name;
			if (cmd.Process(out name, 1))
			{
			
				Net.RPC(208, new StringSerializer(name), new BoolSerializer(false));
				return "You unlocked " + name + ".";
			}
			else
			{
				return "You must specify who is getting unlocked.";
			}
		});
		
		RegisterAlias("/unfreeze", true, "/unlock");
		
#endregion

#region /noclip
		// Toggles four layer-collision pairs together. Whether layer 8 ignores layer 0 is taken as
		// the current state, so the pairs flip as a group.
		Register("/noclip", 3, delegate(CommandProcessor cmd) {
			string help;
            if (cmd.Process(out help, 1) && help == "help")
            {
                return "Format: /noclip\nToggles whether you can move through objects and players or not.";
            }
            else
            {
                if (Physics.GetIgnoreLayerCollision(8,0))
                {
                    Physics.IgnoreLayerCollision(8, 0, false);
                    Physics.IgnoreLayerCollision(8, 2, false);
                    Physics.IgnoreLayerCollision(8, 8, false);
                    Physics.IgnoreLayerCollision(8, 12, false);
                    return "Noclip Off.";
                }
                else
                {
                    Physics.IgnoreLayerCollision(8, 0, true);
                    Physics.IgnoreLayerCollision(8, 2, true);
                    Physics.IgnoreLayerCollision(8, 8, true);
                    Physics.IgnoreLayerCollision(8, 12, true);
                    return "Noclip On.";
                }
            }
		});
		
#endregion

#region /cam
		// Moves the local camera's target and parent to the named player's CameraTarget child;
		// with no arguments, both go back to the local player.
		Register("/cam", 3, delegate(CommandProcessor cmd) {

            if (cmd.Length == 0)
            {
                Player.local.cam.target = Player.local.trans.FindChild("CameraTarget");
                Player.local.cam.camTrans.parent = Player.local.trans;
                return "Reset camera.";
            }
            if (cmd.args[0] != "help")
            {
                Player playerObject;
                string playerName;
                if (cmd.Process(out playerObject, out playerName))
                {
                    Player.local.cam.target = playerObject.trans.FindChild("CameraTarget");
                    Player.local.cam.camTrans.parent = playerObject.trans;
                    return "Looking through " + playerObject.name + "'s camera.";
                }
                else
                {
                    return playerName + " does not exist.";
                }
            }
            else
            {
                return "Format: /cam <name>\nLook through the camera of <name>.";
            }
		});
#endregion
#region /kick
		
		Register("/kick", 3, delegate(CommandProcessor cmd) {
			
			string name;
            if (cmd.Process(out name, 1))
            {
                // The comparison is exact and case-sensitive, so only the local name as stored is
                // refused.
                if (name != Player.local.name)
                {
                    Net.RPC(200, new StringSerializer(name));
                    return "attempting kick of " + name;
                }
                else
                {
                    return "You kick yourself in the flank. Ow!";
                }
            }
            else
            {
                return "Please provide a character name to kick.";
            }
		});
		
		RegisterAlias("/k", true, "/kick");
#endregion
#region whois
		
		Register("/whois", 3, delegate(CommandProcessor cmd) {
			
			string name;
            if (cmd.Process(out name, 1))
            {
                // Uses RPC 202, the same id the staff branch of /players sends with a single byte
                // 1; here two bytes and a name follow.
                Net.RPC(202, new ByteSerializer(0), new ByteSerializer(1), new StringSerializer(name));
                return "Looking for " + name + " ...";
            }
            else
            {
                return "Please provide a name to search for.";
            }
		});
		
#endregion
#region ponies
			
		Register("/ponies", 3, delegate(CommandProcessor cmd) {
			
			string name;
			if (cmd.Process(out name, 1))
			{
				Net.RPC( 1, new StringSerializer( name ) );
				return "Looking up " + name + "'s ponies ...";
			}else
				return "Please provide a name to search for.";
		});
		
#endregion
#region announce
		// An optional number read with the '#' marker sets the duration in seconds, otherwise 10.
		// The message is then sent with it on RPC 201.
		Register("/announce", 3, delegate(CommandProcessor cmd) {
            if (cmd.Length == 0)
            {
                return "Format: /announce <optional:#duration> <message>\nAnnounce a message to the entire server.";
            }
            float duration;
            if (!cmd.Process(out duration, '#'))
            {
                duration = 10; // in seconds
            }
			
			string message;
			if (!cmd.Process(out message, 0))
			{
				return "You must include a message";
			}
			else
			{
				Net.RPC(201, new StringSerializer(message), new FloatSerializer(duration));
				return "Announcing \"" + message + "\" for " + duration + " seconds.";
			}
		});
			
		RegisterAlias("/a", true, "/announce");
#endregion
#region /mute
		Register("/mute", 3, delegate(CommandProcessor cmd) {

			int duration;
			string name;
			if (!cmd.Process(out name, 1))
			{
				return "Please provide the name of the player to mute.";
			}
			
			// Sends -1 when no duration is given; /unmute sends 0 on the same RPC 204.
			if (!cmd.Process(out duration)) duration = -1;
			Net.RPC(204, new StringSerializer(name), new IntSerializer(duration));
			return string.Empty;
		});
#endregion
#region /unmute
		Register("/unmute", 3, delegate(CommandProcessor cmd) {
			string name;
			if (!cmd.Process(out name, 1))
			{
				return "Please provide the name of the player to mute.";
			}

			Net.RPC(204, new StringSerializer(name), new IntSerializer(0));
			return string.Empty;
		});
#endregion

#region /rename
		Register("/rename", 3, delegate(CommandProcessor cmd) {
			string oldName, newName;
			// Quotes let the new name contain spaces, because ParseArguments keeps quoted spaces
			// inside one token.
			if (cmd.Process(out oldName, 1) && cmd.Process(out newName, 1))
			{
				Net.RPC(203, new StringSerializer(oldName), new StringSerializer(newName));
				return string.Empty;
			}
			return "Format: /rename OldName \"New Name\"";
		});
#endregion

#region /delete
		Register("/delete", 4, delegate(CommandProcessor cmd) {
			string name;
			cmd.Process(out name, 0);
			
			Net.RPC(205, new StringSerializer(name));

			return string.Empty;
		});
#endregion

#region /server
		Register("/server", 4, delegate(CommandProcessor cmd) {
			string whatToDo;
			cmd.Process(out whatToDo, 0);

			// Forwards the argument text as a string request on RPC 255, the same channel
			// /roomshift and the shutdown aliases use.
			Net.RPC(255, new StringSerializer(whatToDo));
			return "Sent server request.";
		});
#endregion

#region roomshift
		Register("/roomshift", 4, delegate(CommandProcessor cmd) {
		    string source;
            // With only one room, the current level's name is the source and the argument is the
            // destination.
            if (cmd.Process(out source, 1))
            {
                string destination;
                if (cmd.Process(out destination, 1))
                {
                    Net.RPC(255, new StringSerializer("roomshift " + source + " " + destination));
                    return "Moving all players from \"" + source + "\" to \"" + destination + "\".";
                }
                else
                {
                    Net.RPC(255, new StringSerializer("roomshift " + Application.loadedLevelName + " " + source));
                    return "Moving all players from \"" + Application.loadedLevelName + "\" to \"" + source + "\".";
                }
            }
            else
            {
                return "Syntax: /roomshift <SourceRoom> <optional:DestinationRoom>\nIf only one room is specified, that is the destination room.";
            }
		});
#endregion

#region stuff

		// Each runs "/server" with its word plus any extra arguments. They exist only if /server
		// was registered, which needs level 4 in multiplayer.
		RegisterAlias("/shutdown", true, "/server shutdown");
		RegisterAlias("/restart", true, "/server restart");
		RegisterAlias("/cancelshutdown", true, "/server cancelshutdown");

        Register("/race", 4, delegate(CommandProcessor cmd) {
            // "start" saves lastLoc, moves to the "race" entry of POI.list and starts the race;
            // "end" only ends it.
            if (cmd.Length > 0 && cmd.args[0] == "start")
            {
                Player.local.ncc.lastLoc = Player.local.trans.position;
                Player.local.trans.position = POI.list["race"];
                CloudRingCon.startRace();
                return "The race has been started for you.";
            }
            else if (cmd.Length > 0 && cmd.args[0] == "end")
            {
                CloudRingCon.endRace();
                return "The race has been ended for you.";
            }
            else
            {
                return "Format: /race start, /race end\nStarts or ends pegasus races for galacon.";
            }
		});

		// Runs last so the script can use every command registered above; its combined output goes
		// to the debug log.
		Debug.Log(Execute("/load " + defaultScript));

		#endregion
    }
	
	#endregion // end core functions
	
	#region drawing optional bits on the screen
	
	/// <summary>
	/// Shows 1/smoothDeltaTime as frames per second, e.g. 0.02 s gives 50, in a small label at the
	/// top centre.
	/// </summary>
	void DrawFrameRate()
	{
		GUI.Label(
			new Rect(Screen.width/2f, 0, 30, 30), 
			"fps: " + 1f/Time.smoothDeltaTime);
	}
	
	/// <summary>
	/// Draws the local player's position and raw rotation quaternion components to three decimals,
	/// and returns early when the transform is missing.
	/// </summary>
	void DrawPosition()
	{
		if(!Player.local.trans) return;
		
		// Resets to the default skin so the box does not take on a skin set by other GUI code.
		GUI.skin = null;
        Quaternion rotation = Player.local.trans.rotation;
        GUI.Box(new Rect(10, 10, 250, 50), 
			"position: " + 
                Player.local.trans.position.ToString("F3") + "\n" +
			"rotation: " + 
                rotation.x.ToString("F3") + " " +
                rotation.y.ToString("F3") + " " +
                rotation.z.ToString("F3") + " " +
                rotation.w.ToString("F3") );
	}

	#endregion

// update all registered timers :)
    void Update()
    {
		// Runs every timer whose due time has passed, earliest first, so several can fire in one
		// frame. Each entry is removed before its command runs, so a command that schedules or
		// stops timers works on the updated list. A timer that reschedules itself with zero delay
		// waits for a later frame, because the test is strictly less than.
		while(timerCallbacks.Count > 0
              && timerCallbacks.Keys[0] < Time.time )
		{
			string command = timerCallbacks.Values[0];
			timerCallbacks.RemoveAt(0);
			
			string result = Execute(command);
			if( result.Length > 0 )
			{
				ChatBox.Instance.AddMessage(result, string.Empty, ChatType.SupportWhisper);
			}
		}
	}
	
	/// <summary>
	/// Resolves a partial player name. Case and spaces are ignored, and the first key in
	/// Player.ByName whose simplified form starts with the input wins. Example: "blue s" becomes
	/// "blues" and matches "Blue Sky" ("bluesky"). Empty input returns empty at once, since every
	/// name starts with it, and no match also returns empty.
	/// </summary>
	public static string lookUpName( string partialName )
	{
		CleanByName();
		if (partialName == string.Empty) return string.Empty;
		
		string simpleName = partialName.ToLower().Replace(" ", string.Empty);
		
		foreach (string name in Player.ByName.Keys.ToArray())
		{
			if (name.ToLower().Replace(" ", string.Empty).StartsWith(simpleName))
			{
				return name;
			}
		}
		return string.Empty;
	}
	
	/// <summary>
	/// Removes ByName entries whose player transform is gone; destroyed Unity objects compare equal
	/// to null. Names are gathered first and removed afterwards, because changing the collection
	/// while enumerating its Keys would invalidate the enumeration.
	/// </summary>
	private static void CleanByName()
	{
		// clean out non-existent objects
        List<string> playersToRemove = new List<string>();
        foreach (string name in Player.ByName.Keys)
        {
            if (Player.ByName[name].trans == null)
            {
                playersToRemove.Add(name);
            }
        }
        foreach (string name in playersToRemove)
        {
            Player.ByName.Remove(name);
        }
	}
}
