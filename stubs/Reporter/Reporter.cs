// Stands in for the in-game log viewer "Reporter": only its log record, Reporter.Log, is used.
using UnityEngine;

public class Reporter
{
	public class Log
	{
		public LogType logType;
		public string condition;
		public string stacktrace;
	}
}
