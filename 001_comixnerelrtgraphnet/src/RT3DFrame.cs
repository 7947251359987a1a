using System;
using System.Drawing;
using com.ixnerel.chart2dnet;

namespace com.ixnerel.rtgraphnet
{
	/**
	*  Implements a three-dimensional <CODE>RT3DFrame</CODE> object. Creates a beveled
	* rectangle.
	* @see PhysRectangle
	*/
    public class RT3DFrame : GraphObj
    {
		/*
		* A frame can be drawn with a highlighted and shadow line
		* on three sides for a 3d look.  Alternatively the light source
		* can be changed to give a 3d look from many directions.
		*/

		/** attribute of the frame's shadow edge
		*/
		internal ChartAttribute shadowAttribute;
		/** attribute of the frame's highlight edge
		*/
		internal ChartAttribute highlightAttribute;

		const int HIGHLIGHT = 1;
		const int SHADOW = 2;

		const int LEFT_SIDE = 1;
		const int TOP_SIDE = 2;
		const int RIGHT_SIDE = 3;
		const int BOTTOM_SIDE = 4;

		/**
		* Returns error status for debugging, non-zero means error.
		*/
		public override int ErrorCheck(int nerror)
		{
			int retval = 0;
			retval = base.ErrorCheck(nerror);
			return retval;
		}

		/**
		* Copies attributes of an {@link RT3DFrame} instance.
		*/
		public void Copy(RT3DFrame source)
		{
			if (source != null)
			{
				base.Copy((GraphObj)source);
				// Rectangles are cloned so that copies never share the frame geometry. The edge
				// attributes are not copied; the clone rebuilds them in InitDefaults.
				if (source.frameRect != null)
					this.frameRect = (Rectangle2D)source.frameRect.Clone();
				this.lightMode = source.lightMode;
			}
		}

		/**
		* Return a copy of a {@link RT3DFrame} instance.
		*/
		public override System.Object Clone()
		{
			RT3DFrame rt3df = new RT3DFrame();
			rt3df.Copy(this);
			return (System.Object)rt3df;
		}

		/**
		* Shared constructor overrides shadow and highlight colors from fillcolor.
		*/
		private void InitDefaults()
		{
			System.Drawing.Color fillcolor;
			fillcolor = base.ChartObjAttributes.FillColor;
			highlightAttribute = new ChartAttribute(fillcolor, 1, System.Drawing.Drawing2D.DashStyle.Solid, CalcHighlightColor(fillcolor));
			shadowAttribute = new ChartAttribute(fillcolor, 1, System.Drawing.Drawing2D.DashStyle.Solid, CalcShadowColor(fillcolor));

			base.ChartObjType = 5350;
			base.PositionType = 0;
			base.ChartObjClipping = EnableConstants.ON;
			base.ZOrder = 10;

		}  /* InitDefaults */

       	/**
		* Frame rectangle
		*/
		internal Rectangle2D frameRect = new Rectangle2D(0.0, 0.0, 0.0, 0.0);

		/** light mode for bevel effects, default light on upper left corner*/
		internal int lightMode = 1;

		/** bevel effects under X pixels*/
		internal int bevelAlgorithmXOver = 5;

		/**
		* No argument constructor.
		*/
        public RT3DFrame()
        {
			InitDefaults();
        } /* default constructor */

		/**
		* Constructor with a <CODE>PhysicalCoordinates</CODE> argument.
		*/
        public RT3DFrame(PhysicalCoordinates transform)
			{
			InitDefaults();
			SetChartObjScale(transform);
		} /* default constructor */

		/**
		* Constructor with a <CODE>PhysicalCoordinates</CODE> and {@link ChartAttribute}
		* arguments.
		*/
        public RT3DFrame(PhysicalCoordinates transform,  ChartAttribute attrib)
        {
			InitDefaults();
			SetChartObjScale(transform);
			SetChartObjAttributes(attrib);
		}

		/**
		* Constructor with a <CODE>PhysicalCoordinates</CODE>, {@link ChartAttribute}
		* and {@link Rectangle2D} arguments.
		*/
        public RT3DFrame(PhysicalCoordinates transform, Rectangle2D rect, ChartAttribute attrib)
        {
			InitDefaults();
			SetChartObjScale(transform);
			SetRect(rect);
			SetChartObjAttributes(attrib);

		} /* default constructor */

