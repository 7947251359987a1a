using System;
using System.Collections;
using System.Drawing;
using com.ixnerel.chart2dnet;

namespace com.ixnerel.rtgraphnet {
/** @file RTMultiValueAnnunciator.cs
	@brief RTMultiValueAnnunciator
*/
/**
	@brief Display a multi-value annunciator panel. 
*/

public class RTMultiValueAnnunciator : RTMultiValueIndicator {
	int numberRows = 1;
	int numberColumns = 1;
	double cellRowMargin = .05;
	double cellColumnMargin = .05;
	// array of annunicator cells
	ArrayList annunCellList = new ArrayList(1);
	bool frame3DEnable = true;

	#region RTMultiValueAnnunciator - Constructors, Copy, ErrorCheck, InitDefaults

	/// <summary>
	///	Constructor
	/// </summary>
	public RTMultiValueAnnunciator() {
		InitDefaults();
		CreateMultiValueAnnunciator();
	}

	/// <summary>
	/// Constructor
	/// </summary>
	/// <param name="transform">Coordinate object</param>
	public RTMultiValueAnnunciator(PhysicalCoordinates transform) {
		InitDefaults();
		this.SetChartObjScale(transform);
		CreateMultiValueAnnunciator();
	}

	/// <summary>
	/// Constructor
	/// </summary>
	/// <param name="transform">Coordinate object</param>
	/// <param name="datasource">RTProcessVar datasources</param>
	/// <param name="attrib">ChartAttribute</param>
	public RTMultiValueAnnunciator(PhysicalCoordinates transform,RTProcessVar [] datasource,
																 ChartAttribute attrib) {
		InitDefaults();
		this.SetChartObjScale(transform);
		SetRTDataSource(datasource);
		InitSegmentAttributes(attrib, numChannels);

		// Widens the grid one column at a time until every channel has a cell, so the single
		// default row grows into a horizontal strip. Example: 5 channels give 1 row by 5 columns.
		// The body always runs once, but adds a column only while the grid is too small.
		do {
			if((numberRows * numberColumns) < numChannels){
				numberColumns++;
			}
		}  while ((numberRows * numberColumns) < numChannels);

		CreateMultiValueAnnunciator();
	}

	/// <summary>
	/// Constructor
	/// </summary>
	/// <param name="transform">Coordinate object</param>
	/// <param name="datasource">RTProcessVar datasources</param>
	/// <param name="attribs">ChartAttribute array</param>
	public RTMultiValueAnnunciator(PhysicalCoordinates transform,RTProcessVar [] datasource,
														 ChartAttribute [] attribs) {
		InitDefaults();
		this.SetChartObjScale(transform);
		SetRTDataSource(datasource);
		InitSegmentAttributes(attribs, numChannels);

		// Same column growth as the single-attribute constructor: rows stay at 1 and columns grow
		// until rows times columns covers numChannels.
		do {
			if((numberRows * numberColumns) < numChannels){
				numberColumns++;
			}
		}  while ((numberRows * numberColumns) < numChannels);

			CreateMultiValueAnnunciator();
	}

	/// <summary>
	/// Constructor
	/// </summary>
	/// <param name="transform">Coordinate object</param>
	/// <param name="datasource">RTProcessVar datasources</param>
	/// <param name="numcols">Number of columns in panel</param>
	/// <param name="numrows">Number of rows in panel</param>
	/// <param name="attribs">ChartAttribute array</param>
	public RTMultiValueAnnunciator(PhysicalCoordinates transform,RTProcessVar [] datasource,int numcols,int numrows,
																 ChartAttribute [] attribs) {
		InitDefaults();
		this.SetChartObjScale(transform);
		SetRTDataSource(datasource);
		InitSegmentAttributes(attribs, numChannels);
		// Explicit rows and columns are taken as given. If they hold fewer cells than channels,
		// the extra channels get no cell, because cell creation, drawing and hit-testing all stop
		// at rows times columns.
		numberColumns = numcols;
		numberRows = numrows;

		CreateMultiValueAnnunciator();
	}

	/// <summary>
	/// Constructor
	/// </summary>
	/// <param name="transform">Coordinate object</param>
	/// <param name="datasource">RTProcessVar datasources</param>
	/// <param name="numcols">Number of columns in panel</param>
	/// <param name="numrows">Number of rows int panel</param>
	/// <param name="attribs">ChartAttribute array</param>
	public RTMultiValueAnnunciator(PhysicalCoordinates transform,RTMultiProcessVar datasource,int numcols,int numrows,
																 ChartAttribute [] attribs) {
		InitDefaults();
		this.SetChartObjScale(transform);
		SetRTDataSource(datasource.GetProcessVarArray());
		InitSegmentAttributes(attribs, numChannels);
		numberColumns = numcols;
		numberRows = numrows;

		CreateMultiValueAnnunciator();
	}

