// Stand-in for the maker's chart library (com.ixnerel.chart2dnet), written from its callers in rtgraphnet.
// Time values and datasets. Times are milliseconds since 1 Jan 1970 (wall-clock, no time zone).
using System;
using System.Collections.Generic;

namespace com.ixnerel.chart2dnet
{
    /// <summary>
    /// DoubleArray wraps a list of doubles, and ChartCalendar converts its DateTime to and from
    /// milliseconds. SimpleDataset adds y values and a valid flag per point to the x values of
    /// ChartDataset; AddDataPoint and Resize change all three lists together, and Resize pads with
    /// 0.0 and true. GroupDataset copies each y array it is given, and its NumberDatapoints is the
    /// shortest of x and every group, so 5 x values with groups of 4 and 6 give 4. GetDatasetMin
    /// and GetDatasetMax scan the chosen axis and give 0 when it holds no values.
    /// </summary>
    public class ChartCalendar
    {
        static readonly DateTime Epoch = new DateTime(1970, 1, 1);
        DateTime dateTimeValue;

        public ChartCalendar() { dateTimeValue = DateTime.Now; }
        public ChartCalendar(DateTime dt) { dateTimeValue = dt; }

        /// <summary>Month 1-12, as DateTime.</summary>
        public ChartCalendar(int year, int month, int day, int hour, int minute, int second, int millisecond)
        {
            dateTimeValue = new DateTime(year, month, day, hour, minute, second, millisecond);
        }

        public DateTime DateTimeValue
        {
            get { return dateTimeValue; }
            set { dateTimeValue = value; }
        }

        public long GetCalendarMsecs() { return (long)(dateTimeValue - Epoch).TotalMilliseconds; }
        public void SetCalendarMsecs(long msecs) { dateTimeValue = Epoch.AddMilliseconds(msecs); }

        public static long GetCalendarMsecs(ChartCalendar calendar) { return calendar.GetCalendarMsecs(); }
        public static void SetCalendarMsecs(ChartCalendar calendar, long msecs) { calendar.SetCalendarMsecs(msecs); }
    }

    /// <summary>A growable array of doubles.</summary>
    public class DoubleArray
    {
        List<double> items = new List<double>();

        public double this[int index]
        {
            get { return items[index]; }
            set { items[index] = value; }
        }

        internal int Count { get { return items.Count; } }
        internal void Add(double value) { items.Add(value); }
        public double[] GetElements() { return items.ToArray(); }

        internal void Resize(int n)
        {
            if (n < items.Count) items.RemoveRange(n, items.Count - n);
            while (items.Count < n) items.Add(0.0);
        }

        internal DoubleArray Copy()
        {
            DoubleArray d = new DoubleArray();
            d.items.AddRange(items);
            return d;
        }
    }

    public class ChartDataset : ChartObj
    {
        protected DoubleArray xData = new DoubleArray();
        string dataName = "";

        public string DataName
        {
            get { return dataName; }
            set { dataName = value ?? ""; }
        }

        public DoubleArray XData { get { return xData; } }

        public virtual int NumberDatapoints { get { return xData.Count; } }

        public double GetXDataValue(int index) { return xData[index]; }

        /// <summary>Smallest value along axis 0 (x) or 1 (y).</summary>
        public double GetDatasetMin(int axis)
        {
            double[] v = Values(axis);
            double m = double.MaxValue;
            foreach (double d in v) if (d < m) m = d;
            return v.Length == 0 ? 0 : m;
        }

        public double GetDatasetMax(int axis)
        {
            double[] v = Values(axis);
            double m = double.MinValue;
            foreach (double d in v) if (d > m) m = d;
            return v.Length == 0 ? 0 : m;
        }

        protected virtual double[] Values(int axis) { return xData.GetElements(); }
    }

    /// <summary>One series of x, y points with a valid flag per point.</summary>
    public class SimpleDataset : ChartDataset
    {
        protected DoubleArray yData = new DoubleArray();
        List<bool> validData = new List<bool>();

        public SimpleDataset() { }

        public SimpleDataset(string name, int npoints)
        {
            DataName = name;
            Resize(npoints);
        }

        public DoubleArray YData { get { return yData; } }
        public List<bool> ValidData { get { return validData; } }

        public void AddDataPoint(double x, double y)
        {
            xData.Add(x);
            yData.Add(y);
            validData.Add(true);
        }

        public void SetDataPoint(int index, double x, double y)
        {
            xData[index] = x;
            yData[index] = y;
        }

        public Point2D GetDataPoint(int index) { return new Point2D(xData[index], yData[index]); }

        /// <summary>Keeps the first n points (adding zero points when n is larger).</summary>
        public void Resize(int n)
        {
            n = Math.Max(0, n);
            xData.Resize(n);
            yData.Resize(n);
            if (n < validData.Count) validData.RemoveRange(n, validData.Count - n);
            while (validData.Count < n) validData.Add(true);
        }

        public override object Clone()
        {
            SimpleDataset d = (SimpleDataset)MemberwiseClone();
            d.xData = xData.Copy();
            d.yData = yData.Copy();
            d.validData = new List<bool>(validData);
            return d;
        }

        protected override double[] Values(int axis) { return axis == 0 ? xData.GetElements() : yData.GetElements(); }
    }

    public class TimeSimpleDataset : SimpleDataset
    {
        public TimeSimpleDataset(string name, int npoints) : base(name, npoints) { }
    }

    /// <summary>Several y series (groups) over one set of x values.</summary>
    public class GroupDataset : ChartDataset
    {
        protected List<double[]> groups = new List<double[]>();

        public void SetXData(DoubleArray x) { xData = x == null ? new DoubleArray() : x.Copy(); }

        public void AddGroup(double[] y) { groups.Add((double[])y.Clone()); }

        internal int NumberGroups { get { return groups.Count; } }

        public double GetYDataValue(int group, int index) { return groups[group][index]; }

        public override int NumberDatapoints
        {
            get
            {
                int n = xData.Count;
                foreach (double[] g in groups) n = Math.Min(n, g.Length);
                return n;
            }
        }

        protected override double[] Values(int axis)
        {
            if (axis == 0)
                return xData.GetElements();
            List<double> all = new List<double>();
            foreach (double[] g in groups) all.AddRange(g);
            return all.ToArray();
        }
    }

    public class TimeGroupDataset : GroupDataset
    {
    }
}
