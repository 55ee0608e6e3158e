// The start: the host's part of Unity for the game's two scenes. It registers the scenes, starts
// the menu and runs one typed command a line from standard input until its end or "quit".
using System;
using UnityEngine;

Scenes.Register();
Runtime.Start(0);
string line;
while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
{
    var output = Commands.Run(line);
    if (output.Length > 0) Console.WriteLine(output.TrimEnd());
}
