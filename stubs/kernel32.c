/*
 * kernel32.c - STAND-IN for the four Windows profile (INI file) calls that DRADAVAN's
 * IniConfigFile imports from kernel32, which Linux lacks. The build compiles it into
 * libkernel32.so beside the program, where Mono finds it for DllImport("kernel32").
 *
 * It does the real work on the INI file, as IniConfigFile expects of it:
 *   WritePrivateProfileString     a NULL key deletes the section, a NULL value deletes the key,
 *                                 else the key is set, or added after the section's last key,
 *                                 the section being added at the end when missing;
 *   GetPrivateProfileString       the value, else the default, cut to the buffer;
 *   GetPrivateProfileSectionNames the names, each ended by one zero byte, the list by two;
 *   GetPrivateProfileSection      the section's entries as key=value, listed the same way.
 * Names match regardless of case. Every other line (comments, dividers, blank lines) stays
 * where it is. Lines are written back ending in CRLF.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <ctype.h>

typedef struct
{
    char **line;
    int count;
} Ini_File;

/* A copy of theText[0..theLength) without its leading and trailing white space. */
static char *Trimmed_Copy(const char *theText, size_t theLength)
{
    char *Copy;

    while (theLength > 0 && isspace((unsigned char)*theText)) { theText++; theLength--; }
    while (theLength > 0 && isspace((unsigned char)theText[theLength - 1])) theLength--;

    Copy = malloc(theLength + 1);
    memcpy(Copy, theText, theLength);
    Copy[theLength] = 0;
    return Copy;
}

/* A missing file reads as one with no lines. */
static void Ini_Load(const char *theFilename, Ini_File *theIni)
{
    FILE *File;
    char *Data = NULL, *Start, *End;
    long Size = 0;

    theIni->line = NULL;
    theIni->count = 0;

    File = fopen(theFilename, "rb");
    if (File == NULL) return;
    if (fseek(File, 0, SEEK_END) == 0) Size = ftell(File);
    rewind(File);
    if (Size > 0)
    {
        Data = malloc(Size + 1);
        Size = (long)fread(Data, 1, Size, File);
        Data[Size] = 0;
    }
    fclose(File);
    if (Data == NULL) return;

    theIni->line = malloc(sizeof(char *) * (Size + 1));
    for (Start = Data; Start < Data + Size; Start = End + 1)
    {
        size_t Length;

        End = memchr(Start, '\n', (Data + Size) - Start);
        if (End == NULL) End = Data + Size;
        Length = End - Start;
        if (Length > 0 && Start[Length - 1] == '\r') Length--;

        theIni->line[theIni->count] = malloc(Length + 1);
        memcpy(theIni->line[theIni->count], Start, Length);
        theIni->line[theIni->count][Length] = 0;
        theIni->count++;
    }
    free(Data);
}

static int Ini_Save(const char *theFilename, Ini_File *theIni)
{
    FILE *File;
    int i;

    File = fopen(theFilename, "wb");
    if (File == NULL) return 0;
    for (i = 0; i < theIni->count; i++) fprintf(File, "%s\r\n", theIni->line[i]);
    return fclose(File) == 0;
}

static void Ini_Free(Ini_File *theIni)
{
    int i;

    for (i = 0; i < theIni->count; i++) free(theIni->line[i]);
    free(theIni->line);
    theIni->line = NULL;
    theIni->count = 0;
}

static void Ini_Insert(Ini_File *theIni, int theIndex, char *theLine)
{
    theIni->line = realloc(theIni->line, sizeof(char *) * (theIni->count + 1));
    memmove(&theIni->line[theIndex + 1], &theIni->line[theIndex], sizeof(char *) * (theIni->count - theIndex));
    theIni->line[theIndex] = theLine;
    theIni->count++;
}

static void Ini_Remove(Ini_File *theIni, int theIndex)
{
    free(theIni->line[theIndex]);
    memmove(&theIni->line[theIndex], &theIni->line[theIndex + 1], sizeof(char *) * (theIni->count - theIndex - 1));
    theIni->count--;
}

