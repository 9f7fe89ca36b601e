using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;

namespace Lorvolin.RapidConfiguration.Barcode
{
    /// <summary>
    /// Barcode data types.
    /// </summary>
    internal enum BarcodeType : byte
    {
        /// <summary>
        /// Password: Only text(Byte array)
        /// </summary>
        Password = 0,

        /// <summary>
        /// Settings: Json + LZMA
        /// </summary>
        Settings = 1,

        /// <summary>
        /// Web Console : Json + LZMA
        /// </summary>
        WebConsole = 2,

        /// <summary>
        /// User Passsword : Text + LZMA
        /// </summary>
        UserPassword = 3
    }

    /// <summary>
    /// Barcode printer.
    /// </summary>
    internal class BarcodePrinter
    {
        /// <summary>
        /// Logger named by the bare class name, so log output shows "BarcodePrinter" without its
        /// namespace.
        /// </summary>
        private static readonly log4net.ILog LOG = log4net.LogManager.GetLogger(typeof(BarcodePrinter).Name);

        /// <summary>
        /// Edge size.
        /// </summary>
        private const int PrintEdgeX = 10;
        /// <summary>
        /// Page edges in millimetres; InitForA4Paper scales them into points by the measured
        /// points-per-millimetre ratio.
        /// </summary>
        private const int PrintEdgeY = 10;
        /// <summary>
        /// Aspect ratio (width / height) of A4.
        /// </summary>
        internal const float PrintAspect = 0.7070707f;
        /// <summary>
        /// A4 size in millimetres; 210 / 297 gives PrintAspect, about 0.707.
        /// </summary>
        private const float PrintPageA4Width = 210f;
        private const float PrintPageA4Height = 297f;
        /// <summary>
        /// Icon size.
        /// </summary>
        private const int PrintIconSize = 32;
        /// <summary>
        /// Edge sizes in points, valid only after InitForA4Paper has run.
        /// </summary>
        private float printEdgeX;
        private float printEdgeY;
        /// <summary>
        /// Size for draw area.
        /// </summary>
        private SizeF printAreaSize;
        /// <summary>
        /// Margin from the Icon image.
        /// </summary>
        private const int PrintAppNameMargin = 3;
        /// <summary>
        /// Margins and font sizes are in points at the reference area size, and DrawPage scales
        /// them by diff.
        /// </summary>
        private const int PrintNameTopMargin = 3;
        private const string PrintFontName = "Verdana";
        private const float PrintAppNameFontSize = 15f;
        private const float PrintNormalFontSize = 12f;

        /// <summary>
        /// Make barcode image.
        /// </summary>
        private BarcodeMaker barcodeMaker;

        /// <summary>
        /// Printer document.
        /// </summary>
        private PrintDocument printDocument;

        /// <summary>
        /// Untitled file name.
        /// </summary>
        private string untitledFileName;
        /// <summary>
        /// Name of file(Barcode name)
        /// </summary>
        private string barcodeName;
        /// <summary>
        /// Print page number information
        /// </summary>
        private string pageInfoFormat;
        /// <summary>
        /// Printable file name information
        /// </summary>
        private string fileNameFormat;
        /// <summary>
        /// Timestamp to print on each page
        /// </summary>
        private string barcodeDate;

        /// <summary>
        /// Printing Password string
        /// </summary>
        private string passwordTitle;
        /// <summary>
        /// Printing Password comment line 1
        /// </summary>
        private string passwordCommentLine1;
        /// <summary>
        /// Printing Password comment line 2
        /// </summary>
        private string passwordCommentLine2;

        /// <summary>
        /// Already calculated the area for printing
        /// </summary>
        private bool printAreaInited;

        /// <summary>
        /// Default print boundaries for PageUnit=Millimeter
        /// </summary>
        private readonly RectangleF PrintDefaultBoundsM = new RectangleF(0f, 0f, 201.8f, 288.8f);
        /// <summary>
        /// Default print boundaries for PageUnit=Point(1/72 inch)
        /// </summary>
        private readonly RectangleF PrintDefaultBoundsP = new RectangleF(0f, 0f, 572f, 818.6f);
        /// <summary>
        /// One cached maker per barcode symbol type, indexed by the BarcodeSymbol enum value, so
        /// switching symbols reuses an existing instance.
        /// </summary>
        private readonly BarcodeMaker[] barcodeMakerList =
            new BarcodeMaker[3];

        /// <summary>
        /// Current page number
        /// </summary>
        internal byte PageNumber { get; set; }
        /// <summary>
        /// Count of all pages
        /// </summary>
        internal byte PageCount { get { return (byte)barcodeMaker.BarcodePageCount; } }

