// Stands in for the Windows Forms chart control (System.Windows.Forms.DataVisualization.Charting):
// only the members the chart window calls. It draws plainly: the axes with their minimum and maximum,
// one line per series through its points, and the legend texts.

using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;

namespace System.Windows.Forms.DataVisualization.Charting
{
    public enum SeriesChartType
    {
        Line
    }

    public enum MarkerStyle
    {
        None,
        Circle
    }

    public class DataPoint
    {
        public DataPoint(double x, double y)
        {
            XValue = x;
            YValues = new[] { y };
        }

        public double XValue { get; set; }
        public double[] YValues { get; set; }
    }

    public class DataPointCollection : Collection<DataPoint>
    {
        private readonly Series series;

        internal DataPointCollection(Series series)
        {
            this.series = series;
        }

        public int AddXY(double x, double y)
        {
            Add(new DataPoint(x, y));
            return Count - 1;
        }

        protected override void InsertItem(int index, DataPoint item)
        {
            base.InsertItem(index, item);
            series.Redraw();
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            series.Redraw();
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            series.Redraw();
        }
    }

    public class Series
    {
        internal Chart chart;

        public Series(string name)
        {
            Name = name;
            Points = new DataPointCollection(this);
            IsVisibleInLegend = true;
        }

        public string Name { get; set; }
        public string LegendText { get; set; }
        public bool IsVisibleInLegend { get; set; }
        /// <summary>
        /// ChartType and MarkerStyle are stored but never read by OnPaint here, so every series is
        /// drawn as a plain line without markers; in the real control a new Series defaults to
        /// Column and markers are drawn.
        /// </summary>
        public SeriesChartType ChartType { get; set; }
        public MarkerStyle MarkerStyle { get; set; }
        public DataPointCollection Points { get; private set; }

        internal void Redraw()
        {
            if (chart != null)
            {
                chart.Invalidate();
            }
        }
    }

    public class SeriesCollection : Collection<Series>
    {
        private readonly Chart chart;

        internal SeriesCollection(Chart chart)
        {
            this.chart = chart;
        }

        public Series Add(string name)
        {
            Series series = new Series(name);
            // This stub never checks names, so two series may share one; the real SeriesCollection
            // throws an ArgumentException when a name is already in use.
            Add(series);
            return series;
        }

        protected override void InsertItem(int index, Series item)
        {
            item.chart = chart;
            base.InsertItem(index, item);
            chart.Invalidate();
        }

        protected override void RemoveItem(int index)
        {
            this[index].chart = null;
            base.RemoveItem(index);
            chart.Invalidate();
        }
    }

    public class Legend
    {
        public string Name { get; set; }
    }

    public class LegendCollection : Collection<Legend>
    {
        public Legend Add(string name)
        {
            Legend legend = new Legend { Name = name };
            Add(legend);
            return legend;
        }
    }

    public class AxisScaleView
    {
        public bool Zoomable { get; set; }
    }

    public class LabelStyle
    {
        public string Format { get; set; }
    }

    public class Axis
    {
        public Axis()
        {
            ScaleView = new AxisScaleView();
            LabelStyle = new LabelStyle();
        }

        public string Title { get; set; }
        /// <summary>
        /// Interval, ScaleView and the cursors are only kept in this stub; OnPaint ignores them,
        /// while the real chart uses them for its grid steps, zooming and selection.
        /// </summary>
        public double Interval { get; set; }
        public AxisScaleView ScaleView { get; private set; }
        public LabelStyle LabelStyle { get; set; }
    }

    public class Cursor
    {
        public bool AutoScroll { get; set; }
        public bool IsUserSelectionEnabled { get; set; }
    }

    public class ChartArea
    {
        public ChartArea()
        {
            AxisX = new Axis();
            AxisY = new Axis();
            CursorX = new Cursor();
            CursorY = new Cursor();
        }

        public string Name { get; set; }
        public Axis AxisX { get; set; }
        public Axis AxisY { get; set; }
        public Cursor CursorX { get; set; }
        public Cursor CursorY { get; set; }
    }

    public class ChartAreaCollection : Collection<ChartArea>
    {
    }

    public class Chart : Control, ISupportInitialize
    {
        // Series take these colours by their index.
        private static readonly Color[] Palette =
        {
            Color.RoyalBlue, Color.OrangeRed, Color.ForestGreen, Color.DarkOrange,
            Color.Purple, Color.Teal, Color.Brown, Color.DeepPink
        };

        public Chart()
        {
            ChartAreas = new ChartAreaCollection();
            Series = new SeriesCollection(this);
            Legends = new LegendCollection();
            BackColor = Color.White;
            DoubleBuffered = true;
            ResizeRedraw = true;
        }

