// Stand-in for the GameJolt score and trophy service (a sign-in service, not rebuilt): nobody is ever
// signed in, so User stays null, and the calls record nothing remote.
public class GJUser { }

public static class GJAPI
{
	public static GJUser User { get { return null; } }

	public static class Scores
	{
		public static void Add(string score, uint sort, uint table, string extraData = "") { }
		public static void AddForGuest(string score, uint sort, string guestName, uint table, string extraData = "") { }
	}

	public static class Trophies
	{
		public static void Add(uint trophyId) { }
	}
}

public static class GJAPIHelper
{
	public static class Trophies
	{
		public static void ShowTrophyUnlockNotification(uint trophyId) { }
	}
}
