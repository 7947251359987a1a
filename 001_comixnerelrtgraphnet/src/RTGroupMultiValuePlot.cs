/*
 * Draws a group of real-time process variables through a GroupPlot template, then labels each
 * channel in its own frame. On each Draw the group dataset is rebuilt from the data source and
 * handed to the template, which renders it. An end-of-line marker can then be placed at the last
 * point of one chosen group, and the plot area is split into one frame per channel for the
 * indicator strings. The field groupdataset is shared by the update step, the marker getters and
 * GetDataset, so those read whatever the most recent Draw produced. The template must be set
 * before drawing, and it also answers nearest-point and intersection queries.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using com.ixnerel.chart2dnet;

namespace com.ixnerel.rtgraphnet
{
    public class RTGroupMultiValuePlot : RTMultiValueIndicator
    {
        /// <summary>
        /// Does the actual plotting and hit testing; the constructors that take it give it this
        /// object's scale so both use the same coordinates.
        /// </summary>
        internal GroupPlot plotTemplate;
        /// <summary>
        /// Starts as an empty dataset and is replaced by the data source's group dataset on every
        /// Draw.
        /// </summary>
        private GroupDataset groupdataset = new GroupDataset();
        /// <summary>
        /// OFF means no marker; any other value is passed to DrawEndOfPlotLine as the marker to
        /// draw.
        /// </summary>
        internal int endOfPlotLineMarker = ChartConstants.OFF;
        /// <summary>
        /// Selects which group row of the dataset supplies the marker's y value.
        /// </summary>
        internal int markerGroupNumber = 0;

        private void InitDefaults()
        {
            ChartObjType = 5370;
            ChartObjClipping = 2;
        }

        /// <summary>
        /// A null template sets 2050 before the base checks run; the code is then passed to
        /// base.ErrorCheck, and its result is what the caller gets.
        /// </summary>
        public override int ErrorCheck(int nerror)
        {
            int errorval = ChartConstants.NOERROR;

            if (nerror == ChartConstants.NOERROR)
            {
                if (plotTemplate == null)
                    nerror = 2050;
            }

            errorval = base.ErrorCheck(nerror);

            return (errorval);
        }

        public RTGroupMultiValuePlot()
        {
            InitDefaults();
        }

        /// <summary>
        /// Only the template is copied on top of the base fields, and it is shared rather than
        /// cloned. The marker settings of this object keep their current values.
        /// </summary>
        public void Copy(RTGroupMultiValuePlot source)
        {
            if (source != null)
            {
                base.Copy(source);
                plotTemplate = source.plotTemplate;
            }
        }

        /// <summary>
        /// The clone shares the original's template object, so changing the template's settings
        /// affects both.
        /// </summary>
        public override Object Clone()
        {
            RTGroupMultiValuePlot newobj = new RTGroupMultiValuePlot();
            newobj.Copy(this);
            return (newobj);
        }

        public RTGroupMultiValuePlot(PhysicalCoordinates transform)
        {
            InitDefaults();
            SetChartObjScale(transform);
        }

        /// <summary>
        /// plottemplate must not be null, because its scale is set here.
        /// </summary>
        public RTGroupMultiValuePlot(PhysicalCoordinates transform, GroupPlot plottemplate, RTProcessVar[] datasource)
        {
            InitDefaults();
            SetChartObjScale(transform);
            plotTemplate = plottemplate;
            SetRTDataSource(datasource);
            plotTemplate.SetChartObjScale(transform);
        }


        /// <summary>
        /// The multi-variable source is reduced to its array of process variables, so this behaves
        /// like the array constructor.
        /// </summary>
        public RTGroupMultiValuePlot(PhysicalCoordinates transform, GroupPlot plottemplate, RTMultiProcessVar datasource)
        {
            InitDefaults();
            SetChartObjScale(transform);
            plotTemplate = plottemplate;
            SetRTDataSource(datasource.GetProcessVarArray());
            plotTemplate.SetChartObjScale(transform);
        }

        /// <summary>
        /// GetRTProcessVar runs before rtDataSource is read. The fresh group dataset then replaces
        /// both the local copy and the template's dataset, so the template always draws the latest
        /// data.
        /// </summary>
        private void UpdateGroupDataset()
        {
            GetRTProcessVar();
            groupdataset = rtDataSource.GetGroupDataset();
            plotTemplate.SetDataset(groupdataset);
        }

        /// <summary>
        /// Uses the x value of the last point, at index NumberDatapoints - 1. A null dataset gives
        /// 0.
        /// </summary>
        private double GetMarkerXValue()
        {
            double xval = 0;
            if (groupdataset != null)
            {
                xval = groupdataset.GetXDataValue(groupdataset.NumberDatapoints - 1);
            }
            return (xval);
        }

        /// <summary>
        /// Reads row markerGroupNumber at the same last index as the x value, so the marker sits at
        /// the end of that group's line.
        /// </summary>
        private double GetMarkerYValue()
        {
            double yval = 0;
            if (groupdataset != null)
            {
                yval = groupdataset.GetYDataValue(markerGroupNumber, groupdataset.NumberDatapoints - 1);
            }
            return (yval);
        }

        /// <summary>
        /// Drawing stops silently when the object is disabled or ErrorCheck fails. The order
        /// matters: the data is refreshed before the template draws, and the marker and strings
        /// come after, so they appear on top of the plot.
        /// </summary>
        public override void Draw(Graphics g2)
        {
            double devsx, devsy;

            double barspread;
            double barwidth;

            if (GetChartObjEnable() != (int)ChartConstants.ON)
                return;

            if (ErrorCheck(ChartConstants.NOERROR) != ChartConstants.NOERROR)
                return;

            PrePlot(g2);
            UpdateGroupDataset();
            plotTemplate.Draw(g2);
            if (endOfPlotLineMarker != ChartConstants.OFF)
            {
                DrawEndOfPlotLine(g2, ThePath, GetMarkerXValue(), GetMarkerYValue(), endOfPlotLineMarker);
            }

            // fexlibility so that channels can be horizontal or vertical
            double swidth = ChartObjScale.ScaleStopX - ChartObjScale.ScaleStartX;
            // Span sizes are in scale units. With numChannels of 0 the divisions below give
            // infinity, but the loop then never runs, so nothing is labeled.
            double sheight = ChartObjScale.ScaleStopY - ChartObjScale.ScaleStartY;
            Rectangle2D barframe = new Rectangle2D();

            // With BarOrient 1, channels sit side by side along x and each takes the full height.
            // For example, x from 0 to 10 with 4 channels gives frames 2.5 wide starting at 0,
            // 2.5, 5 and 7.5. Otherwise channels are stacked along y, each taking the full width.
            if (BarOrient == 1)
            {
                barwidth = swidth / numChannels;
                barspread = sheight;
            }
            else
            {
                barwidth = swidth;
                barspread = sheight / numChannels;
            }

            // one group column per line
            for (int ncount = 0; ncount < numChannels; ncount++)
            {
                GetCurrentProcessValue(ncount);

                if (BarOrient == 1)
                {
                    // Every column's frame is anchored at ScaleStopY, and only x advances.
                    devsx = ChartObjScale.ScaleStartX + ncount * barwidth;
                    devsy = ChartObjScale.ScaleStopY;
                }
                else
                {
                    // Stacked frames start at ScaleStartX and move up from ScaleStartY by one band
                    // per channel.
                    devsy = ChartObjScale.ScaleStartY + ncount * barspread;
                    devsx = ChartObjScale.ScaleStartX;
                }
                barframe.SetFrame(devsx, devsy, barwidth, barspread);
                DrawRTIndicatorStrings(g2, ncount, barframe);

            }
        }

        /// <summary>
        /// Returns the dataset from the last Draw, or the empty initial one if Draw has not run
        /// yet.
        /// </summary>
        public override ChartDataset GetDataset()
        {
            ChartDataset dataset = groupdataset;
            return (dataset);
        }

        /// <summary>
        /// Delegating to the template means the result is measured against the data it drew in the
        /// last Draw.
        /// </summary>
        public override bool CalcNearestPoint(Point2D testpoint,int nmode, NearestPointData nearestpoint)
        {
            // get the nearest pooint for this plotted line
            return(plotTemplate.CalcNearestPoint(testpoint,nmode,nearestpoint));
        }

        public override bool CheckIntersection(Point2D testpoint,NearestPointData np)
        {
            // Check is graphocal data point instersects with test point
            return(plotTemplate.CheckIntersection(testpoint,np));
        }

        public GroupPlot PlotTemplate
        {
            get { return plotTemplate; }
            // A null assignment is ignored and the previous template is kept.
            set { if (value != null) plotTemplate = value; }
        }

        public int MarkerGroupNumber
        {
            get { return markerGroupNumber; }
            set { markerGroupNumber = value; }
        }

        public int EndOfPlotLineMarker
        {
            get { return endOfPlotLineMarker; }
            set { endOfPlotLineMarker = value;  }
        }
    }
}
