/*
 * A Windows Forms control that paints a grid of channel readings, each cell showing the channel
 * number, the value rounded to that channel's decimal places, and its units. The constructor fixes
 * the grid shape from the channel count. Each paint draws into a bitmap kept at the client size,
 * then copies it to the screen. GetAdjustedFont picks each column's font by shrinking one size at
 * a time until every string fits. Callers change the shared Val objects and call ValuesUpdated to
 * repaint, and the F5 and F6 keys call the start callback with true or false.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace US2BApplication.Forms.LargerDisplay
{
    /// <summary>
    /// This is used to display DVM data - displays the real data and units 
    /// </summary>
    internal class DVMDrawer : UserControl
    {
        /// <summary>
        /// Grid columns and rows, set once in the constructor from the channel count and never
        /// changed when channels are added to the list later.
        /// </summary>
        private readonly int Cols;
        private readonly int Rows;
        /// <summary>
        /// Held by reference, so changes callers make to these Val objects show up on the next
        /// paint.
        /// </summary>
        private readonly List<Val> Chans;
        private StartClicked_callBack mStartCallBack;

        private const int kMaxFontSize = 200;
        private const int kMaxLabelFontSize = 100;
        private const int kMinFontSize = 1;
        /// <summary>
        /// Offscreen image reused between paints and replaced only when the client size changes.
        /// </summary>
        private Bitmap DB;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Returns a font that will fit the strings into the space requested. Font size is decreased from max to min until
        /// all the strings fit. The font returned is the largest
        /// font that will just fit into the space. If 'SmallestOnFail' is true, then minimum font is returned if strings too long.
        /// Otherwise original font is returned.
        /// </summary>
        /// <param name="GraphicRef">Graphics to measure with</param>
        /// <param name="GraphicStrings">List of strings to calc measured size from</param>
        /// <param name="OriginalFont">Original font (has name, unit size and style)</param>
        /// <param name="Fit">Space to fit text into</param>
        /// <param name="MaxFontSize">Max font size to accept</param>
        /// <param name="MinFontSize">Min font size to accept</param>
        /// <param name="maxWidth">Widest measured string at the last tested size</param>
        /// <param name="SmallestOnFail">See description</param>
        /// <returns></returns>
        public static Font GetAdjustedFont(Graphics GraphicRef, IEnumerable<string> GraphicStrings, Font OriginalFont, Size Fit, int MaxFontSize, int MinFontSize, out int maxWidth, bool SmallestOnFail)
        {
            // Stays 1 if no size is tested, which happens when MaxFontSize is below MinFontSize.
            maxWidth = 1;
            // We utilize MeasureString of the supplied Graphics
            for (int AdjustedSize = MaxFontSize; AdjustedSize >= MinFontSize; AdjustedSize--)
            {
                // Only the name and style are copied, so this constructor sizes the test font in
                // points even when OriginalFont is measured in pixels.
                var TestFont = new Font(OriginalFont.Name, AdjustedSize, OriginalFont.Style);

                // Test the string with the new size
                bool FontTooLarge = false;
                // Reset for each size, so on return it holds the widest string measured at the
                // size that was returned.
                maxWidth = 1;
                foreach (string GraphicString in GraphicStrings)
                {
                    var AdjustedSizeNew = GraphicRef.MeasureString(GraphicString, TestFont);
                    if (AdjustedSizeNew.Width > maxWidth)
                    {
                        maxWidth = (int)AdjustedSizeNew.Width;
                    }
                    // A string fails when its rounded width or height reaches the box, so with a
                    // 100x40 box a width of 99.6 rounds to 100 and counts as too large.
                    if (Fit.Width <= Convert.ToInt32(AdjustedSizeNew.Width) || Fit.Height <= Convert.ToInt32(AdjustedSizeNew.Height))
                    {
                        FontTooLarge = true;
                        break;
                    }
                }
                // The font that fits is returned undisposed, and the caller must dispose it. With
                // an empty string list the first size, MaxFontSize, is returned at once.
                if (FontTooLarge == false) return TestFont;
                TestFont.Dispose();
            }
            // Reached only when even MinFontSize fails, and then maxWidth holds the widest string
            // measured at that smallest size.
            if (SmallestOnFail == false)
                return OriginalFont;
            else
                return new Font(OriginalFont.Name, MinFontSize, OriginalFont.Style);
        }
        
        public DVMDrawer(List<Val> chans, StartClicked_callBack callBack)
        {
            InitializeComponent();
            mStartCallBack = callBack;

            DoubleBuffered = true;

            Chans = chans;

            int num = Chans.Count;
            // Fewer than four channels go in one column. Otherwise two columns are used, so 5
            // channels give 2 columns of 3 rows and 4 give 2 rows.
            Cols = num < 4 ? 1 : 2;
            // With no channels Rows is 0, so the division by Rows in the paint handler throws and
            // the catch ends that paint.
            Rows = num < 4 ? num : (num + 1) / 2;

            Invalidate();
        }

        private void DVMDrawer_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                Rectangle rect = ClientRectangle;

                // Create cached graphic
                if (DB == null || DB.Width != rect.Width || DB.Height != rect.Height)
                {
                    // Recreated only on a size change, so repaints at a fixed size reuse the same
                    // bitmap.
                    DB = new Bitmap(rect.Width, rect.Height);
                }
                var g2 = Graphics.FromImage(DB);
                g2.FillRectangle(new SolidBrush(Color.LightGray), rect);

                int colWidth = rect.Width / Cols;
                int rowHeight = rect.Height / Rows;
                // A client area narrower than Cols pixels or shorter than Rows pixels returns
                // early, before anything is copied to the screen.
                if (colWidth < 1 || rowHeight < 1)
                {
                    return;
                }

                var ChanNumberStrings = new List<string>();
                var ChanValueStrings = new List<string>();
                var ChanValueStringsOk = new List<bool>();
                var ChanUnitStrings = new List<string>();

                foreach (Val c in Chans)
                {
                    ChanNumberStrings.Add(c.ChanNumber.ToString());
                    // The decimal places set the format, so DP 2 turns 3.14159 into "3.14".
                    ChanValueStrings.Add(c.Value.ToString("F" + c.DP.ToString()));
                    // Every entry is set true, so the cells below draw in black with the
                    // per-column fonts.
                    ChanValueStringsOk.Add(true);
                    ChanUnitStrings.Add(c.Units);
                }

                Rectangle basicCell = new Rectangle(0, 0, colWidth, rowHeight);
                // Leaves a 4-pixel gap on each side, so a 200x100 cell becomes 192x92 starting at
                // (4,4).
                basicCell.Inflate(-4, -4);

                // Calc the label size in the first column - allow 1/3 the width for this
                int ourWidth = Math.Min(basicCell.Width / 3, basicCell.Height);
                Rectangle labelRect = new Rectangle(basicCell.Left, basicCell.Top, ourWidth, basicCell.Height);
                Font baseFont = new Font("Arial", labelRect.Height, GraphicsUnit.Pixel);
                Font labelFont = GetAdjustedFont(g2, ChanNumberStrings, baseFont, labelRect.Size, kMaxLabelFontSize, 1, out int labelWidth, true);
                // Shrinks the label box to the widest channel number at the chosen size, and the
                // value column starts right after it.
                labelRect.Width = labelWidth;

                int right = basicCell.Right;
                int col2left = labelRect.Right;

                // The width left after the label is split 5:1. With 162 pixels left, values get
                // 135 and units get 27.
                int col2width = (int)((right - col2left) * (5.0 / 6));
                int col3width = (int)((right - col2left) * (1.0 / 6));
                int col2height = basicCell.Height;

                Rectangle col2Rect = new Rectangle(col2left, basicCell.Top, col2width, col2height);
                Rectangle col3Rect = new Rectangle(col2Rect.Right, basicCell.Top, col3width, col2height);

                // Two different fonts for second and third column - ensure both are readable
                Font col2BestFont = GetAdjustedFont(g2, ChanValueStrings, baseFont, col2Rect.Size, kMaxFontSize, 1, out int ignoreV2, true);
                Font col3BestFont = GetAdjustedFont(g2, ChanUnitStrings, baseFont, col3Rect.Size, kMaxFontSize, 1, out int ignoreV3, true);
                baseFont.Dispose();

                // make a common font - italic if used
                Font commonCol2col3Font = new Font((col2BestFont.Height < col3BestFont.Height) ? col2BestFont : col3BestFont, FontStyle.Italic);

                // Render the cells
                g2.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
                int chanIdx = 0;
                int cellrow = 0;
                int cellcol = 0;
                // Fills each column top to bottom before moving right, and chanIdx always equals n
                // here.
                for (int n = 0; n < Chans.Count; n++)
                {
                    Point cellOffset = new Point(colWidth * cellcol, rowHeight * cellrow);
                    Rectangle newCell = basicCell;
                    newCell.Offset(cellOffset);

                    // Each cell is white with a light grey label box, while the gaps between cells
                    // keep the grey background.
                    g2.FillRectangle(new SolidBrush(Color.White), newCell);
                    Rectangle newLabelRect = labelRect;
                    newLabelRect.Offset(cellOffset);
                    g2.FillRectangle(new SolidBrush(Color.FromArgb(235, 235, 235)), newLabelRect);

                    VCenterText(ChanNumberStrings[n], g2, labelFont, newLabelRect, true);

                    // Add the cell offset and render cols 2 and 3
                    Point colOffset = new Point(cellOffset.X, cellOffset.Y);
                    Rectangle newCol2Rect = col2Rect;
                    Rectangle newCol3Rect = col3Rect;
                    newCol2Rect.Offset(colOffset);
                    newCol3Rect.Offset(colOffset);

                    bool notMissed = ChanValueStringsOk[chanIdx];
                    VCenterText(ChanValueStrings[chanIdx], g2, notMissed ? col2BestFont : commonCol2col3Font, newCol2Rect, notMissed);
                    VCenterText(ChanUnitStrings[chanIdx], g2, notMissed ? col3BestFont : commonCol2col3Font, newCol3Rect, notMissed);

                    chanIdx++;

                    cellrow++;
                    if (cellrow == Rows)
                    {
                        cellrow = 0;
                        cellcol++;
                    }
                }

                // Show completed image
                e.Graphics.DrawImage(DB, 0, 0);
                labelFont.Dispose();
                col2BestFont.Dispose();
                col3BestFont.Dispose();
                commonCol2col3Font.Dispose();
                g2.Dispose();
            }
            catch (Exception)
            {
            }
        }

        private void VCenterText(string text, Graphics g, Font f, Rectangle r, bool ok)
        {
            var SpaceNeeded = g.MeasureString(text, f);

            // Moves the box down by half the spare height. Text taller than the box gives a
            // negative offset, which moves it up.
            r.Offset(0, (r.Height - (int)SpaceNeeded.Height) / 2);
            // Black marks a good value and red marks one that is not ok. Drawing into the
            // rectangle limits the text to it.
            g.DrawString(text, f, new SolidBrush(ok ? Color.Black : Color.Red), r);
        }

        private void DVMDrawer_Resize(object sender, EventArgs e)
        {
            // A resize repaints, so cell sizes and fonts are recalculated for the new client area.
            Invalidate();
        }

        // Called by outside to update display values
        public void ValuesUpdated()
        {
            Invalidate();
        }

        private void DVMDrawer_KeyDown(object sender, KeyEventArgs e)
        {
            // F5 passes true and F6 passes false. Either key is ignored when no callback was
            // given.
            if ((e.KeyCode == Keys.F5) && (mStartCallBack != null))
            {
                mStartCallBack(true);
            }
            if ((e.KeyCode == Keys.F6) && (mStartCallBack != null))
            {
                mStartCallBack(false);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // DVMDrawer
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Margin = new Padding(2, 2, 2, 2);
            this.Name = "DVMDrawer";
            this.Size = new Size(112, 122);
            this.Paint += new PaintEventHandler(this.DVMDrawer_Paint);
            this.KeyDown += new KeyEventHandler(this.DVMDrawer_KeyDown);
            this.Resize += new EventHandler(this.DVMDrawer_Resize);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// One channel's reading and display settings. Name is not used when drawing.
        /// </summary>
        public class Val
        {
            public int ChanNumber;
            public double Value;
            public string Units;
            public int DP;
            public string Name;

            /// <summary>
            /// A new channel shows 0 to two decimal places with the placeholder units text until
            /// the caller sets its fields.
            /// </summary>
            public Val(int num)
            {
                ChanNumber = num;
                Value = 0;
                Units = "<units>";
                DP = 2;
                Name = "";
            }
        }
    }
}