	/// <summary>
	/// Sets the attributes for this object to those of the source object (copy all member fields from source to this). 
	/// </summary>
	/// <param name="source"> Annunciator source</param>
	///  <returns></returns>
	public void Copy(RTMultiValueAnnunciator source) {
		if (source != null) {
			// Only the grid size and margins are copied here. The cell list is not copied, and
			// Clone relies on the new object's own constructor having built it.
			base.Copy((RTMultiValueIndicator)source);
			numberRows = source.numberRows;
			numberColumns = source.numberColumns;
			cellRowMargin = source.cellRowMargin;
			cellColumnMargin = source.cellColumnMargin;
		}
	}

	/// <summary>
	/// Creates a copy of the RTMultiValueAnnunciator object. 
	/// </summary>
	/// <returns>Copy of the RTMultiValueAnnunciator object</returns>
	public override object Clone() {
		// The parameterless constructor builds cells for the default 1 by 1 grid before Copy
		// changes rows and columns, so the clone's cells may not match its copied grid until
		// CreateMultiValueAnnunciator runs again.
		RTMultiValueAnnunciator newObj = new RTMultiValueAnnunciator();			// create object
		newObj.Copy(this);						 // copy attributes to it
		return (newObj);						// return copy
	}

	/// <summary>
	/// Check for errors in this object.
	/// </summary>
	/// <param name="nerror"> Error to check for</param>
	///  <returns>1 if an error exists, 0 if no error exists</returns>
	public override int ErrorCheck(int nerror)
	{
		int nerrorval=0;
		nerrorval = base.ErrorCheck(nerror);

		return(nerrorval);
	}

	/// <summary>
	/// Sets member fields to default values.
	/// </summary>
	private void InitDefaults() {
		ChartObjType = 5370;
		ChartObjClipping = 2;

	}
	#endregion

	#region Attributes - NumberRows, NumberColumns, CellRowMargin, CellColumnMargin

	public int NumberRows {
		get { return(numberRows);}
		set { numberRows = value; }
	}
	public int NumberColumns {
		get { return(numberColumns);}
		set { numberColumns = value; }
	}
	public double CellRowMargin {
		get { return(cellRowMargin);}
		set { cellRowMargin = value; }
	}
	public double CellColumnMargin {
		get { return(cellColumnMargin);}
		set { cellColumnMargin = value; }
	}
	public bool Frame3DEnable {
		get { return (frame3DEnable);}
		set { frame3DEnable = value; }
	}

	/// <summary>
	 /// Gets the RTAnnunciator cell.
	/// </summary>
	/// <param name="value">index</param>
	/// <returns>RTAnnunciator</returns>
	public RTAnnunciator GetAnnunCell(int value) {
		RTAnnunciator temp = null;

		if((value >= 0)  && (value < annunCellList.Count))
			temp = (RTAnnunciator) annunCellList[value];
		return(temp);
	}
	#endregion

	#region Draw, CreateMultiValueAnnunciator, DrawRTMultiValueAnnunciator

	/// <summary>
	/// Calculate the data rectangle for cell i.
	/// </summary>
	/// <param name="i">cell index</param>
	/// <param name="cellwidth">width of cell</param>
	/// <param name="cellheight">height of cell</param>
	/// <returns></returns>
	private Rectangle2D CalcAnnunciatorRect(int i, double cellwidth, double cellheight) {
		Rectangle2D cellrect;
		double x1 = 0, y1 = 0;
		int row = 0, col = 0;
		// The total margin fraction is split by the column count. Example: margin .05 with 5
		// columns leaves .01 before each column and after the last.
		double xmarginx = cellColumnMargin / numberColumns;
		double xmarginy = cellRowMargin / numberRows;

		// Cells fill row by row: index 7 in a 5-column grid lands on row 1, column 2.
		row = i / numberColumns;
		col = i % numberColumns;
		x1 = xmarginx + (col * (cellwidth + xmarginx));
		y1 = xmarginy + (row * (cellheight + xmarginy));
		// Rows are counted from the top, but normalized y grows upward, so the row offset is
		// flipped and the cell height subtracted to get the lower edge.
		y1 = 1.0 - y1 - cellheight;
		cellrect = new Rectangle2D(x1, y1, cellwidth, cellheight);
		return (cellrect);
	}

