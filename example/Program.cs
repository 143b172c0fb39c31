// Plays the engine's part: builds the scene, runs a frame after each typed command.
using System;

GameScene.Launch();
Console.WriteLine(GameScene.Help);
string line;
while ((line = Console.ReadLine()) != null) {
	GameScene.Command(line);
}
