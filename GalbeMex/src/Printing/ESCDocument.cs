using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Text;

using System.Threading;

using iTextSharp.text;
using iTextSharp.text.pdf;


namespace GalbeMex.Printing
{
    using Thread = System.Threading.Thread;


/// <summary>
/// Parses a byte stream of printer control codes into Pages. Each byte goes to the handler held in
/// processCharDelegate, and each handler picks the next one, so multi-byte ESC sequences are read
/// as a small state machine. Parsing can run on a background thread while the UI reads ParseStatus
/// and draws finished pages.
/// </summary>
public class ESCDocument
{
    private bool stopSignal;
    private iTextSharp.text.Document pdf;
    private bool endOfFile;
    private Page currentPage;
    private Primitive currentPrimitive;
    private float currentX;
    private float currentY;
    private float nextY;
    private int currentRow;
    private int currentChar;
    private ProcessCharDelegate processCharDelegate;
    private bool condensed;
    private bool doubleWidth;
    private bool doubleHeight;
    private bool doubleStrike;
    private int pageLength;
    private Thread parseThread;
    private Stream parseSource;
    private List<Page> pages = new List<Page>();
    private int cpi = 10;
    private int encodingCodePage = 852;
    private Encoding encoding = Encoding.GetEncoding(852);
    private byte[] encodingBuffer = new byte[1];
    private Status parseStatus = new Status();
    private string parseTarget = "";
    private string imagesDirectory = "";

    /// <summary>
    /// The code page can only be changed while no parse is in progress, because ProcessChar reads
    /// encoding for every text byte.
    /// </summary>
    public int CodePage
    {
        get
        {
            return encodingCodePage;
        }
        set
        {
            if (parseStatus.code == StatusCode.InProgress)
            {
                throw new ArgumentException();
            }
            encodingCodePage = value;
            encoding = Encoding.GetEncoding(encodingCodePage);
        }
    }

	/// <summary>
    /// 
    /// Nyomtatandó oldalakat tartalmazó lista. A lista az ESCDocument.Primitive objektumokat tartalmazza, amelyek közvetlenül nyomtathatók.
    /// Az ESC kódok beolvasása után a Pages-ból nyomtatni lehet.
    /// 
    /// List of pages to print. The list contains ESCDocument.Primitive objects, which can draw directly.
    /// After parsing ESC codes, Pages can be printed.
    /// 
	/// </summary>
    public List<Page> Pages
    {
        get
        {
            return pages;
        }
    }

    public string ImagesDirectory
    {
        get
        {
            return imagesDirectory;
        }
        set
        {
            imagesDirectory = value;
        }
    }

    /// <summary>
    /// Handler for plain bytes. Control codes change position or mode. Every other byte becomes one
    /// TextPrimitive holding a single character. Any control code resets currentPrimitive, so the
    /// next character starts a new primitive.
    /// </summary>
    private void ProcessChar(byte argChar)
    {
        switch (argChar)
        {
            case 10:
                currentPrimitive = null;
                // If no character since the last line feed reached below the line start, the line
                // advances by the normal 17.5 height. Otherwise it moves to the lowest bottom
                // reached. For example, a double-height character at Y 0 sets nextY to 35, so the
                // line feed moves to 35, not 17.5.
                if (currentY == nextY)
                {
                    nextY += 17.5f;
                }
                currentY = nextY;
                // currentRow and currentChar only feed the position shown in error messages.
                currentRow++;
                break;
            case 12:
                NewPage();
                break;
            case 13:
                currentPrimitive = null;
                currentX = 0f;
                currentChar = 0;
                break;
            case 15:
                currentPrimitive = null;
                condensed = true;
                break;
            case 18:
                currentPrimitive = null;
                condensed = false;
                break;
            // Byte 26 ends the parse even if the stream has more data.
            case 26:
                endOfFile = true;
                break;
            case 27:
                processCharDelegate = new ProcessCharDelegate(ProcessChar_1B);
                currentPrimitive = null;
                break;
            default:
                // Each byte is decoded on its own through the one-byte buffer. This works only for
                // single-byte code pages such as 852.
                encodingBuffer[0] = argChar;
                TextPrimitive textPrimitive = new TextPrimitive(currentX, currentY, encoding.GetString(encodingBuffer), cpi, condensed, doubleStrike, doubleWidth, doubleHeight);
                currentPrimitive = textPrimitive;
                currentPage.AddPrimitive(currentPrimitive);
                currentX = textPrimitive.NextX;
                // nextY keeps the lowest text bottom on the current line, so a tall character
                // pushes the next line down.
                if (nextY < textPrimitive.NextY)
                {
                    nextY = textPrimitive.NextY;
                }
                currentChar++;
                break;
        }
    }

