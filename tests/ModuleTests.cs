/*
 * Tests for Module's C-style helpers, which work on unmanaged ANSI strings and C FILE streams
 * opened through msvcrt. Each test builds its input with Text or OpenData, calls Module directly,
 * and checks the result. The reading tests depend on order: each call consumes input from a shared
 * Source, so the next call starts where the last one stopped. The registration and startup tests
 * also check Module's static state, such as the version list and the stored command line.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using OCR;
using Xunit;

public unsafe class ModuleTests {

    [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern _iobuf* fopen(string name, string mode);

    [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern _iobuf* popen(string command, string mode);

    /// <summary>
    /// Returns a null-terminated ANSI copy of s in unmanaged memory, in the sbyte* form that
    /// Module's routines take.
    /// </summary>
    private static sbyte* Text(string s) {
        return (sbyte*)Marshal.StringToHGlobalAnsi(s);
    }

    private static Source OpenData(byte[] data) {
        string path = Path.GetTempFileName();
        File.WriteAllBytes(path, data);
        // Opening in "rb" mode passes the binary bytes through unchanged, with no newline
        // translation.
        return new Source { file = fopen(path, "rb") };
    }

    [Fact]
    public void StartOpensTheMainWindowWithTheArguments() {
        object form = null;
        int code = -1;
        // WinForms needs an STA thread. The Idle handler removes itself so it runs once, then
        // closes the first open form so that Main's message loop ends and Main returns.
        Thread t = new Thread(() => {
            EventHandler close = null;
            close = (s, e) => {
                Application.Idle -= close;
                form = Application.OpenForms[0];
                Application.OpenForms[0].Close();
            };
            Application.Idle += close;
            code = Module.Main(new[] { "page.tif", "-v" });
        });
        t.SetApartmentState(ApartmentState.STA);
        t.Start();
        t.Join();
        Assert.IsType<FormMainWindow>(form);
        Assert.Equal(0, code);
        Assert.Equal("page.tif -v", new string(Module.RetrieveCommandLine()));
        Assert.Equal(2, Module.NumArgs());
    }

    [Fact]
    public void ReadsATextSource() {
        Source src = OpenData(Encoding.ASCII.GetBytes("# note\n  key=value\nword \n\n z\n"));
        sbyte* s = stackalloc sbyte[256];
        Module.SkipComment(&src);
        Assert.Equal(10, src.charsRead);
        // ReadKeyword stops at '=' and upper-cases the word, so "key" comes back as "KEY".
        Assert.Equal(1, Module.ReadKeyword(&src, s));
        Assert.Equal("KEY", new string(s));
        Assert.Equal('=', Module.GetCh(&src));
        Assert.Equal(1, Module.ReadLine(&src, s));
        Assert.Equal("value", new string(s));
        // Reading a character and putting it back leaves the stream unchanged, so the next
        // ReadKeyword still starts at 'w'.
        Module.UnGetCh(Module.GetCh(&src), &src);
        Assert.Equal(1, Module.ReadKeyword(&src, s));
        Assert.Equal("WORD", new string(s));
        Module.SkipWhiteSpace(&src);
        // Passing the blank line after "word " sets wasNewline.
        Assert.Equal(1, src.wasNewline);
        Assert.Equal('z', Module.GetCh(&src));
        // SkipLine returns 1 when it ends a line and 0 at end of data.
        Assert.Equal(1, Module.SkipLine(&src));
        Assert.Equal(0, Module.SkipLine(&src));
        Assert.Equal(0, Module.ReadKeyword(&src, s));
    }

    [Fact]
    public void ReadsBigEndianBinaryAndTextNumbers() {
        byte[] binary = { 1, 2, 0xFF, 0xFE, 1, 2, 3, 4, 0x3F, 0xC0, 0, 0 };
        Source src = OpenData(binary.Concat(Encoding.ASCII.GetBytes("12 -7\n 2.5 x ")).ToArray());
        short* h = stackalloc short[4];
        float* x = stackalloc float[2];
        int i;
        // The last argument picks binary (1) or text (0) mode. Binary values are big-endian: bytes
        // 1,2 give 258 and 0xFF,0xFE give -2. The IEEE bytes 0x3F,0xC0,0,0 give 1.5f.
        Assert.Equal(1, Module.ReadShort(&src, h, 2, 1));
        Assert.Equal(1, Module.ReadInt(&src, &i, 1, 1));
        Assert.Equal(1, Module.ReadFloat(&src, x, 1, 1));
        Assert.Equal(1, Module.ReadShort(&src, h + 2, 2, 0));
        Assert.Equal(1, Module.ReadFloat(&src, x + 1, 1, 0));
        Assert.Equal(new short[] { 258, -2, 12, -7 }, new[] { h[0], h[1], h[2], h[3] });
        Assert.Equal(0x01020304, i);
        Assert.Equal(new[] { 1.5f, 2.5f }, new[] { x[0], x[1] });
        // Text mode fails on "x", and the binary read that follows then fails on what is left.
        Assert.Equal(0, Module.ReadInt(&src, &i, 1, 0));
        Assert.Equal(0, Module.ReadInt(&src, &i, 1, 1));
    }

    [Fact]
    public void ParsesStrings() {
        sbyte* s = stackalloc sbyte[256];
        // Quotes group spaces, a backslash escapes a quote, and octal \101 gives 'A'. Each call
        // returns the position after its token.
        sbyte* rest = Module.ParseString(Text("  \"a b\" 'c\\'d' \\101x"), s);
        Assert.Equal("a b", new string(s));
        rest = Module.ParseString(rest, s);
        Assert.Equal("c'd", new string(s));
        rest = Module.ParseString(rest, s);
        Assert.Equal("Ax", new string(s));
        Assert.True(Module.ParseString(rest, s) == null);
        // An unclosed quote still fills s with what was read, but returns null.
        Assert.True(Module.ParseString(Text("\"abc"), s) == null);
        Assert.Equal("abc", new string(s));
        Assert.Equal(new[] { 1, 1, 0, 0 }, new[] { Module.IsNumber(Text("12")), Module.IsNumber(Text("-3")),
            Module.IsNumber(Text("+x")), Module.IsNumber(Text("a1")) });
    }

    [Fact]
    public void WritesQuotedStringsAndClosesAPipe() {
        string path = Path.GetTempFileName();
        // The stream is marked with isPipe so that CloseSource ends the pipe. That flushes the
        // output into the file before it is read.
        Source src = new Source { file = popen("cat > " + path, "w"), isPipe = 1 };
        // A quote argument of 0 lets WriteString pick the quote the text does not contain. Forcing
        // '"' escapes the backslash, and writes the control byte as octal \001.
        Module.WriteString(src.file, Text("'quoted"), 0);
        Module.WriteString(src.file, Text("\"x"), 0);
        Module.WriteString(src.file, Text("a\\b\x01"), (sbyte)'"');
        Module.CloseSource(&src);
        Assert.Equal("\"'quoted\"'\"x'\"a\\\\b\\001\"", File.ReadAllText(path));
    }

    [Fact]
    public void SplitsFileNames() {
        sbyte* s = stackalloc sbyte[256];
        Assert.Equal("page.tif", new string(Module.NameOf(Text("C:\\scans\\page.tif"), s)));
        Assert.Equal("page", new string(Module.BaseOf(Text("C:\\scans\\page.tif"), s)));
        // Backslashes become forward slashes and the trailing separator is kept. A bare name gives
        // an empty path.
        Assert.Equal("C:/scans/", new string(Module.PathOf(Text("C:\\scans\\page.tif"), s)));
        Assert.Equal("", new string(Module.PathOf(Text("page.tif"), s)));
    }

    [Fact]
    public void MatchesWildcards() {
        Assert.Equal(1, Module.DoMatch(Text("page12.tif"), Text("page*.t?f")));
        Assert.Equal(0, Module.DoMatch(Text("page12.tif"), Text("*.png")));
    }

    [Fact]
    public void LooksUpConfiguration() {
        ConfParam trace = new ConfParam { name = Text("TRACE"), kind = 2 };
        ConfParam order = new ConfParam { name = Text("NATREADORDER"), kind = 1 };
        ConfParam** list = stackalloc ConfParam*[2];
        list[0] = &order;
        list[1] = &trace;
        Assert.Equal(1, Module.HasConfParm(list, 2, Text("TRACE")));
        Assert.Equal(0, Module.HasConfParm(list, 2, Text("MISSING")));
        // A name that matches with the wrong kind gives -1. The right kind gives the entry's
        // index.
        Assert.Equal(-1, Module.FindConfParm(list, 2, Text("TRACE"), 1));
        Assert.Equal(1, Module.FindConfParm(list, 2, Text("TRACE"), 2));
        int value = 0;
        Environment.SetEnvironmentVariable("OCR_TEST_LEVEL", "42");
        Assert.Equal(1, Module.GetIntEnvVar(Text("OCR_TEST_LEVEL"), &value));
        Assert.Equal(42, value);
        Assert.Equal(0, Module.GetIntEnvVar(Text("OCR_TEST_UNSET"), &value));
    }

    [Fact]
    public void RegistersVersionsInOrder() {
        sbyte* ver = Text("1.0");
        Module.Register(ver, Text("module.c"));
        Module.Register(Text("2.0"), Text("form.c"));
        // Changing the caller's buffer after Register does not alter the stored version, so
        // Register keeps its own copy and appends entries at the tail.
        ver[0] = (sbyte)'9';
        Assert.Equal("1.0", new string(Module.versionHead->ver));
        Assert.Equal("module.c", new string(Module.versionHead->sccs));
        Assert.Equal("form.c", new string(Module.versionHead->next->sccs));
        Assert.True(Module.versionTail == Module.versionHead->next);
    }
}