/* The section's name when theLine is a "[name]" header, else NULL; the caller frees it. */
static char *Section_Name(const char *theLine)
{
    const char *End;

    while (isspace((unsigned char)*theLine)) theLine++;
    if (*theLine != '[') return NULL;
    End = strchr(theLine, ']');
    if (End == NULL) return NULL;
    return Trimmed_Copy(theLine + 1, End - theLine - 1);
}

/* The key when theLine is a "key=value" entry, else NULL; theValue then points past the '='. */
static char *Key_Name(const char *theLine, const char **theValue)
{
    const char *Equal, *Text = theLine;

    while (isspace((unsigned char)*Text)) Text++;
    if (*Text == ';' || *Text == '[') return NULL;
    Equal = strchr(Text, '=');
    if (Equal == NULL) return NULL;
    if (theValue != NULL) *theValue = Equal + 1;
    return Trimmed_Copy(Text, Equal - Text);
}

static int Is_Header(const char *theLine)
{
    char *Name = Section_Name(theLine);
    int Result = (Name != NULL);

    free(Name);
    return Result;
}

static int Is_Entry(const char *theLine)
{
    char *Name = Key_Name(theLine, NULL);
    int Result = (Name != NULL);

    free(Name);
    return Result;
}

static int Is_Section(const char *theLine, const char *theSection)
{
    char *Name = Section_Name(theLine);
    int Result = (Name != NULL && strcasecmp(Name, theSection) == 0);

    free(Name);
    return Result;
}

static int Is_Key(const char *theLine, const char *theKey)
{
    char *Name = Key_Name(theLine, NULL);
    int Result = (Name != NULL && strcasecmp(Name, theKey) == 0);

    free(Name);
    return Result;
}

static int Find_Section(Ini_File *theIni, const char *theSection)
{
    int i;

    for (i = 0; i < theIni->count; i++)
        if (Is_Section(theIni->line[i], theSection)) return i;
    return -1;
}

/* The index of the line after the section's last line: the next header, or the end. */
static int Section_End(Ini_File *theIni, int theHeader)
{
    int i;

    for (i = theHeader + 1; i < theIni->count; i++)
        if (Is_Header(theIni->line[i])) break;
    return i;
}

static int Find_Key(Ini_File *theIni, int theHeader, const char *theKey)
{
    int i, End = Section_End(theIni, theHeader);

    for (i = theHeader + 1; i < End; i++)
        if (Is_Key(theIni->line[i], theKey)) return i;
    return -1;
}

static char *Join(const char *theFirst, const char *theSecond, const char *theThird)
{
    char *Text = malloc(strlen(theFirst) + strlen(theSecond) + strlen(theThird) + 1);

    strcpy(Text, theFirst);
    strcat(Text, theSecond);
    strcat(Text, theThird);
    return Text;
}

/* Copies the entries, each ended by a zero byte, the list by a second; an entry that does
   not fit ends the list. Returns the bytes copied, without the final zero. */
static int Put_List(char *theBuffer, int theBufferSize, char **theEntry, int theCount)
{
    int i, Position = 0, Length;

    if (theBufferSize < 2) return 0;
    for (i = 0; i < theCount; i++)
    {
        Length = (int)strlen(theEntry[i]);
        if (Position + Length + 2 > theBufferSize) break;
        memcpy(theBuffer + Position, theEntry[i], Length);
        Position += Length;
        theBuffer[Position++] = 0;
    }
    theBuffer[Position] = 0;
    if (Position == 0) theBuffer[1] = 0;
    return Position;
}

