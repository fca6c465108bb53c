/*
 * Holds one Unity log entry: its LogType, condition message and stack trace, as given to the
 * constructor.
 */
using UnityEngine;

namespace Assets.Scripts.Models
{
	public class GameErrorData
	{
		public GameErrorData(LogType logType, string condition, string stackTrace)
		{
			ErrorType = logType;
			Condition = condition;
			StackTrace = stackTrace;
		}
		
		public LogType ErrorType;
		public string Condition;
		public string StackTrace;
	}
}
