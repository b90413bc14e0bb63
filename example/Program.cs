// The start: does the engine's part for the example level. Each input line names the inputs held
// ("Right+Shot", or "-" for none) and a frame count; the frames run and one status line is printed.
using System;
using UnityEngine;

Level.Start();
string line;
while (!Application.quitRequested && (line = Console.ReadLine()) != null) {
	string[] parts = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
	if (parts.Length != 2) continue;
	Level.Hold(parts[0] == "-" ? new string[0] : parts[0].Split('+'));
	Host.Step(int.Parse(parts[1]));
	Console.WriteLine(Level.Status());
}
