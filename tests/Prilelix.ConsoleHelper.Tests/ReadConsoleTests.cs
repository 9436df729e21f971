/*
 * Tests the console readers with standard output pointed at a temporary file of three known lines.
 * OnScreen writes the file, duplicates its descriptor onto descriptor 1, runs the read, then
 * restores the saved descriptor even if the read throws.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using Xunit;

namespace Prilelix.ConsoleHelper.Tests
{
    public class ReadConsoleTests
    {
        [DllImport("libc")]
        private static extern int dup(int fd);

        [DllImport("libc")]
        private static extern int dup2(int fd, int fd2);

        /// <summary>
        /// This copy is taken once, before any redirection, so OnScreen can put the real standard
        /// output back afterwards.
        /// </summary>
        private static readonly int StandardOutput = dup(1);

        private static T OnScreen<T>(Func<IntPtr, T> read)
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, "┌──┐ ab ab\n│cd│ xy\nab end");
            using (var file = File.OpenHandle(path, options: FileOptions.DeleteOnClose))
            {
                dup2((int)file.DangerousGetHandle(), 1);
                try
                {
                    return read(file.DangerousGetHandle());
                }
                finally
                {
                    dup2(StandardOutput, 1);
                }
            }
        }

        [Fact]
        public void GetCursorPositionStandsAfterTheLastCharacter()
        {
            var cursor = OnScreen(_ => ReadConsole.GetCursorPosition());
            Assert.Equal((6, 2), (cursor.X, cursor.Y));
        }

        [Fact]
        public void GetConsoleInfoGivesTheBufferSize()
        {
            var info = OnScreen(_ => ReadConsole.GetConsoleInfo());
            Assert.Equal((80, 3, 2), (info.dwSize.X, info.dwSize.Y, info.srWindow.Bottom));
        }

        [Fact]
        public void IndexOfInConsoleFindsEachStringAboveTheCursorRow()
        {
            var found = OnScreen(_ => ReadConsole.IndexOfInConsole(new[] { "ab", "cd", "end" }));
            // Row 0 holds "ab" at columns 5 and 8 and row 1 holds "cd" at column 1; the "ab" and
            // "end" on row 2, the cursor row, are not expected.
            Assert.Equal(new[] { "5,0", "8,0", "1,1" }, found.ConvertAll(at => $"{at.X},{at.Y}"));
        }

        [Fact]
        public void GetCharReadsOneCell()
        {
            Assert.Equal('┌', OnScreen(_ => ReadConsole.GetChar(0, 0)));
        }

        [Fact]
        public void GetTextReadsALengthOrToTheEndOfTheRow()
        {
            Assert.Equal("cd", OnScreen(handle => ReadConsole.GetText(1, 1, 2, handle)));
            // Without a length the read runs to the row's end: 80 columns minus start column 5
            // leaves 75 cells, "xy" then blanks.
            Assert.Equal("xy".PadRight(75), OnScreen(_ => ReadConsole.GetText(5, 1)));
        }

        [Fact]
        public void ReadingWhatIsNoScreenBufferThrows()
        {
            Assert.Throws<Win32Exception>(() => ReadConsole.GetConsoleInfo(new IntPtr(-1)));
            // Row 3 lies past the three-row buffer, so this read is expected to fail.
            OnScreen(_ => Assert.Throws<Win32Exception>(() => ReadConsole.GetChar(0, 3)));
        }
    }
}