	/// <summary>
	/// Draws annunciator cells. 
	/// </summary>
	/// <param name="g2">System.Drawing.Graphics object</param>
	private void DrawRTMultiValueAnnunciator(System.Drawing.Graphics g2,System.Drawing.Drawing2D.GraphicsPath path) {
		// Only as many cells as both channels and grid slots allow are drawn, matching the count
		// built by CreateMultiValueAnnunciator. A grid enlarged after construction still draws
		// only the cells already built, because the count is also limited to the list size.
		int nchannels = Math.Min(Math.Min(numChannels, (numberRows * numberColumns)), annunCellList.Count);
		double xmarginx = cellColumnMargin / numberColumns;
		double xmarginy = cellRowMargin / numberRows;
		Rectangle2D cellrect = new Rectangle2D(0, 0, 1.0, 1.0);

		// Width shares what is left after the leading margin among the columns, less one margin
		// each. Example: 5 columns with margin .05 gives (1 - .01) / 5 - .01 = .188.
		double xwidth = ((1.0 - (double)xmarginx) / (double)numberColumns) - xmarginx;
		double yheight = ((1.0 - (double)xmarginy) / (double)numberRows) - xmarginy;

		for(int i = 0; i < nchannels; i++) {
			cellrect = CalcAnnunciatorRect(i, xwidth, yheight);
			RTAnnunciator temp = (RTAnnunciator) annunCellList[i];
			// Layout, panel meters, frame style and resize factor are reapplied on every draw, so
			// property changes made after construction reach the existing cells.
			temp.AnnunciatorRect = cellrect;
			// Each cell gets its own shallow copy of the panel meter list, so adding or removing
			// meters in one cell leaves the panel's list unchanged.
			temp.PanelMeterList = (ArrayList) PanelMeterList.Clone();
			temp.Frame3DEnable = frame3DEnable;
			temp.SetResizeMultiplier(ResizeMultiplier);
			temp.Draw(g2);
		}
	}

	/// <summary>
	/// Fills arraylist with copies of all the RTAnnunciator objects that make up the annunciator.
	/// </summary>
	public void CreateMultiValueAnnunciator() {
		RTProcessVar pv = null;
		int nchannels = Math.Min(numChannels, (numberRows * numberColumns));
		double xmarginx = cellColumnMargin / numberColumns;
		double xmarginy = cellRowMargin / numberRows;
		double xwidth = ((1.0 - (double)xmarginx) / (double)numberColumns) - xmarginx;
		double yheight = ((1.0 - (double)xmarginy) / (double)numberRows) - xmarginy;
		RTAnnunciator annun;
		Rectangle2D cellrect = new Rectangle2D(0, 0, 1.0, 1.0);

		// Rebuilding discards all existing cells, so any per-cell settings made through
		// GetAnnunCell are lost.
		annunCellList.Clear();
		for(int i = 0; i < nchannels; i++) {
			pv = GetRTProcessVar(i);
			cellrect = CalcAnnunciatorRect(i, xwidth, yheight);
			// Cell i is bound to process variable i and segment attribute i, so channel order sets
			// grid position.
			annun = new RTAnnunciator(ChartObjScale, pv, cellrect, GetSegmentAttributes(i));
			annun.PanelMeterList = (ArrayList) PanelMeterList.Clone();
			annun.Frame3DEnable = frame3DEnable;
			annunCellList.Add(annun);
		}
	}
	
	/// <summary>
	/// Draws this object to the System.Drawing.Graphics object g2. 
	/// </summary>
	/// <param name="g2">System.Drawing.Graphics object</param>
	public override void Draw(System.Drawing.Graphics g2) {
		if(GetChartObjEnable() !=  1)
			return;

		// A nonzero error result suppresses drawing entirely.
		if(ErrorCheck(0) != 0)
			return;

		// PrePlot runs before the cells are drawn, using this panel's scale.
		PrePlot(g2);
		DrawRTMultiValueAnnunciator(g2,ThePath);
	}
	#endregion

	#region CheckIntersection, CalcNearestPoint

	/// <summary>
	/// Checks if a test point is within range of this object. 
	/// </summary>
	/// <param name="testpoint">Point2D test point</param>
	///  <param name="nmode">search mode</param>
	/// <param name="nearestpoint">NearestPointData object to hold search results</param>
	///  <returns>true if the testpoint is within range of this object</returns>
	public override bool CalcNearestPoint(Point2D testpoint, int nmode, NearestPointData nearestpoint) {
		bool found = false;
		NearestPointData np = nearestpoint != null ? nearestpoint : new NearestPointData();

		if(CheckIntersection(testpoint, np))			// check for intersection
			found = true;
		return(found);
	}

	public override bool CheckIntersection(Point2D testpoint, NearestPointData np) {
		bool isIntersect = false;

		int nchannels = Math.Min(Math.Min(numChannels, (numberRows * numberColumns)), annunCellList.Count);
		// The first cell that contains the point wins, and its index is stored as
		// NearestGroupIndex. When nothing matches, np is left without a group index.
		for(int i = 0; i < nchannels; i++) {
			RTAnnunciator temp = (RTAnnunciator) annunCellList[i];
			isIntersect = temp.CheckIntersection(testpoint, np);
			if(isIntersect) {
				np.NearestGroupIndex = i;
				break;
			}
		}
		return(isIntersect);
	}
	#endregion
}
}
