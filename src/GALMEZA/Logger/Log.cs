/*
 * Appends timestamped lines to log.txt under the persistent data path, most also echoed to the
 * console. The static constructor, run on first use of Log, hooks Unity's log callback so
 * warnings, errors and exceptions reach the file from then on.
 */
using System;
using System.IO;
using UnityEngine;

namespace GALMEZA.Logger {
	public static class Log {
		public static string LogPath {
			get {
				return Application.persistentDataPath + "/log.txt";
			}
		}

		static Log() {
			Application.logMessageReceived += ApplicationLogMessageReceived;
		}

		private static void ApplicationLogMessageReceived(string msg, string stacktrace, LogType type) {
			switch (type) {
				case LogType.Error:
				case LogType.Exception:
					Write("CAUGHT ERROR: " + msg, stacktrace);
					break;
				// Plain Log messages are ignored; otherwise Write's own Debug.Log would come back
				// through this handler and recurse without end.
				case LogType.Log: 
					break;
				default:
					Write("Caught: " + msg);
					break;
			}
            
		}

		public static void Write(string msg, UnityEngine.Object context) {
			File.AppendAllText(LogPath, $"{DateTime.Now}: {msg}\n");
			Debug.Log($"{DateTime.Now}: {msg}\n", context);
		}

		public static void Write(Exception msg, UnityEngine.Object context) {
			Write($"Exception!!! {msg}", context);
		}

		public static void Write(string msg) {
			File.AppendAllText(LogPath, $"{DateTime.Now}: {msg}\n");
			Debug.Log($"{DateTime.Now}: {msg}\n");
		}

		public static void Write(string msg, string stack) {
			File.AppendAllText(LogPath, $"{DateTime.Now}: {msg}\n{stack}\n");
		}

		public static void Write(Exception msg) {
			Write($"Exception!!! {msg}");
		}
	}
}
