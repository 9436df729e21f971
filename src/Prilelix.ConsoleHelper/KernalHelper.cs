/*
 * Declares the kernel32 console functions and the structures they fill, for reading a screen
 * buffer's size, cursor, window and characters. The structs use the default sequential layout, so
 * their field order has to match the native structures for the marshaller to fill them.
 */
using System;
using System.Runtime.InteropServices;

namespace Prilelix.ConsoleHelper
{
    public static class KernalHelper
    {
        public struct COORD
        {
            public short X;
            public short Y;
        }

        public struct SMALL_RECT
        {
            public short Left;
            public short Top;
            public short Right;
            public short Bottom;
        }

        public struct CONSOLE_SCREEN_BUFFER_INFO
        {
            public COORD dwSize;
            public COORD dwCursorPosition;
            public short wAttributes;
            public SMALL_RECT srWindow;
            public COORD dwMaximumWindowSize;
        }

        [DllImport("kernel32", SetLastError = true)]
        public static extern IntPtr GetStdHandle(int nStdHandle);

        [DllImport("kernel32", SetLastError = true)]
        public static extern bool GetConsoleScreenBufferInfo(IntPtr hConsoleOutput, out CONSOLE_SCREEN_BUFFER_INFO lpConsoleScreenBufferInfo);

        /// <summary>
        /// CharSet.Unicode makes each char a two-byte UTF-16 unit, as the W function expects;
        /// SetLastError keeps a failure's error code readable afterwards.
        /// </summary>
        [DllImport("kernel32", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern bool ReadConsoleOutputCharacterW(IntPtr hConsoleOutput, out char lpCharacter, uint nLength, uint dwReadCoord, out uint lpNumberOfCharsRead);
    }
}
