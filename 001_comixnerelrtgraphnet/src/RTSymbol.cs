using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using com.ixnerel.chart2dnet;
namespace com.ixnerel.rtgraphnet {
/// <summary>
/// RTSymbol class.
/// </summary>
public class RTSymbol : GraphObj {

    internal int symbolNumber;
    internal GraphicsPath symbolShape;

    #region "Constructors and Cloner"
    private void InitDefaults() {
        ChartObjType = ChartConst.RT_SYMBOL;
        ChartObjClipping= ChartConst.CLIP_SCALE;
        MoveableType=ChartConst.MOVABLE_UNATTACHABLE;
    }
    public override int ErrorCheck(int nerror) {
        int l_nerror=0;
        l_nerror=base.ErrorCheck(nerror);
        return l_nerror;
    }

    public void Copy(RTSymbol source) {
        if(source==null) return;
        base.Copy((GraphObj)source);
        this.symbolNumber=source.symbolNumber;
        this.maxSymbolNum=source.maxSymbolNum;
        // The shape is rebuilt from the number rather than shared with the source, so the copy
        // owns its own path. A user-defined shape is cloned from the source instead.
        this.symbolShape=(this.symbolNumber==ChartConst.SYMBOL_USERDEF && source.symbolShape!=null) ?
            (GraphicsPath)source.symbolShape.Clone() : CalcSymbolShape(this.symbolNumber);
    }

    public override Object Clone() {
        RTSymbol l_copy=new RTSymbol();
        l_copy.Copy(this);
        return (Object)l_copy;
    }

    internal int maxSymbolNum = 12;

    // Default constructor.
    public RTSymbol()  { 
        InitDefaults();
    }

    // Overloaded constructor 
    public RTSymbol(PhysicalCoordinates transform, int nsymbol, ChartAttribute attrib) {
        // This constructor and the two that follow do not call InitDefaults, so the object type,
        // clipping and move mode come from the base class unless InitChartSymbol is called later.
        SetChartObjScale(transform);
        // InitChartSymbol runs InitDefaults as well, so this path gets the same defaults as the
        // default constructor.
        InitChartSymbol(nsymbol,attrib);
    }
    public RTSymbol(PhysicalCoordinates transform, GraphicsPath symbolshape, ChartAttribute attrib) {
        SetChartObjScale(transform);
        // The shape is stored without a symbol number, so symbolNumber keeps its default. Draw
        // then skips the symbol unless that default differs from SYMBOL_NONE.
        symbolShape=symbolshape;
        ChartObjAttributes = attrib;
        }
    public RTSymbol(PhysicalCoordinates transform) {
        SetChartObjScale(transform);
    }

    #endregion

    /// <summary>
    /// Initializes symbol to show.
    /// Sets up default marker plotting attributes, using the color specified by the ChartAttribute parameter
	/// </summary>
	/// <param name="nsymbol">Chart symbol number</param>
	/// <param name="attrib">Chart attribute object</param>
    public void InitChartSymbol(int nsymbol, ChartAttribute attrib) {
        // Defaults are applied before the shape and attributes are set, so a symbol created
        // without them is set up the same way as a new one.
        InitDefaults();
        this.symbolNumber=nsymbol;
        this.symbolShape=CalcSymbolShape(this.symbolNumber);
        ChartObjAttributes=attrib;
    }
    /// <summary>
    /// Throws if no attributes have been assigned, as after the default constructor or the
    /// transform-only constructor.
    /// </summary>
    public  void SetSymbolSize(double size) { ChartObjAttributes.SetSymbolSize(size);}
    public  double GetSymbolSize() { return ChartObjAttributes.GetSymbolSize();}

    //Draws the marker symbol
    private void DrawSymbol(Graphics g2) {
        Point2D p0 = ChartObjScale.ConvertCoord(0, GetLocation(), PositionType);
        // The symbol size times the resize multiplier is the pixel length of one local shape unit,
        // so a symbol size of zero collapses the marker to a point.
        double l_scalefac = ChartObjAttributes.GetSymbolSize()*this.ResizeMultiplier;
        // Matrix operations prepend by default, so a shape point is scaled first and then
        // translated: with size 8, multiplier 1 and location (100,50), the local point (-1,0.75)
        // maps to (92,56).
        Matrix l_matrix=new Matrix();
        l_matrix.Translate((float)p0.GetX(),(float)p0.GetY());
        l_matrix.Scale((float)l_scalefac,(float)l_scalefac);
        // The stored shape is cloned before transforming because GraphicsPath.Transform changes
        // the path in place; transforming symbolShape itself would compound the translate and
        // scale on every redraw.
        GraphicsPath l_symbolshape=(GraphicsPath)this.symbolShape.Clone();
        l_symbolshape.Transform(l_matrix);
        ((UserCoordinates)ChartObjScale).SetCurrentAttributes(ChartObjAttributes);
        // The box is reset again so it holds only this symbol's transformed outline, which the hit
        // test relies on.
        BoundingBox.Reset();
        ThePath.AddPath(l_symbolshape,false);
        BoundingBox.AddPath(l_symbolshape,false);
        ((UserCoordinates)ChartObjScale).DrawFillPath(g2,ThePath);	
    }
    /// <summary>
    /// Gets the symbolNumber symbol number associated with the RTSymbol.
    /// </summary>
    /// <returns>Symbol number.</returns>
    public int GetSymbolNumber() { return this.symbolNumber;}
	/// <summary>
	/// Sets the symbol number of the RTSymbol.
	/// </summary>
	/// <param name="symbol">Symbol number</param>
    public void SetSymbolNumber(int symbol) { 
        this.symbolNumber=symbol;
        this.symbolShape=CalcSymbolShape(this.symbolNumber);
    }

