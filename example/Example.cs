/*
 * Prints a small box of text, then reports each place "AB" or "C" is found with its cell and
 * two-cell text, plus the cursor and buffer width.
 */
#:project ../src/Prilelix.ConsoleHelper/Prilelix.ConsoleHelper.csproj
using Prilelix.ConsoleHelper;

Console.Write("+----+\n|AB C|\n|C AB|\n+----+\n");
foreach (KernalHelper.COORD at in ReadConsole.IndexOfInConsole(new[] { "AB", "C" }))
    Console.Error.WriteLine($"{at.X},{at.Y}: {ReadConsole.GetChar(at.X, at.Y)} {ReadConsole.GetText(at.X, at.Y, 2)}");
var cursor = ReadConsole.GetCursorPosition();
Console.Error.WriteLine($"cursor: {cursor.X},{cursor.Y}, width: {ReadConsole.GetConsoleInfo().dwSize.X}");
