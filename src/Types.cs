/*
 * The C-style types that Module reads and writes through pointers.
 */

/* The C library's FILE: only ever handled through a pointer. */
internal struct _iobuf {
}

/* A Win32 instance handle: only ever handled through a pointer. */
internal struct HINSTANCE__ {
}

internal unsafe struct _VersionEntry {
    public sbyte* ver;
    public sbyte* sccs;
    public _VersionEntry* next;
}

internal unsafe struct ConfParam {
    public sbyte* name;
    public int kind;
}

internal unsafe struct Source {
    public fixed sbyte name[256];
    public _iobuf* file;
    public int isPipe;
    public int hasPutBack;
    public int reserved;
    public int wasNewline;
    public int putBack;
    public int charsRead;
}

namespace OCR {

    internal struct Unit {
        public int startCol;
        public int endCol;
    }

    internal struct Word {
        public int itemCount;
        public int startCol;
        public int endCol;
    }

    internal struct Line {
        public int itemCount;
        public int startRow;
        public int endRow;
    }
}