	/// <summary>
	/// Returns the shape of the symbol in local coordinates, where 1.0 unit is equal to one marker scale factor.
	/// </summary>
	/// <returns>GraphicsPath, in local coordinates, is the shape of symbol.</returns>
    public GraphicsPath GetSymbolShape() { return this.symbolShape;}
	/// <summary>
	/// Sets the shape of the symbol in local coordinates.
	/// 1.0 unit is equal to one marker scale factor.
	/// </summary>
	/// <param name="shape">GraphicsPath of symbol</param>
    public void SetSymbolShape(GraphicsPath shape) { 
        this.symbolShape=shape;
        // Marks the shape as user-defined so Draw does not treat it as SYMBOL_NONE. A later
        // SetSymbolNumber or SymbolNumber set replaces this shape with a built-in one.
        this.symbolNumber=ChartConst.SYMBOL_USERDEF;
    }

	/// <summary>
	/// Draw the marker chart object.
	/// </summary>  
	/// <param name="g2">Graphics context</param>
    public override void Draw(Graphics g2) {
        int l_nerror;
        if(GetChartObjEnable()!=ChartConst.ENABLE_ON) return;
        if((l_nerror=this.ErrorCheck(0))!=0) return;
        // SYMBOL_NONE is skipped here because CalcSymbolShape returns null for it, and DrawSymbol
        // would fail cloning a null shape. Unknown numbers also give a null shape and are
        // skipped as well.
        if(this.symbolNumber!=ChartConst.SYMBOL_NONE && this.symbolShape!=null) {
            PrePlot(g2); // absorb some common setup opertions
            BoundingBox.Reset();
            DrawSymbol(g2);
            // ThePath is dropped after each draw so the next PrePlot starts from an empty path
            // instead of adding to the old one.
            ThePath=null;
        }
    }

    #region "Built-in Symbols"

    /// <summary>
    /// Right triangle with its apex at the origin and the body to the left and below (+y is down in
    /// device space). The high alarm version mirrors it upward.
    /// </summary>
    private GraphicsPath GetRTLeftLowAlarmSymbol() {
        GraphicsPath l_symbolshape=new GraphicsPath();
        l_symbolshape.AddLine(0f,0f,-1f,0f);
        l_symbolshape.AddLine(-1f,0f,-1f,1f);
        l_symbolshape.CloseFigure();
        return l_symbolshape;
    }

    private GraphicsPath GetRTLeftHighAlarmSymbol() {
        GraphicsPath l_symbolshape=new GraphicsPath();
        l_symbolshape.AddLine(0f,0f,-1f,0f);
        l_symbolshape.AddLine(-1f,0f,-1f,-1f);
        l_symbolshape.CloseFigure();
        return l_symbolshape;
    }

    /// <summary>
    /// Arrow pointing right at the origin, 1 unit long and 1.5 units tall, so it can mark a value
    /// on a left axis.
    /// </summary>
    private GraphicsPath GetRTLeftSetpointSymbol() {
        GraphicsPath l_symbolshape=new GraphicsPath();
        l_symbolshape.AddLine(0f,0f,-1f,0.75f);
        l_symbolshape.AddLine(-1f,0.75f,-1f,-0.75f);
        l_symbolshape.CloseFigure();
        return l_symbolshape;
    }

    /// <summary>
    /// Pointer tip at the origin with a 3-unit bar behind it to the left, 2 units tall in total.
    /// </summary>
    private GraphicsPath GetRTVerticalLeftTrackBarSymbol() {
        GraphicsPath l_symbolshape=new GraphicsPath();
        l_symbolshape.AddLine(0f,0f,-1f,1f);
        l_symbolshape.AddLine(-1f,1f,-4f,1f);
        l_symbolshape.AddLine(-4f,1f,-4f,-1f);
        l_symbolshape.AddLine(-4f,-1f,-1f,-1f);
        l_symbolshape.CloseFigure();
        return l_symbolshape;
    }

