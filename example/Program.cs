using System;

/// <summary>
/// The host example: plays Unity's part. It starts the game and reads typed commands until the input ends.
/// </summary>
public static class Program {
	public static void Main() {
		Host host = new Host();
		host.Start();
		string line;
		while ((line = Console.ReadLine()) != null) {
			host.Do(line);
		}
	}
}
