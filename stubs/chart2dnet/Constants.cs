// Stand-in for the maker's chart library (com.ixnerel.chart2dnet), written from its callers in rtgraphnet.
// Constant holders and support statics.
using System;
using System.Drawing;

namespace com.ixnerel.chart2dnet
{
    public class ChartConstants
    {
        public const int DEVICE = 0;
        public const int USER = 1;
        public const int OFF = 0;
        public const int ON = 1;
        public const int ENABLE_ON = 1;
        public const int TRUE = 1;
        public const int NOERROR = 0;
        public const int XORIENT = 0;
        public const int LEFT_JUST = 1;
        public const int RIGHT_JUST = 2;
        public const int FIXED = 0;
        public const int NEAREST = 1;
        public const int FLOATING = 2;
        public const int CLIP_LINE = 1;
        public const int RTPLOT = 5100;
        public const int RTINDICATORPLOT = 5110;
    }

    public class ChartConst
    {
        public const int ENABLE_ON = 1;
        public const int CLIP_SCALE = 1;
        public const int ClipToFrame = 1;
        public const int MOVABLE_UNATTACHABLE = 0;
        public const int SYMBOL_NONE = 0;
        public const int SYMBOL_USERDEF = 99;
        public const int RT_SYMBOL = 5370;
        public const int ChartObjAxisType = 100;
        public const int ChartObjAxisWithCurvesType = 101;
        public const int ChartObjPolarAxisType = 102;
        public const int ChartObjAxisWith2ndScaleType = 103;
        public const int ChartObjTernaryAxisType = 104;
        public const int ChartObjRTDrawObjectStringPanelMeterType = 5320;
        public const int ChartObjRTDrawObjectVerticalScrollFrameType = 5410;
    }

    public class TextJust
    {
        public const int LEFTXJUST = 0;
        public const int CENTERXJUST = 1;
        public const int RIGHTXJUST = 2;
        public const int BOTTOMYJUST = 0;
        public const int CENTERYJUST = 1;
        public const int TOPYJUST = 2;
    }

    public class CoordConstants
    {
        public const int DEVICE = 0;
        public const int USER = 1;
    }

    public class LocationConstants
    {
        public const int ARCPOINTTYPE = 1;
    }

    public class PositionConstants
    {
        public const int LEGENDPOSITIONTYPE = 1;
    }

    public class OrientationConstants
    {
        public const int VERTICAL = 1;
    }

    public class EnableConstants
    {
        public const int ON = 1;
    }

    public class Chart2DEnums
    {
        public const int ON = 1;
    }

    public class ChartObjEnableConstants
    {
        public const int ENABLE = 1;
    }

    public class ChartObjTypes
    {
        public const int PANEL = 5300;
        public const int PANELALARM = 5330;
    }

    public class ChartSupportConstants
    {
        public const int PLOT = 1;
        public const int PLOTPADDED = 1;
    }

    public class ChartObjs
    {
        public const int AXISCLIP = 2;
    }

    public class ChartException
    {
        public const int NO_ERROR = 0;
    }

    public class AlarmIndicatorColorModeConstants
    {
        public const int MATCHING = 1;
        public const int CONTRASTING = 2;
    }

    public class PageScrolling
    {
        public const int AUTOPAGE = 6;
    }

    public class CoordinateScaleType
    {
        public const int CARTESIAN = 0;
        public const int ELAPSEDTIME = 1;
        public const int TIME = 2;
    }

    public class PanelMeterPositionType
    {
        public const int ABOVEINDICATORTYPE = 1;
        public const int BELOWINDICATORTYPE = 2;
        public const int LEFTOFINDICATORTYPE = 3;
        public const int RIGHTOFINDICATORTYPE = 4;
        public const int CENTERPANELMETERTYPE = 5;
        public const int TOPINSIDETYPE = 6;
        public const int TOPOUTSIDETYPE = 7;
        public const int TOPCENTERTYPE = 8;
        public const int BOTTOMINSIDETYPE = 9;
        public const int BOTTOMOUTSIDETYPE = 10;
        public const int BOTTOMCENTERTYPE = 11;
        public const int BOTTOMOFPLOTWINDOW = 12;
        public const int TOPOFPLOTWINDOW = 13;
        public const int LEFTOFPLOTWINDOW = 14;
        public const int RIGHTOFPLOTWINDOW = 15;
        public const int TOPOFGRAPH = 16;
        public const int BOTTOMOFGRAPH = 17;
        public const int LEFTOFGRAPH = 18;
        public const int RIGHTOFGRAPH = 19;
        public const int CENTEROFSCALETYPE = 20;
        public const int MINSCALEOUTSIDETYPE = 21;
        public const int MINSCALEINSIDETYPE = 22;
        public const int MAXSCALEOUTSIDETYPE = 23;
        public const int MAXSCALEINSIDETYPE = 24;
        public const int INSIDEBARENDTYPE = 25;
        public const int OUTSIDEBARENDTYPE = 26;
        public const int INSIDEBARBASETYPE = 27;
        public const int OUTSIDEBARBASETYPE = 28;
        public const int ABOVEREFERENCETYPE = 35;
        public const int BELOWREFERENCETYPE = 36;
        public const int RIGHTOFREFERENCETYPE = 37;
        public const int LEFTOFREFERENCETYPE = 38;
        public const int INSIDEINDICATORTYPE = 47;
        public const int LOCATIONARCPOINTTYPE = 100;
    }

    public class CFSupportClasses
    {
        public static Color DefColor(int a, int r, int g, int b)
        {
            return Color.FromArgb(a, r, g, b);
        }

        public static Color DefColor(int a, byte r, byte g, byte b)
        {
            return Color.FromArgb(a, r, g, b);
        }
    }

    public class ChartSupport
    {
        public const int COORD_DEVICE = 0;
        public const int COORD_USER = 1;
        public const int OUTSIDE = 0;
        public const int INSIDE = 2;
        public const int MINORTICK = 0;
        public const int MAJORTICK = 1;
        public const int E_00 = 0;
        public const int E2040METERGRAPHMETERINAPPROPRIATE = 2040;
        public const int RTGRAPH_METERAXIS = 5230;

        public static double ToRadians(double degrees)
        {
            return degrees * Math.PI / 180.0;
        }

        public static bool BGoodValue(double value)
        {
            return !double.IsNaN(value) && !double.IsInfinity(value);
        }

        /// <summary>True when obj's own class has the given full name (RTFormControl tests the RT
        /// controls after their Button/TrackBar bases, so base classes must not match).</summary>
        public static bool IsType(object obj, string typeName)
        {
            return obj != null && obj.GetType().FullName == typeName;
        }
    }
}

namespace com.ixnerel.rtchart2dnet
{
    public class ChartObjState
    {
        public const int ON = 1;
    }
}

namespace com.ixnerel.timehelper
{
    public class GraphTypes
    {
        public const int CHART_CLIP_WORKING_AREA = 2;
        public const int CHART_CLIP_AXIS_RECTANGLE = 1;
    }
}
