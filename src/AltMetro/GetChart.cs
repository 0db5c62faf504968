using MelraRen;
using Android.Content;
using Android.Graphics;
using Android.Views;
using System;
using System.Xml.Serialization;

namespace AltMetro
{
    public class GetChart : View
    {
        private ChartAttrClass myAttrs;

        private float left;
        private float top;
        private float width;
        private float height;

        public GetChart(Context context, string attrs) : base(context)
        {
            // The reverse of StorageHelper.StringSerializeClass.
            XmlSerializer serializer = new XmlSerializer(typeof(ChartAttrClass));
            using (System.IO.StringReader reader = new System.IO.StringReader(attrs))
                myAttrs = (ChartAttrClass)serializer.Deserialize(reader);
        }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);

            // The text size and the margins around the plot follow the size of the chart.
            float textSize = myAttrs.YdimChart / 25f;
            left = textSize;
            top = textSize * 2;
            width = myAttrs.XdimChart - textSize * 2;
            height = myAttrs.YdimChart - textSize * 4;
            float bottom = top + height;

            Paint axisPaint = NewPaint(Color.Rgb(0, 0, 0), 2);
            axisPaint.TextSize = textSize;
            Paint legPaint = NewPaint(Color.Rgb(150, 150, 150), 1);
            Paint routePaint = NewPaint(Color.Rgb(0, 80, 200), 4);
            Paint truePaint = NewPaint(Color.Rgb(230, 110, 0), 4);
            // Only the paths are stroked: a stroked style would draw the text hollow.
            routePaint.SetStyle(Paint.Style.Stroke);
            truePaint.SetStyle(Paint.Style.Stroke);
            Paint elevPaint = NewPaint(Color.Rgb(220, 0, 0), 3);
            elevPaint.TextSize = textSize;

            // A vertical mark at the start of each leg. The arrays start at InizChart, which is a
            // leg boundary, so every StepNrPoints-th point is one.
            if (myAttrs.StepNrPoints > 1)
            {
                double dist = 0;
                for (int k = 0; k < myAttrs.Elvunit.Length; k++)
                {
                    if (k > 0) dist += myAttrs.Valstep[k - 1];
                    if (k % myAttrs.StepNrPoints == 0)
                        canvas.DrawLine(X(dist), top, X(dist), bottom, legPaint);
                }
            }

            // The Max_alt and Min_alt levels and the height axis.
            canvas.DrawLine(left, top, left + width, top, legPaint);
            canvas.DrawLine(left, bottom, left + width, bottom, axisPaint);
            canvas.DrawLine(left, top, left, bottom, axisPaint);

            canvas.DrawPath(Profile(myAttrs.Valstep, myAttrs.Elvunit), routePaint);
            if (myAttrs.Dublchart)
                canvas.DrawPath(Profile(myAttrs.Trustep, myAttrs.Truunit), truePaint);

            string unit = myAttrs.InitUnit == "m" ? myAttrs.UnitM[0] : myAttrs.UnitM[1];

            if (myAttrs.Truechart)
            {
                // The current elevation is kept inside the plot when it is outside the range.
                float y = Math.Max(top, Math.Min(bottom, Y(myAttrs.ElevPoint)));
                string text = myAttrs.ElevPoint.ToString("0") + " " + unit;
                canvas.DrawLine(left, y, left + width, y, elevPaint);
                canvas.DrawText(text, left + width - elevPaint.MeasureText(text), y - textSize / 3, elevPaint);
            }

            string distance = myAttrs.Disttot.ToString("0") + " " + unit;
            if (myAttrs.SetKlm)
            {
                if (myAttrs.InitUnit == "m")
                    distance = (myAttrs.Disttot / 1000d).ToString("0.00") + " Km";
                else
                    distance = (myAttrs.Disttot / 5280d).ToString("0.00") + " Ml";
            }

            canvas.DrawText(myAttrs.Max_alt.ToString("0") + " " + unit, left, top - textSize / 2, axisPaint);
            canvas.DrawText(myAttrs.Min_alt.ToString("0") + " " + unit, left, bottom + textSize * 1.4f, axisPaint);
            canvas.DrawText(distance, left + width - axisPaint.MeasureText(distance), bottom + textSize * 1.4f, axisPaint);
        }

        private Path Profile(double[] step, double[] elev)
        {
            // Point k lies at the sum of the steps before it.
            Path path = new Path();
            double dist = 0;
            for (int k = 0; k < elev.Length; k++)
            {
                if (k == 0)
                    path.MoveTo(X(0), Y(elev[0]));
                else
                {
                    dist += step[k - 1];
                    path.LineTo(X(dist), Y(elev[k]));
                }
            }
            return path;
        }

        private Paint NewPaint(Color color, float strokeWidth)
        {
            Paint paint = new Paint();
            paint.Color = color;
            paint.StrokeWidth = strokeWidth;
            paint.AntiAlias = true;
            return paint;
        }

        private float X(double dist)
        {
            return left + (float)(dist / myAttrs.Disttot * width);
        }

        private float Y(double alt)
        {
            // A flat profile is drawn across the middle.
            double range = myAttrs.Max_alt - myAttrs.Min_alt;
            if (range <= 0) return top + height / 2;
            return top + height - (float)((alt - myAttrs.Min_alt) / range * height);
        }
    }
}