    /// <summary>
    /// Handler for the byte after ESC (27). Single-byte commands return to ProcessChar. Commands
    /// that take a parameter switch to a handler that reads that byte. Unknown codes are logged,
    /// and the parser goes back to plain text so it can continue.
    /// </summary>
    private void ProcessChar_1B(byte argChar)
    {
        switch (argChar)
        {
            case 38:
                processCharDelegate = new ProcessCharDelegate(ProcessChar_1B_38);
                break;
            // Byte 64 resets all text modes and the pitch to 10 cpi. The page position is left
            // unchanged.
            case 64:
                processCharDelegate = new ProcessCharDelegate(ProcessChar);
                condensed = false;
                doubleWidth = false;
                doubleHeight = false;
                doubleStrike = false;
                cpi = 10;
                break;
            case 67:
                processCharDelegate = new ProcessCharDelegate(ProcessChar_1B_43);
                break;
            case 71:
                processCharDelegate = new ProcessCharDelegate(ProcessChar);
                doubleStrike = true;
                break;
            case 72:
                processCharDelegate = new ProcessCharDelegate(ProcessChar);
                doubleStrike = false;
                break;
            case 77:
                processCharDelegate = new ProcessCharDelegate(ProcessChar);
                cpi = 12;
                break;
            case 80:
                processCharDelegate = new ProcessCharDelegate(ProcessChar);
                cpi = 10;
                break;
            case 87:
                processCharDelegate = new ProcessCharDelegate(ProcessChar_1B_87);
                break;
            case 119:
                processCharDelegate = new ProcessCharDelegate(ProcessChar_1B_77);
                break;
            default:
                processCharDelegate = new ProcessCharDelegate(ProcessChar);
                AddError("Unknown ESC code: " + argChar);
                break;
        }
    }

    /// <summary>
    /// Second level of the byte-38 extension. Bytes 0 to 3 add a fixed test primitive. 80 and 76
    /// set the orientation of the current page.
    /// </summary>
    private void ProcessChar_1B_38(byte argChar)
    {
        switch (argChar)
        {
            case 0:
                processCharDelegate = new ProcessCharDelegate(ProcessChar_1B_38_0);
                break;
            case 1:
                processCharDelegate = new ProcessCharDelegate(ProcessChar_1B_38_1);
                break;
            case 2:
                processCharDelegate = new ProcessCharDelegate(ProcessChar_1B_38_2);
                break;
            case 3:
                processCharDelegate = new ProcessCharDelegate(ProcessChar_1B_38_3);
                break;
            case 80:
                currentPage.Orientation = OrientationCode.Portrait;
                processCharDelegate = new ProcessCharDelegate(ProcessChar);
                break;
            case 76:
                currentPage.Orientation = OrientationCode.Landscape;
                processCharDelegate = new ProcessCharDelegate(ProcessChar);
                break;
            default:
                AddError("Unknown ESC (0x1B 0x38) code: " + argChar);
                processCharDelegate = new ProcessCharDelegate(ProcessChar);
                break;
        }
    }

    /// <summary>
    /// Unpacks a colour stored as alpha in the top byte, then blue, green and red down to the
    /// lowest byte. For example, 0x40000000 gives alpha 64 with black, and 0xFF000000 gives opaque
    /// black.
    /// </summary>
    private static Color ColorFromAbgr(uint argColor)
    {
        return Color.FromArgb((int)(argColor >> 24) & 255, (int)argColor & 255, (int)(argColor >> 8) & 255, (int)(argColor >> 16) & 255);
    }

    /// <summary>
    /// The parameter byte is consumed, but the primitive is built only from the fixed values below.
    /// </summary>
    private void ProcessChar_1B_38_0(byte argChar)
    {
        ushort x = 10;
        ushort y = 10;
        ushort width = 800;
        ushort height = 1000;
        TextPrimitive.HorizontalAlign horizontalAlign = TextPrimitive.HorizontalAlign.Center;
        TextPrimitive.VerticalAlign verticalAlign = TextPrimitive.VerticalAlign.Center;
        ushort angle = 45;
        string fontFamily = "Arial";
        byte fontSize = 120;
        // Alpha 64 of 255 makes the text about one quarter opaque over the page content.
        uint color = 0x40000000u;
        byte fontStyle = 0;
        string text = "Próba verzió";
        currentPage.AddPrimitive(new TextPrimitive(
            x,
            y,
            width,
            height,
            horizontalAlign,
            verticalAlign,
            angle,
            fontFamily,
            fontSize,
            ColorFromAbgr(color),
            (fontStyle & 1) > 0,
            (fontStyle & 2) > 0,
            (fontStyle & 4) > 0,
            text
        ));
        processCharDelegate = new ProcessCharDelegate(ProcessChar);
    }

    private void ProcessChar_1B_38_1(byte argChar)
    {
        uint color = 0xFF000000u;
        currentPage.AddPrimitive(new LinePrimitive(50f, 100f, 200f, 200f, ColorFromAbgr(color), LineStyle.DoubleContinous));
        processCharDelegate = new ProcessCharDelegate(ProcessChar);
    }

    private void ProcessChar_1B_38_2(byte argChar)
    {
        uint color = 0xFF000000u;
        currentPage.AddPrimitive(new RectanglePrimitive(50f, 100f, 150f, 100f, ColorFromAbgr(color), LineStyle.DoubleContinous));
        processCharDelegate = new ProcessCharDelegate(ProcessChar);
    }

