/* Stand-in for kernel32's console calls on Linux: a handle is a file descriptor,
   and its screen buffer is the UTF-8 text written to that file, 80 columns wide. */
#include <errno.h>
#include <locale.h>
#include <stdint.h>
#include <stdio.h>
#include <sys/stat.h>
#include <wchar.h>

typedef struct { short X, Y; } COORD;
typedef struct { COORD dwSize, dwCursorPosition; short wAttributes, srWindow[4]; COORD dwMaximumWindowSize; } CONSOLE_SCREEN_BUFFER_INFO;

static int Layout(intptr_t hConsoleOutput, COORD at, uint16_t *cell, COORD *cursor)
{
    char path[40];
    struct stat status;
    errno = EBADF;
    if (fstat(hConsoleOutput, &status) != 0 || !S_ISREG(status.st_mode))
        return 0;
    snprintf(path, sizeof path, "/proc/self/fd/%d", (int)hConsoleOutput);
    FILE *file = fopen(path, "r");
    if (file == NULL)
        return 0;
    setlocale(LC_CTYPE, "C.UTF-8");
    wint_t c;
    *cell = L' ';
    *cursor = (COORD){ 0, 0 };
    while ((c = fgetwc(file)) != WEOF)
    {
        if (c != L'\n')
        {
            if (cursor->X == at.X && cursor->Y == at.Y)
                *cell = c;
            if (++cursor->X < 80)
                continue;
        }
        cursor->X = 0;
        cursor->Y++;
    }
    fclose(file);
    errno = EINVAL;
    return at.X >= 0 && at.X < 80 && at.Y >= 0 && at.Y <= cursor->Y;
}

intptr_t GetStdHandle(int nStdHandle)
{
    return -10 - nStdHandle;
}

int GetConsoleScreenBufferInfo(intptr_t hConsoleOutput, CONSOLE_SCREEN_BUFFER_INFO *lpConsoleScreenBufferInfo)
{
    COORD cursor;
    uint16_t cell;
    if (!Layout(hConsoleOutput, (COORD){ 0, 0 }, &cell, &cursor))
        return 0;
    COORD size = { 80, cursor.Y + 1 };
    *lpConsoleScreenBufferInfo = (CONSOLE_SCREEN_BUFFER_INFO){ size, cursor, 0, { 0, 0, 79, cursor.Y }, size };
    return 1;
}

int ReadConsoleOutputCharacterW(intptr_t hConsoleOutput, uint16_t *lpCharacter, uint32_t nLength, COORD dwReadCoord, uint32_t *lpNumberOfCharsRead)
{
    COORD cursor;
    return *lpNumberOfCharsRead = Layout(hConsoleOutput, dwReadCoord, lpCharacter, &cursor);
}
