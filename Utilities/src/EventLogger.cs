using System;
using System.IO;
using System.Diagnostics;

namespace Utilities {
	/// <summary>
	/// An EventLogger class that allows both Console and File Output
	/// And a weird but inevitable little lock thingy
	/// Description of EventLogger.
	/// </summary>
	public class EventLogger
	{
		bool logToFile;
		string fileName;
		string source;
		string log;
		EventLog myLogger;
		LogEventThresholdType logEventThreshold;
		
		object fileLock;
		
		public string Source { get { return source; } set { source = value; } }
		public string Log { get { return log; } set { log = value; } }
		public LogEventThresholdType LogEventThreshold { get { return logEventThreshold; } set { logEventThreshold = value; } }
		
		/// <summary>
		/// Generates a logger for console output
		/// </summary>
		public EventLogger(string sourceName, string logName)
		{
			fileLock = new object();
			LoggerSetup( sourceName, logName );
		}
		
		/// <summary>
		/// Generates a logger for console and file output
		/// </summary>
		public EventLogger(string sourceName, string logName, string mapFileName, bool mapLogToFile)
		{
			fileLock = new object();
			fileName = mapFileName;
			logToFile = mapLogToFile;
			LoggerSetup(sourceName,logName);
			// An empty file name turns file logging off even when it was asked for.
			if (string.IsNullOrEmpty(mapFileName)) { logToFile = false; }
		}
		
		public void LoggerSetup( string sourceName, string logName ) {
			source = sourceName;
			log = logName;
			// Warning is the default, so info and verbose messages are dropped until
			// LogEventThreshold is lowered.
			logEventThreshold = LogEventThresholdType.Warning;
			myLogger = new EventLog();
			myLogger.Source = source;
			myLogger.Log = log;
		} // -- end method --
		
		public void LogEventError( string message ) {
			// Errors are always written, whatever the threshold.
			myLogger.WriteEntry( message, EventLogEntryType.Error );
			Console.WriteLine("[Error] " + message);
			WriteToFile( message );
		} // -- end method --
		
		public void LogEventError( string message, byte[] data ) {
			myLogger.WriteEntry( message, EventLogEntryType.Error, 1, 0, data );
			Console.WriteLine("[Error] " + message);
			WriteToFile( message );
		} // -- end method --
		
		public void LogEventWarning( string message ) {
			// Compares enum values, so a lower threshold lets more levels through.
			if (logEventThreshold <= LogEventThresholdType.Warning) { 
				myLogger.WriteEntry( message, EventLogEntryType.Warning );
				Console.WriteLine("[Warning] " + message);
				WriteToFile( message );
			} // -- end check for logging data --
		} // -- end method --
		
		public void LogEventWarning( string message, byte[] data ) {
			if (logEventThreshold <= LogEventThresholdType.Warning) { 
				myLogger.WriteEntry( message, EventLogEntryType.Warning, 1, 0, data );
				Console.WriteLine("[Warning] " + message);
				WriteToFile( message );
			} // -- end check for logging data --
		} // -- end method --
		
		public void LogEventInfo( string message ) {
			if (logEventThreshold <= LogEventThresholdType.Info) { 
				myLogger.WriteEntry( message, EventLogEntryType.Information );
				Console.WriteLine("[Info] " + message);
				WriteToFile( message );
			} // -- end check for logging data --
		} // -- end method --

		public void LogEventInfo( string message, byte[] data ) {
			if (logEventThreshold <= LogEventThresholdType.Info) { 
				myLogger.WriteEntry( message, EventLogEntryType.Information, 1, 0, data );
				Console.WriteLine("[Info] " + message);
				WriteToFile( message );
			} // -- end check for logging data --
		} // -- end method --
		
		public void LogEventVerbose( string message ) {
			if (logEventThreshold <= LogEventThresholdType.Verbose) { 
				myLogger.WriteEntry( message, EventLogEntryType.Information );
				Console.WriteLine("[Verboose] " + message);
				WriteToFile( message );
			} // -- end check for logging data --
		} // -- end method --

		public void LogEventVerbose( string message, byte[] data ) {
			if (logEventThreshold <= LogEventThresholdType.Verbose) { 
				myLogger.WriteEntry( message, EventLogEntryType.Information, 1,0, data );
				Console.WriteLine("[Verboose] " + message);
				WriteToFile( message );
			} // -- end check for logging data --
		} // -- end method --

		private void WriteToFile( string message ) {
			// The lock keeps calls from several threads from opening the append stream at the same
			// time.
			lock ( fileLock ) {
				if (logToFile) {
					string timeStamp = System.DateTime.Now.ToString();
					// The file is opened and closed on every message, so nothing stays locked
					// between writes.
					using (FileStream fStream = new FileStream(fileName, FileMode.Append, FileAccess.Write)) {
						using (StreamWriter writer = new StreamWriter(fStream)) {
							writer.WriteLine( timeStamp + "\t" + message );
						} // -- end writer scoping --
					} // -- end file scoping --
				} // -- end check if file logging is valid --
			} // -- end file lock --
		} // -- end method --
		
	} // -- end class --
} // -- end namespace --