        /**
		* Constructor with a <CODE>PhysicalCoordinates</CODE>, {@link ChartAttribute},
		* {@link Rectangle2D} and position type arguments.
		*/
        public RT3DFrame(PhysicalCoordinates transform, Rectangle2D rect, ChartAttribute attrib, int postype)
        {
			InitDefaults();
			SetChartObjScale(transform);
			SetRect(rect);
			SetChartObjAttributes(attrib);
			PositionType = postype;

		} /* default constructor */

		/**
		* Sets x, y, width and height of the frame rectangle argument.
		*
		*/
		public void SetRect(double x, double y, double w, double h)
		{
			if (this.frameRect != null)
				this.frameRect.SetFrame(x, y, w, h);
		}

		/**
		* Sets the frame to match the argument rectangle.
		*
		*/
		public void SetRect(Rectangle2D rect)
		{
			if (frameRect != null)
				frameRect.SetFrame(rect.GetX(), rect.GetY(), rect.GetWidth(), rect.GetHeight());
		}

		/// <summary>
		/// Maps a side and a light mode to HIGHLIGHT or SHADOW. Modes 1 and 8 light the upper left,
		/// 4 and 7 the lower right, 2 the top and right, and 3 the left and bottom. Mode 5 makes
		/// every side highlighted, and mode 6 or any unknown mode makes every side shadowed.
		/// </summary>
		int Calc3DColor(int side, int lightmode)
		{
			int mycol = SHADOW;
			switch (lightmode)
			{
				case 1:
				case 8:
					switch (side)
					{
						case LEFT_SIDE:
							mycol = HIGHLIGHT;
							break;
						case TOP_SIDE:
							mycol = HIGHLIGHT;
							break;
						case RIGHT_SIDE:
							mycol = SHADOW;
							break;
						case BOTTOM_SIDE:
							mycol = SHADOW;
							break;
						default:
							mycol = HIGHLIGHT;
							break;
					};
					break;
				case 4:
				case 7:
					switch (side)
					{
						case LEFT_SIDE:
							mycol = SHADOW;
							break;
						case TOP_SIDE:
							mycol = SHADOW;
							break;
						case RIGHT_SIDE:
							mycol = HIGHLIGHT;
							break;
						case BOTTOM_SIDE:
							mycol = HIGHLIGHT;
							break;
						default:
							mycol = SHADOW;
							break;
					};
					break;
				case 2:
					switch (side)
					{
						case LEFT_SIDE:
							mycol = SHADOW;
							break;
						case TOP_SIDE:
							mycol = HIGHLIGHT;
							break;
						case RIGHT_SIDE:
							mycol = HIGHLIGHT;
							break;
						case BOTTOM_SIDE:
							mycol = SHADOW;
							break;
						default:
							mycol = SHADOW;
							break;
					};
					break;
				case 3:
					switch (side)
					{
						case LEFT_SIDE:
							mycol = HIGHLIGHT;
							break;
						case TOP_SIDE:
							mycol = SHADOW;
							break;
						case RIGHT_SIDE:
							mycol = SHADOW;
							break;
						case BOTTOM_SIDE:
							mycol = HIGHLIGHT;
							break;
						default:
							mycol = SHADOW;
							break;
					};
					break;
				case 5:
					switch (side)
					{
						case LEFT_SIDE:
							mycol = HIGHLIGHT;
							break;
						case TOP_SIDE:
							mycol = HIGHLIGHT;
							break;
						case RIGHT_SIDE:
							mycol = HIGHLIGHT;
							break;
						case BOTTOM_SIDE:
							mycol = HIGHLIGHT;
							break;
						default:
							mycol = HIGHLIGHT;
							break;
					};
					break;
				case 6:
					switch (side)
					{
						case LEFT_SIDE:
							mycol = SHADOW;
							break;
						case TOP_SIDE:
							mycol = SHADOW;
							break;
						case RIGHT_SIDE:
							mycol = SHADOW;
							break;
						case BOTTOM_SIDE:
							mycol = SHADOW;
							break;
						default:
							mycol = SHADOW;
							break;
					};
					break;
				default:
					switch (side)
					{
						case LEFT_SIDE:
							mycol = SHADOW;
							break;
						case TOP_SIDE:
							mycol = SHADOW;
							break;
						case RIGHT_SIDE:
							mycol = SHADOW;
							break;
						case BOTTOM_SIDE:
							mycol = SHADOW;
							break;
					};
					break;
			};
			return mycol;
		} /* Calc3DColor */

