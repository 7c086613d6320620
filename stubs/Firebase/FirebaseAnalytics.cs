// Stand-in for Firebase's Firebase.Analytics.FirebaseAnalytics (SDK not available): prints each call it is given.
using System.Globalization;
using UnityEngine;

namespace Firebase.Analytics
{
	public static class FirebaseAnalytics
	{
		/// <summary>
		/// Only logs here, while the real call turns the app's Firebase analytics collection on or
		/// off.
		/// </summary>
		public static void SetAnalyticsCollectionEnabled(bool enabled)
		{
			Debug.Log("[Firebase] SetAnalyticsCollectionEnabled " + enabled);
		}

		public static void SetUserId(string userId)
		{
			Debug.Log("[Firebase] SetUserId " + userId);
		}

		public static void SetUserProperty(string name, string property)
		{
			Debug.Log("[Firebase] SetUserProperty " + name + "=" + property);
		}

		public static void SetCurrentScreen(string screenName, string screenClass)
		{
			Debug.Log("[Firebase] SetCurrentScreen " + screenName + " (" + screenClass + ")");
		}

		public static void LogEvent(string name)
		{
			Debug.Log("[Firebase] LogEvent " + name);
		}

		public static void LogEvent(string name, string parameterName, string parameterValue)
		{
			Debug.Log("[Firebase] LogEvent " + name + " " + parameterName + "=" + parameterValue);
		}

		/// <summary>
		/// Numbers are logged as invariant text here; the real SDK sends them as numeric
		/// parameters.
		/// </summary>
		public static void LogEvent(string name, string parameterName, int parameterValue)
		{
			LogEvent(name, parameterName, parameterValue.ToString(CultureInfo.InvariantCulture));
		}

		public static void LogEvent(string name, string parameterName, double parameterValue)
		{
			LogEvent(name, parameterName, parameterValue.ToString(CultureInfo.InvariantCulture));
		}
	}
}
