// The start: plays Unity's part. It builds the game's scenes and runs the player on the commands typed on standard input.
Scenes.Start(args.Length > 0 ? args[0] : null, System.Console.In);