    private void ProcessChar_1B_38_3(byte argChar)
    {
        // The image path is relative, so it resolves against the current directory at draw time.
        // DrawPage switches that directory to ImagesDirectory for this reason.
        currentPage.AddPrimitive(new ImagePrimitive(50f, 50f, 50f, 50f, "build.png"));
        processCharDelegate = new ProcessCharDelegate(ProcessChar);
    }

    /// <summary>
    /// ESC 67 (C) accepts only a zero parameter here, which leads to the page-length byte.
    /// </summary>
    private void ProcessChar_1B_43(byte argChar)
    {
        if (argChar == 0)
        {
            processCharDelegate = new ProcessCharDelegate(ProcessChar_1B_43_00);
            return;
        }
        AddError("Unknown ESC (0x1B 0x43) code: " + argChar);
        processCharDelegate = new ProcessCharDelegate(ProcessChar);
    }

    private void ProcessChar_1B_43_00(byte argChar)
    {
        // Values above 22 are ignored and the previous page length stays in effect. The value 0
        // turns the page-length check in NewPage off.
        if (argChar <= 22)
        {
            pageLength = argChar;
        }
        processCharDelegate = new ProcessCharDelegate(ProcessChar);
    }

    /// <summary>
    /// Both the binary values 0 and 1 and the ASCII characters '0' and '1' (48, 49) are accepted as
    /// off and on.
    /// </summary>
    private void ProcessChar_1B_87(byte argChar)
    {
        switch (argChar)
        {
            case 0:
                doubleWidth = false;
                break;
            case 1:
                doubleWidth = true;
                break;
            case 48:
                doubleWidth = false;
                break;
            case 49:
                doubleWidth = true;
                break;
            default:
                AddError("Unknown ESC (0x1B 0x87) code: " + argChar);
                break;
        }
        // The parser goes back to plain text even after an unknown parameter, so one bad byte does
        // not stall parsing.
        processCharDelegate = new ProcessCharDelegate(ProcessChar);
    }

    private void ProcessChar_1B_77(byte argChar)
    {
        switch (argChar)
        {
            case 0:
                doubleHeight = false;
                break;
            case 1:
                doubleHeight = true;
                break;
            case 48:
                doubleHeight = false;
                break;
            case 49:
                doubleHeight = true;
                break;
            default:
                AddError("Unknown ESC (0x1B 0x77) code: " + argChar);
                break;
        }
        processCharDelegate = new ProcessCharDelegate(ProcessChar);
    }

    /// <summary>
    /// Starts a new page and resets the position and the line tracking. With a page length set, a
    /// form feed is ignored until currentY reaches pageLength * 79. For example, a length of 11
    /// means no break before Y 869.
    /// </summary>
    private void NewPage()
    {
        if (pageLength > 0 && currentY < pageLength * 79)
        {
            return;
        }
        currentPrimitive = null;
        currentX = 0f;
        currentY = 0f;
        nextY = 0f;
        currentRow = 0;
        currentChar = 0;
        currentPage = new Page();
        // The pages list is locked because DrawPage may read it from another thread while parsing
        // adds to it.
        lock (pages)
        {
            pages.Add(currentPage);
        }
    }

    /// <summary>
    /// Errors are collected in the status instead of thrown, so parsing continues past bad codes.
    /// </summary>
    private void AddError(string argMessage)
    {
        string message = currentRow + ". row, " + currentChar + ". column: " + argMessage;
        lock (parseStatus)
        {
            parseStatus.errors.Add(message);
        }
    }

    public ESCDocument()
    {
    }

    /// <summary>
    /// Parses synchronously and returns the number of pages. Earlier pages, status and page length
    /// are discarded first. NewPage runs before the loop, so there is always at least one page, and
    /// pages.Last() below is always safe. The stream must support Position and Length.
    /// </summary>
    public int Parse(Stream argSource, string argTarget)
    {
        pdf = new iTextSharp.text.Document();
        processCharDelegate = new ProcessCharDelegate(ProcessChar);
        parseStatus = new Status();
        pages.Clear();
        pageLength = 0;
        NewPage();
        endOfFile = false;
        try
        {
            // The loop stops when EndParse sets stopSignal, at the end of the stream, or at byte
            // 26. An empty stream skips the loop, so the percent division never runs with a zero
            // length.
            while (!stopSignal && argSource.Position < argSource.Length && !endOfFile)
            {
                lock (parseStatus)
                {
                    parseStatus.code = StatusCode.InProgress;
                    parseStatus.percent = 100f * argSource.Position / argSource.Length;
                }
                int value = argSource.ReadByte();
                if (value >= 0)
                {
                    processCharDelegate((byte)value);
                }
            }
        }
        catch (Exception ex)
        {
            lock (parseStatus)
            {
                parseStatus.errors.Add(ex.ToString());
            }
        }
        lock (parseStatus)
        {
            if (parseStatus.errors.Count > 0)
            {
                parseStatus.code = StatusCode.FinishedWithErrors;
            }
            else
            {
                parseStatus.code = StatusCode.Finished;
            }
        }
        // A trailing form feed leaves an empty page, which is dropped here. If the whole input was
        // empty, no pages remain.
        if (pages.Last().Primitives.Count == 0)
        {
            pages.Remove(pages.Last());
        }
        if (!string.IsNullOrEmpty(argTarget) && pages.Count > 0)
        {
            try
            {
                WritePdf(argTarget);
            }
            catch (Exception ex)
            {
                lock (parseStatus)
                {
                    parseStatus.errors.Add(ex.ToString());
                    parseStatus.code = StatusCode.FinishedWithErrors;
                }
            }
        }
        return pages.Count;
    }

