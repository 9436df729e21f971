/*
 * Reads text back out of the console screen buffer through the Win32 calls wrapped by
 * KernalHelper, raising a Win32Exception when a call fails. Handle -11 is the standard output
 * handle. IndexOfInConsole fetches each row with GetText. GetText builds its string one GetChar
 * call at a time. GetChar does the raw single-character read.
 */
using System;
using System.Collections.Generic;

namespace Prilelix.ConsoleHelper
{
    public static class ReadConsole
    {
        public static KernalHelper.COORD GetCursorPosition()
        {
            return GetConsoleInfo(KernalHelper.GetStdHandle(-11)).dwCursorPosition;
        }

        public static KernalHelper.CONSOLE_SCREEN_BUFFER_INFO GetConsoleInfo()
        {
            return GetConsoleInfo(KernalHelper.GetStdHandle(-11));
        }

        public static KernalHelper.CONSOLE_SCREEN_BUFFER_INFO GetConsoleInfo(IntPtr ptr)
        {
            KernalHelper.CONSOLE_SCREEN_BUFFER_INFO info;
            // The parameterless Win32Exception picks up the last Win32 error code set by the
            // failed call.
            if (!KernalHelper.GetConsoleScreenBufferInfo(ptr, out info))
                throw new System.ComponentModel.Win32Exception();
            return info;
        }

        public static List<KernalHelper.COORD> IndexOfInConsole(string text)
        {
            return IndexOfInConsole(new string[] { text });
        }

        public static List<KernalHelper.COORD> IndexOfInConsole(string[] text)
        {
            List<KernalHelper.COORD> positions = new List<KernalHelper.COORD>();
            IntPtr stdOutput = KernalHelper.GetStdHandle(-11);
            KernalHelper.CONSOLE_SCREEN_BUFFER_INFO info = GetConsoleInfo(stdOutput);
            // Only rows above the cursor's row are scanned; with the cursor at Y=3, rows 0 to 2
            // are searched and the cursor's own row is skipped.
            for (int i = 0; i < info.dwCursorPosition.Y; i++)
            {
                // Reads the full row, from column 0 to the buffer width.
                string line = GetText(0, i, stdOutput);
                foreach (string search in text)
                {
                    int searchIdx = 0;
                    while (true)
                    {
                        int idx = line.IndexOf(search, searchIdx);
                        if (idx == -1)
                            break;
                        positions.Add(new KernalHelper.COORD
                        {
                            X = (short)idx,
                            Y = (short)i,
                        });
                        // Advancing by one rather than by the search length also finds overlapping
                        // matches: "aa" in "aaa" yields X=0 and X=1.
                        searchIdx = idx + 1;
                    }
                }
            }
            return positions;
        }

        public static char GetChar(int x, int y)
        {
            IntPtr stdOutput = KernalHelper.GetStdHandle(-11);
            return GetChar(x, y, stdOutput);
        }

        public static char GetChar(int x, int y, IntPtr ptr)
        {
            return GetChar(new KernalHelper.COORD
            {
                X = (short)x,
                Y = (short)y
            }, ptr);
        }

        public static char GetChar(KernalHelper.COORD coordinate, IntPtr ptr)
        {
            // The COORD is passed packed into a uint, with X in the low 16 bits and Y in the high
            // 16; X=5, Y=2 gives 0x00020005.
            uint at = (uint)coordinate.X;
            at |= (uint)coordinate.Y << 16;
            char _char;
            uint output = 0;
            // Requests exactly one character at that cell.
            if (!KernalHelper.ReadConsoleOutputCharacterW(ptr, out _char, 1, at, out output))
                throw new System.ComponentModel.Win32Exception();
            return _char;
        }

        public static string GetText(int x, int y)
        {
            IntPtr stdOutput = KernalHelper.GetStdHandle(-11);
            return GetText(x, y, stdOutput);
        }

        public static string GetText(int x, int y, int length)
        {
            IntPtr stdOutput = KernalHelper.GetStdHandle(-11);
            return GetText(x, y, length, stdOutput);
        }

        public static string GetText(int x, int y, IntPtr ptr)
        {
            KernalHelper.CONSOLE_SCREEN_BUFFER_INFO info = GetConsoleInfo(ptr);
            // Length runs from x to the end of the row: width 80 and x=10 give 70 characters.
            return GetText(x, y, info.dwSize.X - x, ptr);
        }

        public static string GetText(int x, int y, int length, IntPtr ptr)
        {
            return GetText(new KernalHelper.COORD
            {
                X = (short)x,
                Y = (short)y
            }, length, ptr);
        }

        public static string GetText(KernalHelper.COORD coordinate, int length, IntPtr ptr)
        {
            string result = "";
            // Each character costs a separate console read, so long rows mean many calls; a length
            // of zero or less returns an empty string.
            for (short pos = coordinate.X; pos < coordinate.X + length; pos++)
                result += GetChar(pos, coordinate.Y, ptr);
            return result;
        }

    }
}
