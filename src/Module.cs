/*
 * Starts a Windows Forms program and provides C-runtime-backed helpers for reading text and binary
 * data from a Source stream, writing quoted strings, splitting file names and matching wildcard
 * patterns. A Source is handled as raw memory: a C FILE pointer sits at byte 256, followed by int
 * fields for a pipe flag, a put-back flag, a newline flag, the put-back character and a character
 * count. GetCh and UnGetCh share a one-character put-back slot that the keyword, comment,
 * whitespace and number readers use to peek at the next character. Main stores the joined command
 * line in static state before running the main form.
 */
using OCR;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

/*
 * This is the startup module for the Win32 GUI, together with the
 * shared source reading, string and file name helpers.
 */
    
internal unsafe partial class Module {

    /// <summary>
    /// With 8-byte pointers the fields land at 264 (pipe), 268 (has put-back), 276 (was newline),
    /// 280 (put-back char) and 284 (chars read); with 4-byte pointers each is 4 lower.
    /// </summary>
    private const int SourceFileOffset = 256;
    private static readonly int SourcePipeOffset = SourceFileOffset + System.IntPtr.Size;
    private static readonly int SourceHasPutBackOffset = SourcePipeOffset + 4;
    private static readonly int SourceWasNewlineOffset = SourcePipeOffset + 12;
    private static readonly int SourcePutBackOffset = SourcePipeOffset + 16;
    private static readonly int SourceCharsReadOffset = SourcePipeOffset + 20;

    /// <summary>
    /// Singly linked list of registered version entries: head for walking in registration order,
    /// tail for appending; both stay null until the first Register.
    /// </summary>
    public static _VersionEntry* versionHead;
    public static _VersionEntry* versionTail;
    /// <summary>
    /// NumArgs counts the arguments still to be consumed from these three values.
    /// </summary>
    public static int argCount;
    public static int insertedArgCount;
    public static int nextArgIndex;
    public static sbyte* commandLine;
    /// <summary>
    /// When nonzero, WriteString writes unprintable bytes as they are instead of as octal escapes.
    /// </summary>
    public static int noNumEscapes;
    /// <summary>
    /// When zero on a little-endian host, ReadShort, ReadInt and ReadFloat byte-swap binary data.
    /// </summary>
    public static int natReadOrder;
    public static int showConfig;
    /// <summary>
    /// Set to 1 when the host stores integers low byte first.
    /// </summary>
    public static int vaxOrder = System.BitConverter.IsLittleEndian ? 1 : 0;