    /// <summary>
    /// Writes the parsed pages to argTarget as a PDF, one A4 page per parsed page.
    /// </summary>
    private void WritePdf(string argTarget)
    {
        using (FileStream stream = new FileStream(argTarget, FileMode.Create))
        {
            PdfWriter writer = PdfWriter.GetInstance(pdf, stream);
            foreach (Page page in pages)
            {
                pdf.SetPageSize(page.Orientation == OrientationCode.Landscape ? PageSize.A4.Rotate() : PageSize.A4);
                if (pdf.IsOpen())
                    pdf.NewPage();
                else
                    pdf.Open();
                pdfContent = writer.DirectContent;
                pdfPageHeight = pdf.PageSize.Height;
                page.Convert(pdf);
            }
            pdf.Close();
        }
    }

    /// <summary>
    /// Any earlier background parse is stopped and its stream closed first, so only one parse
    /// thread runs at a time. The stream is then owned by this object and closed when parsing ends.
    /// </summary>
    public void BeginParse(Stream argSource, string argTarget)
    {
        EndParse();
        stopSignal = false;
        parseSource = argSource;
        parseTarget = argTarget;
        parseThread = new Thread(new ThreadStart(ParseThread));
        parseThread.Start();
    }

    public void EndParse()
    {
        if (parseThread == null)
        {
            return;
        }
        stopSignal = true;
        // The thread gets about three seconds or more, since each Sleep(1) can last longer than 1
        // ms, to notice stopSignal before it is aborted.
        for (int i = 0; i < 3000 && parseThread.IsAlive; i++)
        {
            Thread.Sleep(1);
        }
        if (parseThread.IsAlive)
        {
            parseThread.Abort();
        }
        // The stream may already be closed by ParseThread, so errors on closing are ignored.
        try
        {
            parseSource.Close();
            parseSource.Dispose();
        }
        catch
        {
        }
        parseSource = null;
    }

    /// <summary>
    /// Thread entry point. It parses, then closes the stream it was given.
    /// </summary>
    public void ParseThread()
    {
        Parse(parseSource, parseTarget);
        try
        {
            parseSource.Close();
            parseSource.Dispose();
        }
        catch
        {
        }
        parseSource = null;
    }

    /// <summary>
    /// Returns a copy made under the lock, so callers can read the code, percent and errors while
    /// parsing continues.
    /// </summary>
    public Status ParseStatus
    {
        get
        {
            Status status;
            lock (parseStatus)
            {
                status = parseStatus.Clone() as Status;
            }
            return status;
        }
    }

    public int PageCount
    {
        get
        {
            return pages.Count;
        }
    }

    /// <summary>
    /// The process-wide current directory is switched while drawing so that relative image paths
    /// resolve against ImagesDirectory. It is restored afterwards. Other threads see the changed
    /// directory during the draw. An index outside 0..PageCount-1 throws.
    /// </summary>
    public void DrawPage(int argIndex, Graphics argTarget)
    {
        string currentDirectory = Environment.CurrentDirectory;
        if (!string.IsNullOrEmpty(imagesDirectory))
        {
            Environment.CurrentDirectory = imagesDirectory;
        }
        lock (pages)
        {
            pages[argIndex].Draw(argTarget);
        }
        Environment.CurrentDirectory = currentDirectory;
    }

    private static iTextSharp.text.Font normalFont = FontFactory.GetFont("Courier", 12.0f, iTextSharp.text.Font.NORMAL);

    /// <summary>
    /// The page that Convert draws on, and its height; parsed positions are in 1/96 inch, PDF
    /// positions in points from the bottom left, so a position is scaled by PdfScale and turned over.
    /// </summary>
    [ThreadStatic]
    private static PdfContentByte pdfContent;
    [ThreadStatic]
    private static float pdfPageHeight;
    private const float PdfScale = 0.75f;

    private static void PdfText(string argText, string argFont, float argSize, float argScale, Color argColor, float argX, float argY, int argAlign, float argAngle)
    {
        pdfContent.BeginText();
        pdfContent.SetFontAndSize(BaseFont.CreateFont(argFont, BaseFont.CP1250, BaseFont.NOT_EMBEDDED), argSize);
        pdfContent.SetHorizontalScaling(argScale * 100f);
        pdfContent.SetRgbColorFill(argColor.R, argColor.G, argColor.B);
        pdfContent.ShowTextAligned(argAlign, argText, argX * PdfScale, pdfPageHeight - argY * PdfScale, argAngle);
        pdfContent.EndText();
    }

