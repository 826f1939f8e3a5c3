using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// On-device log viewer that records everything sent through Application.logMessageReceived while
/// enabled and draws it in an IMGUI window.
/// </summary>
public class Consoler : MonoBehaviour {
	public static Consoler instance;

	public KeyCode toggleKey = KeyCode.BackQuote;

	// Window controls:
	List<Log> logs = new List<Log>();
	Vector2 scrollPosition;
	public bool show;
	bool collapse;

	// GUI
	Rect windowRect = new Rect(0, Screen.height * 0.1f, Screen.width, Screen.height - (Screen.height * 0.1f));
	Rect titleBarRect = new Rect(0, 0, 10000, 20);

	GUIContent clearLabel = new GUIContent("Clear", "Clear the contents of the console.");
	GUIContent collapseLabel = new GUIContent("Collapse", "Hide repeated messages.");

	// Log message colors:
	static readonly Dictionary<LogType, Color> logTypeColors = new Dictionary<LogType, Color>
		{
			{ LogType.Assert, Color.white },
			{ LogType.Error, Color.red },
			{ LogType.Exception, Color.red },
			{ LogType.Log, Color.white },
			{ LogType.Warning, Color.yellow },
		};

	const int margin = 20;



	// Log messages
	struct Log
	{
		public string message;
		public string stackTrace;
		public LogType type;
	}

	// On enable register log method
	void OnEnable()
	{
		instance = this;

		// OnEnable adds the handler and OnDisable removes it, so logs are recorded only while
		// enabled.
		Application.logMessageReceived += HandleLog;
	}

	void OnDisable()
	{
		Application.logMessageReceived -= HandleLog;
	}


	public void Toggle() {
		show = !show;
	}

	void Update() {
		if (Input.GetKeyDown(toggleKey)) {
		}
	}

	// Show the console window while it is toggled on
	void OnGUI() {
		if (show) {
			// GUILayout.Window needs the same id every frame to keep its drag position; the
			// returned rect is kept so a drag persists.
			windowRect = GUILayout.Window(123456, windowRect, ConsoleWindow, "Console");
		}
	}

	// The window that shows the logs
	void ConsoleWindow(int windowID) {
		// add a scroll view that will contain all the log messages ...
		scrollPosition = GUILayout.BeginScrollView(scrollPosition);

		for (int i=0; i < logs.Count; i++) {
			var log = logs[i];

			// only errors, exceptions, plain logs and warnings are listed
			if (log.type != LogType.Error && log.type != LogType.Exception && log.type != LogType.Log && log.type != LogType.Warning) {
				// Assert entries are skipped here even though they have a color in logTypeColors.
				continue;
			}

			// check for collapse
			if (collapse && i > 0 && log.message == logs[i - 1].message) {
				// Collapse compares only with the entry just before, so only consecutive repeats
				// are hidden; the same message arriving later shows again.
				continue;
			}

			// change the color so it's obvious what type of message
			GUI.contentColor = logTypeColors[log.type];
			GUILayout.Label(log.message);

			// Display the stacktrack on "exception" type
			if (log.type == LogType.Exception || log.type == LogType.Error) {
				// Errors as well as exceptions show their stack trace.
				GUILayout.Label(log.stackTrace);
			}
		}

		GUILayout.EndScrollView();

		// reset color to white for the rest of the GUI
		GUI.contentColor = Color.white;

		// Lets the user move the console by dragging the top window bar.
		GUI.DragWindow(titleBarRect);
	}

	// Capture debug.log output
	void HandleLog(string message, string stackTrace, LogType type) {
		// The list is never trimmed, so it grows for as long as the component keeps receiving
		// logs.
		logs.Add(new Log {
			message = message,
			stackTrace = stackTrace,
			type = type,
		});
	}
}