		/**
		* Returns an automatically calculated color for shadow rendering a given color.
		* The argument color is darkened by default to produce the shadow color.
		* @param rgbcolor, color of object
		* @return Color for shadow.
		*/
		public static Color CalcShadowColor(Color rgbcolor)
		{
			int o;
			int r, g, b;
			Color retc;
			o = rgbcolor.A;
			// Each channel is darkened by 96 but kept at least 65, so black gives (65,65,65).
			// Alpha is kept.
			r = Math.Max(65, rgbcolor.R - 96);
			g = Math.Max(65, rgbcolor.G - 96);
			b = Math.Max(65, rgbcolor.B - 96);
			retc = CFSupportClasses.DefColor(o, r, g, b);
			return retc;
		}

		/**
		* Returns an automatically calculated color for highlight rendering a given color.
		* The argument color is lightened by default to produce the highlight color.
		* @param rgbcolor, color of object
		* @return Color for highlight.
		*/
		public static Color CalcHighlightColor(Color rgbcolor)
		{
			int o;
			int r, g, b;
			Color retc;

			o = rgbcolor.A;
			// Each channel is lightened by 128 and capped at 255, so (200,50,0) gives
			// (255,178,128). Alpha is kept.
			r = Math.Min(255, rgbcolor.R + 128);
			g = Math.Min(255, rgbcolor.G + 128);
			b = Math.Min(255, rgbcolor.B + 128);
			retc = CFSupportClasses.DefColor(o, r, g, b);
			return retc;
		}

		void Vert3dside(Graphics g2, float x1, float y1, float y2, float w, bool dir, ChartAttribute attrib)
		{
			float x2, x3, y3, y4, sx2, sy2;
			PointF[] pp;
			pp = new PointF[4];
			// Thin bevels under bevelAlgorithmXOver pixels are built from one-pixel lines, each
			// shortened by one at both ends, giving a mitred corner. Wider ones use a filled
			// trapezoid.
			if (w < bevelAlgorithmXOver)
			{
				y3 = y1; // move inwards one in y direction
				y4 = y2; // move inwards 1 in y direction
				x1 = x2 = x3 = x1;
				Pen hpen = ChartAttribute.GetCachedPen(attrib.FillColor, 1);
				for (int i = 0; i < w; i++)
				{
					base.ThePath.AddLine(x2, y3, x2, y4);
					ChartObjScale.DrawPath(g2, hpen, base.ThePath);
					base.ThePath.Reset();
					y3 = y3 + 1;
					y4 = y4 - 1;
					if (dir == true)
						x2 = x2 - 1;
					else
						x2 = x2 + 1;
				}
			}
			else
			{
				ChartObjScale.SetCurrentAttributes(attrib);

				x1 = x2 = x3 = x1;
				// dir true grows the bevel toward smaller x, which suits the right edge. false
				// grows it toward larger x, which suits the left edge.
				if (dir == true)
					x3 = x2 - w;
				else
					x3 = x2 + w;
				y3 = y1;
				y4 = y2;
				// Despite the names, sx2 and sy2 are the inner y ends. Each is pulled in by the
				// width, so the trapezoid meets the horizontal bevels at 45 degrees.
				sx2 = y1 + w;
				sy2 = y2 - w;

				pp[0].X = x2;
				pp[0].Y = y3;
				pp[1].X = x3;
				pp[1].Y = sx2;
				pp[2].X = x3;
				pp[2].Y = sy2;
				pp[3].X = x2;
				pp[3].Y = y4;

				base.ThePath.AddLines(pp);
				base.ThePath.CloseFigure();
				ChartObjScale.DrawFillPath(g2, base.ThePath);
				base.ThePath.Reset();
			}
		} /* Vert3dside */

