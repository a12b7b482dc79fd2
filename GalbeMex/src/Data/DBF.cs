/*
 * Reads dBASE-style .dbf table files into DataTable objects and supplies helpers that turn strings
 * into text through a character table. ReadDBF parses the fixed 32-byte header and the 32-byte
 * field descriptors by marshalling raw bytes into structs. It then walks the fixed-length records
 * and fills only the requested columns. ReadTable and ReadFirstRow wrap ReadDBF with a
 * directory-plus-file path. Decode and Complement look each input character up in the shared
 * charset dictionary and turn the resulting bytes into a string through code page 852. Every
 * public entry point builds that dictionary lazily on first use, so no setup call is required.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;

namespace GalbeMex.Data
{
    /// <summary>
    /// Stateless apart from the lazily built charset dictionary, which all public methods share.
    /// </summary>
    public static class DBF
    {
        /// <summary>
        /// With Pack = 1 and sequential layout, Marshal.SizeOf gives the plain sum of the field
        /// sizes, 32 bytes. That sum is exactly how many bytes ReadDBF reads before the field
        /// descriptors, so adding, removing or resizing a field shifts every value parsed after it.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        private struct DBFHeader
        {
            public byte version;          // Byte  0: Version information flag.0x02 FoxBASE, 0x03 FoxBASE+/Dbase III plus, no memo. /0x83 FoxBASE+/dBASE III PLUS, with memo
            public byte updateYear;       // Byte  1: Last update(YYMMDD).
            public byte updateMonth;       // 1     YY is added to 1900 to get the correct year.
            public byte updateDay;    // 1
            public int numRecords;        // Bytes 4 - 7 contein amount of records
            public short headerLen;        // Bytes 8 - 9 Length of header structur
            public short recordLen;        // Bytes 10 - 11 Length of record
            public short reserved1;    // 2     Not used.
            public byte incompleteTrans;  // Byte 14: Incomplete transaction flag
            public byte encryptionFlag; // 1     encryption flag.
            public int reserved2;        // 4     reserved
            public long reserved3;       // 8     reserved
            public byte MDX;             // Byte 28: Production MDX file flag; 0x01 if there is an
            public byte language;        // 1     Language driver ID.
            public short reserved4;        // 2     reserved
        }

        /// <summary>
        /// Also 32 bytes when marshalled: 11 for the name, 1 for the type (char marshals as a
        /// single ANSI byte under the default struct charset), then 20 more. ReadDBF reads
        /// descriptors in steps of exactly this size. The ByValTStr name stops at the first zero
        /// byte, so padding after the name is dropped.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        private struct FieldDescriptor
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 11)]
            public string fieldName; // 1     Field Name with a maximum of 10 characters
            public char fieldType;   // 1     Field Type
            public int address;      // 4     Not Used
            public byte fieldLen;    ////     Field Length
            public byte count;       // 1     Field Decimal Count
            public short reserved1;  // 2     Not used
            public byte workArea;    // 1     Work area ID
            public short reserved2;  // 2     Not used
            public byte flag;        // 1     Set Fields Flag
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)]
            public byte[] reserved3; // 7     Not Used
            public byte indexFlag;   // 1     Index Field Flag
        }

        /// <summary>
        /// Maps a Unicode character to a byte value; stays null until Init runs on the first call
        /// to any public method.
        /// </summary>
        private static Dictionary<char, byte> charset;
        
        /// <summary>
        /// Fills charset with fixed character-to-byte pairs. Dictionary.Add throws on a repeated
        /// key, so each character may appear only once in the list below. Characters not listed are
        /// turned into '?' by Decode and Complement.
        /// </summary>
        static void Init()
        {
            charset = new Dictionary<char, byte>();
            charset.Add(Convert.ToChar(0x2500), 196 );
            charset.Add(Convert.ToChar(0x0001), 001);
            charset.Add(Convert.ToChar(0x0002), 002);
            charset.Add(Convert.ToChar(0x0102), 198);
            charset.Add(Convert.ToChar(0x2502), 179 );
            charset.Add(Convert.ToChar(0x0003), 003);
            charset.Add(Convert.ToChar(0x0103), 199);
            charset.Add(Convert.ToChar(0x0004), 004);
            charset.Add(Convert.ToChar(0x0104), 164);
            charset.Add(Convert.ToChar(0x0005), 005);
            charset.Add(Convert.ToChar(0x0105), 165);
            charset.Add(Convert.ToChar(0x0006), 006);
            charset.Add(Convert.ToChar(0x0106), 143);
            charset.Add(Convert.ToChar(0x0007), 007);
            charset.Add(Convert.ToChar(0x0107), 134);
            charset.Add(Convert.ToChar(0x0008), 008);
            charset.Add(Convert.ToChar(0x0009), 009);
            charset.Add(Convert.ToChar(0x000A), 010);
            charset.Add(Convert.ToChar(0x000B), 011);
            charset.Add(Convert.ToChar(0x000C), 012);
            charset.Add(Convert.ToChar(0x010C), 172);
            charset.Add(Convert.ToChar(0x250C), 218 );
            charset.Add(Convert.ToChar(0x000D), 013);
            charset.Add(Convert.ToChar(0x010D), 159);
            charset.Add(Convert.ToChar(0x000E), 014);
            charset.Add(Convert.ToChar(0x010E), 210);
            charset.Add(Convert.ToChar(0x000F), 015);
            charset.Add(Convert.ToChar(0x010F), 212);
            charset.Add(Convert.ToChar(0x0010), 016);
            charset.Add(Convert.ToChar(0x0110), 209);
            charset.Add(Convert.ToChar(0x2510), 191 );
            charset.Add(Convert.ToChar(0x0011), 017);
            charset.Add(Convert.ToChar(0x0111), 208);
            charset.Add(Convert.ToChar(0x0012), 018);
            charset.Add(Convert.ToChar(0x0013), 019);
            charset.Add(Convert.ToChar(0x0014), 020);
            charset.Add(Convert.ToChar(0x2514), 192 );
            charset.Add(Convert.ToChar(0x0015), 021);
            charset.Add(Convert.ToChar(0x0016), 022);
            charset.Add(Convert.ToChar(0x0017), 023);
            charset.Add(Convert.ToChar(0x0018), 024);
            charset.Add(Convert.ToChar(0x0118), 168);
            charset.Add(Convert.ToChar(0x2518), 217);
            charset.Add(Convert.ToChar(0x0019), 025);
            charset.Add(Convert.ToChar(0x0119), 169);
            charset.Add(Convert.ToChar(0x001A), 026);
            charset.Add(Convert.ToChar(0x011A), 183);
            charset.Add(Convert.ToChar(0x001B), 027);
            charset.Add(Convert.ToChar(0x011B), 216);
            charset.Add(Convert.ToChar(0x001C), 028);
            charset.Add(Convert.ToChar(0x251C), 195 );
            charset.Add(Convert.ToChar(0x001D), 029);
            charset.Add(Convert.ToChar(0x001E), 030);
            charset.Add(Convert.ToChar(0x001F), 031);
            charset.Add(Convert.ToChar(0x0021), 033);
            charset.Add(Convert.ToChar(0x0022), 034);
            charset.Add(Convert.ToChar(0x0023), 035);
            charset.Add(Convert.ToChar(0x0024), 036);
            charset.Add(Convert.ToChar(0x2524), 180 );
            charset.Add(Convert.ToChar(0x0025), 037);
            charset.Add(Convert.ToChar(0x0026), 038);
            charset.Add(Convert.ToChar(0x0027), 039);
            charset.Add(Convert.ToChar(0x0028), 040);
            charset.Add(Convert.ToChar(0x0029), 041);
            charset.Add(Convert.ToChar(0x002A), 042);
            charset.Add(Convert.ToChar(0x002B), 043);
            charset.Add(Convert.ToChar(0x002C), 044);
            charset.Add(Convert.ToChar(0x252C), 194 );
            charset.Add(Convert.ToChar(0x002D), 045);
            charset.Add(Convert.ToChar(0x002E), 046);
            charset.Add(Convert.ToChar(0x002F), 047);
            charset.Add(Convert.ToChar(0x0030), 048);
            charset.Add(Convert.ToChar(0x0031), 049);
            charset.Add(Convert.ToChar(0x0032), 050);
            charset.Add(Convert.ToChar(0x0033), 051);
            charset.Add(Convert.ToChar(0x0034), 052);
            charset.Add(Convert.ToChar(0x2534), 193 );
            charset.Add(Convert.ToChar(0x0035), 053);
            charset.Add(Convert.ToChar(0x0036), 054);
            charset.Add(Convert.ToChar(0x0037), 055);
            charset.Add(Convert.ToChar(0x0038), 056);
            charset.Add(Convert.ToChar(0x0039), 057);
            charset.Add(Convert.ToChar(0x0139), 145);
            charset.Add(Convert.ToChar(0x003A), 058);
            charset.Add(Convert.ToChar(0x013A), 146);
            charset.Add(Convert.ToChar(0x003B), 059);
            charset.Add(Convert.ToChar(0x003C), 060);
            charset.Add(Convert.ToChar(0x253C), 197 );
            charset.Add(Convert.ToChar(0x003D), 061);
            charset.Add(Convert.ToChar(0x013D), 149);
            charset.Add(Convert.ToChar(0x003E), 062);
            charset.Add(Convert.ToChar(0x013E), 150);
            charset.Add(Convert.ToChar(0x003F), 063);
            charset.Add(Convert.ToChar(0x0040), 064);
            charset.Add(Convert.ToChar(0x0041), 065);
            charset.Add(Convert.ToChar(0x0141), 157);
            charset.Add(Convert.ToChar(0x0042), 066);
            charset.Add(Convert.ToChar(0x0142), 136);
            charset.Add(Convert.ToChar(0x0043), 067);
            charset.Add(Convert.ToChar(0x0143), 227);
            charset.Add(Convert.ToChar(0x0044), 068);
            charset.Add(Convert.ToChar(0x0144), 228);
            charset.Add(Convert.ToChar(0x0045), 069);
            charset.Add(Convert.ToChar(0x0046), 070);
            charset.Add(Convert.ToChar(0x0047), 071);
            charset.Add(Convert.ToChar(0x0147), 213);
            charset.Add(Convert.ToChar(0x0048), 072);
            charset.Add(Convert.ToChar(0x0148), 229);
            charset.Add(Convert.ToChar(0x0049), 073);
            charset.Add(Convert.ToChar(0x004A), 074);
            charset.Add(Convert.ToChar(0x004B), 075);
            charset.Add(Convert.ToChar(0x004C), 076);
            charset.Add(Convert.ToChar(0x004D), 077);
            charset.Add(Convert.ToChar(0x004E), 078);
            charset.Add(Convert.ToChar(0x004F), 079);
            charset.Add(Convert.ToChar(0x0050), 080);
            charset.Add(Convert.ToChar(0x0150), 138);
            charset.Add(Convert.ToChar(0x2550), 205 );
            charset.Add(Convert.ToChar(0x0051), 081);
            charset.Add(Convert.ToChar(0x0151), 139);
            charset.Add(Convert.ToChar(0x2551), 186 );
            charset.Add(Convert.ToChar(0x0052), 082);
            charset.Add(Convert.ToChar(0x0053), 083);
            charset.Add(Convert.ToChar(0x0054), 084);
            charset.Add(Convert.ToChar(0x0154), 232);
            charset.Add(Convert.ToChar(0x2554), 201 );
            charset.Add(Convert.ToChar(0x0055), 085);
            charset.Add(Convert.ToChar(0x0155), 234);
            charset.Add(Convert.ToChar(0x0056), 086);
            charset.Add(Convert.ToChar(0x0057), 087);
            charset.Add(Convert.ToChar(0x2557), 187 );
            charset.Add(Convert.ToChar(0x0058), 088);
            charset.Add(Convert.ToChar(0x0158), 252);
            charset.Add(Convert.ToChar(0x0059), 089);
            charset.Add(Convert.ToChar(0x0159), 253);
            charset.Add(Convert.ToChar(0x005A), 090);
            charset.Add(Convert.ToChar(0x015A), 151);
            charset.Add(Convert.ToChar(0x255A), 200 );
            charset.Add(Convert.ToChar(0x005B), 091);
            charset.Add(Convert.ToChar(0x015B), 152);
            charset.Add(Convert.ToChar(0x005C), 092);
            charset.Add(Convert.ToChar(0x005D), 093);
            charset.Add(Convert.ToChar(0x255D), 188 );
            charset.Add(Convert.ToChar(0x005E), 094);
            charset.Add(Convert.ToChar(0x015E), 184);
            charset.Add(Convert.ToChar(0x005F), 095);
            charset.Add(Convert.ToChar(0x015F), 173);
            charset.Add(Convert.ToChar(0x0060), 096);
            charset.Add(Convert.ToChar(0x0160), 230);
            charset.Add(Convert.ToChar(0x2560), 204 );
            charset.Add(Convert.ToChar(0x0061), 097);
            charset.Add(Convert.ToChar(0x0161), 231);
            charset.Add(Convert.ToChar(0x0062), 098);
            charset.Add(Convert.ToChar(0x0162), 221);
            charset.Add(Convert.ToChar(0x0063), 099);
            charset.Add(Convert.ToChar(0x0163), 238);
            charset.Add(Convert.ToChar(0x2563), 185 );
            charset.Add(Convert.ToChar(0x0064), 100);
            charset.Add(Convert.ToChar(0x0164), 155);
            charset.Add(Convert.ToChar(0x0065), 101);
            charset.Add(Convert.ToChar(0x0165), 156);
            charset.Add(Convert.ToChar(0x0066), 102);
            charset.Add(Convert.ToChar(0x2566), 203 );
            charset.Add(Convert.ToChar(0x0067), 103);
            charset.Add(Convert.ToChar(0x0068), 104);
            charset.Add(Convert.ToChar(0x0069), 105);
            charset.Add(Convert.ToChar(0x2569), 202 );
            charset.Add(Convert.ToChar(0x006A), 106);
            charset.Add(Convert.ToChar(0x006B), 107);
            charset.Add(Convert.ToChar(0x006C), 108);
            charset.Add(Convert.ToChar(0x256C), 206 );
            charset.Add(Convert.ToChar(0x006D), 109);
            charset.Add(Convert.ToChar(0x006E), 110);
            charset.Add(Convert.ToChar(0x016E), 222);
            charset.Add(Convert.ToChar(0x006F), 111);
            charset.Add(Convert.ToChar(0x016F), 133);
            charset.Add(Convert.ToChar(0x0070), 112);
            charset.Add(Convert.ToChar(0x0170), 235);
            charset.Add(Convert.ToChar(0x0071), 113);
            charset.Add(Convert.ToChar(0x0171), 251);
            charset.Add(Convert.ToChar(0x0072), 114);
            charset.Add(Convert.ToChar(0x0073), 115);
            charset.Add(Convert.ToChar(0x0074), 116);
            charset.Add(Convert.ToChar(0x0075), 117);
            charset.Add(Convert.ToChar(0x0076), 118);
            charset.Add(Convert.ToChar(0x0077), 119);
            charset.Add(Convert.ToChar(0x0078), 120);
            charset.Add(Convert.ToChar(0x0079), 121);
            charset.Add(Convert.ToChar(0x0179), 141);
            charset.Add(Convert.ToChar(0x007A), 122);
            charset.Add(Convert.ToChar(0x017A), 171);
            charset.Add(Convert.ToChar(0x007B), 123);
            charset.Add(Convert.ToChar(0x017B), 189);
            charset.Add(Convert.ToChar(0x007C), 124);
            charset.Add(Convert.ToChar(0x017C), 190);
            charset.Add(Convert.ToChar(0x007D), 125);
            charset.Add(Convert.ToChar(0x017D), 166);
            charset.Add(Convert.ToChar(0x007E), 126);
            charset.Add(Convert.ToChar(0x017E), 167);
            charset.Add(Convert.ToChar(0x007F), 127);
            charset.Add(Convert.ToChar(0x2580), 223 );
            charset.Add(Convert.ToChar(0x2584), 220 );
            charset.Add(Convert.ToChar(0x2588), 219 );
            charset.Add(Convert.ToChar(0x2591), 176 );
            charset.Add(Convert.ToChar(0x2592), 177 );
            charset.Add(Convert.ToChar(0x2593), 178 );
            charset.Add(Convert.ToChar(0x00A0),255);
            charset.Add(Convert.ToChar(0x25A0), 254);
            charset.Add(Convert.ToChar(0x00A4), 207);
            charset.Add(Convert.ToChar(0x00A7), 245);
            charset.Add(Convert.ToChar(0x00A8), 249);
            charset.Add(Convert.ToChar(0x00AB), 174);
            charset.Add(Convert.ToChar(0x00AC), 170);
            charset.Add(Convert.ToChar(0x00AD), 240);
            charset.Add(Convert.ToChar(0x00B0), 248);
            charset.Add(Convert.ToChar(0x00B4), 239);
            charset.Add(Convert.ToChar(0x00B8), 247);
            charset.Add(Convert.ToChar(0x00BB), 175);
            charset.Add(Convert.ToChar(0x00C1), 181);
            charset.Add(Convert.ToChar(0x00C2), 182);
            charset.Add(Convert.ToChar(0x00C4), 142);
            charset.Add(Convert.ToChar(0x00C7), 128);
            charset.Add(Convert.ToChar(0x02C7), 243);
            charset.Add(Convert.ToChar(0x00C9), 144);
            charset.Add(Convert.ToChar(0x00CB), 211);
            charset.Add(Convert.ToChar(0x00CD), 214);
            charset.Add(Convert.ToChar(0x00CE), 215);
            charset.Add(Convert.ToChar(0x00D3), 224);
            charset.Add(Convert.ToChar(0x00D4), 226);
            charset.Add(Convert.ToChar(0x00D6), 153);
            charset.Add(Convert.ToChar(0x00D7), 158);
            charset.Add(Convert.ToChar(0x02D8), 244);
            charset.Add(Convert.ToChar(0x02D9), 250);
            charset.Add(Convert.ToChar(0x00DA), 233);
            charset.Add(Convert.ToChar(0x02DB), 242);
            charset.Add(Convert.ToChar(0x00DC), 154);
            charset.Add(Convert.ToChar(0x00DD), 237);
            charset.Add(Convert.ToChar(0x02DD), 241);
            charset.Add(Convert.ToChar(0x00DF), 225);
            charset.Add(Convert.ToChar(0x00E1), 160);
            charset.Add(Convert.ToChar(0x00E2), 131);
            charset.Add(Convert.ToChar(0x00E4), 132);
            charset.Add(Convert.ToChar(0x00E7), 135);
            charset.Add(Convert.ToChar(0x00E9), 130);
            charset.Add(Convert.ToChar(0x00EB), 137);
            charset.Add(Convert.ToChar(0x00ED), 161);
            charset.Add(Convert.ToChar(0x00EE), 140);
            charset.Add(Convert.ToChar(0x00F3), 162);
            charset.Add(Convert.ToChar(0x00F4), 147);
            charset.Add(Convert.ToChar(0x00F6), 148);
            charset.Add(Convert.ToChar(0x00F7), 246);
            charset.Add(Convert.ToChar(0x00FA), 163);
            charset.Add(Convert.ToChar(0x00FC), 129);
            charset.Add(Convert.ToChar(0x00FD), 236);
        }

        /// <summary>
        /// Joins directory and file name with a backslash and hands the path to ReadDBF. Returns
        /// null when the file does not exist, unlike ReadDBF, which returns an empty table in that
        /// case. Also returns null when ReadDBF cannot find one of the requested columns.
        /// </summary>
        public static DataTable ReadTable(string argDirectory, string argFile, params string[] argColumns)
        {
            if (charset == null) Init();

            if (!File.Exists(argDirectory + "\\" + argFile))
            {
                return null;
            }
            else
            {
                return ReadDBF(argDirectory + "\\" + argFile, argColumns);
            }
        }

        /// <summary>
        /// Reads the whole table and returns the row at argRowIndex as strings, in the order of
        /// argColumns. Returns null for a missing file, a missing column or a table with no rows.
        /// An index past the last row makes Rows[] throw IndexOutOfRangeException.
        /// </summary>
        public static string[] ReadFirstRow(string argDirectory, string argFile, string[] argColumns, int argRowIndex)
        {
            if (charset == null) Init();

            DataTable dt = ReadTable(argDirectory, argFile, argColumns);
            if (dt == null)
            {
                return null;
            }
            else if (dt.Rows.Count == 0)
            {
                return null;
            }
            else
            {
                string[] result = new string[argColumns.Length];
                for (int i = 0; i < argColumns.Length; i++)
                {
                    // Column i of the table is argColumns[i], because ReadDBF adds columns in
                    // request order. DBNull values become empty strings through ToString.
                    result[i] = dt.Rows[argRowIndex][i].ToString();
                }
                return result;
            }
        }

        /// <summary>
        /// Turns each character into a byte by looking it up in charset, then subtracting three
        /// times its one-based position. Example: a table byte of 100 at index 1 gives 100 - 2 * 3
        /// = 94. The byte array has one entry per input character and is read back through code
        /// page 852. A null argString throws on Length.
        /// </summary>
        public static string Decode(string argString)
        {
            if (charset == null) Init();

            byte[] converted = new byte[argString.Length];
            for (int i = 0; i < argString.Length; i++)
            {
                if (charset.ContainsKey(argString[i]))
                {
                    // The cast keeps only the low 8 bits, so in the default unchecked context a
                    // result below zero wraps around. For example, a table byte of 2 at index 0
                    // gives 2 - 3 = -1, which becomes 255.
                    converted[i] = (byte)(charset[argString[i]] - (i + 1) * 3);
                }
                else
                {
                    // Any character missing from the table becomes '?' and keeps its position, so
                    // the output length always equals the input length.
                    converted[i] = Convert.ToByte('?');
                }
            }

            return Encoding.GetEncoding(852).GetString(converted);
        }

        /// <summary>
        /// Same lookup as Decode, but each byte is mirrored as 255 minus the table value instead of
        /// being shifted by position. Example: a table byte of 100 becomes 155 at any index.
        /// Unmapped characters again become '?'.
        /// </summary>
        public static string Complement(string argString)
        {
            if (charset == null) Init();

            byte[] converted = new byte[argString.Length];
            for (int i = 0; i < argString.Length; i++)
            {
                if (charset.ContainsKey(argString[i]))
                {
                    converted[i] = (Byte)(255 - charset[argString[i]]);
                }
                else
                {
                    converted[i] = Convert.ToByte('?');
                }
            }

            return Encoding.GetEncoding(852).GetString(converted);
        }

        /// <summary>
        /// True only when the lower-cased text equals "igen"; any other text, including the same
        /// word with surrounding spaces, gives false.
        /// </summary>
        public static bool IgenNem(string argString)
        {
            return argString.ToLower() == "igen";
        }

        /// <summary>
        /// Returns a table holding only the columns named in argColumns, in that order, typed from
        /// the file's field types. Returns an empty table if the file is missing, and null if a
        /// requested name matches no field. Records flagged as deleted are skipped. The reader must
        /// stay in step byte for byte: header, then descriptors, then records of exactly recordLen
        /// bytes.
        /// </summary>
        public static DataTable ReadDBF(string argFile, string[] argColumns)
        {
            if (charset == null) Init();

            DataTable dt = new DataTable();
            if (!File.Exists(argFile))
            {
                return dt;
            }

            // Reading starts at offset 0, so the first 32 bytes go straight into the header
            // struct.
            BinaryReader br = new BinaryReader(File.OpenRead(argFile));

            DBFHeader oHeader;

            byte[] b = br.ReadBytes(Marshal.SizeOf(typeof(DBFHeader)));
            // Pinning keeps the byte array from moving while PtrToStructure copies it into the
            // struct; the handle is freed right after the copy.
            GCHandle handle = GCHandle.Alloc(b, GCHandleType.Pinned);
            oHeader = (DBFHeader)Marshal.PtrToStructure(handle.AddrOfPinnedObject(), typeof(DBFHeader));
            handle.Free();

            List<FieldDescriptor> fieldDescriptors = new List<FieldDescriptor>();

            // Descriptors follow the header back to back until the 0x0D terminator byte. Each pass
            // consumes exactly one 32-byte descriptor, so the terminator is expected right after
            // the last one.
            while (br.PeekChar() != 0x0D)
            {
                b = br.ReadBytes(Marshal.SizeOf(typeof(FieldDescriptor)));
                handle = GCHandle.Alloc(b, GCHandleType.Pinned);
                fieldDescriptors.Add((FieldDescriptor)Marshal.PtrToStructure(handle.AddrOfPinnedObject(), typeof(FieldDescriptor)));
                handle.Free();
            }

            Encoding e = System.Text.Encoding.GetEncoding(852);

            // indexes maps the file's field position to the DataTable column position, with -1 for
            // fields nobody asked for. Example: fields A, B, C requested as "c", "a" give indexes
            // = [1, -1, 0] and table columns C, A.
            Int32[] indexes = new Int32[fieldDescriptors.Count];
            for (int i = 0; i < indexes.Length; i++)
            {
                indexes[i] = -1;
            }

            for (int i = 0; i < argColumns.Length; i++)
            {
                // Matching ignores case and surrounding spaces. The column itself is named after
                // the file's field name, not the requested string. A name requested twice adds a
                // second column with the same name, which DataColumnCollection rejects.
                string s = argColumns[i].Trim().ToLower();
                int ind = -1;
                for (int j = 0; j < fieldDescriptors.Count; j++)
                {
                    if (fieldDescriptors[j].fieldName.Trim().ToLower() == s)
                    {
                        ind = j;
                        break;
                    }
                }

                // One unknown column aborts the whole read and closes the file.
                if (ind == -1)
                {
                    br.Close();
                    return null;
                }

                indexes[ind] = i;
                FieldDescriptor fd = fieldDescriptors[ind];
                DataColumn dc = null;

                switch (fd.fieldType)
                {
                    case 'N':
                        dc = new DataColumn(fd.fieldName, typeof(decimal));
                        break;
                    case 'C':
                        dc = new DataColumn(fd.fieldName, typeof(string));
                        break;
                    case 'T':
                        dc = new DataColumn(fd.fieldName, typeof(DateTime));
                        break;
                    case 'D':
                        dc = new DataColumn(fd.fieldName, typeof(DateTime));
                        break;
                    case 'L':
                        dc = new DataColumn(fd.fieldName, typeof(bool));
                        break;
                    case 'F':
                        dc = new DataColumn(fd.fieldName, typeof(double));
                        break;
                    case 'E':
                        break;
                    case 'M':
                        break;
                }
                // For 'E', 'M' or an unknown type, dc stays null here and the column is added
                // untyped; its values stay DBNull.
                dt.Columns.Add(dc ?? new DataColumn(fd.fieldName));
            }

            // headerLen counts the header, the descriptors and the terminator, so seeking to it
            // lands on the first record whatever sits between the terminator and the data.
            br.BaseStream.Seek(oHeader.headerLen, SeekOrigin.Begin);
            for (int i = 0; i <= oHeader.numRecords - 1; i++)
            {
                // Each record is cut into its own buffer of recordLen bytes. A field that reads
                // too few or too many bytes can only disturb the rest of that record; the next
                // record still starts at the right offset.
                b = br.ReadBytes(oHeader.recordLen);
                BinaryReader r = new BinaryReader(new MemoryStream(b));
                // The first byte of every record is the deletion flag; '*' marks a deleted record,
                // which never reaches the table. The row count can therefore be lower than
                // numRecords.
                if (r.ReadByte() != Convert.ToByte('*'))
                {
                    DataRow dr = dt.NewRow();
                    for (int j = 0; j < fieldDescriptors.Count; j++)
                    {
                        // Unrequested fields must still be read past, otherwise every later field
                        // in the record would start at the wrong byte.
                        if (indexes[j] == -1)
                        {
                            r.ReadBytes(fieldDescriptors[j].fieldLen);
                            continue;
                        }

                        // Fields are visited in file order, and each case must consume exactly the
                        // field's width. 'D' always reads 8 bytes, 'T' 8 and 'L' 1, whatever
                        // fieldLen says, so these only line up when the file uses those widths.
                        switch (fieldDescriptors[j].fieldType)
                        {
                            case 'E':
                            case 'M':
                            default:
                                // Types without a parser here are skipped by their width, leaving
                                // their column DBNull.
                                r.ReadBytes(fieldDescriptors[j].fieldLen);
                                break;
                            case 'N':
                                // A numeric field that is blank or does not parse is stored as 0,
                                // not as DBNull. The file always uses a dot as decimal separator.
                                string numberText = e.GetString(r.ReadBytes(fieldDescriptors[j].fieldLen));
                                Decimal n;
                                // NumberStyles.Number accepts leading and trailing spaces, a
                                // leading sign, a thousands separator and a decimal point.
                                // Right-aligned text such as "   -3.25" parses to -3.25.
                                if (Decimal.TryParse(numberText, NumberStyles.Number, CultureInfo.InvariantCulture, out n))
                                {
                                    dr[indexes[j]] = n;
                                }
                                else
                                {
                                    dr[indexes[j]] = 0;
                                }
                                break;
                            case 'C':
                                // Code page 852 text is stored as read, including any trailing
                                // spaces that pad the field to its width.
                                dr[indexes[j]] = e.GetString(r.ReadBytes(fieldDescriptors[j].fieldLen));
                                break;
                            case 'D':
                                // The 8 bytes are read as year, month and day digits in that
                                // order, 4 + 2 + 2 characters. If any part is not a number, for
                                // example a field of spaces, the value becomes DBNull.
                                int y, m, d;
                                if (int.TryParse(e.GetString(r.ReadBytes(4)), out y) && int.TryParse(e.GetString(r.ReadBytes(2)), out m) && int.TryParse(e.GetString(r.ReadBytes(2)), out d))
                                {
                                    dr[indexes[j]] = new DateTime(y, m, d);
                                }
                                else
                                {
                                    dr[indexes[j]] = DBNull.Value;
                                }
                                break;
                            case 'T':
                                // The first 4 bytes are a Julian day number and the next 4 are
                                // milliseconds since midnight. Multiplying by 10000 gives ticks.
                                // Example: 3600000 ms is 36000000000 ticks, which is one hour.
                                // An empty value (day 0) becomes DBNull.
                                Int64 lJDN = r.ReadInt32();
                                // The 10000L operand makes the multiplication happen in 64 bits. A
                                // full day of 86,400,000 ms becomes 864,000,000,000 ticks, far
                                // beyond the range of int.
                                Int64 lTime = r.ReadInt32() * 10000L;
                                dr[indexes[j]] = lJDN == 0 ? (object)DBNull.Value : JulianToDateTime(lJDN).AddTicks(lTime);
                                break;
                            case 'L':
                                // 'Y', 'y', 'T' and 't' are true; any other byte is read as false.
                                if ("YyTt".IndexOf((char)r.ReadByte()) >= 0)
                                {
                                    dr[indexes[j]] = true;
                                }
                                else
                                {
                                    dr[indexes[j]] = false;
                                }
                                break;
                            case 'F':
                                // Read as ASCII text, unlike 'N' and 'C', which use code page 852.
                                string val = System.Text.Encoding.ASCII.GetString(r.ReadBytes(fieldDescriptors[j].fieldLen));
                                double d2;
                                // Float plus AllowThousands accepts a sign, a decimal point, an
                                // exponent and thousands separators. For example, "1,234.5" parses
                                // to 1234.5.
                                if (double.TryParse(val, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out d2))
                                {
                                    dr[indexes[j]] = d2;
                                }
                                else
                                {
                                    // Text that does not parse, including a blank field, is stored
                                    // as 0.
                                    dr[indexes[j]] = 0.0f;
                                }
                                break;
                        }
                    }
                    // Rows are added only after every field of the record has been handled, so a
                    // row is never left half-filled in the table.
                    r.Close();
                    dt.Rows.Add(dr);
                }
            }

            if (br != null)
            {
                br.Close();
            }

            return dt;
        }

        /// <summary>
        /// Function to Convert Julian Date to DateTime
        /// </summary>
        /// <param name="lJDN">Long: Julian Date</param>
        /// <returns>System.DateTime</returns>
        private static DateTime JulianToDateTime(Int64 lJDN)
        {
            // Turns a day number into a Gregorian calendar date using whole-number steps carried
            // out in doubles. Every intermediate value is an integer far inside the exact range of
            // double, so Math.Floor gives exact results. The caller handles day 0 before calling
            // this method.
            double p = Convert.ToDouble(lJDN);
            double s1 = p + 68569;
            // 146097 is the number of days in 400 Gregorian years, so n counts 400-year cycles and
            // s2 is the day within the current cycle.
            double n = Math.Floor((4 * s1) / 146097);
            double s2 = s1 - Math.Floor(((146097 * n) + 3) / 4);
            // i is the year within the cycle, worked out from 1461 days per 4 years with a
            // correction for the leap-year rule.
            double i = Math.Floor((4000 * (s2 + 1)) / 1461001);
            double s3 = s2 - Math.Floor((1461 * i) / 4) + 31;
            // q counts months from March as 1 up to February as 12. 2447 / 80 is the average month
            // length used to split the year. d is the day within that month.
            double q = Math.Floor((80 * s3) / 2447);
            double d = s3 - Math.Floor((2447 * q) / 80);
            // s4 is 1 only for q = 11 or 12. That turns them into months 1 and 2 and adds one to
            // the year. Example: q = 11 gives m = 11 + 2 - 12 = 1, while q = 10 gives m = 12 with
            // s4 = 0.
            double s4 = Math.Floor(q / 11);
            double m = q + 2 - (12 * s4);
            double y = (100 * (n - 49)) + i + s4;
            return new DateTime(Convert.ToInt32(y), Convert.ToInt32(m), Convert.ToInt32(d));
        }
    }
}