int WritePrivateProfileString(const char *theSection, const char *theKey, const char *theValue, const char *theFilename)
{
    Ini_File Ini;
    int Header, Line, End, Result;

    if (theSection == NULL || theFilename == NULL) return 0;

    Ini_Load(theFilename, &Ini);
    Header = Find_Section(&Ini, theSection);

    if (theKey == NULL)
    {
        /* The header and its entries go; comments and blank lines stay. */
        if (Header >= 0)
        {
            End = Section_End(&Ini, Header);
            for (Line = End - 1; Line > Header; Line--)
                if (Is_Entry(Ini.line[Line])) Ini_Remove(&Ini, Line);
            Ini_Remove(&Ini, Header);
        }
    }
    else if (theValue == NULL)
    {
        if (Header >= 0)
        {
            Line = Find_Key(&Ini, Header, theKey);
            if (Line >= 0) Ini_Remove(&Ini, Line);
        }
    }
    else if (Header < 0)
    {
        Ini_Insert(&Ini, Ini.count, Join("[", theSection, "]"));
        Ini_Insert(&Ini, Ini.count, Join(theKey, "=", theValue));
    }
    else
    {
        Line = Find_Key(&Ini, Header, theKey);
        if (Line >= 0)
        {
            free(Ini.line[Line]);
            Ini.line[Line] = Join(theKey, "=", theValue);
        }
        else
        {
            /* After the section's last entry, or right after its header. */
            End = Section_End(&Ini, Header);
            Line = Header;
            for (End = End - 1; End > Header; End--)
                if (Is_Entry(Ini.line[End])) { Line = End; break; }
            Ini_Insert(&Ini, Line + 1, Join(theKey, "=", theValue));
        }
    }

    Result = Ini_Save(theFilename, &Ini);
    Ini_Free(&Ini);
    return Result;
}

int GetPrivateProfileString(const char *theSection, const char *theKey, const char *theDefaultValue, char *theValue, int theValueSize, const char *theFilename)
{
    Ini_File Ini;
    int Header, Line = -1, Length;
    const char *Value = NULL;
    char *Name, *Text;

    if (theValue == NULL || theValueSize <= 0) return 0;

    Ini_Load(theFilename, &Ini);
    Header = Find_Section(&Ini, theSection);
    if (Header >= 0) Line = Find_Key(&Ini, Header, theKey);

    if (Line >= 0)
    {
        Name = Key_Name(Ini.line[Line], &Value);
        free(Name);
        Text = Trimmed_Copy(Value, strlen(Value));
    }
    else
    {
        Text = Trimmed_Copy(theDefaultValue ? theDefaultValue : "", theDefaultValue ? strlen(theDefaultValue) : 0);
    }

    Length = (int)strlen(Text);
    if (Length > theValueSize - 1) Length = theValueSize - 1;
    memcpy(theValue, Text, Length);
    theValue[Length] = 0;

    free(Text);
    Ini_Free(&Ini);
    return Length;
}

int GetPrivateProfileSectionNames(char *theValue, int theValueSize, const char *theFilename)
{
    Ini_File Ini;
    char **Names;
    int i, Count = 0, Result;

    Ini_Load(theFilename, &Ini);
    Names = malloc(sizeof(char *) * (Ini.count + 1));
    for (i = 0; i < Ini.count; i++)
    {
        Names[Count] = Section_Name(Ini.line[i]);
        if (Names[Count] != NULL) Count++;
    }

    Result = Put_List(theValue, theValueSize, Names, Count);

    for (i = 0; i < Count; i++) free(Names[i]);
    free(Names);
    Ini_Free(&Ini);
    return Result;
}

int GetPrivateProfileSection(const char *theSection, char *theValue, int theValueSize, const char *theFilename)
{
    Ini_File Ini;
    char **Entries, *Name, *Text;
    const char *Value;
    int i, Header, End, Count = 0, Result;

    Ini_Load(theFilename, &Ini);
    Entries = malloc(sizeof(char *) * (Ini.count + 1));
    Header = Find_Section(&Ini, theSection);
    if (Header >= 0)
    {
        End = Section_End(&Ini, Header);
        for (i = Header + 1; i < End; i++)
        {
            Name = Key_Name(Ini.line[i], &Value);
            if (Name == NULL) continue;
            Text = Trimmed_Copy(Value, strlen(Value));
            Entries[Count++] = Join(Name, "=", Text);
            free(Name);
            free(Text);
        }
    }

    Result = Put_List(theValue, theValueSize, Entries, Count);

    for (i = 0; i < Count; i++) free(Entries[i]);
    free(Entries);
    Ini_Free(&Ini);
    return Result;
}