		void Horiz3dside(Graphics g2, float x1, float y1, float x2, float h, bool dir, ChartAttribute attrib)
		{
			float x3, x4, y3, y4, sx1, sx2;
			PointF[] pp;
			pp = new PointF[4];
			if (h < bevelAlgorithmXOver)
			{
				y1 = y3 = y4 = y1;
				x3 = x1;
				x4 = x2;

				Pen hpen = ChartAttribute.GetCachedPen(attrib.FillColor, 1);
				for (int i = 0; i < h; i++)
				{
					base.ThePath.AddLine(x3, y1, x4, y1);
					ChartObjScale.DrawPath(g2, hpen, base.ThePath);
					base.ThePath.Reset();
					x3 = x3 + 1;
					x4 = x4 - 1;
					if (dir == true)
						y1 = y1 - 1;
					else
						y1 = y1 + 1;
				}
			}
			else
			{
				ChartObjScale.SetCurrentAttributes(attrib);

				y1 = y3 = y4 = y1;
				// dir true grows the bevel upward, for the bottom edge. false grows it downward,
				// for the top edge.
				if (dir == true)
					y3 = y1 - h;
				else
					y3 = y1 + h;
				x3 = x1;
				x4 = x2;
				// The inner x ends are inset by the height to mitre against the vertical bevels.
				sx1 = x2 - h;
				sx2 = x1 + h;

				pp[0].X = x3;
				pp[0].Y = y1;
				pp[1].X = x4;
				pp[1].Y = y1;
				pp[2].X = sx1;
				pp[2].Y = y3;
				pp[3].X = sx2;
				pp[3].Y = y3;

				base.ThePath.AddLines(pp);
				base.ThePath.CloseFigure();
				ChartObjScale.DrawFillPath(g2, base.ThePath);
				base.ThePath.Reset();
			}
		} /* Horiz3dside */


		ChartAttribute GetSideColor(int side)
		{
			ChartAttribute retcattrib;
			int mycol; // the color
			mycol = Calc3DColor(side, lightMode);
			if (mycol == HIGHLIGHT)
				retcattrib = highlightAttribute;
			else
				retcattrib = shadowAttribute;
			return retcattrib;
		}
		void Box3d1(Graphics g2, Rectangle2D rr, double maxborder, Color fillcolor)
		{
			Color shadowcolor, highlightcolor;

			Color savecolor;
			savecolor = fillcolor;
			shadowcolor = CalcShadowColor(fillcolor);
			highlightcolor = CalcHighlightColor(fillcolor);

			// The edge colors are taken from the primary color on each draw, overwriting what
			// InitDefaults set from the fill color.
			highlightAttribute.SetFillColor(highlightcolor);
			highlightAttribute.SetLineColor(fillcolor);
			shadowAttribute.SetFillColor(shadowcolor);
			shadowAttribute.SetLineColor(fillcolor);

			ChartAttribute leftcattrib = GetSideColor(LEFT_SIDE);
			ChartAttribute topcattrib = GetSideColor(TOP_SIDE);
			ChartAttribute rightcattrib = GetSideColor(RIGHT_SIDE);
			ChartAttribute bottomcattrib = GetSideColor(BOTTOM_SIDE);

			// The right and bottom edges are drawn first, then left and top, so the left and top
			// overlap them at the shared corners.
			Vert3dside(g2, (float)rr.GetX2(), (float)rr.GetY1(), (float)rr.GetY2(), (float)maxborder, true, rightcattrib);
			Horiz3dside(g2, (float)rr.GetX1(), (float)rr.GetY2(), (float)rr.GetX2(), (float)maxborder, true, bottomcattrib);
			Vert3dside(g2, (float)rr.GetX1(), (float)rr.GetY1(), (float)rr.GetY2(), (float)maxborder, false, leftcattrib);
			Horiz3dside(g2, (float)rr.GetX1(), (float)rr.GetY1(), (float)rr.GetX2(), (float)maxborder, false, topcattrib);
			// Thin bevels get a one-pixel outline in the base color to close the stepped line
			// ends.
			if (maxborder < bevelAlgorithmXOver)
			{
				Pen rpen = ChartAttribute.GetCachedPen(savecolor, 1);
				g2.DrawRectangle(rpen, rr.GetRectangle());
			}
		}