    private GraphicsPath GetRTHorizontalDownTrackBarSymbol() {
        GraphicsPath l_symbolshape=new GraphicsPath();
        l_symbolshape.AddLine(0f,0f,-1f,-1f);
        l_symbolshape.AddLine(-1f,-1f,-1f,-4f);
        l_symbolshape.AddLine(-1f,-4f,1f,-4f);
        l_symbolshape.AddLine(1f,-4f,1f,-1f);
        l_symbolshape.CloseFigure();
        return l_symbolshape;
    }

    /// <summary>
    /// Centered 4 by 2 rectangle, so unlike the other symbols it is placed by its middle rather
    /// than by a tip.
    /// </summary>
    private GraphicsPath GetRTVerticalCenterTrackBarSymbol() {
        GraphicsPath l_symbolshape=new GraphicsPath();
        l_symbolshape.AddLine(-2f,-1f,2f,-1f);
        l_symbolshape.AddLine(2f,-1f,2f,1f);
        l_symbolshape.AddLine(2f,1f,-2f,1f);
        l_symbolshape.CloseFigure();
        return l_symbolshape;
    }

    private GraphicsPath GetRTHorizontalCenterTrackBarSymbol() {
        GraphicsPath l_symbolshape=new GraphicsPath();
        l_symbolshape.AddLine(-1f,-2f,1f,-2f);
        l_symbolshape.AddLine(1f,-2f,1f,2f);
        l_symbolshape.AddLine(1f,2f,-1f,2f);
        l_symbolshape.CloseFigure();
        return l_symbolshape;
    }

    private GraphicsPath GetRTRightLowAlarmSymbol() {
        GraphicsPath l_symbolshape=new GraphicsPath();
        l_symbolshape.AddLine(0f,0f,1f,0f);
        l_symbolshape.AddLine(1f,0f,1f,1f);
        l_symbolshape.CloseFigure();
        return l_symbolshape;
    }
    private GraphicsPath GetRTRightHighAlarmSymbol() {
        GraphicsPath l_symbolshape=new GraphicsPath();
        l_symbolshape.AddLine(0f,0f,1f,0f);
        l_symbolshape.AddLine(1f,0f,1f,-1f);
        l_symbolshape.CloseFigure();
        return l_symbolshape;
    }

    private GraphicsPath GetRTRightSetpointSymbol() {
        GraphicsPath l_symbolshape=new GraphicsPath();
        l_symbolshape.AddLine(0f,0f,1f,0.75f);
        l_symbolshape.AddLine(1f,0.75f,1f,-0.75f);
        l_symbolshape.CloseFigure();
        return l_symbolshape;
    }

    private GraphicsPath GetRTBottomLowAlarmSymbol() {
        GraphicsPath l_symbolshape=new GraphicsPath();
        l_symbolshape.AddLine(0f,0f,0f,1f);
        l_symbolshape.AddLine(0f,1f,-1f,1f);
        l_symbolshape.CloseFigure();
        return l_symbolshape;
    }
    private GraphicsPath GetRTBottomHighAlarmSymbol() {
        GraphicsPath l_symbolshape=new GraphicsPath();
        l_symbolshape.AddLine(0f,0f,0f,1f);
        l_symbolshape.AddLine(0f,1f,1f,1f);
        l_symbolshape.CloseFigure();
        return l_symbolshape;
    }

    private GraphicsPath GetRTBottomSetpointSymbol() {
        GraphicsPath l_symbolshape=new GraphicsPath();
        l_symbolshape.AddLine(0f,0f,0.75f,1f);
        l_symbolshape.AddLine(0.75f,1f,-0.75f,1f);
        l_symbolshape.CloseFigure();
        return l_symbolshape;
    }

    private GraphicsPath GetRTTopLowAlarmSymbol() {
        GraphicsPath l_symbolshape=new GraphicsPath();
        l_symbolshape.AddLine(0f,0f,0f,-1f);
        l_symbolshape.AddLine(0f,-1f,-1f,-1f);
        l_symbolshape.CloseFigure();
        return l_symbolshape;
    }
    private GraphicsPath GetRTTopHighAlarmSymbol() {
        GraphicsPath l_symbolshape=new GraphicsPath();
        l_symbolshape.AddLine(0f,0f,0f,-1f);
        l_symbolshape.AddLine(0f,-1f,1f,-1f);
        l_symbolshape.CloseFigure();
        return l_symbolshape;
    }
    private GraphicsPath GetRTTopSetpointSymbol() {
        GraphicsPath l_symbolshape=new GraphicsPath();
        l_symbolshape.AddLine(0f,0f,0.75f,-1f);
        l_symbolshape.AddLine(0.75f,-1f,-0.75f,-1f);
        l_symbolshape.CloseFigure();
        return l_symbolshape;
    }

