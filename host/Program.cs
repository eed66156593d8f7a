using System;
using System.Globalization;
using System.Threading;
using UnityEngine;

namespace GameHost
{
	/// <summary>The start: registers the scenes and prefabs, loads the first scene, then plays the player's commands.</summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			Device device = Game.Start(args.Length > 0 ? args[0] : "IntroMenu");
			Console.WriteLine("scene " + Application.loadedLevelName);
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				if (!device.Run(line, Console.Out)) break;
			}
			return 0;
		}
	}

	/// <summary>One place that starts the game, for the program and for the tests alike.</summary>
	public static class Game
	{
		static bool registered;

		public static Device Start(string scene)
		{
			CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
			Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
			UnityEngine.Host.Reset();
			if (!registered)
			{
				Scenes.Register();
				registered = true;
			}
			UnityEngine.Host.LoadScene(scene);
			UnityEngine.Host.Frame();
			return new Device();
		}
	}
}
