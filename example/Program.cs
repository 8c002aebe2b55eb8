// The start: signs in, loads level1 as Unity would and plays it from typed commands, one a line (README).
using System;

Level1 level = new Level1();
level.Run("wait 0");
for (string line; (line = Console.ReadLine()) != null;) {
	try {
		level.Run(line);
	} catch (Exception e) {
		Console.WriteLine(e.Message);
	}
}
