// Stand-in for the phone's OpenFeint Java SDK (com.openfeint.api): settings, session and dashboard.
using System;

namespace com.openfeint.api
{
	public class OpenFeintSettings
	{
		public string name, key, secret, id;

		public OpenFeintSettings(string name, string key, string secret, string id)
		{
			this.name = name;
			this.key = key;
			this.secret = secret;
			this.id = id;
		}
	}

	public class OpenFeint
	{
		/// Session state: set up by the plugin's Init*, logged in by login() once set up.
		public static bool initialized;
		public static bool loggedIn;
		public static bool online = true;
		public static string currentUserName = "FeintPlayer";

		public static void login()
		{
			if (initialized) loggedIn = true;
			Console.Error.WriteLine("OpenFeint: login, user logged in: " + loggedIn);
		}

		public static void userDeclinedFeint()
		{
			loggedIn = false;
			Console.Error.WriteLine("OpenFeint: user declined");
		}

		public static bool isUserLoggedIn()
		{
			return loggedIn;
		}

		public static bool isNetworkConnected()
		{
			return online;
		}
	}
}

namespace com.openfeint.api.ui
{
	public class Dashboard
	{
		public static void open()
		{
			Console.Error.WriteLine("OpenFeint: dashboard opened");
		}
	}
}