        /// <summary>
        /// Name of file(Barcode name)
        /// </summary>
        internal string BarcodeName
        {
            // Never returns null once a value has been set, because an empty value falls back to
            // the untitled name.
            get {
                return barcodeName;
            }
            set {
                // An empty name is stored as the localized default file name, so the printed page
                // always shows some name.
                if (Common.CryptoUtils.IsEmpty(value)) {
                    barcodeName = untitledFileName;
                }
                else {
                    barcodeName = value;
                }
            }
        }

        /// <summary>
        /// Consutructor.
        /// </summary>
        /// <param name="resources">Resource</param>
        /// <param name="printDocument">Printer document</param>
        internal BarcodePrinter(ComponentResourceManager resources, PrintDocument printDocument)
        {
            // Printer document
            this.printDocument = printDocument;

            // Load file name
            untitledFileName = resources.GetString("DefaultFileName");
            // Load pring format
            pageInfoFormat = resources.GetString("PageInfoFormat");
            // These format strings are used with string.Format in DrawPage; the page info format
            // takes {0} = page and {1} = total.
            fileNameFormat = resources.GetString("FileNameFormat");
            // Load password format
            passwordTitle = resources.GetString("PrintPasswordTitle");
            // The password title is formatted with the barcode name; the two comment lines are
            // printed as they are.
            passwordCommentLine1 = resources.GetString("PrintPasswordCommentLine1");
            passwordCommentLine2 = resources.GetString("PrintPasswordCommentLine2");
        }

        /// <summary>
        /// Initialize for printing.
        /// </summary>
        /// <param name="dataType">Barcode type</param>
        /// <param name="contents">Contents</param>
        /// <param name="password">Password</param>
        internal void Initial(BarcodeType dataType, string contents, string password)
        {
            // Prepared the BarcodeMaker
            PrepareBarcodeMaker();

            // The area is reset here and recomputed below from the default bounds, which throws
            // away any earlier measurement from a real Graphics.
            printAreaInited = false;

            // Document settings
            printDocument.PrintController = new StandardPrintController();
            // PrintController and PrintToFile are set before the paper size is chosen.
            printDocument.PrinterSettings.PrintToFile = false;

            // Set A4 size
            PrinterSettings.PaperSizeCollection paperSizes =
                printDocument.PrinterSettings.PaperSizes;
            // The loop does not stop at the first A4 match, so the last A4 entry wins; if there is
            // none, the page settings stay unchanged.
            for (int index = 0; index < paperSizes.Count; index++) {
                PaperSize paperSize = paperSizes[index];
                if (paperSize.Kind == PaperKind.A4) {
                    printDocument.DefaultPageSettings.PaperSize = paperSize;
                    printDocument.DefaultPageSettings.Landscape = false;
                    // Zero margins, because DrawPage lays out its own edges inside
                    // VisibleClipBounds.
                    printDocument.DefaultPageSettings.Margins = new Margins(0, 0, 0, 0);
                }
            }

            // Print area is not yet calcurated, perform the calczuration in default directly.
            if (!printAreaInited) {
                // Uses the fixed default bounds, since no Graphics exists yet, until a real page
                // is measured.
                InitForA4Paper(null);
            }

            // Set print contents to BarcodeMaker
            barcodeMaker.Initial(dataType, contents, password);

            // Assumed time at after fixed of barcode data
            barcodeDate = DateTime.Now.ToString(Properties.Resources.DateFormat);

            // Current page number  = 1
            PageNumber = 1;
        }

        /// <summary>
        /// Initialize for A4 paper.
        /// </summary>
        internal void InitForA4Paper(Graphics graphics)
        {
            // Calczulate the default print area
            RectangleF printBoundsOnMilli = PrintDefaultBoundsM;
            // Defaults give an A4 printable area of 201.8 x 288.8 mm, which is 572 x 818.6 pt.
            RectangleF printBounds = PrintDefaultBoundsP;
            if (graphics != null) {
                graphics.PageUnit = GraphicsUnit.Millimeter;
                // Both clip bounds are read from the same Graphics, once in millimetres and once
                // in points, to get the unit ratio.
                printBoundsOnMilli = graphics.VisibleClipBounds;
                graphics.PageUnit = GraphicsUnit.Point;
                printBounds = graphics.VisibleClipBounds;
            }

            // Calczulate the ratio bettween 1mm(PageNuit=Millimeter) and 0.35mm(PageNuit=Point)
            float ratio = Math.Min(printBounds.Width / printBoundsOnMilli.Width,
                printBounds.Height / printBoundsOnMilli.Height);
            // With the defaults the ratio is about 2.834 (572 / 201.8), so a 10 mm edge becomes
            // about 28.3 pt.
            printEdgeX = PrintEdgeX * ratio;
            printEdgeY = PrintEdgeY * ratio;

            // Print area
            printAreaSize = printBounds.Size;

            // Initialized
            printAreaInited = true;
        }

