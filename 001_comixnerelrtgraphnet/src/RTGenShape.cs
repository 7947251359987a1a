using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using com.ixnerel.chart2dnet;

namespace com.ixnerel.rtgraphnet
{
	/// <summary>
	/// A filled shape in meter coordinates, such as the face of a dial or a clock: an ellipse
	/// (shape type 3) or a rectangle (any other type), turned by a rotation in degrees.
	/// </summary>
	public class RTGenShape : GraphObj
	{
		internal Rectangle2D shapeRect = new Rectangle2D(-1, -1, 2, 2);
		internal double rotation = 0.0;
		internal int shapeType = 3;

		public RTGenShape()
		{
		}

		/// <param name="transform">The meter coordinates the shape is drawn in.</param>
		/// <param name="rect">The rectangle bounding the shape.</param>
		/// <param name="rotation">Rotation about the centre, counter-clockwise in degrees.</param>
		/// <param name="shapetype">3 for an ellipse, any other value for a rectangle.</param>
		/// <param name="positiontype">Coordinate system of rect.</param>
		public RTGenShape(RTMeterCoordinates transform, Rectangle2D rect, double rotation, int shapetype, int positiontype)
		{
			SetChartObjScale(transform);
			shapeRect = rect;
			this.rotation = rotation;
			shapeType = shapetype;
			PositionType = positiontype;
		}

		public void Copy(RTGenShape source)
		{
			if (source == null)
				return;
			base.Copy(source);
			shapeRect = (Rectangle2D)source.shapeRect.Clone();
			rotation = source.rotation;
			shapeType = source.shapeType;
		}

		public override Object Clone()
		{
			RTGenShape retval = new RTGenShape();
			retval.Copy(this);
			return retval;
		}

		public override void Draw(Graphics g2)
		{
			if (GetChartObjEnable() != GraphObj.ENABLED)
				return;
			if (ErrorCheck(GraphObj.DO_ERROR_EXIT) != 0)
				return;
			PrePlot(g2);
			// The half sizes go through ConvertRadius like the meter's alarm arcs, so a square
			// rectangle gives a round face whatever the shape of the control.
			PolarCoordinates frame = (PolarCoordinates)ChartObjScale;
			Point2D centre = frame.ConvertCoord(0, new Point2D(shapeRect.GetX() + shapeRect.GetWidth() / 2, shapeRect.GetY() + shapeRect.GetHeight() / 2), PositionType);
			float rx = (float)frame.ConvertRadius(0, shapeRect.GetWidth() / 2, PositionType);
			float ry = (float)frame.ConvertRadius(0, shapeRect.GetHeight() / 2, PositionType);
			RectangleF r = new RectangleF((float)centre.GetX() - rx, (float)centre.GetY() - ry, 2 * rx, 2 * ry);
			if (shapeType == 3)
				ThePath.AddEllipse(r);
			else
				ThePath.AddRectangle(r);
			Matrix turn = new Matrix();
			turn.RotateAt(-(float)rotation, new PointF((float)centre.GetX(), (float)centre.GetY()));
			ThePath.Transform(turn);
			ChartObjScale.SetCurrentAttributes(ChartObjAttributes);
			ChartObjScale.DrawFillPath(g2, ThePath);
			ThePath.Reset();
		}

		/// <summary>
		/// The rectangle bounding the shape, in the shape's coordinate system.
		/// </summary>
		public Rectangle2D ShapeRect
		{
			get { return shapeRect; }
			set { shapeRect = value; }
		}

		public Color FillColor
		{
			get { return ChartObjAttributes.FillColor; }
			set { ChartObjAttributes.FillColor = value; }
		}
	}
}
