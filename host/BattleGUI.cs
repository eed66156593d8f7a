namespace GameHost
{
	public static partial class Scenes
	{
		public static void MapGUI() { }
	}
}