    public class Status : ICloneable
    {
        /// <summary>
        /// Azt jelzi, hogy az értelmezés milyen állapotban van.
        /// Indicates the state of the parsing.
        /// </summary>
        public StatusCode code;

        /// <summary>
        /// Azt jelzi, hogy az értelmezés milyen százalékban van kész.
        /// Indicates the percentage of progress of the parsing.
        /// </summary>
        public float percent;

        /// <summary>
        /// Értelmezés során összegyűlt hibák.
        /// Beolvasnál nem jelzünk azonnal hibát.
        /// Errors during parse.
        /// We will not send messages about errors during parsing.
        /// </summary>
        public List<string> errors = new List<string>();


        /// <summary>
        /// Megvalósítja az ICloneable interfészt.
        /// Implements the ICloneable interface.
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // The errors list is copied, so the snapshot does not change while parsing goes on.
            return new Status() { code = code, percent = percent, errors = new List<string>(errors) };
        }
    }

    /// <summary>
    /// Egy oldalt reprezentáló osztály.
    /// Class to represent a page.
    /// </summary>
    public class Page
    {
        /// <summary>
        /// A papírra kirajzolandó rajztárgyelemek (különböző formájú vonalak, sokszögek, szövegrészek, képek) gyűjteménye.
        /// This collection contains the draw primitives (different shaped lines, polygons, texts and images) to print on the paper.
        /// </summary>
        private List<Primitive> primitives = new List<Primitive>();

        private OrientationCode orientation;

        /// <summary>
        /// Hozzáad egy primitívet a primitívek gyűjteményéhez.
        /// Adds a primitive to the primitives collection.
        /// </summary>
        /// <param name="argPrimitive">
        /// Egy új primitív, amelyet minden további nélkül hozzáad a gyűjteményhez.
        /// New primitive to put into the collection.
        /// </param>
        public void AddPrimitive(Primitive argPrimitive)
        {
            // Adding and drawing lock the page, so a page still being filled can be drawn safely.
            lock (this)
            {
                primitives.Add(argPrimitive);
            }
        }

        /// <summary>
        /// Kirajzolja a tartalmat a rajztáblára.
        /// Draws the content to the drawing surface.
        /// </summary>
        /// <param name="argTarget">
        /// A Graphics, amely kirajzolja a papírt. Ezzel történik meg a valódi kirajzolás is.
        /// The Graphics to draw the paper. It is the real drawing.
        /// </param>
        public void Draw(Graphics argTarget)
        {
            lock (this)
            {
                foreach (Primitive primitive in primitives)
                {
                    primitive.Draw(argTarget);
                }
            }
        }
        public void Convert(iTextSharp.text.Document argTarget)
        {
            foreach (Primitive primitive in primitives)
            {
                primitive.Convert(argTarget);
            }
            

        }

        public OrientationCode Orientation
        {
            get
            {
                return orientation;
            }
            set
            {
                orientation = value;
            }
        }

        public List<Primitive> Primitives
        {
            get
            {
                return primitives;
            }
        }

    }

    /// <summary>
    /// A ´dokumentumfájlban található (igazán csak az ESC kód - az emulációt végző ESC-k, nem a dokumentumban használtak) vonalak típusa.
    /// 
    /// Line style, used with draw shapes.
    /// </summary>
    public enum LineStyle
    {
        SingleContinous,
        DoubleContinous,
        SingleDashed,
        DoubleDashed,
        SingleBoldContinous,
        DoubleBoldContinous,
        SingleBoldDashed,
        DoubleBoldDashed
    }

    /// <summary>
    /// Karaktersor egyszerű nyomtatása kiemelt eset miatt – elsősorban azért, mert Unicode-ra ez egyszerűbben megy.
    /// Chars or charsets to simply print.
    /// The needs of Unicode decodes.
    /// </summary>
    public class TextPrimitive : Primitive
    {
        /// <summary>
        /// Shared by all instances. Glyphs are built at the origin and moved into place at the end.
        /// </summary>
        private static Point origo = new Point();
        private static Matrix doubleWidthMatrix = null;
        private static Matrix doubleHeightMatrix = null;

        public enum HorizontalAlign
        {
            Left,
            Center,
            Right
        }

        public enum VerticalAlign
        {
            Top,
            Center,
            Down
        }

        private float nextX;
        private float nextY;
        private string text = "";
        private Brush brush = Brushes.Black;
        private GraphicsPath path = new GraphicsPath();
        private float x;
        private float y;
        private string font = BaseFont.COURIER;
        private float fontSize = 12f;
        private float scale = 1f;
        private float angle;
        private int align = PdfContentByte.ALIGN_LEFT;

