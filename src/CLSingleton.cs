using System;

/// <summary>
/// Platform and store id of this build. The app id is a setting (GAME_APP_ID).
/// </summary>
public class CLSingleton {

	public enum Platform { Android, IOS }

	public static readonly CLSingleton sharedInstance = new CLSingleton();

	public Platform currentPlatform = Platform.Android;
	public string appId = Environment.GetEnvironmentVariable("GAME_APP_ID") ?? "1";
}