        public ChartAreaCollection ChartAreas { get; private set; }
        public SeriesCollection Series { get; private set; }
        public LegendCollection Legends { get; private set; }

        // The colours follow the series' order at every paint; this only redraws.
        public void ApplyPaletteColors()
        {
            Invalidate();
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (ChartAreas.Count == 0)
            {
                return;
            }
            Graphics g = e.Graphics;
            // Only the first area is drawn, and its axes run from the exact minimum to the exact
            // maximum of the data; the real control draws every area and rounds an automatic
            // scale.
            ChartArea area = ChartAreas[0];

            // Both ranges span every point of every series.
            double minX = double.MaxValue, maxX = double.MinValue, minY = double.MaxValue, maxY = double.MinValue;
            foreach (Series s in Series)
            {
                foreach (DataPoint p in s.Points)
                {
                    minX = Math.Min(minX, p.XValue);
                    maxX = Math.Max(maxX, p.XValue);
                    minY = Math.Min(minY, p.YValues[0]);
                    maxY = Math.Max(maxY, p.YValues[0]);
                }
            }
            if (minX > maxX)
            {
                minX = 0;
                maxX = 1;
                minY = 0;
                maxY = 1;
            }
            if (maxX == minX)
            {
                maxX = minX + 1;
            }
            if (maxY == minY)
            {
                maxY = minY + 1;
            }

            // The legend, when the chart has one, takes the right edge.
            float legendWidth = 0;
            if (Legends.Count > 0)
            {
                foreach (Series s in Series)
                {
                    if (s.IsVisibleInLegend)
                    {
                        legendWidth = Math.Max(legendWidth, g.MeasureString(LegendName(s), Font).Width + 40);
                    }
                }
            }
            RectangleF plot = new RectangleF(70, 25, Width - 90 - legendWidth, Height - 70);
            if (plot.Width < 10 || plot.Height < 10)
            {
                return;
            }

            g.DrawLine(Pens.Black, plot.Left, plot.Top, plot.Left, plot.Bottom);
            g.DrawLine(Pens.Black, plot.Left, plot.Bottom, plot.Right, plot.Bottom);
            using (StringFormat right = new StringFormat { Alignment = StringAlignment.Far })
            using (StringFormat center = new StringFormat { Alignment = StringAlignment.Center })
            {
                g.DrawString(AxisLabel(minX, area.AxisX), Font, Brushes.Black, plot.Left, plot.Bottom + 3, center);
                g.DrawString(AxisLabel(maxX, area.AxisX), Font, Brushes.Black, plot.Right, plot.Bottom + 3, center);
                g.DrawString(AxisLabel(maxY, area.AxisY), Font, Brushes.Black, plot.Left - 3, plot.Top - Font.Height / 2, right);
                g.DrawString(AxisLabel(minY, area.AxisY), Font, Brushes.Black, plot.Left - 3, plot.Bottom - Font.Height / 2, right);
                g.DrawString(area.AxisX.Title, Font, Brushes.Black, plot.Left + plot.Width / 2, plot.Bottom + Font.Height + 8, center);
                g.DrawString(area.AxisY.Title, Font, Brushes.Black, 5, 5);
            }

            float legendY = plot.Top;
            for (int i = 0; i < Series.Count; i++)
            {
                Series s = Series[i];
                using (Pen pen = new Pen(Palette[i % Palette.Length], 2))
                {
                    if (s.Points.Count > 1)
                    {
                        PointF[] line = new PointF[s.Points.Count];
                        for (int j = 0; j < line.Length; j++)
                        {
                            line[j] = new PointF(
                                plot.Left + (float)((s.Points[j].XValue - minX) / (maxX - minX) * plot.Width),
                                plot.Bottom - (float)((s.Points[j].YValues[0] - minY) / (maxY - minY) * plot.Height));
                        }
                        g.DrawLines(pen, line);
                    }
                    if (Legends.Count > 0 && s.IsVisibleInLegend)
                    {
                        g.DrawLine(pen, plot.Right + 10, legendY + Font.Height / 2, plot.Right + 30, legendY + Font.Height / 2);
                        g.DrawString(LegendName(s), Font, Brushes.Black, plot.Right + 35, legendY);
                        legendY += Font.Height + 4;
                    }
                }
            }
        }

        // Without a format the numbers are kept short.
        private static string AxisLabel(double value, Axis axis)
        {
            return value.ToString(string.IsNullOrEmpty(axis.LabelStyle.Format) ? "G6" : axis.LabelStyle.Format);
        }

        private static string LegendName(Series s)
        {
            return string.IsNullOrEmpty(s.LegendText) ? s.Name : s.LegendText;
        }
    }
}
