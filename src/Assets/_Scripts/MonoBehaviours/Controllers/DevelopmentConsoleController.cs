using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps every log entry and parses typed console input into function commands, cheat codes and bot
/// replies.
/// </summary>
public class DevelopmentConsoleController : MonoBehaviour
{
	public static DevelopmentConsoleController Instance;

	// Log entries
	List<LogEntry> allLogEntries = null;
	LogEntry tempLogEntry = null;
	public int maxNbrOfLogEntries = 0;

	// Console preferences
	public bool showLogs = false;
	public bool showErrors = false;
	public bool showWarnings = false;

	// Console input/response
	// Keywords
	List<string> functionKeywords = null;
	List<string> cheatCodes = null;
	List<string> BOTKeywords = null;
	string tempConsoleInput = null;
	string tempConsoleResponse = null;

	// Console input execution
	string tempFunctionProcessingString = null;
	bool functionExecutionPossible = false;
	bool functionKeywordFound = false;
	bool cheatCodeFound = false;
	bool BOTKeywordFound = false;

	void Awake()
	{
		// Other scripts reach the console through this static reference, so it is assigned before
		// the lists are built.
		Instance = this;

		// Create lists
		allLogEntries = new List<LogEntry>();

		// Set default value for showing type(s) of logs
		showLogs = true;
		showErrors = true;
		showWarnings = false;

		// Create lists
		functionKeywords = new List<string>();
		cheatCodes = new List<string>();
		BOTKeywords = new List<string>();

		// Generate keywords
		GenerateFunctionKeywords();
		GenerateCheatCodes();
		GenerateBOTKeywords();
	}

	// Used to record log and error messages
	public void RecordLogEntry(string logString, string stackTrace, LogType type)
	{
		// Every entry is stored whatever the filters say, so turning a filter on later can still
		// show it through GenerateLogEntries.
		tempLogEntry = new LogEntry(logString, stackTrace, type, Singleton<TimeController>.Instance.GetCurrentContinuousTime());
		allLogEntries.Add(tempLogEntry);

		// Generate Log Entry UI window if console is open
		if (gameObject.activeInHierarchy)
		{
			// Check if this log type should be shown
			if ((tempLogEntry.type == LogType.Log && showLogs) ||
				((tempLogEntry.type == LogType.Error || tempLogEntry.type == LogType.Exception) && showErrors) ||
				(tempLogEntry.type == LogType.Warning && showWarnings))
			{
				// Entries hidden by a filter or arriving while the console is inactive stay in the
				// list and appear on the next rebuild.
				DevelopmentConsoleUI.Instance.GenerateLogEntryMessage(tempLogEntry);
			}
		}
	}

	// Used to generate all Log Entries in the list if some type of log has changed
	public void GenerateLogEntries()
	{
		// Destroy all Log Entries
		DevelopmentConsoleUI.Instance.ClearAllLogMessageEntries();

		// Create all allowed new Log Entries
		for (int i = 0; i < allLogEntries.Count; i++)
		{
			// Exceptions follow the errors filter. Any other log type matches no filter and is
			// never drawn.
			if ((allLogEntries[i].type == LogType.Log && showLogs) ||
				((allLogEntries[i].type == LogType.Error || allLogEntries[i].type == LogType.Exception) && showErrors) ||
				(allLogEntries[i].type == LogType.Warning && showWarnings))
			{
				DevelopmentConsoleUI.Instance.GenerateLogEntryMessage(allLogEntries[i]);
			}
		}
	}

	// Used to update console preference
	public void UpdateConsolePreferences(string preferenceIdentifier)
	{
		// An unknown identifier toggles nothing but still rebuilds the list.
		switch (preferenceIdentifier)
		{
			case "logs":
				if (showLogs) { showLogs = false; }
				else { showLogs = true; }
				break;
			case "errors":
				if (showErrors) { showErrors = false; }
				else { showErrors = true; }
				break;
			case "warnings":
				if (showWarnings) { showWarnings = false; }
				else { showWarnings = true; }
				break;
		}

		// Regenerate the Log Entries
		GenerateLogEntries();
	}

