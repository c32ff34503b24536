// Stand-in for a game that the launcher downloads: it appends a line to launched.txt in its working folder and ends.
using System;
using System.IO;

File.AppendAllText("launched.txt", "launched " + DateTime.Now + Environment.NewLine);