        /// <summary>
        /// Szöveg kirajzolása téglalapba igazítással, elforgatással, betűtípussal és színnel.
        /// Text drawn into a rectangle with alignment, rotation, font and color.
        /// </summary>
        /// <param name="argX">
        /// A befoglaló téglalap bal-felső pontjának X koordinátája.
        /// The X coordinate of the top-left point of the bounding rectangle.
        /// </param>
        /// <param name="argY">
        /// A befoglaló téglalap bal-felső pontjának Y koordinátája.
        /// The Y coordinate of the top-left point of the bounding rectangle.
        /// </param>
        /// <param name="argWidth">
        /// A befoglaló téglalap szélessége.
        /// The width of the bounding rectangle.
        /// </param>
        /// <param name="argHeight">
        /// A befoglaló téglalap magassága.
        /// The height of the bounding rectangle.
        /// </param>
        /// <param name="argHorizontalAlign">
        /// A szöveg vízszintes igazítása (bal, közép, jobb).
        /// Set alignment to text (left, center, right)
        /// </param>
        /// <param name="argVerticalAlign">
        /// A szöveg függőleges igazítása (felső, közép, alsó).
        /// Set vertical align to text
        /// </param>
        /// <param name="argAngle">
        /// Szöveg elforgatása fokban megadva.
        /// Rotate angle of text in degrees.
        /// </param>
        /// <param name="argFontFamily">
        /// Betűtípus megnevezése, amely a szöveg megjelenítésére szolgál. Pl: Arial.
        /// The font name to printing. eg.: Arial.
        /// </param>
        /// <param name="argFontSize">
        /// Betüméret.
        /// Size of character.
        /// </param>
        /// <param name="argColor">
        /// Szöveg színe
        /// Color of text.
        /// </param>
        /// <param name="argBold">
        /// Vastag szöveg?
        /// Bold or not.
        /// </param>
        /// <param name="argItalic">
        /// Dőlt szöveg?
        /// Italic or not.
        /// </param>
        /// <param name="argUnderline">
        /// Aláhúzott szöveg?
        /// Underline or not.
        /// </param>
        /// <param name="argText">
        /// Megjelenítendő szöveg.
        /// The text to print.
        /// </param>
        public TextPrimitive(
            float argX, 
            float argY, 
            float argWidth, 
            float argHeight, 
            HorizontalAlign argHorizontalAlign, 
            VerticalAlign argVerticalAlign, 
            float argAngle, 
            string argFontFamily, 
            byte argFontSize, 
            Color argColor, 
            bool argBold, 
            bool argItalic, 
            bool argUnderline, 
            string argText
        )
        {
            brush = new SolidBrush(argColor);
            int style = 0;
            if (argBold)
            {
                style |= 1;
            }
            if (argItalic)
            {
                style |= 2;
            }
            if (argUnderline)
            {
                style |= 4;
            }
            StringFormat format = new StringFormat();
            switch (argHorizontalAlign)
            {
                case HorizontalAlign.Left:
                    format.Alignment = StringAlignment.Near;
                    break;
                case HorizontalAlign.Center:
                    format.Alignment = StringAlignment.Center;
                    break;
                case HorizontalAlign.Right:
                    format.Alignment = StringAlignment.Far;
                    break;
            }
            switch (argVerticalAlign)
            {
                case VerticalAlign.Top:
                    format.LineAlignment = StringAlignment.Near;
                    break;
                case VerticalAlign.Center:
                    format.LineAlignment = StringAlignment.Center;
                    break;
                case VerticalAlign.Down:
                    format.LineAlignment = StringAlignment.Far;
                    break;
            }
            RectangleF rectangle = new RectangleF(argX, argY, argWidth, argHeight);
            text = argText;
            x = rectangle.X + rectangle.Width / 2;
            y = rectangle.Y + rectangle.Height / 2;
            font = argBold ? BaseFont.HELVETICA_BOLD : BaseFont.HELVETICA;
            fontSize = argFontSize * PdfScale;
            angle = -argAngle;
            align = PdfContentByte.ALIGN_CENTER;
            path.AddString(argText, new FontFamily(argFontFamily), style, argFontSize, rectangle, format);
            Matrix matrix = new Matrix();
            matrix.RotateAt(argAngle, new PointF(rectangle.X + rectangle.Width / 2, rectangle.Y + rectangle.Height / 2));
            path.Transform(matrix);
        }