        /// <summary>
        /// Draw page contents.
        /// </summary>
        /// <param name="graphics">Graphics</param>
        /// <param name="pageNumber">1~PageCount to draw the specified page. 0 or less uses the PageNumber member variable.</param>
        internal void DrawPage(Graphics graphics, int pageNumber)
        {
            // A page beyond PageCount draws nothing; a page of zero or less falls back to the
            // current PageNumber.
            if (pageNumber > PageCount) {
                return;
            }
            else if (pageNumber <= 0) {
                // The number stays 1-based and includes the password page when one exists.
                pageNumber = PageNumber;
            }

            // Correct for page number
            int currentPageNumber = pageNumber -
                (barcodeMaker.HasPasswordBarcode ? 1 : 0);
            // The page shown to the user skips the password page, so the password page becomes 0
            // and the barcode pages become 1..N.
            int barcodesCounts = PageCount -
                (barcodeMaker.HasPasswordBarcode ? 1 : 0);

            // Log for drawing
            LOG.InfoFormat("Draw page: {0} / {1}",
                currentPageNumber, barcodesCounts);

            graphics.PageUnit = GraphicsUnit.Pixel;
            RectangleF pixelBounds = graphics.VisibleClipBounds;

            // Point to use for printing
            graphics.PageUnit = GraphicsUnit.Point;

            // Get the print boundaries defualt size for calculate the magnification
            RectangleF printBounds = graphics.VisibleClipBounds;
            // A printer page's Graphics under Mono reports empty visible bounds, which would scale
            // the page to nothing; the default A4 bounds serve then.
            if (printBounds.IsEmpty) {
                printBounds = PrintDefaultBoundsP;
            }
            // A screen or bitmap Graphics under Mono keeps to pixels whatever the PageUnit (its
            // visible bounds and its text), so the page is laid out in pixels there.
            else if (printBounds == pixelBounds) {
                graphics.PageUnit = GraphicsUnit.Pixel;
            }
            // diff scales the layout to the actual clip size; with the default bounds it is 1, and
            // the smaller axis is used so the aspect is kept.
            float diffW = printBounds.Size.Width / printAreaSize.Width;
            float diffH = printBounds.Size.Height / printAreaSize.Height;
            float diff = Math.Min(diffW, diffH);

            // Draw icon
            float iconX = printEdgeX * diff;
            float iconY = printEdgeY * diff;
            float iconSizeD = PrintIconSize * diff;
            float namesMarginD = PrintAppNameMargin * diff;
            float titleTopMargin = PrintNameTopMargin * diff;
            // The header band ends below the icon plus two title margins; the barcode area starts
            // from here.
            float iconBottom = iconY + iconSizeD + titleTopMargin * 2;
            // Y coordinate of top of barcode area
            float barcodeAreaTop = iconBottom;
            // Y coordinate of bottom of barcode area
            float barcodeAreaBottom = iconBottom;
            // The icon's top-left is at the scaled page edges.
            graphics.DrawImage(Properties.Resources.LancherIcon,
                iconX, iconY, iconSizeD, iconSizeD);

            // The brush and fonts are created for each draw and disposed when it ends.
            using (SolidBrush stringBrush = new SolidBrush(Color.Black)) {
                // Font for software name
                using (Font appNameFont = new Font(PrintFontName,
                    PrintAppNameFontSize * diff)) {
                    // Print software name
                    float headerRX = printBounds.Width - iconX;
                    SizeF sizeAppName = graphics.MeasureString(Properties.Resources.AppName, appNameFont);
                    float appNameX = iconX + iconSizeD + namesMarginD;
                    // The app name is bottom-aligned with the icon row, above the header line.
                    float appNameY = iconBottom - titleTopMargin * 2 - sizeAppName.Height;
                    graphics.DrawString(Properties.Resources.AppName, appNameFont, stringBrush, appNameX, appNameY);

                    // Line space on secondary
                    float secondaryHeight = sizeAppName.Height * 2 + titleTopMargin;

                    // Font for other string
                    using (Font font = new Font(PrintFontName,
                        PrintNormalFontSize * diff)) {

                        // Print page number for each pages.(Not printed for password contents)
                        if (currentPageNumber > 0) {
                            // File name
                            string barcodeName = string.Format(fileNameFormat, this.barcodeName);
                            // The file name uses the larger app-name font on the line just below
                            // the header.
                            graphics.DrawString(barcodeName, appNameFont, stringBrush, iconX, iconBottom);

                            // Top of barcode area
                            barcodeAreaTop = iconBottom + secondaryHeight;

                            // Page number
                            string pageInfo = string.Format(pageInfoFormat, currentPageNumber, barcodesCounts);
                            SizeF sizePageInfo = graphics.MeasureString(pageInfo, font);
                            appNameY = iconBottom - titleTopMargin * 2 - sizePageInfo.Height;
                            // The page info is right-aligned to the header edge and
                            // baseline-aligned with the app name.
                            graphics.DrawString(pageInfo, font, stringBrush, headerRX - sizePageInfo.Width, appNameY);
                        }
                        // If password then print password discription
                        else {
                            // Password title
                            string passwordString = string.Format(passwordTitle, barcodeName);
                            // This uses the raw barcodeName field, because no local variable
                            // shadows it in this branch.
                            graphics.DrawString(passwordString, appNameFont, stringBrush, iconX, iconBottom);

                            // Comment
                            RectangleF commentRect = new RectangleF(iconX * 2.5f, iconBottom + sizeAppName.Height * 2.5f,
                                printBounds.Width - iconX * 3f, sizeAppName.Height * 2);
                            // The comment lines are indented by 2.5 times the edge and placed 1.2
                            // app-name line heights apart.
                            graphics.DrawString(passwordCommentLine1, appNameFont, stringBrush, commentRect);
                            commentRect.Y += sizeAppName.Height * 1.2f;
                            graphics.DrawString(passwordCommentLine2, appNameFont, stringBrush, commentRect);
                            
                            // Top of barcode area
                            barcodeAreaTop = commentRect.Y + secondaryHeight;
                        }

                        // Print date
                        SizeF sizeDate = graphics.MeasureString(barcodeDate, font);
                        // The date sits at the bottom-right corner, inset by the same edges as the
                        // icon.
                        float dateY = printBounds.Height - iconY - sizeDate.Height;
                        graphics.DrawString(barcodeDate, font, stringBrush,
                            printBounds.Width - iconX - sizeDate.Width, dateY);

                        // Draw header and footer line
                        using (Pen blackPen = new Pen(Color.Black)) {
                            // At top
                            float lineLX = iconX;
                            // The header line sits one title margin above iconBottom, between the
                            // icon row and the name line.
                            float lineTY = iconBottom - titleTopMargin;
                            float lineRX = headerRX;
                            graphics.DrawLine(blackPen, lineLX, lineTY, lineRX, lineTY);

                            // At bottom
                            float bottomLY = dateY - titleTopMargin;
                            // The footer line sits just above the date, and the barcode area ends
                            // one secondary height above it.
                            graphics.DrawLine(blackPen, lineLX, bottomLY, lineRX, bottomLY);

                            // Bottom of barcode area
                            barcodeAreaBottom = bottomLY - secondaryHeight;
                        }

                        // Area for the barcode
                        RectangleF barcodeArea = new RectangleF(iconX, barcodeAreaTop, printBounds.Width - iconX * 2, barcodeAreaBottom - barcodeAreaTop);

                        // Draw barcode
                        barcodeMaker.DrawPage(graphics, diff, stringBrush,
                            font, pageNumber, barcodeArea);
                        // The full page number, including the password page, goes to the maker,
                        // not the adjusted one.
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Go to the next page
        /// </summary>
        internal void Next()
        {
            // The page number stays within 1..PageCount; the maker is told about each new page
            // before it is drawn.
            if (PageNumber < PageCount) {
                ++PageNumber;

                // Prepare to be changed barcode
                barcodeMaker.PreparePage(PageNumber);
            }
        }

        /// <summary>
        /// Go to the previous page.
        /// </summary>
        internal void Previous()
        {
            // Going back does not call PreparePage.
            if (PageNumber > 1) {
                --PageNumber;
            }
        }

        /// <summary>
        /// Prepared the BarcodeMaker
        /// </summary>
        private void PrepareBarcodeMaker()
        {
            // The previous maker is cleaned up before another one, possibly the same cached
            // instance, is picked.
            if (barcodeMaker != null) {
                barcodeMaker.Cleanup();
            }
            // The symbol enum value is used directly as the array index, so it must stay within
            // 0..2.
            int index = (int)Common.SettingManager.Me.BarcodeSymbol;
            barcodeMaker = barcodeMakerList[index];
            // The maker is created lazily; an unknown symbol falls back to QRCode but is still
            // cached at its own index.
            if (barcodeMaker == null) {
                switch (Common.SettingManager.Me.BarcodeSymbol) {
                case Common.SettingManager.BarcodeSymbolType.PDF417:
                    barcodeMaker = new PDF417(); break;
                case Common.SettingManager.BarcodeSymbolType.CODE128:
                    barcodeMaker = new Code128(); break;
                case Common.SettingManager.BarcodeSymbolType.QRCode:
                default:
                    barcodeMaker = new QRCode(); break;
                }
                
                barcodeMakerList[index] = barcodeMaker;
            }
        }
    }
}
