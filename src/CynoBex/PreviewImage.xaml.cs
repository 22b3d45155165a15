/*
 * Draws a scaled print-layout preview onto ImageCanvas from the current settings, and SetColor
 * switches between two background elements. Write clears the canvas, sizes the paper with
 * GetStanderdSize and picks page images with LoadPview. It then follows one of three branches,
 * chosen by the job layout type: a poster grid, a folded booklet, or an N-up sheet with optional
 * binding gutter and duplex marks. GetPartsSize, GetPartsSize2, NupBind and PosterPaperDirection
 * work out the tile sizes and edges. LoadPage and LoadLine then place the page images and the
 * reading-order arrow.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
namespace CynoBex
{
    /// <summary>
    /// PreviewImage.xaml の相互作用ロジック
    /// </summary>
    public partial class PreviewImage : UserControl
    {
        /// <summary>
        /// Largest extent, in canvas units, that GetStanderdSize lets the scaled paper reach and
        /// that GetPartsSize2 lets a whole poster grid reach; past it both rescale to fit.
        /// </summary>
        private const double CanvasSizeX = 190;
        private const double CanvasSizeY = 190;

        /// <summary>
        /// Brushes for N-up cell borders, binding or overlap bands, and the red poster paper
        /// outline.
        /// </summary>
        private static readonly SolidColorBrush CL_NupLine = Brushes.Gray;
        private static readonly SolidColorBrush CL_Bind = Brushes.Silver;
        private static readonly SolidColorBrush CL_PosterLine = Brushes.Red;

        /// <summary>
        /// Poster tile background, corner-mark and grid divider colours.
        /// </summary>
        private static readonly SolidColorBrush CL_PosterBack = Brushes.White;
        private static readonly SolidColorBrush CL_PosterBox = Brushes.Black;
        private static readonly SolidColorBrush CL_PosterDivLine = Brushes.Pink;

        private static readonly SolidColorBrush CL_ArrowLine = new SolidColorBrush(Color.FromArgb(255, 64, 128, 128));
        /// <summary>
        /// Alpha 160 of 255 makes the duplex shade strip partly transparent, so the page drawn
        /// below it stays visible.
        /// </summary>
        private static readonly SolidColorBrush CL_DuplexShade = new SolidColorBrush(Color.FromArgb(160, 048, 048, 048));

        /// <summary>
        /// LoadPview returns one of the Pview paths for the first page slot and the Pvie2 path for
        /// the same orientation for all other slots.
        /// </summary>
        private const string I_PVIE2_L = "/Files/Pvie2-L.png";
        private const string I_PVIE2_P = "/Files/Pvie2-P.png";
        private const string I_PVIEW_L = "/Files/Pview-L.png";
        private const string I_PVIEW_LM = "/Files/Pview-Lm.png";
        private const string I_PVIEW_P = "/Files/Pview-P.png";
        private const string I_PVIEW_PM = "/Files/Pview-Pm.png";

        /// <summary>
        /// Gutter images placed on the fold of a booklet: V when the pages sit side by side, H when
        /// they are stacked.
        /// </summary>
        private const string I_BK_MGN_H = "/Files/Bk-Mgn-H.png";
        private const string I_BK_MGN_V = "/Files/Bk-Mgn-V.png";

        /// <summary>
        /// Reference area for centring: a drawing of size s is placed at (220 - s) / 2, so a 106 x
        /// 150 paper gets its corner at (57, 35).
        /// </summary>
        private static readonly Vector CanvasAllSize = new Vector(220, 220);


        public PreviewImage()
        {
            InitializeComponent();
        }
        /// <summary>
        /// A null or empty driver name returns early and leaves both backgrounds as they were.
        /// </summary>
        public void SetColor(string driverName)
        {
            if(string.IsNullOrEmpty(driverName))
            {
                return;
            }
            // string.Contains is ordinal and case-sensitive, so only upper-case "MC" or "MFP"
            // selects MFPBack; any other name shows SFPBack.
            if(driverName.Contains("MC") || driverName.Contains("MFP"))
            {
                SFPBack.Visibility = Visibility.Collapsed;
                MFPBack.Visibility = Visibility.Visible;
            }
            else
            {
                MFPBack.Visibility = Visibility.Collapsed;
                SFPBack.Visibility = Visibility.Visible;
            }
        }
        /// <summary>
        /// Rebuilds the preview from the settings. Layout type 2 draws a poster, 1 a booklet, and
        /// any other value the N-up branch.
        /// </summary>
        public void Write(SettingData settingData, SettingTable settingTable)
        {
            UIElementCollection ui = this.ImageCanvas.Children;
            // Clearing first makes each call replace the previous drawing instead of stacking on
            // it.
            ui.Clear();

            //データの取り込み
            SettingData d = settingData;
            int jobLayoutType = d.ToU(ComboNum.JobLayoutType);
            // A radio value of "0" means portrait here and colour on the next line; any other
            // value gives landscape or the mono first-page image.
            bool isPortrait = d.ToString(RadioNum.PageOrientation) == "0";
            bool isColor = d.ToString(RadioNum.PageOutputColor) == "0";
            //ほかの場所から変えられないので、便宜的に作る
            int XCount = 1;
            int YCount = 1;

            //ポスター
            string[] imageName = LoadPview(isPortrait, isColor);
            // paperSize is in canvas units, at most 190 on each side. Later branches swap or
            // shrink this local copy.
            Vector paperSize = GetStanderdSize(d, settingTable);

            if (jobLayoutType == 2)
            {
                int pagePosterGetAll = d.ToU(ComboNum.PagePoster);
                bool isRotate = false;
                bool isOverlap = d.ToBool(CheckNum.PagePosterOverlap);
                double overlapWidth = 0;
                if (isOverlap)
                {
                    // The entered overlap margin is divided by 10 before it is used as a width in
                    // canvas units.
                    overlapWidth = d.ToDouble(TextNum.PagePosterOverlappedMargin) / 10;
                }
                // A combo index outside 0 to 3 leaves the grid at 1 x 1 with no rotation.
                switch (pagePosterGetAll)
                {
                    case 0: //2 × 1
                        // The two-sheet poster runs along the longer paper side: 1 column and 2
                        // rows in portrait, 2 columns and 1 row in landscape, with sheets always
                        // rotated.
                        if (isPortrait)
                        {
                            XCount = 1;
                            YCount = 2;
                        }
                        else
                        {
                            XCount = 2;
                            YCount = 1;
                        }
                        isRotate = true;
                        break;
                    case 1: //2 × 2
                        XCount = 2;
                        YCount = 2;
                        break;
                    case 2: //3 × 3
                        XCount = 3;
                        YCount = 3;
                        break;
                    case 3: //Custom
                        int customWidth = d.ToU(ComboNum.PagePosterXDirectionPages);
                        int customHeight = d.ToU(ComboNum.PagePosterYDirectionPages);
                        // The combo indices start at zero for one page, so index 1 gives two
                        // sheets in that direction.
                        XCount = customWidth + 1;
                        YCount = customHeight + 1;

                        // "1" forces unrotated sheets and "2" rotated sheets. Any other value asks
                        // PosterPaperDirection, whose true result means the unrotated layout is at
                        // least as good, hence the negation.
                        if (d.ToString(RadioNum.PagePosterSheetOrientation) == "1")
                        {
                            isRotate = false;
                        }
                        else if (d.ToString(RadioNum.PagePosterSheetOrientation) == "2")
                        {
                            isRotate = true;
                        }
                        else
                        {
                            isRotate 
                                = !PosterPaperDirection(isPortrait
                                    , XCount
                                    , YCount
                                    , paperSize
                                    , overlapWidth);
                        }

                        // The rotation flag is computed against the portrait page, so landscape
                        // output inverts it.
                        if (!isPortrait)
                        {
                            isRotate = !isRotate;
                        }

                        break;
                }

                // The swap happens only after PosterPaperDirection, which does its own orientation
                // handling on the unswapped size.
                if (!isPortrait)
                {
                    paperSize = Utils.Swap(paperSize);
                }
                // paperSize is passed both by ref and by value. The value copy keeps the original
                // target, while the ref may be shrunk so that the paper outline matches a grid
                // that was scaled down to fit.
                Vector miniSize = GetPartsSize2(ref paperSize, paperSize, XCount, YCount, isRotate);
                // corner centres the paper and start centres the tile grid; the two differ when
                // the grid overhangs or falls short of the paper.
                Point corner = (Point)((CanvasAllSize - paperSize) / 2);
                Point start = (Point)((CanvasAllSize - new Vector(miniSize.X * XCount, miniSize.Y * YCount))/2);

                // Tiles are numbered row-major: column i % XCount, row i / XCount. For a 3 x 2
                // grid, i = 4 is column 1, row 1.
                for (int i = 0; i < YCount * XCount; i++)
                {
                    ui.Add(LoadObject.LoadCanvas(start + new Vector(miniSize.X * (i % XCount)
                        , miniSize.Y * (i / XCount)), miniSize, CL_PosterBack));
                }
                // The cover and the centred page image are added after the white tiles, so they
                // are drawn on top of them.
                ui.Add(LoadObject.LoadCover(paperSize, CanvasAllSize, false));
                ui.Add(LoadImage.LoadCenter(imageName[0], paperSize));
                // Each interior seam gets a band overlapWidth on either side plus 1 extra unit,
                // spanning the whole grid across.
                if(isOverlap)
                {
                    for (int i = 1; i < XCount; i++)
                    {
                        ui.Add(LoadObject.LoadCanvas(start + new Vector(miniSize.X * i - overlapWidth - 1, 0)
                            , new Vector(overlapWidth * 2 + 2, miniSize.Y * YCount), CL_Bind));
                    }
                    for (int i = 1; i < YCount; i++)
                    {
                        ui.Add(LoadObject.LoadCanvas(start + new Vector(0, miniSize.Y * i - overlapWidth - 1)
                            , new Vector(miniSize.X * XCount, overlapWidth * 2 + 2), CL_Bind));
                    }
                }
                // Pink divider lines, thickness 2, are drawn on the interior seams only, after the
                // overlap bands so they stay visible.
                for (int i = 1; i < XCount; i++)
                {
                    ui.Add(LoadObject.LoadLine(start + new Vector(miniSize.X * i, 0)
                        , new Vector(0, miniSize.Y * YCount), CL_PosterDivLine, 2));
                }
                for (int i = 1; i < YCount; i++)
                {
                    ui.Add(LoadObject.LoadLine(start + new Vector(0, miniSize.Y * i)
                        , new Vector(miniSize.X * XCount, 0), CL_PosterDivLine, 2));
                }
                // Each tile gets 4 x 4 marks inset 1 unit from its corners. The four tests skip
                // the top-left of tile 0, the top-right of the last tile in row 0, the bottom-left
                // of the first tile in the last row, and the bottom-right of the last tile. The
                // outer corners of the whole grid therefore stay unmarked.
                int miniCornerLength = 4;
                Vector miniCornerSize = new Vector(miniCornerLength, miniCornerLength);
                for (int i = 0; i < XCount * YCount; i++)
                {
                    if(i != 0)
                    {
                        ui.Add(LoadObject.LoadBorder(start + new Vector(miniSize.X * (i % XCount) + 1
                            , miniSize.Y * (i / XCount) + 1), miniCornerSize, CL_PosterBox, 0.6));
                    }
                    if(i != XCount - 1)
                    {
                        ui.Add(LoadObject.LoadBorder(start + new Vector(miniSize.X * (i % XCount + 1) - 1 - miniCornerLength
                            , miniSize.Y * (i / XCount) + 1), miniCornerSize, CL_PosterBox, 0.6));
                    }
                    if (i != XCount * (YCount - 1))
                    {
                        ui.Add(LoadObject.LoadBorder(start + new Vector(miniSize.X * (i % XCount) + 1
                            , miniSize.Y * (i / XCount + 1) - 1 - miniCornerLength), miniCornerSize, CL_PosterBox, 0.6));
                    }
                    if (i != XCount * YCount - 1)
                    {
                        ui.Add(LoadObject.LoadBorder(start + new Vector(miniSize.X * (i % XCount + 1) - 1 - miniCornerLength
                            , miniSize.Y * (i / XCount + 1) - 1 - miniCornerLength), miniCornerSize, CL_PosterBox, 0.6));
                    }
                }

                // The arrow always uses direction 0. The red paper outline is inset 2 units and
                // shrunk by 4 so it sits inside the cover edge.
                LoadLine(ui, 0, start, miniSize, XCount, YCount);
                ui.Add(LoadObject.LoadBorder(corner + new Vector(2,2), paperSize -new Vector(4,4), CL_PosterLine, 0.6));
            }
            else if(jobLayoutType == 1)
            {
                // The booklet branch always shows two page columns, or a 2 x 2 arrangement for
                // two-pages booklets, then transposes it for landscape.
                bool twoPagesBooklet 
                    = d.ToBool(CheckNum.JobBookletTwoPagesBooklet);
                // Binding is on only when this setting's string value is exactly "5".
                bool isBind
                    = d.ToString(CheckNum.JobBindAllDocuments) == "5";
                int bookletSignature
                    = d.ToU(ComboNum.JobBookletSignature);
                // True for portrait single booklets and landscape two-pages booklets; in those
                // cases the paper is drawn wider than tall.
                bool bookletLandscape180
                    = (isPortrait && !twoPagesBooklet) 
                    || (!isPortrait & twoPagesBooklet);

                double boundWidth = 0;
                if(isBind)
                {
                    // The booklet gutter is two thirds of the entered value, twice the N-up
                    // branch's third.
                    boundWidth = d.ToDouble(TextNum.JobBindAllDocumentsGutter) / 3 * 2;
                }

                if(twoPagesBooklet)
                {
                    XCount = 2;
                    YCount = 2;
                }
                else
                {
                    XCount = 2;
                    YCount = 1;
                }
                if(bookletLandscape180)
                {
                    paperSize = Utils.Swap(paperSize);
                }

                // The shadow depth is 5 % of the longer paper side, for example 7.5 for a 150 x
                // 106 paper.
                double shadowWidth = Math.Max(paperSize.X, paperSize.Y) / 20;
                
                // The back and cover images share the centred paper position and the shadow
                // offset, and are added before the pages so they appear underneath.
                ui.Add(LoadImage.LoadBackForBooklet(bookletSignature
                    , bookletLandscape180
                    , (Point)((CanvasAllSize - paperSize)/2)
                    , paperSize
                    , new Vector(0, shadowWidth)));
                ui.Add(LoadImage.LoadCoverForBooklet(bookletLandscape180
                    , (Point)((CanvasAllSize - paperSize) / 2)
                    , paperSize
                    , new Vector(0, shadowWidth)));

                if (!isPortrait)
                {
                    Utils.Swap(ref XCount, ref YCount);
                }

                // The gutter is taken from the width when the paper is wide and from the height
                // otherwise, along the axis the fold runs across.
                Vector pageWriteSize = paperSize;

                if(bookletLandscape180)
                {
                    pageWriteSize.X -= boundWidth;
                }
                else
                {
                    pageWriteSize.Y -= boundWidth;
                }
                // The cells split the full paper, not the gutter-reduced area, so page spacing
                // ignores the gutter until the bind shift below.
                Vector cutSmallSize = new Vector(paperSize.X / XCount, paperSize.Y / YCount);
                // Single booklets pass rotate = true, so each page is fitted with its sides
                // swapped; GetPartsSize then subtracts 4 for the corner marks.
                Vector partSize = GetPartsSize(paperSize, pageWriteSize, XCount, YCount, !twoPagesBooklet);

                Point corner = (Point)((CanvasAllSize - paperSize) / 2);
                Point start = corner + (cutSmallSize - partSize) / 2;

                // Widening the cell by bw/2 and moving corner back by bw/2 and start back by bw/4
                // puts the first page bw/4 before its old spot and the second bw/4 after. The two
                // pages move apart around the gutter image centred on the fold.
                if (isBind)
                {
                    if(bookletLandscape180)
                    {
                        ui.Add(LoadImage.LoadPosition(I_BK_MGN_V
                        , new Point(corner.X + cutSmallSize.X - boundWidth / 2, corner.Y)
                        , new Vector(boundWidth, paperSize.Y + shadowWidth)));
                        corner.X -= boundWidth / 2;
                        start.X -= boundWidth / 4;
                        cutSmallSize.X += boundWidth / 2;
                    }
                    else
                    {
                        ui.Add(LoadImage.LoadPosition(I_BK_MGN_H
                        , new Point(corner.X, corner.Y + cutSmallSize.Y - boundWidth / 2)
                        , new Vector(paperSize.X + shadowWidth, boundWidth)));
                        corner.Y -= boundWidth / 2;
                        start.Y -= boundWidth / 4;
                        cutSmallSize.Y += boundWidth / 2;
                    }
                }

                // Direction bit 1 marks a two-pages landscape booklet and bit 2 right-to-left
                // binding, giving 0 to 3 for LoadPage and LoadLine.
                int direction = 0;
                if(twoPagesBooklet && !isPortrait)
                {
                    direction = 1;
                }
                if(d.ToBool(CheckNum.JobBookletRightToLeft))
                {
                    direction += 2;
                }
                // A null colour is passed, so booklet pages get no N-up border brush.
                LoadPage(ui, direction, start, partSize, cutSmallSize, XCount, YCount, imageName, null);
                LoadLine(ui, direction,corner, cutSmallSize, XCount, YCount);
            }
            else
            {
                // Combo index 0 or an unknown value leaves 1 x 1, which draws a single page and
                // skips the arrow and numbers.
                int nupAllDocumentsContiguously = d.ToU(ComboNum.JobNUpAllDocumentsContiguously);

                bool tateyokoFlip = false;
                bool isDuplexRTL = false;
                int nupPresentationDirectionForTate = 0;

                bool isPortrait180 = d.ToBool(CheckNum.PagePortraitDirection);
                bool isLandscape180 = d.ToBool(CheckNum.PageLandscapeDirection);

                bool isBind
                    = d.ToU(ComboNum.JobBindAllDocuments) > 0;

                double boundWidth = 0;
                if(isBind)
                {
                    // Here the gutter is one third of the entered value.
                    boundWidth = d.ToDouble(TextNum.JobBindAllDocumentsGutter) / 3;
                }

                switch (nupAllDocumentsContiguously)
                {
                    case 1:    //2
                        XCount = 2;
                        YCount = 1;
                        // The 2-, 6- and 8-up layouts set tateyokoFlip: each page is rotated
                        // relative to the sheet, which then swaps paper orientation and the
                        // GetPartsSize rotation.
                        tateyokoFlip = true;
                        break;
                    case 2:    //4
                        XCount = 2;
                        YCount = 2;
                        break;
                    case 3:    //6:
                        XCount = 3;
                        YCount = 2;
                        tateyokoFlip = true;
                        break;
                    case 4:    //8:
                        XCount = 4;
                        YCount = 2;
                        tateyokoFlip = true;
                        break;
                    case 5:    //9
                        XCount = 3;
                        YCount = 3;
                        break;
                    case 6:    //16:
                        XCount = 4;
                        YCount = 4;
                        break;
                }

                // kakudebind is the physical gutter edge: 0 none, 1 left, 2 top, 3 right, 4
                // bottom. The drawing below follows that numbering.
                int kakudebind = NupBind(d.ToU(ComboNum.JobBindAllDocuments), tateyokoFlip, isPortrait, isPortrait180, isLandscape180);
                // The paper is swapped when exactly one of landscape and tateyokoFlip is set, and
                // that same case marks the duplex as right-to-left.
                if (isPortrait && !tateyokoFlip || !isPortrait && tateyokoFlip)
                {
                    isDuplexRTL = false;
                }
                else
                {
                    isDuplexRTL = true;
                    paperSize = Utils.Swap(paperSize);
                }

                ui.Add(LoadObject.LoadCover(paperSize, CanvasAllSize, false));

                // In landscape the presentation order comes from its own setting, and the grid is
                // transposed, so 4-up in 3 x 2 becomes 2 x 3.
                if (isPortrait)
                {
                    nupPresentationDirectionForTate = d.ToU(ComboNum.JobNUpPresentationDirectionForPortrait);
                }
                else
                {
                    nupPresentationDirectionForTate = d.ToU(ComboNum.JobNUpPresentationDirectionForLandscape);
                    Utils.Swap(ref XCount, ref YCount);
                }

                Vector pageWriteSize = paperSize;
                // Top and bottom gutters shorten the printable height; left and right gutters
                // shorten the width.
                if (kakudebind == 2 || kakudebind == 4)
                {
                    pageWriteSize.Y -= boundWidth;
                }
                else if (kakudebind == 1 || kakudebind == 3)
                {
                    pageWriteSize.X -= boundWidth;
                }

                // Unlike the booklet branch, the cells divide the gutter-reduced area, so pages
                // never overlap the gutter strip.
                Vector cutSmallSize = new Vector(pageWriteSize.X / XCount, pageWriteSize.Y / YCount);
                Vector partSize = GetPartsSize(paperSize, pageWriteSize, XCount, YCount, tateyokoFlip);

                Point corner = (Point)((CanvasAllSize - paperSize) / 2);
                // For left and top gutters the strip is drawn at the paper edge and corner moves
                // past it. Right and bottom strips are drawn after pageWriteSize and corner stays
                // put.
                if (kakudebind == 1)
                {
                    ui.Add(LoadObject.LoadCanvas(corner, new Vector(boundWidth, paperSize.Y), CL_Bind));
                    corner.X += boundWidth;
                }
                else if (kakudebind == 2)
                {
                    ui.Add(LoadObject.LoadCanvas(corner, new Vector(paperSize.X, boundWidth), CL_Bind));
                    corner.Y += boundWidth;
                }
                else if (kakudebind == 3)
                {
                    ui.Add(LoadObject.LoadCanvas(corner + new Vector(pageWriteSize.X, 0), new Vector(boundWidth, paperSize.Y), CL_Bind));
                }
                else if (kakudebind == 4)
                {
                    ui.Add(LoadObject.LoadCanvas(corner + new Vector(0, pageWriteSize.Y), new Vector(paperSize.X, boundWidth), CL_Bind));
                }

                // start centres a page inside the first cell; every other cell is offset from it
                // by whole cell steps.
                Point start = corner + (cutSmallSize - partSize) / 2;

                // 頁指定
                if (nupAllDocumentsContiguously > 0)
                {
                    // The numbers use the cell's top-left offset from start. Order 0 runs along
                    // rows, 1 down columns, 2 along rows from the right and 3 down columns from
                    // the right. For 2 x 2 order 1, i = 1 lands in column 0, row 1.
                    LoadPage(ui, nupPresentationDirectionForTate, start, partSize, cutSmallSize, XCount, YCount, imageName, CL_NupLine);
                    LoadLine(ui, nupPresentationDirectionForTate, corner, cutSmallSize, XCount, YCount);
                    if (nupPresentationDirectionForTate == 0)
                    {
                        for (int i = 0; i < XCount * YCount; i++)
                        {
                            ui.Add(LoadObject.LoadTextBlock(i
                                , start + new Vector(cutSmallSize.X * (i % XCount)
                                , cutSmallSize.Y * (i / XCount))));
                        }
                    }
                    else if (nupPresentationDirectionForTate == 1)
                    {
                        for (int i = 0; i < XCount * YCount; i++)
                        {
                            ui.Add(LoadObject.LoadTextBlock(i
                                , start + new Vector(cutSmallSize.X * (i / YCount)
                                , cutSmallSize.Y * (i % YCount))));
                        }
                    }
                    else if (nupPresentationDirectionForTate == 2)
                    {
                        for (int i = 0; i < XCount * YCount; i++)
                        {
                            ui.Add(LoadObject.LoadTextBlock(i
                                , start + new Vector(cutSmallSize.X * (XCount - 1 - i % XCount)
                                , cutSmallSize.Y * (i / XCount))));
                        }
                    }
                    else if (nupPresentationDirectionForTate == 3)
                    {
                        for (int i = 0; i < XCount * YCount; i++)
                        {
                            ui.Add(LoadObject.LoadTextBlock(i
                                , start + new Vector(cutSmallSize.X * (XCount - 1 - i / YCount)
                                , cutSmallSize.Y * (i % YCount))));
                        }
                    }
                }
                else
                {
                    // With one page, GetPartsSize used no corner margin, so the single image fills
                    // the whole fitted size.
                    ui.Add(LoadImage.LoadPosition(imageName[0], start, partSize));
                }

                // A non-zero duplex setting adds a bind image and a shade strip on one paper edge.
                int duplex = d.ToU(ComboNum.JobDuplexAllDocumentsContiguously);
                if (duplex > 0)
                {
                    // For a 150 x 106 paper: miniSize 15, plus 7.5 and shade 4.5. The bind image
                    // overshoots the paper by plus along its length.
                    double miniSize = Math.Max(paperSize.X, paperSize.Y) * 0.1;
                    double plus = miniSize * 0.5;
                    double shade = miniSize * 0.3;

                    // Duplex value 1 on unswapped paper, or 2 on swapped paper, draws a vertical
                    // strip. Any other pairing draws a horizontal one.
                    if ((isDuplexRTL && duplex == 2) || (!isDuplexRTL && duplex == 1))
                    {
                        // For kakudebind 3 the image starts miniSize from the left edge and the
                        // shade lies just before that point. Otherwise both sit 2 * miniSize and
                        // miniSize in from the right edge, pulled in further by the gutter.
                        if (kakudebind == 3)
                        {
                            ui.Add(LoadImage.LoadBindImage(3, corner + new Vector(miniSize, -plus), new Vector(miniSize, paperSize.Y + plus)));
                            ui.Add(LoadObject.LoadCanvas(corner + new Vector(miniSize - shade, 0), new Vector(shade, paperSize.Y), CL_DuplexShade));
                        }
                        else
                        {
                            ui.Add(LoadImage.LoadBindImage(1, corner + new Vector(paperSize.X - miniSize * 2 - boundWidth, -plus), new Vector(miniSize, paperSize.Y + plus)));
                            ui.Add(LoadObject.LoadCanvas(corner + new Vector(paperSize.X - miniSize - boundWidth, 0), new Vector(shade, paperSize.Y), CL_DuplexShade));
                        }
                    }
                    else
                    {
                        // For kakudebind 4 the image and shade are measured from the top edge.
                        // Otherwise they are measured from the bottom, less the gutter.
                        if (kakudebind == 4)
                        {
                            ui.Add(LoadImage.LoadBindImage(4, corner + new Vector(0, miniSize), new Vector(paperSize.X + plus, miniSize)));
                            ui.Add(LoadObject.LoadCanvas(corner + new Vector(0, miniSize - shade), new Vector(paperSize.X, shade), CL_DuplexShade));
                        }
                        else
                        {
                            ui.Add(LoadImage.LoadBindImage(2, corner + new Vector(0, paperSize.Y - miniSize * 2 - boundWidth), new Vector(paperSize.X + plus, miniSize)));
                            ui.Add(LoadObject.LoadCanvas(corner + new Vector(0, paperSize.Y - miniSize - boundWidth), new Vector(paperSize.X, shade), CL_DuplexShade));
                        }
                    }
                }
                return;
            }
        }

        /// <summary>
        /// ページ画像の読み込みとページ位置の設定
        /// </summary>
        private static void LoadPage(UIElementCollection ui, int iDirection, Point start, Vector partSize, Vector move, int XCount, int YCount, string[] imageName, SolidColorBrush color)
        {
            // Orders 0 and 1 lay pages row-major from the top-left. Only the first slot uses
            // imageName[0], so the two orders look the same and differ only in the arrow and
            // numbers.
            if(iDirection == 0 || iDirection == 1)
            {
                ui.Add(LoadObject.LoadPositionPlusBorder(imageName[0], start, partSize, color));
                for (int i = 1; i < XCount * YCount; i++)
                {
                    ui.Add(LoadObject.LoadPositionPlusBorder(imageName[1]
                        , start + new Vector(move.X * (i % XCount)
                        , move.Y * (i / XCount)), partSize, color));
                }
            }
            else
            {
                // Orders 2, 3 and any other value mirror the columns: the first page sits in the
                // top-right cell, and index i goes to column XCount - 1 - i % XCount.
                ui.Add(LoadObject.LoadPositionPlusBorder(imageName[0]
                        , start + new Vector(move.X * (XCount - 1), 0), partSize, color));
                for (int i = 1; i < XCount * YCount; i++)
                {
                    ui.Add(LoadObject.LoadPositionPlusBorder(imageName[1]
                        , start + new Vector(move.X * (XCount - 1 - i % XCount)
                        , move.Y * (i / XCount)), partSize, color));
                }
            }
        }


        /// <summary>
        /// Draws one arrow from the centre of the first cell to the centre of the last. A 1 x 1
        /// grid gets none, and directions outside 0 to 3 add nothing.
        /// </summary>
        private static void LoadLine(UIElementCollection ui, int iDirection, Point start, Vector move, int XCount, int YCount)
        {
            if (XCount == 1 && YCount == 1)
            {
                return;
            }
            // With one column, row-order directions 0 and 2 become their column-order forms 1 and
            // 3. With one row the reverse happens, so the flag passed to LoadLine3 matches the
            // only possible run.
            if (XCount == 1)
            {
                if (iDirection == 0)
                {
                    iDirection = 1;
                }
                if (iDirection == 2)
                {
                    iDirection = 3;
                }
            }
            if (YCount == 1)
            {
                if (iDirection == 1)
                {
                    iDirection = 0;
                }
                if (iDirection == 3)
                {
                    iDirection = 2;
                }
            }
            // start + move / 2 is the first cell's centre. The span reaches the last cell's
            // centre, for example (2 * w, h) for a 3 x 2 grid of w x h cells.
            if (iDirection == 0)
            {
                ui.Add(LoadObject.LoadLine3(start + move / 2
                    , new Vector(move.X * (XCount - 1), move.Y * (YCount - 1)), true, CL_ArrowLine));
            }
            else if (iDirection == 1)
            {
                ui.Add(LoadObject.LoadLine3(start + move / 2
                    , new Vector(move.X * (XCount - 1), move.Y * (YCount - 1)), false, CL_ArrowLine));
            }
            else if (iDirection == 2)
            {
                // Right-to-left arrows start in the last column and use a negative X span.
                ui.Add(LoadObject.LoadLine3(start + move / 2 + new Vector(move.X * (XCount - 1), 0)
                    , new Vector(-move.X * (XCount - 1), move.Y * (YCount - 1)), true, CL_ArrowLine));
            }
            else if (iDirection == 3)
            {
                ui.Add(LoadObject.LoadLine3(start + move / 2 + new Vector(move.X * (XCount - 1), 0)
                    , new Vector(-move.X * (XCount - 1), move.Y * (YCount - 1)), false, CL_ArrowLine));
            }
        }

        /// <summary>
        /// 用紙の画像を1mm => 1ピクセルの比に整える
        /// </summary>
        private static Vector GetStanderdSize(SettingData d, SettingTable commonValue)
        {
            Vector Image;
            Image = new Vector();

            Point dStandard = commonValue.GetPaperSize(d);

            // An input of 297000 becomes 150 canvas units. A 210000 x 297000 paper gives about 106
            // x 150.
            Image.X = dStandard.X * 150 / 297000;
            Image.Y = dStandard.Y * 150 / 297000;
            // If either side exceeds 190, both are rescaled from the raw size by the smaller of
            // 190 / X and 190 / Y, so the larger side becomes exactly 190.
            if (Image.X > CanvasSizeX || Image.Y > CanvasSizeY)
            {
                double dRate = Math.Min(CanvasSizeX / dStandard.X, CanvasSizeY / dStandard.Y);
                Image.X = dStandard.X * dRate;
                Image.Y = dStandard.Y * dRate;
            }
            return Image;
        }
        /// <param name="isRotate">回転</param>
        private static Vector GetPartsSize(Vector WriteSize, Vector WriteSizeWM, int xCount, int yCount, bool isRotate)
        {
            // Returns the largest page size, keeping WriteSize's aspect, that fits xCount by
            // yCount times into WriteSizeWM. The page is turned by 90 degrees when isRotate is
            // set.
            Vector dPageWriteSize;
            dPageWriteSize = new Vector();

            double dRate;
            // Multi-page layouts lose 4 units per page, which leaves room for borders. A single
            // page keeps its full size.
            int cornerlength = 4;
            if(xCount == 1 && yCount == 1)
            {
                cornerlength = 0;
            }
            if (isRotate)
            {
                // The Min makes the page fit both directions. For a 150 x 106 paper, 2 x 1,
                // rotated: min(150 / 212, 106 / 150) = 0.7067, which gives 70.9 x 102.0 after the
                // 4-unit margin.
                dRate = Math.Min(WriteSizeWM.X / (xCount * WriteSize.Y), WriteSizeWM.Y / (yCount * WriteSize.X));
                dPageWriteSize.X = WriteSize.Y * dRate - cornerlength;
                dPageWriteSize.Y = WriteSize.X * dRate - cornerlength;
            }
            else
            {
                dRate = Math.Min(WriteSizeWM.X / (xCount * WriteSize.X), WriteSizeWM.Y / (yCount * WriteSize.Y));
                dPageWriteSize.X = WriteSize.X * dRate - cornerlength;
                dPageWriteSize.Y = WriteSize.Y * dRate - cornerlength;
            }
            // Very small areas could make the margin push a side negative, so it is clamped to
            // zero.
            if (dPageWriteSize.X < 0)
            {
                dPageWriteSize.X = 0;
            }
            if (dPageWriteSize.Y < 0)
            {
                dPageWriteSize.Y = 0;
            }
            return dPageWriteSize;
        }
        /// <summary>
        /// Sizes poster tiles so the grid reaches the paper size in at least one direction,
        /// possibly overhanging in the other. If that grid would exceed 190 units it is refitted,
        /// and WriteSize is scaled to match.
        /// </summary>
        private static Vector GetPartsSize2(ref Vector WriteSize, Vector WriteSizeWM, int xCount, int yCount, bool isRotate)
        {
            Vector dPageWriteSize;
            dPageWriteSize = new Vector();

            double dRate;
            int cornerlength = 0;
            if (xCount == 1 && yCount == 1)
            {
                cornerlength = 0;
            }
            if (isRotate)
            {
                // Max instead of Min lets the grid cover the paper. For 106 x 150 rotated 2 x 2
                // the ratios are 0.353 and 0.7075, so tiles are 106.1 x 75 and the grid is 212.3 x
                // 150.
                dRate = Math.Max(WriteSizeWM.X / (xCount * WriteSize.Y), WriteSizeWM.Y / (yCount * WriteSize.X));
                dPageWriteSize.X = WriteSize.Y * dRate - cornerlength;
                dPageWriteSize.Y = WriteSize.X * dRate - cornerlength;
            }
            else
            {
                dRate = Math.Max(WriteSizeWM.X / (xCount * WriteSize.X), WriteSizeWM.Y / (yCount * WriteSize.Y));
                dPageWriteSize.X = WriteSize.X * dRate - cornerlength;
                dPageWriteSize.Y = WriteSize.Y * dRate - cornerlength;
            }
            
            // Continuing that example, 212.3 exceeds 190. The rate becomes min(190 / 300, 190 /
            // 212) = 0.633, giving 95.0 x 67.1 tiles.
            if (dPageWriteSize.X*xCount > CanvasSizeX || dPageWriteSize.Y * yCount > CanvasSizeY)
            {
                Vector Previous = dPageWriteSize;
                if (isRotate)
                {
                    dRate = Math.Min(CanvasSizeX / (WriteSize.Y * xCount), CanvasSizeY / (WriteSize.X * yCount));
                    dPageWriteSize.X = WriteSize.Y * dRate;
                    dPageWriteSize.Y = WriteSize.X * dRate;
                }
                else
                {
                    dRate = Math.Min(CanvasSizeX / (WriteSize.X * xCount), CanvasSizeY / (WriteSize.Y * yCount));
                    dPageWriteSize.X = WriteSize.X * dRate;
                    dPageWriteSize.Y = WriteSize.Y * dRate;
                }
                // Both paper sides scale by the tile width ratio, here 95 / 106.1 = 0.895, turning
                // 106 x 150 into 94.9 x 134.3 while keeping the paper's shape.
                WriteSize.X = WriteSize.X * (dPageWriteSize.X / Previous.X);
                WriteSize.Y = WriteSize.Y * (dPageWriteSize.X / Previous.X);
            }
            return dPageWriteSize;
        }
        /// <summary>
        /// Index 0 depends on both orientation and colour. Index 1 depends only on orientation.
        /// </summary>
        private static string[] LoadPview(bool isPortrait, bool isColor)
        {
            string[] ImageName = new string[2];
            if (isPortrait)
            {
                if (isColor)
                {
                    ImageName[0] = I_PVIEW_P;
                    ImageName[1] = I_PVIE2_P;
                }
                else
                {
                    ImageName[0] = I_PVIEW_PM;
                    ImageName[1] = I_PVIE2_P;
                }
            }
            else
            {
                if (isColor)
                {
                    ImageName[0] = I_PVIEW_L;
                    ImageName[1] = I_PVIE2_L;
                }
                else
                {
                    ImageName[0] = I_PVIEW_LM;
                    ImageName[1] = I_PVIE2_L;
                }
            }
            return ImageName;
        }
        /// <summary>
        /// 給紙向き、180度回転をもとに、どちらにとじしろをつけるかを割り出す
        /// </summary>
        private static int NupBind(int BindSetting, bool IsRotate, bool IsPortrait, bool IsPortrait180, bool IsLandscape180)
        {
            // Setting 0 means no gutter. The rotations below work on values 1 to 4 cyclically, and
            // a rotation of 1 moves left to top, top to right, right to bottom and bottom to left.
            if (BindSetting == 0)
            {
                return 0;
            }
            // This case is exactly when the paper was not swapped in Write. Only a flipped
            // portrait page moves the edge, by two steps: 1 becomes 3, 2 becomes 4.
            if (!IsRotate & IsPortrait || IsRotate && !IsPortrait)
            {
                if (IsPortrait180)
                {
                    return ((BindSetting - 1 + 2) % 4) + 1;
                }
                else
                {
                    return BindSetting;
                }
            }
            else
            {
                // On swapped paper the edge moves one step, or three steps when landscape is also
                // turned 180, so 1 becomes 2 or 4.
                if (IsLandscape180)
                {
                    return ((BindSetting - 1 + 3) % 4) + 1;

                }
                else
                {
                    return ((BindSetting - 1 + 1) % 4) + 1;
                }
            }
        }
        /// <summary>
        /// ポスター印刷で用紙の方向を回転してもいい時にtrue(横にしてもあまりを減らせる)回転したほうがいいか調べる
        /// </summary>
        private static bool PosterPaperDirection(bool IsPortrait, int dwPagesH, int dwPagesV, Vector pageSize, double overlapWidth)
        {
            // Compares how much of the oriented page the sheet grid covers with sheets unrotated
            // and with them rotated. It returns true when the unrotated grid is at least as good.
            bool rotate;
            Point cPORTRAIT;
            Point cLANDSCAPE;
            Point cROTATED;
            Point cOVERLAP;
            cPORTRAIT = new Point();
            cLANDSCAPE = new Point();
            cROTATED = new Point();
            cOVERLAP = new Point();

            // In landscape the reference page is swapped, while the grid sizes below still use
            // pageSize as given.
            if (IsPortrait)
            {
                cPORTRAIT.X = pageSize.X;
                cPORTRAIT.Y = pageSize.Y;
            }
            else
            {
                cPORTRAIT.X = pageSize.Y;
                cPORTRAIT.Y = pageSize.X;
            }

            // Overlaps are only between neighbouring sheets, so n sheets lose (n - 1) widths.
            cOVERLAP.X = overlapWidth * (dwPagesH - 1);
            cOVERLAP.Y = overlapWidth * (dwPagesV - 1);

            cLANDSCAPE.X = pageSize.X * dwPagesH - cOVERLAP.X;
            cLANDSCAPE.Y = pageSize.Y * dwPagesV - cOVERLAP.Y;

            cROTATED.X = pageSize.Y * dwPagesH - cOVERLAP.X;
            cROTATED.Y = pageSize.X * dwPagesV - cOVERLAP.Y;

            // Each score is the smaller per-axis percentage, truncated to an integer. For a 106 x
            // 150 page, 2 x 1, no overlap: unrotated 212 x 150 scores min(200, 100) = 100, and
            // rotated 300 x 106 scores min(283, 70) = 70.
            int ileft0 = Math.Min((int)(cLANDSCAPE.X * 100 / cPORTRAIT.X), (int)(cLANDSCAPE.Y * 100 / cPORTRAIT.Y));
            int ileft6 = Math.Min((int)(cROTATED.X * 100 / cPORTRAIT.X), (int)(cROTATED.Y * 100 / cPORTRAIT.Y));

            // Ties favour the unrotated sheets, so Write rotates only when the rotated score is
            // strictly higher.
            if (ileft0 >= ileft6)
            {
                rotate = true;
            }
            else
            {
                rotate = false;
            }
            return rotate;
        }
    }
}
