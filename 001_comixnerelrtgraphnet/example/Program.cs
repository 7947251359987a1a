// The graph library's example: one window holding each of its jobs, fed by a timer.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using com.ixnerel.chart2dnet;
using com.ixnerel.rtgraphnet;

namespace RTGraphExample
{
    /// <summary>
    /// Wires one simulated process to every kind of display: the constructor lays out the controls,
    /// builds the composite ChartView and starts a timer whose Tick runs Feed, which computes new
    /// values, pushes them into each indicator and redraws.
    /// </summary>
    public class ExampleForm : Form
    {
        // The values the timer feeds: three that swing across their alarm limits, the level the PID
        // loop drives, its set point and the run switch (both written by the form controls).
        RTProcessVar temperature = MakeProcessVar("TEMP", "Deg C", Color.Orange);
        RTProcessVar pressure = MakeProcessVar("PRESS", "kPa", Color.MediumPurple);
        RTProcessVar flow = MakeProcessVar("FLOW", "l/min", Color.SeaGreen);
        RTProcessVar setPoint = new RTProcessVar("SETPOINT", new ChartAttribute(Color.Black, 1, DashStyle.Solid));
        RTProcessVar runSwitch = new RTProcessVar("RUN", new ChartAttribute(Color.Black, 1, DashStyle.Solid));
        /// <summary>
        /// Built in the constructor from temperature, pressure and flow in that order. The
        /// multi-channel displays in BuildView take their channels from it, so it must exist before
        /// BuildView runs.
        /// </summary>
        RTMultiProcessVar process;
        /// <summary>
        /// Its HOURS, MINUTES and SECONDS items are added in the constructor. Feed reads them back
        /// by index 0, 1 and 2, so that order must not change.
        /// </summary>
        RTComboProcessVar runTime = new RTComboProcessVar("RUN TIME", new ChartAttribute(Color.Black, 1, DashStyle.Solid));
        RTPIDControl levelControl = new RTPIDControl(50, 0, 1.5, 0.1, 0, 0, 100, 100, 1, 0);
        /// <summary>
        /// Simulated plant level, the only state Feed carries from one tick to the next besides the
        /// controller. It starts at 0, below the set point.
        /// </summary>
        double level = 0;

        RTAutoDialIndicator dial = new RTAutoDialIndicator();
        RTAutoMeterIndicator meter = new RTAutoMeterIndicator();
        RTAutoBarIndicator bar = new RTAutoBarIndicator();
        RTAutoPanelMeterIndicator panelMeter = new RTAutoPanelMeterIndicator();
        RTAutoClockIndicator clock = new RTAutoClockIndicator();
        RTAutoScrollGraph scrollGraph = new RTAutoScrollGraph();
        RTAutoVerticalScrollGraph verticalScrollGraph = new RTAutoVerticalScrollGraph();
        ChartView view = new ChartView();
        RTTextFrame runTimeText;
        RTSymbol runSymbol;
        Timer timer = new Timer();
        /// <summary>
        /// Captured once at construction; Feed measures elapsed seconds from here, so the sine
        /// waves and the run time start at zero when the window opens.
        /// </summary>
        DateTime start = DateTime.Now;

        /// <summary>
        /// Each channel gets a LOW alarm at 20 and a HIGH alarm at 80. Since CheckAlarm uses strict
        /// comparisons, a value of exactly 20 or 80 is not in alarm.
        /// </summary>
        static RTProcessVar MakeProcessVar(string tag, string units, Color color)
        {
            RTProcessVar pv = new RTProcessVar(tag, new ChartAttribute(color, 2, DashStyle.Solid, color));
            pv.UnitsString = units;
            pv.DatasetEnableUpdate = true;
            pv.AutoTruncateDataset = true;
            RTAlarm low = new RTAlarm(RTAlarm.LOW, 20);
            low.AlarmMessage = "LOW";
            low.AlarmSymbolColor = Color.Blue;
            RTAlarm high = new RTAlarm(RTAlarm.HIGH, 80);
            high.AlarmMessage = "HIGH";
            high.AlarmSymbolColor = Color.Red;
            pv.AddAlarm(low);
            pv.AddAlarm(high);
            return pv;
        }

