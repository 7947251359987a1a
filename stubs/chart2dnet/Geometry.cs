// Stand-in for the maker's chart library (com.ixnerel.chart2dnet), written from its callers in rtgraphnet.
// Geometry values: points, rectangles, sizes, arcs, hit-test results, tick marks.
using System;
using System.Drawing;

namespace com.ixnerel.chart2dnet
{
    /// <summary>
    /// Holds plain geometry values, mostly as public fields with getters. Rectangle2D stores a
    /// corner plus Width and Height and derives X2 and Y2 from them. Its Contains takes the min and
    /// max of each edge pair, so a rectangle with negative Width still tests its span. GetRectangle
    /// rounds each field on its own, so X 0.5 and Width 0.5 both give 0, since Math.Round rounds
    /// halves to even. Arc2D keeps a clone of the rectangle it is given and does not store the type
    /// argument.
    /// </summary>
    public class Point2D
    {
        public double X;
        public double Y;

        public Point2D() { }
        public Point2D(double x, double y) { X = x; Y = y; }

        public double GetX() { return X; }
        public double GetY() { return Y; }
        public void SetLocation(double x, double y) { X = x; Y = y; }
        public void SetLocation(Point2D p) { X = p.X; Y = p.Y; }
    }

    /// <summary>A rectangle given by its corner (X, Y) and its Width and Height.</summary>
    public class Rectangle2D
    {
        public double X;
        public double Y;
        public double Width;
        public double Height;

        public Rectangle2D() { }
        public Rectangle2D(double x, double y, double w, double h) { SetFrame(x, y, w, h); }
        public Rectangle2D(Rectangle r) { SetFrame(r.X, r.Y, r.Width, r.Height); }
        public Rectangle2D(RectangleF r) { SetFrame(r.X, r.Y, r.Width, r.Height); }
        public Rectangle2D(Rectangle2D r) { SetFrame(r); }

        public double GetX() { return X; }
        public double GetY() { return Y; }
        public double GetWidth() { return Width; }
        public double GetHeight() { return Height; }
        public double GetX1() { return X; }
        public double GetY1() { return Y; }
        public double GetX2() { return X + Width; }
        public double GetY2() { return Y + Height; }
        public void SetX2(double x2) { Width = x2 - X; }
        public void SetY2(double y2) { Height = y2 - Y; }

        public void SetFrame(double x, double y, double w, double h) { X = x; Y = y; Width = w; Height = h; }
        public void SetFrame(Rectangle2D r) { SetFrame(r.X, r.Y, r.Width, r.Height); }
        public void SetRect(double x, double y, double w, double h) { SetFrame(x, y, w, h); }

        public void SetFrameFromDiagonal(double x1, double y1, double x2, double y2)
        {
            SetFrame(Math.Min(x1, x2), Math.Min(y1, y2), Math.Abs(x2 - x1), Math.Abs(y2 - y1));
        }

        /// <summary>Makes Width and Height positive, moving the corner as needed.</summary>
        public void NormalizeHW()
        {
            if (Width < 0) { X += Width; Width = -Width; }
            if (Height < 0) { Y += Height; Height = -Height; }
        }

        public bool Contains(double x, double y)
        {
            return x >= Math.Min(X, X + Width) && x <= Math.Max(X, X + Width)
                && y >= Math.Min(Y, Y + Height) && y <= Math.Max(Y, Y + Height);
        }

        public Rectangle GetRectangle()
        {
            return new Rectangle((int)Math.Round(X), (int)Math.Round(Y), (int)Math.Round(Width), (int)Math.Round(Height));
        }

        internal RectangleF GetRectangleF() { return new RectangleF((float)X, (float)Y, (float)Width, (float)Height); }

        public object Clone() { return new Rectangle2D(X, Y, Width, Height); }
    }

    public class Dimension
    {
        public double Width;
        public double Height;

        public Dimension() { }
        public Dimension(double w, double h) { Width = w; Height = h; }
        public void SetSize(double w, double h) { Width = w; Height = h; }
    }

    /// <summary>An arc of the ellipse inside a rectangle; angles in degrees, counter-clockwise.</summary>
    public class Arc2D
    {
        public const int OPEN = 0;

        Rectangle2D frame = new Rectangle2D();
        public double StartAngle;
        public double ExtentAngle;

        public Arc2D() { }
        public Arc2D(Rectangle2D rect, double start, double extent, int type) { SetArc(rect, start, extent, type); }

        public void SetArc(Rectangle2D rect, double start, double extent, int type)
        {
            frame = (Rectangle2D)rect.Clone();
            StartAngle = start;
            ExtentAngle = extent;
        }

        public double GetX() { return frame.X; }
        public double GetY() { return frame.Y; }
        public double GetWidth() { return frame.Width; }
        public double GetHeight() { return frame.Height; }
        public Rectangle GetRectangle() { return frame.GetRectangle(); }
    }

    public class NearestPointData
    {
        public Point2D NearestPoint = new Point2D();
        public Point2D ActualPoint = new Point2D();
        public bool NearestPointValid;
        public int NearestPointIndex;
        public int NearestGroupIndex;
        public double NearestPointMinDistance;
    }

    /// <summary>One axis tick: its two ends in device units, its scale value and MINORTICK/MAJORTICK.</summary>
    public class TickMark
    {
        Point2D tickStart, tickStop;
        double tickValue;
        int tickType;

        public TickMark(Point2D start, Point2D stop, double value, int type)
        {
            tickStart = start; tickStop = stop; tickValue = value; tickType = type;
        }

        public Point2D GetTickStart() { return tickStart; }
        public Point2D GetTickStop() { return tickStop; }
        internal double GetTickValue() { return tickValue; }
        public int GetTickType() { return tickType; }
    }
}