    [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
    public static extern void* malloc(uint size);

    [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
    public static extern uint strlen(sbyte* s);

    [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
    public static extern sbyte* strcpy(sbyte* dest, sbyte* src);

    [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
    public static extern sbyte* strrchr(sbyte* s, int c);

    [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
    public static extern sbyte* getenv(sbyte* name);

    [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
    public static extern int atoi(sbyte* s);

    [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
    public static extern int isspace(int c);

    [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
    public static extern int isalnum(int c);

    [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
    public static extern int isdigit(int c);

    [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
    public static extern int isprint(int c);

    [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
    public static extern int toupper(int c);

    [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
    public static extern int fgetc(_iobuf* stream);

    [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
    public static extern int ungetc(int c, _iobuf* stream);

    [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
    public static extern int fputc(int c, _iobuf* stream);

    [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
    public static extern void exit(int code);

    [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
    public static extern int strcmp(sbyte* s1, sbyte* s2);

    [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
    public static extern double atof(sbyte* s);

    [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
    public static extern int fclose(_iobuf* stream);

    [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
    public static extern int _pclose(_iobuf* stream);

    /// <summary>
    /// Returns a pointer to the int field at the given byte offset inside the Source record; no
    /// bounds are checked.
    /// </summary>
    private static int* SourceInt(Source* src, int offset) {
        return (int*)((byte*)src + offset);
    }

    private static _iobuf* SourceFile(Source* src) {
        return *(_iobuf**)((byte*)src + SourceFileOffset);
    }

    /// <summary>
    /// Both strings are copied into fresh malloc buffers, so the caller's strings need not outlive
    /// the entry; entries are never freed.
    /// </summary>
    public static void Register(sbyte* ver, sbyte* sccs) {
        _VersionEntry* entry = (_VersionEntry*)malloc(12u);
        entry->ver = (sbyte*)malloc(strlen(ver) + 1u);
        strcpy(entry->ver, ver);
        entry->sccs = (sbyte*)malloc(strlen(sccs) + 1u);
        strcpy(entry->sccs, sccs);
        entry->next = null;
        if (versionTail == null) {
            versionHead = entry;
        } else {
            versionTail->next = entry;
        }
        versionTail = entry;
    }

    /// <summary>
    /// Skips leading whitespace and returns 0 at end of input; otherwise collects letters and
    /// digits uppercased into s, which must hold 256 bytes. The character ending the keyword is
    /// consumed unless it is ':' or '=', which is put back for the caller; for "  gain=3" s becomes
    /// "GAIN", '=' is next, and the result is 1. A run of 256 alphanumerics returns 0.
    /// </summary>
    public static int ReadKeyword(Source* src, sbyte* s) {
        int c;
        do {
            c = GetCh(src);
        } while (isspace(c) != 0);
        if (c == -1) {
            return 0;
        }
        for (int i = 0; i < 256; i++) {
            if (c == -1 || isspace(c) != 0 || isalnum(c) == 0) {
                if (c == ':' || c == '=') {
                    UnGetCh(c, src);
                }
                s[i] = 0;
                return 1;
            }
            s[i] = (sbyte)toupper(c);
            c = GetCh(src);
        }
        return 0;
    }

    /// <summary>
    /// Only the first one or two characters are checked, so "12abc" counts as a number while "",
    /// "+" and "-x" do not.
    /// </summary>
    public static int IsNumber(sbyte* s) {
        if (*s != 0 && isdigit(*s) != 0) {
            return 1;
        }
        if ((*s == '-' || *s == '+') && isdigit(s[1]) != 0) {
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// Linear search by exact name; kind 4 acts as a wildcard matching entries of any kind. Returns
    /// the first matching index or -1.
    /// </summary>
    public static int FindConfParm(ConfParam** list, int size, sbyte* name, int kind) {
        for (int i = 0; i < size; i++) {
            if (strcmp(list[i]->name, name) == 0 && (kind == 4 || list[i]->kind == kind)) {
                return i;
            }
        }
        return -1;
    }

    public static int HasConfParm(ConfParam** list, int size, sbyte* name) {
        return FindConfParm(list, size, name, 4) == -1 ? 0 : 1;
    }

    /// <summary>
    /// For example, 5 original arguments, 2 inserted and next index 3 leave 4 to read.
    /// </summary>
    public static int NumArgs() {
        return argCount + insertedArgCount - nextArgIndex;
    }

    /// <summary>
    /// On an unset variable the value is left untouched and 0 is returned; text that is not numeric
    /// yields 0 through atoi.
    /// </summary>
    public static int GetIntEnvVar(sbyte* envVar, int* value) {
        sbyte* s = getenv(envVar);
        if (s == null) {
            return 0;
        }
        *value = atoi(s);
        return 1;
    }

    /// <summary>
    /// A stream opened as a pipe must be closed with _pclose, a plain file with fclose.
    /// </summary>
    public static void FClose(_iobuf* f, int isPipe) {
        if (isPipe != 0) {
            _pclose(f);
        } else {
            fclose(f);
        }
    }

    public static void CloseSource(Source* src) {
        FClose(SourceFile(src), *SourceInt(src, SourcePipeOffset));
    }

    /// <summary>
    /// A put-back character is returned first and the slot cleared without touching the stream or
    /// the count; otherwise fgetc is called and the count rises, even when it returns -1 at end of
    /// input.
    /// </summary>
    public static int GetCh(Source* src) {
        int c;
        if (*SourceInt(src, SourceHasPutBackOffset) == 0) {
            c = fgetc(SourceFile(src));
            (*SourceInt(src, SourceCharsReadOffset))++;
        } else {
            c = *SourceInt(src, SourcePutBackOffset);
            *SourceInt(src, SourceHasPutBackOffset) = 0;
        }
        return c;
    }

    /// <summary>
    /// There is only one slot: if it is already full, its character is pushed back into the C
    /// stream and the count lowered, so after UnGetCh('a') then UnGetCh('b') the reads return 'b'
    /// then 'a'. End of input (-1) can be put back too, and GetCh then returns -1 again.
    /// </summary>
    public static void UnGetCh(int c, Source* src) {
        if (*SourceInt(src, SourceHasPutBackOffset) == 1) {
            ungetc(*SourceInt(src, SourcePutBackOffset), SourceFile(src));
            (*SourceInt(src, SourceCharsReadOffset))--;
        }
        *SourceInt(src, SourcePutBackOffset) = c;
        *SourceInt(src, SourceHasPutBackOffset) = 1;
    }

    /// <summary>
    /// Returns 1 after consuming a newline and 0 when end of input came first.
    /// </summary>
    public static int SkipLine(Source* src) {
        int c = GetCh(src);
        while (c != -1 && c != '\n') {
            c = GetCh(src);
        }
        return c == -1 ? 0 : 1;
    }

    /// <summary>
    /// The newline is not stored and no length is checked, so s must fit the longest line; a last
    /// line without newline is still stored, with a result of 0.
    /// </summary>
    public static int ReadLine(Source* src, sbyte* s) {
        int c = GetCh(src);
        while (c != -1 && c != '\n') {
            *s++ = (sbyte)c;
            c = GetCh(src);
        }
        *s = 0;
        return c == -1 ? 0 : 1;
    }

    /// <summary>
    /// Skips whitespace and '#' comments running to end of line, then puts back the first other
    /// character, which may be -1.
    /// </summary>
    public static void SkipComment(Source* src) {
        int c = GetCh(src);
        while (c != -1 && (isspace(c) != 0 || c == '#')) {
            if (c == '#') {
                while (c != -1 && c != '\n') {
                    c = GetCh(src);
                }
            }
            c = GetCh(src);
        }
        UnGetCh(c, src);
    }

    /// <summary>
    /// Peeks first: if the next character is not whitespace the newline flag keeps its old value.
    /// Otherwise the flag records whether a newline was crossed or end of input reached; for "  \n
    /// 5" it becomes 1 and '5' is left to read.
    /// </summary>
    public static void SkipWhiteSpace(Source* src) {
        int c = GetCh(src);
        UnGetCh(c, src);
        if (isspace(c) == 0) {
            return;
        }
        *SourceInt(src, SourceWasNewlineOffset) = 0;
        do {
            c = GetCh(src);
            if (c == '\n') {
                *SourceInt(src, SourceWasNewlineOffset) = 1;
            }
        } while (c != -1 && isspace(c) != 0);
        if (c == -1) {
            *SourceInt(src, SourceWasNewlineOffset) = 1;
        }
        UnGetCh(c, src);
    }

    /// <summary>
    /// Copies one token from a memory string into s and returns the position after it, or null for
    /// empty or all-blank input. Quotes of either kind may wrap the token, and a backslash takes
    /// the next character literally or three octal digits as one byte, so "\101" gives the byte 65.
    /// A quoted token with no closing quote, or an escape that yields a zero byte, ends with null.
    /// </summary>
    public static sbyte* ParseString(sbyte* src, sbyte* s) {
        int quote = 0;
        bool quoted = false;
        int c;
        *s = 0;
        while (isspace(*src) != 0) {
            src++;
        }
        if (*src == '"' || *src == '\'') {
            quoted = true;
            quote = *src;
            src++;
        } else if (*src == 0) {
            return null;
        }
        // An unquoted token leaves this loop only through a return at whitespace or end of string;
        // a quoted one falls out at end of string.
        while (!quoted || *src != 0) {
            if (quoted) {
                if (*src == quote) {
                    return src + 1;
                }
            } else if (*src == 0 || isspace(*src) != 0) {
                return src;
            }
            if (*src == '\\') {
                src++;
                if (src[0] >= '0' && src[1] >= '0' && src[2] >= '0' &&
                    src[0] <= '7' && src[1] <= '7' && src[2] <= '7') {
                    c = (src[0] - '0') * 64 + (src[1] - '0') * 8 + (src[2] - '0');
                    src += 2;
                } else {
                    c = *src;
                }
            } else {
                c = *src;
            }
            *s++ = (sbyte)c;
            if (c == 0) {
                break;
            }
            *s = 0;
            src++;
        }
        return null;
    }

    /// <summary>
    /// A backslash or quote character in q is used as given. Anything else chooses quoting from the
    /// first character: a string starting with '"' is wrapped in single quotes, one starting with
    /// '\'' in double quotes, and any other is written bare. A q of backslash writes no wrapping
    /// quotes but escapes a leading quote character.
    /// </summary>
    public static void WriteString(_iobuf* f, sbyte* s, sbyte q) {
        bool noSingleQuote = *s != '\'';
        bool noDoubleQuote = *s != '"';
        switch (q) {
        case (sbyte)'\\':
        case (sbyte)'\'':
        case (sbyte)'"':
            break;
        default:
            q = 0;
            if (!noDoubleQuote || !noSingleQuote) {
                if (noSingleQuote && !noDoubleQuote) {
                    q = (sbyte)'\'';
                } else {
                    q = (sbyte)'"';
                }
            }
            break;
        }
        if (q > 0 && q != '\\') {
            fputc(q, f);
        }
        for (byte* p = (byte*)s; *p != 0; p++) {
            if (*p == '\\' || *p == q || (q == '\\' && p == (byte*)s && (*p == '\'' || *p == '"'))) {
                fputc('\\', f);
                fputc(*p, f);
            } else if (isprint(*p) != 0 || noNumEscapes != 0) {
                fputc(*p, f);
            } else {
                int c = *p;
                fputc('\\', f);
                fputc(c / 64 % 8 + '0', f);
                fputc(c / 8 % 8 + '0', f);
                fputc(c % 8 + '0', f);
            }
        }
        if (q > 0 && q != '\\') {
            fputc(q, f);
        }
    }

    /// <summary>
    /// Reverses the four bytes in place, turning 0x11223344 into 0x44332211.
    /// </summary>
    public static void SwapInt32(int* p) {
        sbyte* b = (sbyte*)p;
        sbyte t = b[0];
        b[0] = b[3];
        b[3] = t;
        t = b[1];
        b[1] = b[2];
        b[2] = t;
    }

    public static void SwapShort(short* p) {
        sbyte* b = (sbyte*)p;
        sbyte t = b[0];
        b[0] = b[1];
        b[1] = t;
    }

    /* Reads n values of size bytes into x: binary as they are stored, else as text words. */
    private static int RawRead(Source* src, byte* x, int size, int n, int binary, int swap, bool real) {
        // Holds one text word of at most 255 characters plus terminator; a longer word is split
        // and its remainder read as the next value. A result of 0 from short binary data or a
        // non-numeric word leaves the values already stored in x.
        sbyte* word = stackalloc sbyte[256];
        for (byte* p = x; p < x + n * size; p += size) {
            if (binary != 0) {
                for (int k = 0; k < size; k++) {
                    int b = GetCh(src);
                    if (b == -1) {
                        return 0;
                    }
                    p[k] = (byte)b;
                }
                // Two-byte values are swapped as shorts and any other size as four bytes; the
                // callers use only sizes 2 and 4.
                if (swap != 0 && size == 2) {
                    SwapShort((short*)p);
                } else if (swap != 0) {
                    SwapInt32((int*)p);
                }
                continue;
            }
            // Text mode ignores swap: it skips whitespace, reads up to the next whitespace and
            // puts that delimiter back.
            SkipWhiteSpace(src);
            int c = GetCh(src);
            int i;
            for (i = 0; i < 255 && c != -1 && isspace(c) == 0; i++) {
                word[i] = (sbyte)c;
                c = GetCh(src);
            }
            UnGetCh(c, src);
            word[i] = 0;
            // Since IsNumber looks only at the start, "3x" is accepted and atoi yields 3.
            if (IsNumber(word) == 0) {
                return 0;
            }
            if (real) {
                *(float*)p = (float)atof(word);
            } else if (size == 2) {
                *(short*)p = (short)atoi(word);
            } else {
                *(int*)p = atoi(word);
            }
        }
        return 1;
    }

    public static int RawReadShort(Source* src, short* s, int n, int binary, int swap) {
        return RawRead(src, (byte*)s, 2, n, binary, swap, false);
    }

    public static int RawReadInt(Source* src, int* i, int n, int binary, int swap) {
        return RawRead(src, (byte*)i, 4, n, binary, swap, false);
    }

    public static int RawReadFloat(Source* src, float* x, int n, int binary, int swap) {
        return RawRead(src, (byte*)x, 4, n, binary, swap, true);
    }

    public static int ReadShort(Source* src, short* s, int n, int binary) {
        // Binary data is byte-swapped only on a little-endian host with natReadOrder zero, so by
        // default it is read as big-endian.
        int swap = (vaxOrder != 0 && natReadOrder == 0) ? 1 : 0;
        return RawReadShort(src, s, n, binary, swap);
    }

    public static int ReadInt(Source* src, int* i, int n, int binary) {
        int swap = (vaxOrder != 0 && natReadOrder == 0) ? 1 : 0;
        return RawReadInt(src, i, n, binary, swap);
    }

    public static int ReadFloat(Source* src, float* x, int n, int binary) {
        int swap = (vaxOrder != 0 && natReadOrder == 0) ? 1 : 0;
        return RawReadFloat(src, x, n, binary, swap);
    }

    public static void PrintConfig() {
        System.Console.WriteLine("natReadOrder = " + natReadOrder);
        System.Console.WriteLine("noNumEscapes = " + noNumEscapes);
        System.Console.WriteLine("showConfig = " + showConfig);
        System.Console.WriteLine("vaxOrder = " + vaxOrder);
    }

    /// <summary>
    /// Settings are printed only on a zero exit code with showConfig set; exit ends the process and
    /// does not return.
    /// </summary>
    public static void Exit(int exitcode) {
        if (exitcode == 0 && showConfig != 0) {
            PrintConfig();
        }
        exit(exitcode);
    }

    /// <summary>
    /// Rewrites backslashes to '/' in place and hands back the same pointer; null is returned
    /// unchanged.
    /// </summary>
    public static sbyte* ConvertSlashes(sbyte* fn) {
        if (fn == null) {
            return fn;
        }
        for (sbyte* p = fn; *p != 0; p++) {
            if (*p == '\\') {
                *p = (sbyte)'/';
            }
        }
        return fn;
    }

    /// <summary>
    /// Also rewrites fn's backslashes, then copies what follows the last '/' into s: "C:\a\b.txt"
    /// gives "b.txt".
    /// </summary>
    public static sbyte* NameOf(sbyte* fn, sbyte* s) {
        ConvertSlashes(fn);
        sbyte* p = strrchr(fn, '/');
        if (p == null) {
            p = fn;
        } else {
            p++;
        }
        return strcpy(s, p);
    }

    /// <summary>
    /// Cuts the name at its last dot: "dir/x.tar.gz" gives "x.tar", a name without a dot is
    /// unchanged, and ".rc" becomes empty.
    /// </summary>
    public static sbyte* BaseOf(sbyte* fn, sbyte* s) {
        NameOf(fn, s);
        sbyte* p = strrchr(s, '.');
        if (p != null && p >= s) {
            *p = 0;
        }
        return s;
    }

    /// <summary>
    /// Keeps everything through the last '/': "a/b/c.txt" gives "a/b/", and a name without a slash
    /// gives an empty string.
    /// </summary>
    public static sbyte* PathOf(sbyte* fn, sbyte* s) {
        ConvertSlashes(fn);
        strcpy(s, fn);
        sbyte* p = strrchr(s, '/');
        if (p == null) {
            *s = 0;
        } else {
            p++;
            *p = 0;
        }
        return s;
    }

    /// <summary>
    /// Recursive wildcard match where '*' matches any run and '?' one character; minplen counts the
    /// remaining non-star pattern characters and numstars the remaining stars. The early checks
    /// prune impossible branches and guarantee that both strings still have a character when they
    /// are compared below. For "ab.c" against "*.c", slen 4, minplen 2 and numstars 1 let the star
    /// absorb "ab".
    /// </summary>
    public static int MatchPattern(sbyte* s, sbyte* p, int slen, int minplen, int numstars) {
        if (slen == 0 && minplen == 0) {
            return 1;
        }
        if (numstars == 0 && minplen != slen) {
            return 0;
        }
        if (minplen > slen) {
            return 0;
        }
        if (*p == '*') {
            // The star either takes one character and ends, matches nothing, or takes one
            // character and stays.
            return (MatchPattern(s + 1, p + 1, slen - 1, minplen, numstars - 1) != 0 ||
                    MatchPattern(s, p + 1, slen, minplen, numstars - 1) != 0 ||
                    MatchPattern(s + 1, p, slen - 1, minplen, numstars) != 0) ? 1 : 0;
        }
        if (*p == *s || *p == '?') {
            return MatchPattern(s + 1, p + 1, slen - 1, minplen - 1, numstars);
        }
        return 0;
    }

    /// <summary>
    /// Counts stars and other pattern characters once so MatchPattern can prune by length.
    /// </summary>
    public static int DoMatch(sbyte* s, sbyte* p) {
        int slen = (int)strlen(s);
        int minplen = 0;
        int numstars = 0;
        for (sbyte* q = p; *q != 0; q++) {
            if (*q == '*') {
                numstars++;
            } else {
                minplen++;
            }
        }
        return MatchPattern(s, p, slen, minplen, numstars);
    }

    public static sbyte* RetrieveCommandLine() {
        return commandLine;
    }

    [System.STAThread]
    public static int Main(string[] args) {
        // Arguments are joined with single spaces, so quoting around arguments containing spaces
        // is lost; the buffer is kept for the process lifetime through commandLine.
        commandLine = (sbyte*)Marshal.StringToHGlobalAnsi(string.Join(" ", args));
        argCount = args.Length;
        return WinMain(null, null, commandLine, 1);
    }

    /// <summary>
    /// Windows Forms needs a single-threaded apartment; Application.Run blocks until the main form
    /// closes, and the result is 0 in every case.
    /// </summary>
    public static int WinMain(HINSTANCE__* hInstance, HINSTANCE__* hPrevInstance, sbyte* lpCmdLine, int nCmdShow) {
        var t = Thread.CurrentThread;
        if (t.GetApartmentState() != ApartmentState.STA)
            t.ApartmentState = ApartmentState.STA;
        
        Application.Run(new FormMainWindow());

        return 0;
    }

    /// <summary>
    /// Returns the pointer unchanged without setting any field, so ranges must be set separately.
    /// </summary>
    public static Unit* UnitInit(Unit* unit) {
        return unit;
    }

    /// <summary>
    /// Start and end columns are stored as given, with no check that they are ordered.
    /// </summary>
    public static void UnitSetRange(Unit* unit, int sc, int ec) {
        unit->startCol = sc;
        unit->endCol = ec;
    }

    public static int UnitStartCol(Unit* unit) {
        return unit->startCol;
    }

    public static int UnitEndCol(Unit* unit) {
        return unit->endCol;
    }

    public static Word* WordInit(Word* word) {
        return word;
    }

    public static void WordSetRange(Word* word, int sc, int ec) {
        word->startCol = sc;
        word->endCol = ec;
    }

    /// <summary>
    /// The item count is only read here; none of these helpers change it.
    /// </summary>
    public static int WordItemCount(Word* word) {
        return word->itemCount;
    }

    public static Line* LineInit(Line* line) {
        return line;
    }

    /// <summary>
    /// Start and end rows are stored as given, with no check that they are ordered.
    /// </summary>
    public static void LineSetRange(Line* line, int sr, int er) {
        line->startRow = sr;
        line->endRow = er;
    }

    public static int LineStartRow(Line* line) {
        return line->startRow;
    }

    public static int LineEndRow(Line* line) {
        return line->endRow;
    }

    public static int LineItemCount(Line* line) {
        return line->itemCount;
    }
    
}