	// Used to check what the console input was
	public void AnalyzeConsoleInput(string consoleInput)
	{
		// Record the input on screen in Log entry format
		RecordLogEntry(consoleInput, "consoleInput", LogType.Log);

		// Reset detection bools
		functionKeywordFound = false;
		cheatCodeFound = false;
		BOTKeywordFound = false;

		// Format as lower case
		tempConsoleInput = consoleInput.ToLower();

		// Try find any matches to a function keyword while reading the input left to right
		tempFunctionProcessingString = string.Empty;

		// Each growing prefix of the input as typed is compared, so a keyword only matches at the
		// start, e.g. "help" matches on the fourth character. No keyword is a prefix of another,
		// so at most one runs.
		for (int i = 0; i < consoleInput.Length; i++)
		{
			// Add to the processing string
			tempFunctionProcessingString += consoleInput[i];

			// Try to find a function that matches this string so far
			for (int j = 0; j < functionKeywords.Count; j++)
			{
				if (functionKeywords[j].Equals(tempFunctionProcessingString))
				{
					// Match found! We assume that the keyword was found at index 0 of the input string (It must begin with a function keyword)
					// Attempt to execute the function and stop searching the keywords
					AttemptExecuteFunction(functionKeywords[j]);
					functionKeywordFound = true;
					break;
				}
			}
		}

		// Try find any matches to a cheat code keyword
		for (int i = 0; i < cheatCodes.Count; i++)
		{
			// Must equal the whole lower-cased input, so "MotherLode" matches "motherlode" but
			// "motherlode now" does not.
			if (cheatCodes[i].Equals(tempConsoleInput))
			{
				ExecuteCheatCode(cheatCodes[i]);
				cheatCodeFound = true;
				break;
			}
		}

		// Try find any matches to any special bot keyword
		for (int i = 0; i < BOTKeywords.Count; i++)
		{
			// Substring test, and the first keyword in list order wins, so "hello friend" only
			// gets the "hello" reply.
			if (tempConsoleInput.Contains(BOTKeywords[i]))
			{
				GenerateSmartResponse(BOTKeywords[i]);
				BOTKeywordFound = true;
				break;
			}
		}

		// No keyword was found in the input
		if (!cheatCodeFound && !BOTKeywordFound && !functionKeywordFound)
		{
			// Input may trigger several categories at once. This error appears only when none
			// matched.
			RecordLogEntry("FATAL ERROR: Input does not compute!", "consoleOutput", LogType.Error);
		}
	}

	// Will attempt to execute the matched keyword function
	void AttemptExecuteFunction(string consoleFunctionKeyword)
	{
		// Reset so a true left from the previous command cannot log a failure as a success.
		functionExecutionPossible = false;

		switch (consoleFunctionKeyword)
		{
			case "help":
				tempConsoleResponse = "These commands can be executed:\n\n 'help': Displays this list.\n'clear': Cleares to console.\n'set time HH:MM': Sets the current time to input time (H = hour; M = minute).\n'set date YY/DD': Sets the current date to input date (Y = year; D = day).\n";
				functionExecutionPossible = true;
				break;
			case "clear":
				DevelopmentConsoleUI.Instance.ClearAllLogMessageEntries();
				tempConsoleResponse = "Console cleared!";
				functionExecutionPossible = true;
				break;
			case "set time ":
				// "set time " is 9 characters plus 5 for "HH:MM", so only 14-character input such
				// as "set time 07:30" passes.
				if (tempConsoleInput.Length == "set time ".Length + "00:00".Length)
				{
					bool success;
					int tempHour;
					int tempMinute;
					// Hour digits are at indexes 9 to 10. The minute starts at 9 + 3 = 12,
					// skipping the separator, which is never read.
					success = int.TryParse(Utils.SafeSubstring(tempConsoleInput, "set time ".Length, "00".Length), out tempHour);

					if (success)
					{
						success = int.TryParse(Utils.SafeSubstring(tempConsoleInput, "set time ".Length + "00:".Length, "00".Length), out tempMinute);

						if (success)
						{
							if (tempHour >= 0 && tempHour <= 23 && tempMinute >= 0 && tempMinute <= 59)
							{
								Singleton<TimeController>.Instance.SetTime(tempHour, tempMinute);
								// Values are not zero padded, so 07:05 reports "Time set to 7:5!".
								tempConsoleResponse = "Time set to " + tempHour + ":" + tempMinute + "!";
								functionExecutionPossible = true;
							}
							else { tempConsoleResponse = "Input values not possible!"; }
						}
						else { tempConsoleResponse = "Can't parse minute value!"; }
					}
					else { tempConsoleResponse = "Can't parse hour value!"; }
				}
				else { tempConsoleResponse = "Incorrect format!"; }
				break;
			case "set date ":
				// Same fixed 14-character layout as the time command, e.g. "set date 05:03".
				if (tempConsoleInput.Length == "set date ".Length + "00:00".Length)
				{
					bool success;
					int tempYear;
					int tempDay;
					success = int.TryParse(Utils.SafeSubstring(tempConsoleInput, "set date ".Length, "00".Length), out tempYear);

					if (success)
					{
						success = int.TryParse(Utils.SafeSubstring(tempConsoleInput, "set date ".Length + "00:".Length, "00".Length), out tempDay);

						if (success)
						{
							// Year must be 1 to 10000 and day 1 to 12.
							if (tempYear >= 1 && tempYear <= 10000 && tempDay >= 1 && tempDay <= 12)
							{
								Singleton<TimeController>.Instance.SetDate(tempYear, tempDay);
								tempConsoleResponse = "Date set to year " + tempYear + ", day " + tempDay + "!";
								functionExecutionPossible = true;
							}
							else { tempConsoleResponse = "Input values not possible!"; }
						}
						else { tempConsoleResponse = "Can't parse day value!"; }
					}
					else { tempConsoleResponse = "Can't parse year value!"; }
				}
				else { tempConsoleResponse = "Incorrect format!"; }
				break;
		}

		// A failed command logs its reason as an error. A successful one logs the response as a
		// normal entry.
		if (!functionExecutionPossible) { RecordLogEntry("FATAL ERROR: " + tempConsoleResponse, "consoleOutput", LogType.Error); }
		else { RecordLogEntry(tempConsoleResponse, "consoleOutput", LogType.Log); }
	}

