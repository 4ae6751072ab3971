/*
 * Stand-in for the parts of user32.dll and kernel32.dll that the program calls and that run on
 * Linux under Mono: built as libuser32.so and libkernel32.so, which Mono loads for the DllImports.
 * ToUnicode types as a US keyboard does; the keyboard hook is only recorded, as there is no
 * keyboard device here; the clipboard and its registered format names are held in memory.
 */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

typedef uint16_t WCHAR;
typedef void *HANDLE;

/* ToUnicode: the character a US keyboard types for a virtual key, 0 where it types none. */
static WCHAR typed(unsigned vk, int shift) {
    static const char *digits = ")!@#$%^&*(";
    static const struct { unsigned vk; char plain, shifted; } oem[] = {
        {0xBA, ';', ':'}, {0xBB, '=', '+'}, {0xBC, ',', '<'}, {0xBD, '-', '_'}, {0xBE, '.', '>'},
        {0xBF, '/', '?'}, {0xC0, '`', '~'}, {0xDB, '[', '{'}, {0xDC, '\\', '|'}, {0xDD, ']', '}'},
        {0xDE, '\'', '"'}};
    if (vk >= 'A' && vk <= 'Z') return shift ? vk : vk - 'A' + 'a';
    if (vk >= '0' && vk <= '9') return shift ? digits[vk - '0'] : vk;
    if (vk == ' ') return ' ';
    for (size_t i = 0; i < sizeof oem / sizeof oem[0]; i++)
        if (oem[i].vk == vk) return shift ? oem[i].shifted : oem[i].plain;
    return 0;
}

int ToUnicode(unsigned vk, unsigned scan, const uint8_t *state, WCHAR *buf, int size, unsigned flags) {
    WCHAR c = typed(vk, (state[0x10] & 0x80) != 0);
    if (c == 0 || size < 1) return 0;
    buf[0] = c;
    if (size > 1) buf[1] = 0;
    return 1;
}

/* The keyboard hook: recorded and removed; nothing calls it here. */
static void *hook_proc;

HANDLE LoadLibraryW(const WCHAR *name) { return &hook_proc; }

HANDLE SetWindowsHookExW(int id, void *proc, HANDLE module, unsigned thread) {
    hook_proc = proc;
    return &hook_proc;
}

int UnhookWindowsHookEx(HANDLE hook) {
    if (hook != &hook_proc || hook_proc == NULL) return 0;
    hook_proc = NULL;
    return 1;
}

intptr_t CallNextHookEx(HANDLE hook, int code, uintptr_t wparam, intptr_t lparam) { return 0; }

/* Global memory: a block that knows its size. */
typedef struct { size_t size; uint8_t data[]; } Block;

HANDLE GlobalAlloc(unsigned flags, size_t size) {
    Block *b = calloc(1, sizeof(Block) + size);
    if (b) b->size = size;
    return b;
}

void *GlobalLock(HANDLE mem) { return mem ? ((Block *)mem)->data : NULL; }
int GlobalUnlock(HANDLE mem) { return 0; }
size_t GlobalSize(HANDLE mem) { return mem ? ((Block *)mem)->size : 0; }

/* The clipboard: the formats set on it in order, each owning its data, while it is open. */
enum { MAX_FORMATS = 64 };
static struct { unsigned format; HANDLE data; } clips[MAX_FORMATS];
static int clip_count, clip_open;

int OpenClipboard(HANDLE owner) {
    if (clip_open) return 0;
    return clip_open = 1;
}

int CloseClipboard(void) {
    if (!clip_open) return 0;
    clip_open = 0;
    return 1;
}

int EmptyClipboard(void) {
    if (!clip_open) return 0;
    for (int i = 0; i < clip_count; i++) free(clips[i].data);
    clip_count = 0;
    return 1;
}

static int find(unsigned format) {
    for (int i = 0; i < clip_count; i++)
        if (clips[i].format == format) return i;
    return -1;
}

HANDLE SetClipboardData(unsigned format, HANDLE data) {
    if (!clip_open) return NULL;
    int i = find(format);
    if (i < 0) {
        if (clip_count == MAX_FORMATS) return NULL;
        i = clip_count++;
    } else
        free(clips[i].data);
    clips[i].format = format;
    clips[i].data = data;
    return data;
}

HANDLE GetClipboardData(unsigned format) {
    int i = find(format);
    return clip_open && i >= 0 ? clips[i].data : NULL;
}

unsigned EnumClipboardFormats(unsigned format) {
    int i = format ? find(format) + 1 : 0;
    if (!clip_open || (format && i == 0)) return 0;
    return i < clip_count ? clips[i].format : 0;
}

/* Registered formats: numbered from 0xC000 in the order their names are first registered. */
enum { MAX_NAMES = 64, MAX_NAME = 256 };
static WCHAR names[MAX_NAMES][MAX_NAME];
static int name_count;

static int wlen(const WCHAR *s) {
    int n = 0;
    while (s[n]) n++;
    return n;
}

unsigned RegisterClipboardFormatW(const WCHAR *name) {
    int n = wlen(name);
    if (n == 0 || n >= MAX_NAME) return 0;
    for (int i = 0; i < name_count; i++)
        if (wlen(names[i]) == n && memcmp(names[i], name, n * sizeof(WCHAR)) == 0) return 0xC000 + i;
    if (name_count == MAX_NAMES) return 0;
    memcpy(names[name_count], name, (n + 1) * sizeof(WCHAR));
    return 0xC000 + name_count++;
}

int GetClipboardFormatNameW(unsigned format, WCHAR *name, int size) {
    if (format < 0xC000 || format - 0xC000 >= (unsigned)name_count || size < 1) return 0;
    int n = wlen(names[format - 0xC000]);
    if (n > size - 1) n = size - 1;
    memcpy(name, names[format - 0xC000], n * sizeof(WCHAR));
    name[n] = 0;
    return n;
}