		/**
		* Draws a <CODE>RT3DFrame</CODE> onto a {@link Graphics} object.
		*/
		public override void Draw(Graphics g2)
		{
			double saveline;
			// The width is read before it is forced to 1 below, so the bevel depth uses the
			// configured width times ResizeMultiplier.
			saveline = LineWidth;
			if (GetChartObjEnable() != EnableConstants.ON)
				return;
			PrePlot(g2);
			// A one-pixel width keeps the fill and edge drawing from adding a thick stroke. The
			// saved width is put back at the end.
			ChartObjAttributes.LineWidth = 1.0;

			ChartObjScale.SetCurrentAttributes(ChartObjAttributes);
			// frameRect is converted here before the null check below, so a null frameRect reaches
			// ConvertRect.
			Rectangle2D rr = ChartObjScale.ConvertRect(0, this.frameRect, PositionType);

			if (ChartObjAttributes.FillFlag == true)
			{
				ChartObjScale.DrawFillRectangle(g2, rr);
			}

			if (ChartObjAttributes.LineFlag == true && this.frameRect != null)
			{
				Box3d1(g2, rr, saveline * ResizeMultiplier, ChartObjAttributes.PrimaryColor);
			}
			LineWidth = saveline;
		} /* Draw */

		/**
		* Returns the smallest rectangle that contains this object.
		* @return the bounding box.
		*/
		public override Rectangle2D GetBoundingBox()
		{
			Rectangle2D predim = null;
			if (this.frameRect != null)
				predim = (Rectangle2D)this.frameRect.Clone();
			return predim;
		}

		/**
		* Sets the size of the frame.
		* @return a dimension containing the frame's current width and height
		*/
		public Dimension FrameSize
		{
			get
			{
				// This throws when frameRect is null, which the FrameRect setter allows.
				return new Dimension(this.frameRect.Width, this.frameRect.Height);
			}
			set
			{
				if (value != null)
				{
					this.frameRect.Width = value.Width;
					this.frameRect.Height = value.Height;
				}
			}
		}

		/**
		* Gets or sets the {@link Rectangle2D} which encloses the frame. The setter stores a copy.
		* @return the frame rectangle
		*/
		public Rectangle2D FrameRect
		{
			get
			{
				return frameRect;
			}
			set
			{
				if (value != null)
					this.frameRect = (Rectangle2D)value.Clone();
				else
					this.frameRect = value;
			}
		}

		/**
		* Returns a copy of the {@link Rectangle2D} inside boundary of the frame.
		* The inner frame rectangle is inset from the outer frame rectangle by the
		* amount of the <CODE>ChartAttribute</CODE> linewidth of the frame line.
		* @return an inner frame rectangle.
		*/
		public Rectangle2D InnerFrameRect
		{
			get
			{
				double linewidth;

				linewidth = LineWidth;
				// Inset by the line width on every side, so a width of 3 on a 100x50 frame gives
				// 94x44. There is no check for a negative size.
				Rectangle2D innerrect = new Rectangle2D(frameRect.GetX() + linewidth, frameRect.GetY() + linewidth, frameRect.GetWidth() - 2.0 * linewidth, frameRect.GetHeight() - 2.0 * linewidth);
				return innerrect;
			}
		}

		/**
		* Get the <CODE>ChartAttribute</CODE>'s light from argument representing which direction the artificial source of light is coming.
		* The default for the constructor is a source of light coming fropm the upper left corner.
		* @return lightmode
		*/
		public int LightMode
		{
			get
			{
				return lightMode;
			}
			set
			{
				lightMode = value;
			}
		}
		/**
		* Virtual method. Overrides {@link GraphObj#CheckIntersection }
		*/
		public override Boolean CheckIntersection(Point2D testpoint, NearestPointData np)
		{
			return DefaultCheckIntersection(testpoint, np);
		}
	}
}