        /// <summary>
        /// The order matters: process must exist before BuildView uses it, and BuildView must
        /// assign runTimeText and runSymbol before Feed first dereferences them.
        /// </summary>
        public ExampleForm()
        {
            Text = "rtgraphnet example";
            // Layout in pixels: a top row 300 high ending at x 1360, a vertical graph filling x
            // 1360 to 1600 down to y 600, the scroll graph under the top row, and the ChartView
            // across the bottom 340 pixels, which exactly fill the 940 height.
            ClientSize = new Size(1600, 940);
            Place(dial, 0, 0, 300, 300);
            Place(meter, 300, 0, 300, 300);
            Place(bar, 600, 0, 200, 300);
            Place(panelMeter, 800, 0, 260, 300);
            Place(clock, 1060, 0, 300, 300);
            Place(verticalScrollGraph, 1360, 0, 240, 600);
            Place(scrollGraph, 0, 300, 1360, 300);
            Place(view, 0, 600, 1600, 340);

            dial.InitStrings("PRESS", "kPa");
            meter.InitStrings("TEMP", "Deg C");
            bar.InitBargraph(RTAutoBarIndicator.VERTICAL, 0, Color.SeaGreen);
            bar.BarPlot.AlarmIndicatorColorMode = 1;
            bar.InitStrings("FLOW", "l/min");
            panelMeter.InitStrings("TEMP", "Deg C");
            clock.InitClock(Color.Black);
            clock.InitStrings("TIME", "");
            scrollGraph.InitRTAutoScrollGraph(TimeSpan.Zero, 0, TimeSpan.FromMinutes(1), 100);
            scrollGraph.InitStrings("PID loop", "Time", "Level");
            // The three plot objects are created in the order LEVEL, SETPOINT, TEMP. Feed passes
            // its array in the same order, so adding or reordering a line means changing both
            // places.
            scrollGraph.InitSimpleRTPlotObject(ChartPlot.LINE_PLOT, Color.Blue, "LEVEL");
            scrollGraph.InitSimpleRTPlotObject(ChartPlot.LINE_PLOT, Color.Black, "SETPOINT");
            scrollGraph.InitSimpleRTPlotObject(ChartPlot.LINE_PLOT, Color.Orange, "TEMP");
            // Compared with the horizontal graph above, the value range and time span arguments
            // swap places, putting the 0 to 100 value range first and the one-minute span on the
            // other axis.
            verticalScrollGraph.InitRTAutoScrollGraph(0, TimeSpan.Zero, 100, TimeSpan.FromMinutes(1));
            verticalScrollGraph.InitStrings("Flow", "l/min", "Time");
            verticalScrollGraph.InitSimpleRTPlotObject(ChartPlot.LINE_PLOT, Color.SeaGreen, "FLOW");

            process = new RTMultiProcessVar("PROCESS", new RTProcessVar[] { temperature, pressure, flow });
            runTime.AddProcessVar(new RTProcessVar("HOURS", new ChartAttribute(Color.Black, 1, DashStyle.Solid)));
            runTime.AddProcessVar(new RTProcessVar("MINUTES", new ChartAttribute(Color.Black, 1, DashStyle.Solid)));
            runTime.AddProcessVar(new RTProcessVar("SECONDS", new ChartAttribute(Color.Black, 1, DashStyle.Solid)));
            // Applies modulo 24 to item 0, the HOURS item.
            runTime.SetModuloItem(0, 24);
            // Starts at 50 to agree with the track bar's initial RTValue in BuildView.
            setPoint.SetCurrentValue(50);
            // Starts at 1 (run) to agree with the run button being set checked in BuildView.
            runSwitch.SetCurrentValue(1);
            BuildView();

            timer.Interval = 250;
            timer.Tick += (s, e) => Feed();
            timer.Start();
            // Called once directly so every display shows values immediately rather than after the
            // first 250 ms tick.
            Feed();
        }