	// Generate smart responses
	public void GenerateSmartResponse(string consoleBOTKeywords)
	{
		// Each entry in GenerateBOTKeywords needs a case here, otherwise the previous response is
		// logged again.
		switch(consoleBOTKeywords)
		{
			case "hello":
				tempConsoleResponse = "Hello! I am HAL4000, intelligent console bot. Ask for 'help' and I will tell you what I can do.";
				break;
			case "airport":
			case "ceo":
				tempConsoleResponse = "Yes, Airport CEO is amazing!";
				break;
			case "bertil":
			case "gunnar":
				tempConsoleResponse = "They are gods.";
				break;
			case "fuck":
				tempConsoleResponse = "That's not very nice, you do not deserve help.";
				break;
			case "please":
				tempConsoleResponse = "Wow, thanks for saying please!";
				break;
			case "friend":
				tempConsoleResponse = "I want to be your friend.";
				break;
			case "aviation":
			case "flight":
				tempConsoleResponse = "I don't know anything about aviation...";
				break;
			case "vancouver":
				tempConsoleResponse = "In Vancouver, you should party hard, drink a lot and have safe sex. Also, don't forget to eat oranges.";
				break;
			case "maja":
				tempConsoleResponse = "Maja is a very lovely young person, while she is very intelligent she is also very cute.";
				break;
		}

		RecordLogEntry(tempConsoleResponse, "consoleOutput", LogType.Log);
	}

	// Execute cheat codes
	void ExecuteCheatCode(string cheatCode)
	{
		switch (cheatCode)
		{
			case "rosebud":
				Singleton<GameController>.Instance.enableUnlimitedFunds = true;
				break;
			case "motherlode":
				EconomyController.Instance.AddDirectlyToFunds(1000000f);
				break;
		}

		RecordLogEntry("Cheat executed!", "consoleOutput", LogType.Log);
	}

	// Generate keyword lists
	void GenerateFunctionKeywords()
	{
		// Entries must equal the case labels in AttemptExecuteFunction exactly, including the
		// trailing space that makes the set commands need arguments.
		functionKeywords.Add("help");
		functionKeywords.Add("clear");
		functionKeywords.Add("set time ");
		functionKeywords.Add("set date ");
	}

	void GenerateCheatCodes()
	{
		// Compared with the lower-cased input, so entries must be lower case.
		cheatCodes.Add("motherlode");
		cheatCodes.Add("hesoyam");
		cheatCodes.Add("rosebud");
		cheatCodes.Add("bigdaddy");
		cheatCodes.Add("boolproptestingcheatsenabledtrue");
	}

	void GenerateBOTKeywords()
	{
		// List order sets priority when input contains several keywords. Entries must be lower
		// case to match.
		BOTKeywords.Add("hello");
		BOTKeywords.Add("airport");
		BOTKeywords.Add("ceo");
		BOTKeywords.Add("bertil");
		BOTKeywords.Add("gunnar");
		BOTKeywords.Add("fuck");
		BOTKeywords.Add("please");
		BOTKeywords.Add("friend");
		BOTKeywords.Add("flight");
		BOTKeywords.Add("aviation");
		BOTKeywords.Add("vancouver");
		BOTKeywords.Add("maja");
	}
}

/// <summary>
/// Snapshot of one message with the game time it was recorded at.
/// </summary>
public class LogEntry
{
	public string logString;
	public string stackTrace;
	public LogType type;

	public DateTime timeStamp;

	public LogEntry(string logString, string stackTrace, LogType type, DateTime timeStamp)
	{
		this.logString = logString;
		this.stackTrace = stackTrace;
		this.type = type;

		this.timeStamp = timeStamp;
	}
}
