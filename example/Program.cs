// Starts the example scene and feeds it standard input, one command a line.
using System;

Scene scene = new Scene();
string line;
while (!scene.Quit && (line = Console.ReadLine()) != null)
{
    foreach (string change in scene.Run(line)) Console.WriteLine(change);
}