        /// <summary>
        /// Normál szöveg-kirajzolás ESC kód szerint (10, 12 cpi, 2x, stb...).
        /// Text to print in normal mode.
        /// </summary>
        public TextPrimitive(
            float argX,
            float argY,
            string argText,
            int argCPI,
            bool argCondensed,
            bool argDoubleStrike,
            bool argDoubleWidth,
            bool argDoubleHeight
        )
        {
            // The shared matrices are created on first use. Both are set together, so checking one
            // is enough.
            if (doubleWidthMatrix == null)
            {
                doubleWidthMatrix = new Matrix();
                doubleWidthMatrix.Scale(2.0f, 1.0f);

                doubleHeightMatrix = new Matrix();
                doubleHeightMatrix.Scale(1.0f, 2.0f);
            }

            text = argText;

            // The base cell is 9.81 wide and 17.5 high at 10 cpi. At 12 cpi it is 9.81 * 0.834 =
            // 8.18. Condensed gives 5.79 at 10 cpi and 8.18 * 0.606, about 4.96, at 12 cpi.
            float textWidth = 9.81f;
            float textHeight = 17.5f;
            int style = 0;
            if (argDoubleStrike)
            {
                // Double strike is drawn as bold (GDI+ style bit 1).
                style = 1;
            }

            path.AddString(argText, FontFamily.GenericMonospace, style, textHeight, origo, new StringFormat());

            Matrix matrix = new Matrix();

            switch (argCPI)
            {
                case 10:
                    if (argCondensed)
                    {
                        textWidth = textWidth * 0.59f;
                        matrix.Reset();
                        matrix.Scale(0.59f, 1.00f);
                        path.Transform(matrix);
                    }
                    break;
                case 12:
                    textWidth = textWidth * 0.834f;
                    matrix.Scale(0.834f, 1.00f);
                    path.Transform(matrix);
                    if (argCondensed)
                    {
                        textWidth = textWidth * 0.606f;
                        matrix.Reset();
                        matrix.Scale(0.606f, 1.00f);
                        path.Transform(matrix);
                    }
                    break;
                default:
                    // For other pitches the glyph is scaled by cpi / 10, but textWidth is changed
                    // only by the condensed factor.
                    matrix.Scale(argCPI / 10f, 1.00f);
                    path.Transform(matrix);
                    if (argCondensed)
                    {
                        textWidth = textWidth * 0.5f;
                        matrix.Reset();
                        matrix.Scale(0.5f, 1.00f);
                        path.Transform(matrix);
                    }
                    break;
            }

            // Double width and double height are applied after the pitch scaling, so they multiply
            // it. For example, 12 cpi double width gives 8.18 * 2 = 16.36.
            if (argDoubleWidth)
            {
                textWidth = textWidth * 2.0f;
                path.Transform(doubleWidthMatrix);
            }
            if (argDoubleHeight)
            {
                textHeight = textHeight * 2.0f;
                path.Transform(doubleHeightMatrix);
            }

            // The translate must come last. If the scaling ran after it, the position would be
            // scaled as well.
            Matrix translateMatrix = new Matrix();
            translateMatrix.Translate(argX, argY);
            path.Transform(translateMatrix);

            nextX = argX + textWidth;
            nextY = argY + textHeight;
            x = argX;
            y = argY + textHeight * 0.8f;
            font = argDoubleStrike ? BaseFont.COURIER_BOLD : BaseFont.COURIER;
            fontSize = argDoubleHeight ? 24f : 12f;
            scale = textWidth / (fontSize * 0.6f / PdfScale);
        }

        /// <summary>
        /// Rajzolja a karakterek alakját.
        /// Draws the shape of the character.
        /// </summary>
        /// <param name="argTarget">
        /// A Graphics őstípus, amely kirajzolja a papírt.
        ///The Graphics to draw the paper.
        /// </param>
        public override void Draw(Graphics argTarget)
        {
            argTarget.FillPath(brush, path);
        }

        public override void Convert(iTextSharp.text.Document argTarget)
        {
            Color color = brush is SolidBrush ? ((SolidBrush)brush).Color : Color.Black;
            PdfText(text, font, fontSize, scale, color, x, y, align, angle);
        }

        public float NextX
        {
            get
            {
                return nextX;
            }
        }

        public float NextY
        {
            get
            {
                return nextY;
            }
        }
    }

    /// <summary>
    /// Rajzol egy szakaszt.
    /// </summary>
    public class LinePrimitive : Primitive
    {
        private Pen pen;
        private GraphicsPath path = new GraphicsPath();

        public LinePrimitive(
            float argX1, 
            float argY1, 
            float argX2, 
            float argY2, 
            Color argColor, 
            LineStyle argStyle
        )
        {
            pen = new Pen(argColor);
        }


        public override void Draw(Graphics argTarget)
        {
            argTarget.DrawPath(pen, path);
        }

        public override void Convert(iTextSharp.text.Document argTarget)
        {
        }
    }

    /// <summary>
    /// Kirajzol egy téglalapot. 
    /// </summary>
    public class RectanglePrimitive : Primitive
    {
        private Pen pen;
        private GraphicsPath path = new GraphicsPath();