        void Place(Control c, int x, int y, int w, int h)
        {
            c.SetBounds(x, y, w, h);
            Controls.Add(c);
        }

        /// <summary>
        /// Maps the world range min to max onto the part of the view between diagonal corners x1,y1
        /// and x2,y2. For example, Area(0.3, 0.08, 0.5, 0.85, 0, 0, 3, 100) gives three channel
        /// units across and 0 to 100 up.
        /// </summary>
        static CartesianCoordinates Area(double x1, double y1, double x2, double y2, double minx, double miny, double maxx, double maxy)
        {
            CartesianCoordinates scale = new CartesianCoordinates(minx, miny, maxx, maxy);
            scale.SetGraphBorderDiagonal(x1, y1, x2, y2);
            return scale;
        }

        /// <summary>
        /// Returns the same meter after setting its position, so the meter can be built and placed
        /// inline inside an AddPanelMeter call.
        /// </summary>
        static RTPanelMeter Inside(RTPanelMeter meter, int position)
        {
            meter.PanelMeterPosition = position;
            return meter;
        }

        // The pieces the ready-made controls do not use, in one ChartView.
        void BuildView()
        {
            ChartAttribute frameAttrib = new ChartAttribute(Color.Gray, 1, DashStyle.Solid, Color.LightGray);
            ChartAttribute cellAttrib = new ChartAttribute(Color.LimeGreen, 1, DashStyle.Solid, Color.LimeGreen);
            ChartAttribute meterAttrib = new ChartAttribute(Color.Gray, 1, DashStyle.Solid, Color.Black);
            Font font = new Font("Microsoft Sans Serif", 10, FontStyle.Bold);

            // Unit scale over the whole view, so the locations given to the text and the symbol
            // below are fractions of the view.
            CartesianCoordinates whole = Area(0, 0, 1, 1, 0, 0, 1, 1);
            view.AddChartObject(new RT3DFrame(whole, new Rectangle2D(0.005, 0.02, 0.25, 0.96), frameAttrib, 3));

            // Starts empty; Feed rewrites the text through runTimeText on every tick.
            ChartText runText = new ChartText(whole, font, "");
            runText.SetLocation(0.02, 0.9);
            runTimeText = new RTTextFrame(whole, runText, frameAttrib);
            view.AddChartObject(runTimeText);
            // Feed recolours this symbol's fill green or red on every tick to show the run switch.
            runSymbol = new RTSymbol(whole, 11, new ChartAttribute(Color.Black, 1, DashStyle.Solid, Color.Green));
            runSymbol.SetSymbolSize(16);
            runSymbol.SetLocation(0.23, 0.88);
            view.AddChartObject(runSymbol);

            CartesianCoordinates cell = Area(0.015, 0.2, 0.125, 0.85, 0, 0, 1, 1);
            RTAnnunciator annunciator = new RTAnnunciator(cell, temperature, new Rectangle2D(0, 0, 1, 1), cellAttrib);
            annunciator.AddPanelMeter(Inside(new RTStringPanelMeter(cell, temperature, meterAttrib, RTPanelMeter.TAG_STRING), PanelMeterPositionType.BOTTOMOUTSIDETYPE));
            annunciator.AddPanelMeter(Inside(new RTNumericPanelMeter(cell, temperature, meterAttrib), PanelMeterPositionType.CENTERPANELMETERTYPE));
            annunciator.AddPanelMeter(Inside(new RTAlarmPanelMeter(cell, temperature, meterAttrib), PanelMeterPositionType.TOPOUTSIDETYPE));
            annunciator.AddPanelMeter(Inside(new RTTimePanelMeter(cell, temperature, meterAttrib), PanelMeterPositionType.TOPINSIDETYPE));
            view.AddChartObject(annunciator);

            CartesianCoordinates cells = Area(0.135, 0.2, 0.245, 0.95, 0, 0, 1, 1);
            RTMultiValueAnnunciator annunciators = new RTMultiValueAnnunciator(cells, process, 1, 3,
                new ChartAttribute[] { cellAttrib, cellAttrib, cellAttrib });
            annunciators.AddPanelMeter(Inside(new RTStringPanelMeter(cells, meterAttrib, RTPanelMeter.TAG_STRING), PanelMeterPositionType.BOTTOMOUTSIDETYPE));
            annunciators.AddPanelMeter(Inside(new RTNumericPanelMeter(cells, meterAttrib), PanelMeterPositionType.TOPOUTSIDETYPE));
            view.AddChartObject(annunciators);

            // x runs 0 to 3 so each of the three process channels gets one unit of width. y runs 0
            // to 100, matching the alarm limits at 20 and 80.
            CartesianCoordinates bars = Area(0.3, 0.08, 0.5, 0.85, 0, 0, 3, 100);
            // Shared by the multi-bar and the trend lines, so each channel has the same colour in
            // both.
            ChartAttribute[] channelAttribs = { temperature.DefaultAttribute, pressure.DefaultAttribute, flow.DefaultAttribute };
            RTMultiBarIndicator multiBar = new RTMultiBarIndicator(bars, process, 0.6, 1, 0, channelAttribs, 0, 1);
            multiBar.AlarmIndicatorColorMode = 1;
            multiBar.AddPanelMeter(Inside(new RTNumericPanelMeter(bars, meterAttrib), PanelMeterPositionType.INSIDEBARENDTYPE));
            multiBar.AddPanelMeter(Inside(new RTStringPanelMeter(bars, meterAttrib, RTPanelMeter.TAG_STRING), PanelMeterPositionType.OUTSIDEBARBASETYPE));
            // The alarm indicator added last draws in this axis's scale, so the axis and the bars
            // must share the same coordinates.
            Axis barAxis = bars.GetCompatibleAxis(Axis.YAXIS);
            view.AddChartObject(new Background(bars, Background.PLOT_BACKGROUND, Color.White));
            view.AddChartObject(barAxis);
            view.AddChartObject(barAxis.GetCompatibleAxisLabels());
            view.AddChartObject(multiBar);
            view.AddChartObject(new RTMultiAlarmIndicator(barAxis, multiBar));

            TimeCoordinates trend = new TimeCoordinates(ChartObj.TIME_SCALE, ChartObj.LINEAR_SCALE);
            // The time axis spans from now to one minute ahead, and the value axis spans 0 to 100.
            trend.SetTimeCoordinateBounds(new ChartCalendar(), 0, new ChartCalendar(DateTime.Now.AddMinutes(1)), 100);
            trend.SetGraphBorderDiagonal(0.55, 0.08, 0.78, 0.85);
            GroupPlot lines = new GroupPlot();
            Axis timeAxis = trend.GetCompatibleAxis(Axis.XAXIS);
            Axis valueAxis = trend.GetCompatibleAxis(Axis.YAXIS);
            view.AddChartObject(new Background(trend, Background.PLOT_BACKGROUND, Color.White));
            view.AddChartObject(timeAxis);
            view.AddChartObject(timeAxis.GetCompatibleAxisLabels());
            view.AddChartObject(valueAxis);
            view.AddChartObject(valueAxis.GetCompatibleAxisLabels());
            RTGroupMultiValuePlot groupPlot = new RTGroupMultiValuePlot(trend, lines, process);
            lines.InitSegmentAttributes(channelAttribs, 3);
            view.AddChartObject(groupPlot);
            view.AddChartObject(new RTScrollFrame(view, temperature, trend, ChartObj.MINUTE));

            RTControlButton runButton = new RTControlButton(0);
            runButton.ButtonUncheckedText = "Hold";
            runButton.ButtonCheckedText = "Run";
            // Turns the button state into 1 or 0 on runSwitch. Feed reads that value on the next
            // tick to decide whether the process values advance.
            runButton.Click += (s, e) => runSwitch.SetCurrentValue(runButton.ButtonChecked ? 1 : 0);
            RTControlTrackBar setPointBar = new RTControlTrackBar(0, 100);
            setPointBar.RTValue = 50;
            CartesianCoordinates controls = Area(0.81, 0.1, 0.99, 0.9, 0, 0, 1, 1);
            ChartAttribute controlAttrib = new ChartAttribute(Color.Black, 1, DashStyle.Solid, Color.LightSteelBlue);
            RTFormControlPanelMeter buttonMeter = new RTFormControlPanelMeter(controls, runSwitch, runButton, controlAttrib);
            buttonMeter.SetLocation(0.02, 0.3);
            buttonMeter.FormControlSize = new Dimension(0.35, 0.4);
            runButton.ButtonCheckedColor = Color.LightGreen;
            // Set checked to match runSwitch's initial 1; otherwise the button would show Hold
            // while the process runs.
            runButton.ButtonChecked = true;
            view.AddChartObject(buttonMeter);
            RTFormControlPanelMeter trackBarMeter = new RTFormControlPanelMeter(controls, setPoint, setPointBar, controlAttrib);
            trackBarMeter.SetLocation(0.42, 0.3);
            trackBarMeter.FormControlSize = new Dimension(0.56, 0.4);
            trackBarMeter.AddPanelMeter(Inside(new RTStringPanelMeter(controls, meterAttrib, RTPanelMeter.TAG_STRING), PanelMeterPositionType.BOTTOMINSIDETYPE));
            trackBarMeter.AddPanelMeter(Inside(new RTNumericPanelMeter(controls, meterAttrib), PanelMeterPositionType.TOPINSIDETYPE));
            view.AddChartObject(trackBarMeter);
        }

