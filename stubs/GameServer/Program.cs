// Stands in for the game server: a console program serving, on 127.0.0.1, the game's HTTP/JSON
// requests, the CDN folder Data/CDN, the chat web socket, the guest book and the platform's web
// endpoints. Arguments: [--port N] [--guestbook-port N] [--root DIR].
using System;
using System.Threading;

namespace GameServer
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			Settings kSettings = Settings.Load(args);
			Server kServer = new Server(kSettings);
			kServer.Start();
			Console.WriteLine("game server on 127.0.0.1:" + kSettings.iPort + ", guest book on " + kSettings.iGuestBookPort + ", root " + kSettings.strRoot);
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