        public RectanglePrimitive(
            float argX1, 
            float argY1, 
            float argWidth, 
            float argHeight, 
            Color argColor, 
            LineStyle argStyle
        )
        {
            RectangleF rectangle = new RectangleF(argX1, argY1, argWidth, argHeight);
            pen = new Pen(argColor);
            switch (argStyle)
            {
                case LineStyle.SingleContinous:
                    pen.DashStyle = DashStyle.Solid;
                    path.AddRectangle(rectangle);
                    break;
                case LineStyle.DoubleContinous:
                    pen.DashStyle = DashStyle.Solid;
                    path.AddRectangle(rectangle);
                    // The second outline is drawn 2 units inside the first. A rectangle 4 units or
                    // less wide or high gives an inner one with zero or negative size.
                    path.AddRectangle(new RectangleF(rectangle.X + 2, rectangle.Y + 2, rectangle.Width - 4, rectangle.Height - 4));
                    break;
                case LineStyle.SingleDashed:
                    pen.DashStyle = DashStyle.Dash;
                    path.AddRectangle(rectangle);
                    break;
                case LineStyle.DoubleDashed:
                    pen.DashStyle = DashStyle.Dash;
                    path.AddRectangle(rectangle);
                    path.AddRectangle(new RectangleF(rectangle.X + 2, rectangle.Y + 2, rectangle.Width - 4, rectangle.Height - 4));
                    break;
                case LineStyle.SingleBoldContinous:
                    pen.DashStyle = DashStyle.Solid;
                    pen.Width = 2;
                    path.AddRectangle(rectangle);
                    break;
                case LineStyle.DoubleBoldContinous:
                    pen.DashStyle = DashStyle.Solid;
                    pen.Width = 2;
                    path.AddRectangle(rectangle);
                    path.AddRectangle(new RectangleF(rectangle.X + 2, rectangle.Y + 2, rectangle.Width - 4, rectangle.Height - 4));
                    break;
                case LineStyle.SingleBoldDashed:
                    pen.DashStyle = DashStyle.Dash;
                    pen.Width = 2;
                    path.AddRectangle(rectangle);
                    break;
                case LineStyle.DoubleBoldDashed:
                    pen.DashStyle = DashStyle.Dash;
                    pen.Width = 2;
                    path.AddRectangle(rectangle);
                    path.AddRectangle(new RectangleF(rectangle.X + 2, rectangle.Y + 2, rectangle.Width - 4, rectangle.Height - 4));
                    break;
            }
        }

        public override void Draw(Graphics argTarget)
        {
            argTarget.DrawPath(pen, path);
        }

        public override void Convert(iTextSharp.text.Document argTarget)
        {
            pdfContent.SetRgbColorStroke(pen.Color.R, pen.Color.G, pen.Color.B);
            pdfContent.SetLineWidth(pen.Width * PdfScale);
            if (pen.DashStyle == DashStyle.Dash)
                pdfContent.SetLineDash(3f, 3f, 0f);
            else
                pdfContent.SetLineDash(0f);
            // The path holds one or two rectangles of four corners each.
            PointF[] points = path.PathPoints;
            for (int i = 0; i + 3 < points.Length; i += 4)
            {
                var corners = points.Skip(i).Take(4).ToList();
                float left = corners.Min(c => c.X), right = corners.Max(c => c.X);
                float top = corners.Min(c => c.Y), bottom = corners.Max(c => c.Y);
                pdfContent.Rectangle(left * PdfScale, pdfPageHeight - bottom * PdfScale, (right - left) * PdfScale, (bottom - top) * PdfScale);
            }
            pdfContent.Stroke();
        }
    }

    /// <summary>
    /// Kirajzol egy képet megadott helyre.
    /// </summary>
    public class ImagePrimitive : Primitive
    {
        private float x;
        private float y;
        private float width;
        private float height;
        private string path;

        public ImagePrimitive(float argX1, float argY1, float argWidth, float argHeight, string argPath)
        {
            x = argX1;
            y = argY1;
            width = argWidth;
            height = argHeight;
            path = argPath;
        }

        public override void Draw(Graphics argTarget)
        {
            try
            {
                // The image is loaded from the file on every draw.
                System.Drawing.Image image = System.Drawing.Image.FromFile(path);
                argTarget.DrawImage(image, x, y, width, height);
            }
            catch (Exception ex)
            {
                argTarget.DrawString(ex.ToString(), SystemFonts.DefaultFont, Brushes.Black, new RectangleF(x, y, width, height), new StringFormat());
            }
        }

        public override void Convert(iTextSharp.text.Document argTarget)
        {
            try
            {
                iTextSharp.text.Image image = iTextSharp.text.Image.GetInstance(path);
                image.ScaleAbsolute(width * PdfScale, height * PdfScale);
                image.SetAbsolutePosition(x * PdfScale, pdfPageHeight - (y + height) * PdfScale);
                pdfContent.AddImage(image);
            }
            catch (Exception ex)
            {
                PdfText(ex.Message, BaseFont.HELVETICA, 8f, 1f, Color.Black, x, y + 10f, PdfContentByte.ALIGN_LEFT, 0f);
            }
        }
    }

    /// <summary>
    /// Absztrakt sror minden kirajzolandó elemhez (vonalak, alakzatok, szövegek, képek).
    /// Abstract base class for all draw elements (line, shape, text and image).
    /// </summary>
    public abstract class Primitive
    {
        public abstract void Draw(Graphics argTarget);
        public abstract void Convert(iTextSharp.text.Document argTarget);
    }

    /// <summary>
    /// Feldolgozás során az aktuális értelmezési állapothoz tartozó „eljárás”, amely a következő bájtot kapja.
    /// 
    /// The handler of the current parsing state, which receives the next byte.
    /// </summary>
    private delegate void ProcessCharDelegate(byte argChar);

    /// <summary>
    /// Dokumentum értelmezés állapotának kódja.
    /// Parsing state code.
    /// </summary>
    public enum StatusCode
    {
        NotStarted,
        InProgress,
        Finished,
        FinishedWithErrors
    }

    /// <summary>
    /// A dokumentum orientációja.
    /// Document orientation
    /// </summary>
    public enum OrientationCode
    {
        Default,
        Portrait,
        Landscape
    }

}
}