        void Feed()
        {
            // Elapsed seconds since start; for example, at t = 6π ≈ 18.85 the temperature term 50
            // + 40·sin(π) gives 50.
            double t = (DateTime.Now - start).TotalSeconds;
            // On hold the three channels keep their last values, but the PID loop, the level, the
            // run time and all redraws still proceed.
            if (runSwitch.CurrentValue != 0)
                process.SetCurrentValue(new double[] { 50 + 40 * Math.Sin(t / 6), 50 + 45 * Math.Sin(t / 9 + 1), 50 + 40 * Math.Sin(t / 4 + 2) });
            double output = levelControl.RTCalcPID(level, setPoint.CurrentValue);
            // The level moves 20% of the way toward the controller output and is pulled down by
            // flow above 50. For example, a level of 40, an output of 60 and a flow of 70 give 40
            // + 4 − 2 = 42.
            level += 0.2 * (output - level) - 0.1 * (flow.CurrentValue - 50);
            runTime.SetCurrentValue(t);
            // Each item is floored so the display shows whole units, such as 01:02:03.
            runTimeText.TextString = string.Format("Run time {0:00}:{1:00}:{2:00}",
                Math.Floor(runTime[0].CurrentValue), Math.Floor(runTime[1].CurrentValue), Math.Floor(runTime[2].CurrentValue));
            runSymbol.ChartObjAttributes.FillColor = runSwitch.CurrentValue != 0 ? Color.Green : Color.Red;

            // Each auto indicator is pushed its channel's current value; they do not read the
            // process variables themselves.
            dial.UpdateDial(pressure.CurrentValue, true);
            meter.UpdateMeter(temperature.CurrentValue, true);
            bar.UpdateBarIndicator(flow.CurrentValue, true);
            panelMeter.UpdatePanelMeter(temperature.CurrentValue, true);
            clock.UpdateClock(DateTime.Now, true);
            scrollGraph.UpdateScrollGraph(new double[] { level, setPoint.CurrentValue, temperature.CurrentValue }, true);
            verticalScrollGraph.UpdateScrollGraph(flow.CurrentValue, true);
            // Redraws the ChartView so the new text, symbol colour and process values appear.
            view.UpdateDraw();
        }

        /// <summary>
        /// Windows Forms requires a single-threaded apartment on the UI thread.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            // Blocks until the window closes. The Forms timer ticks on this same thread, so Feed
            // and the button handler never run at the same time.
            Application.Run(new ExampleForm());
        }
    }
}
