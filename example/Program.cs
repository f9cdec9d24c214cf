// Starts the game on the engine stand-in and plays the commands read from standard input, one a line.
Game.Start();
System.Console.WriteLine(Game.Status());
string line;
while ((line = System.Console.ReadLine()) != null && line.Trim() != "quit")
    if (line.Trim().Length > 0)
        System.Console.WriteLine(Game.Run(line));