    /// <summary>
    /// Returns a new path on each call, or null for SYMBOL_NONE and for any number not listed, so
    /// callers must handle null.
    /// </summary>
    public GraphicsPath CalcSymbolShape(int nsymbol) {
        GraphicsPath l_symbolshape;
        switch(nsymbol) {
            case ChartConst.SYMBOL_NONE:
                l_symbolshape=null; // return null pointer
                break;
            case RTConst.SYMBOL_RT_LEFT_LO_ALARM:
                l_symbolshape=GetRTLeftLowAlarmSymbol();
                break;
            case RTConst.SYMBOL_RT_LEFT_SETPOINT:
                l_symbolshape=GetRTLeftSetpointSymbol();
                break;
            case RTConst.SYMBOL_RT_LEFT_HI_ALARM:
                l_symbolshape=GetRTLeftHighAlarmSymbol();
                break;
            case RTConst.SYMBOL_RT_RIGHT_LO_ALARM:
                l_symbolshape=GetRTRightLowAlarmSymbol();
                break;
            case RTConst.SYMBOL_RT_RIGHT_SETPOINT:
                l_symbolshape=GetRTRightSetpointSymbol();
                break;
            case RTConst.SYMBOL_RT_RIGHT_HI_ALARM:
                l_symbolshape=GetRTRightHighAlarmSymbol();
                break;

            case RTConst.SYMBOL_RT_TOP_LO_ALARM:
                l_symbolshape=GetRTTopLowAlarmSymbol();
                break;
            case RTConst.SYMBOL_RT_TOP_SETPOINT:
                l_symbolshape=GetRTTopSetpointSymbol();
                break;
            case RTConst.SYMBOL_RT_TOP_HI_ALARM:
                l_symbolshape=GetRTTopHighAlarmSymbol();
                break;
            case RTConst.SYMBOL_RT_BOTTOM_LO_ALARM:
                l_symbolshape=GetRTBottomLowAlarmSymbol();
                break;
            case RTConst.SYMBOL_RT_BOTTOM_SETPOINT:
                l_symbolshape=GetRTBottomSetpointSymbol();
                break;
            case RTConst.SYMBOL_RT_BOTTOM_HI_ALARM:
                l_symbolshape=GetRTBottomHighAlarmSymbol();
                break;
            case RTConst.SYMBOL_RT_VERTICAL_LEFT_TRACKBAR:
                l_symbolshape=GetRTVerticalLeftTrackBarSymbol();
                break;
            case RTConst.SYMBOL_RT_HORIZONTAL_DOWN_TRACKBAR:
                l_symbolshape=GetRTHorizontalDownTrackBarSymbol();
                break;
            case RTConst.SYMBOL_RT_VERTICAL_CENTER_TRACKBAR:
                l_symbolshape=GetRTVerticalCenterTrackBarSymbol();
                break;
            case RTConst.SYMBOL_RT_HORIZONTAL_CENTER_TRACKBAR:
                l_symbolshape=GetRTHorizontalCenterTrackBarSymbol();
                break;
            default:
                l_symbolshape=null; // return null pointer
                break;
        }
        return l_symbolshape;
    }

    #endregion

		/// <summary>
		/// Chart object check intersection with point function.
		/// <b>Only call CheckIntersection in response to a mouse message</b>.
		/// Checks to see whether the mouse pointer is pointing at
		/// an portion of the chartobject that has mouse detection enabled.
		/// The 'point' parameter is the location of the mouse pointer.
		/// The function sets status true if mouse pointing at the 
		/// object that can return a response to the <b>Mouse_Event</b> function.
		/// </summary>
		/// <param name="testpoint">Point in physical pixels from mouse message</param>
		/// <param name="np">Nearest point data structure</param>
		/// <returns>True if a section of chart is within the nearness parameter, false otherwise.</returns>
    public override bool CheckIntersection(Point2D testpoint, NearestPointData np) {
        // Hit testing uses the base default, which reads the bounding box filled during the last
        // draw, so a symbol that has not been drawn yet cannot be hit.
        return DefaultCheckIntersection(testpoint,np);
    }

    /// <summary>
    /// Gets/Sets the symbol size.
    /// </summary>
    public double SymbolSize {
        get { return ChartObjAttributes.GetSymbolSize(); }
        set { ChartObjAttributes.SetSymbolSize(value); }
    }

    /// <summary>
    /// Gets/Sets the symbol number.
    /// </summary>
    public int SymbolNumber {
        get { return this.symbolNumber; }
        set {
            this.symbolNumber=value;
            this.symbolShape=CalcSymbolShape(this.symbolNumber);
        }
    }
}//endof RTSymbol   
}//endof namespace
