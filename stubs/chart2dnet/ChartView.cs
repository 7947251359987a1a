// Stand-in for the maker's chart library (com.ixnerel.chart2dnet), written from its callers in rtgraphnet.
// ChartView: the user control that keeps the chart objects and paints them in ZOrder.
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace com.ixnerel.chart2dnet
{
    public class ChartView : UserControl
    {
        ArrayList chartObjects = new ArrayList();
        SmoothingMode smoothingMode = SmoothingMode.AntiAlias;
        int renderingMode;

        public ChartView()
        {
            DoubleBuffered = true;
            ResizeRedraw = true;
        }

        /// <summary>Registers an extra assembly; the stand-in needs none.</summary>
        public static void AddDLL(string name) { }

        public SmoothingMode SmoothingMode
        {
            get { return smoothingMode; }
            set { smoothingMode = value; }
        }

        /// <summary>0 paints live form controls; any other value asks for images of them.</summary>
        public int RenderingMode
        {
            get { return renderingMode; }
            set { renderingMode = value; }
        }

        public void SetMinimumSize(Size size) { MinimumSize = size; }

        public void AddChartObject(GraphObj obj)
        {
            if (obj == null || chartObjects.Contains(obj))
                return;
            chartObjects.Add(obj);
            if (obj.ChartObjComponent == null)
                obj.ChartObjComponent = this;
        }

        public void ResetChartObjectList() { chartObjects.Clear(); }

        public ArrayList GetChartObjectsArrayList() { return chartObjects; }

        /// <summary>Repaints the view.</summary>
        public void UpdateDraw() { Invalidate(); }

        /// <summary>Lays every object out on an off-screen image, so bounding boxes and rendered sizes are valid.</summary>
        public void PreRender()
        {
            UserCoordinates.SetCurrentViewSize(ClientSize);
            using (Bitmap image = new Bitmap(Math.Max(1, ClientSize.Width), Math.Max(1, ClientSize.Height)))
            using (Graphics g = Graphics.FromImage(image))
                DrawObjects(g);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            UserCoordinates.SetCurrentViewSize(ClientSize);
            Draw(e.Graphics);
        }

        /// <summary>Draws the objects; controls that build their chart on paint override this.</summary>
        public virtual void Draw(Graphics g) { DrawObjects(g); }

        void DrawObjects(Graphics g)
        {
            g.SmoothingMode = smoothingMode;
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            // A stable sort on ZOrder: equal orders keep the order they were added in.
            GraphObj[] objs = (GraphObj[])chartObjects.ToArray(typeof(GraphObj));
            int[] keys = new int[objs.Length];
            for (int i = 0; i < objs.Length; i++)
                keys[i] = objs[i].ZOrder * 100000 + i;
            Array.Sort(keys, objs);
            foreach (GraphObj obj in objs)
            {
                g.ResetClip();
                obj.Draw(g);
            }
            g.ResetClip();
        }
    }
}
