/*
 * Writes a list of Reporter logs to a timestamped .txt file under Application.persistentDataPath
 * and returns its path. The file holds a JSON array of objects with type, message and stacktrace
 * keys.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public static class ReporterExtension
{		
	public static string save (List<Reporter.Log> logs)
	{
		var collection = new List<object> (logs.Count);
		foreach (var log in logs) {
			collection.Add (ToJson (log));
		}
		var content = MiniJSON.Json.Serialize (collection);
		
		// File names have one-second resolution, so two saves within the same second write to the
		// same file.
		var fileName = Application.persistentDataPath + "/logs_" + DateTime.Now.ToString("yyMMdd_HHmmss") + ".txt";
		System.IO.File.WriteAllText (fileName, content);
		
		return fileName;
	}	
	
	static string ToCsv (Reporter.Log log)
	{
		return log.logType.ToString () + ",\"" + log.condition + "\",\"" + log.stacktrace + "\"";
	}
	
	static Dictionary<string, object> ToJson (Reporter.Log log)
	{
		var dict = new Dictionary<string, object> ();
		dict ["type"] = log.logType.ToString ();
		dict ["message"] = log.condition.Replace ("'", "'");
		dict ["stacktrace"] = log.stacktrace.Replace ("'", "'");
		return dict;
	}
}
