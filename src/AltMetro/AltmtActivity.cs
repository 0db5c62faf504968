/*
 * Hosts the altitude chart (profile) screen. PageLoad picks one of two modes set in ModMain before
 * launch. The virtual mode pages through points interpolated along a planned route. The true mode
 * plots a tracked track, downsampled to at most 101 points. Elevations for interpolated points are
 * requested in slices of 50, and a System.Timers.Timer polls ModMain flags to send the next slice,
 * report a failure or redraw after a position change. ShowChart rebuilds all statistics,
 * serialises a ChartAttrClass into ModMain.myAttrs and adds a new GetChart view, removing the
 * previous one first. Navigation works by moving ModMain.inizChart and ModMain.fineChart and then
 * calling ShowChart again.
 */
using MelraRen;
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using Java.Lang;
using System;
using System.Timers;

namespace AltMetro
{
    /// <summary>
    /// On Android, NoHistory keeps this activity off the back stack once the user leaves it, so
    /// coming back means a new launch and a new PageLoad.
    /// </summary>
    [Activity(NoHistory = true)]
    public class AltmtActivity : Activity
    {
        /// <summary>
        /// Container that receives each GetChart view; ShowChart adds one and Unloads_DatiChart
        /// removes it.
        /// </summary>
        private RelativeLayout myChart;
        private RelativeLayout pnlMessage;
        private ProgressBar BarWait;

        /// <summary>
        /// The chart view currently shown. Only valid while chart_loaded is true, which is what
        /// guards its removal and disposal.
        /// </summary>
        private GetChart AltimeterChart;

        private ChartAttrClass myAttributes;

        /// <summary>
        /// True when ModMain.MinitUnit is "m". BtnMFunit_Click toggles it together with MinitUnit
        /// between "m" and "f".
        /// </summary>
        private bool unitmetri;
        private bool double_chart;
        /// <summary>
        /// Set after a GetChart view is added and cleared when it is removed. SetBackgroudChart and
        /// Unloads_DatiChart both do nothing while it is false.
        /// </summary>
        private bool chart_loaded;
        /// <summary>
        /// Reset to false in ShowChart and set by Calcolo_DatiChart when any plotted elevation is
        /// zero or below. SetBackgroudChart then reads it to choose a drawable, and flips it on
        /// every later toggle.
        /// </summary>
        private bool SfondoMonti;

        /// <summary>
        /// State for slice-by-slice elevation loading, shared by GetGoogleElevations and
        /// OnTimeEvent. frzPoints is the number of extra 50-point slices to send, num_loops counts
        /// the slices already sent by the timer, and inzPoints/finPoints hold the current slice
        /// bounds.
        /// </summary>
        private int iniPoints;
        private int endPoints;
        private int frzPoints;
        private int inzPoints;
        private int finPoints;
        private int num_loops;

        /// <summary>
        /// Totals from Calcolo_DatiChart: ONG is the horizontal sum of segment lengths, RLE also
        /// includes the climb of each segment, and UNM is RLE after rescaling to miles or
        /// kilometres.
        /// </summary>
        private double distanzaTotONG;
        private double distanzaTotRLE;
        private double distanzaTotUNM;
        private double valdist;
        private double maxDisl;
        private double max_alt;
        private double min_alt;

        /// <summary>
        /// Becomes true once the horizontal total reaches 10000 in display units. It switches the
        /// total to miles or kilometres and is passed to the chart.
        /// </summary>
        private bool klm;

        /// <summary>
        /// Per-range arrays: valstep holds horizontal segment lengths and elvunit holds converted
        /// elevations. trustep/truunit keep the tracked series in double mode and are empty
        /// otherwise.
        /// </summary>
        private double[] valstep;
        private double[] elvunit;
        private double[] trustep;
        private double[] truunit;
        /// <summary>
        /// Localised unit names in the order meter, feet, yard, mile. Passed to the chart
        /// unchanged.
        /// </summary>
        private string[] UnitM;

        private TextView TxtMessage;
        private TextView lblIniz;
        private TextView lblFine;
        private TextView txtIniz;
        private TextView txtFine;
        private TextView altIniz;
        private TextView altFine;

        private TextView lblTrueD;
        private TextView lblTrueL;
        private TextView txtTrueD;
        private TextView txtTrueL;
        private TextView txtSped;
        private TextView lblSped;

        private TextView lblDist;
        private TextView lblDisl;
        private TextView txtDist;
        private TextView txtDisl;
        private TextView lblPend;
        private TextView txtPend;

        private ImageButton BtnAvanti;
        private ImageButton BtnIndietro;
        private ImageButton BtnMFunit;
        private ImageButton BtnSfondo;
        private ImageButton BtnDouble;

        /// <summary>
        /// Drives OnTimeEvent. Its Elapsed event runs on a thread-pool thread, so every UI change
        /// it makes goes through RunOnUiThread.
        /// </summary>
        private Timer timerChart;

        /// <summary>
        /// Binds the views, wires the buttons and clears the ModMain load flags before PageLoad
        /// runs. Any exception is swallowed, which can leave the screen partly initialised.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            try
            {
                SetContentView(Resource.Layout.activity_chart);

                lblDisl = FindViewById<TextView>(Resource.Id.lblDisl);
                lblDist = FindViewById<TextView>(Resource.Id.lblDist);
                lblFine = FindViewById<TextView>(Resource.Id.lblFine);
                lblIniz = FindViewById<TextView>(Resource.Id.lblIniz);
                lblPend = FindViewById<TextView>(Resource.Id.lblPend);
                lblSped = FindViewById<TextView>(Resource.Id.lblSped);
                lblTrueD = FindViewById<TextView>(Resource.Id.lblTrueD);
                lblTrueL = FindViewById<TextView>(Resource.Id.lblTrueL);
                txtDisl = FindViewById<TextView>(Resource.Id.txtDisl);
                txtDist = FindViewById<TextView>(Resource.Id.txtDist);
                txtFine = FindViewById<TextView>(Resource.Id.txtFine);
                txtIniz = FindViewById<TextView>(Resource.Id.txtIniz);
                altFine = FindViewById<TextView>(Resource.Id.altFine);
                altIniz = FindViewById<TextView>(Resource.Id.altIniz);
                txtPend = FindViewById<TextView>(Resource.Id.txtPend);
                txtSped = FindViewById<TextView>(Resource.Id.txtSped);
                txtTrueD = FindViewById<TextView>(Resource.Id.txtTrueD);
                txtTrueL = FindViewById<TextView>(Resource.Id.txtTrueL);

                txtDisl.InputType = InputTypes.TextFlagNoSuggestions;
                txtDist.InputType = InputTypes.TextFlagNoSuggestions;
                txtFine.InputType = InputTypes.TextFlagNoSuggestions;
                txtIniz.InputType = InputTypes.TextFlagNoSuggestions;
                altFine.InputType = InputTypes.TextFlagNoSuggestions;
                altIniz.InputType = InputTypes.TextFlagNoSuggestions;
                txtPend.InputType = InputTypes.TextFlagNoSuggestions;
                txtSped.InputType = InputTypes.TextFlagNoSuggestions;
                txtTrueD.InputType = InputTypes.TextFlagNoSuggestions;
                txtTrueL.InputType = InputTypes.TextFlagNoSuggestions;

                pnlMessage = FindViewById<RelativeLayout>(Resource.Id.pnlMessage);
                pnlMessage.Visibility = ViewStates.Gone;

                TxtMessage = FindViewById<TextView>(Resource.Id.msgText);
                TxtMessage.Visibility = ViewStates.Gone;
                TxtMessage.InputType = InputTypes.TextFlagNoSuggestions;

                myChart = FindViewById<RelativeLayout>(Resource.Id.myChart);

                BtnAvanti = FindViewById<ImageButton>(Resource.Id.BtnAvanti);
                BtnIndietro = FindViewById<ImageButton>(Resource.Id.BtnIndietro);
                BtnSfondo = FindViewById<ImageButton>(Resource.Id.BtnSfondo);
                BtnAvanti.Click += new EventHandler(this.BtnAvanti_Click);
                BtnIndietro.Click += new EventHandler(this.BtnIndietro_Click);
                BtnSfondo.Click += new EventHandler(this.BtnSfondo_Click);

                BtnDouble = FindViewById<ImageButton>(Resource.Id.BtnDouble);
                BtnMFunit = FindViewById<ImageButton>(Resource.Id.BtnMFunit);

                // In Pro mode the dual-chart button is wired and the unit toggle is hidden.
                // Otherwise the reverse happens, so only one of the two handlers is ever attached.
                if (ModMain.GraphicAltimeterPro)
                {
                    BtnDouble.Click += new EventHandler(this.BtnDouble_Click);
                    BtnMFunit.Visibility = ViewStates.Gone;
                }
                else
                {
                    BtnMFunit.Click += new EventHandler(this.BtnMFunit_Click);
                    BtnDouble.Visibility = ViewStates.Gone;
                }

                BarWait = FindViewById<ProgressBar>(Resource.Id.waitBar);
                BarWait.Indeterminate = true;

                // Starts disabled. Each code path that starts it sets its own interval first: 100
                // ms while loading, 400 ms in dual or reload cases, or ModMain.timMLine seconds
                // for a tracked track.
                timerChart = new Timer { Enabled = false, Interval = 200 };
                timerChart.Elapsed += new ElapsedEventHandler(this.OnTimeEvent);


                txtIniz.Text = "";
                txtFine.Text = "";
                altIniz.Text = "";
                altFine.Text = "";
                lblDist.Text = this.Resources.GetString(Resource.String.lblTotKmMi);
                txtDist.Text = "0";
                lblDisl.Text = this.Resources.GetString(Resource.String.lblDis);
                txtDisl.Text = "0";
                lblPend.Text = this.Resources.GetString(Resource.String.lblpend);
                txtPend.Text = "0%";
                lblTrueD.Text = this.Resources.GetString(Resource.String.lblDst);
                txtTrueD.Text = "0";
                lblTrueL.Text = this.Resources.GetString(Resource.String.lblEle);
                txtTrueL.Text = "0";
                lblSped.Text = this.Resources.GetString(Resource.String.lblSpd);
                txtSped.Text = "0";

                // Clears results from any earlier load, so OnTimeEvent reacts only to flags raised
                // after this launch.
                ModMain.ElevationsLoaded = false;
                ModMain.ElevationsLoadKo = false;
                ModMain.ElevationsAltimt = false;

                double_chart = false;
                pnlMessage.Visibility = ViewStates.Gone;
                TxtMessage.Visibility = ViewStates.Gone;

                // Hidden even in Pro mode; ShowChart decides later whether the button may appear.
                BtnDouble.Visibility = ViewStates.Gone;

                unitmetri = false;
                if (ModMain.MinitUnit == "m") unitmetri = true;
                // The order matters to the chart, which receives this array as
                // ChartAttrClass.UnitM.
                UnitM = new string[] { this.Resources.GetString(Resource.String.UnitMeterG),
                      this.Resources.GetString(Resource.String.UnitFeetG),
                      this.Resources.GetString(Resource.String.UnitYardG),
                      this.Resources.GetString(Resource.String.UnitMileG)};

                // Must run last, because it can start the timer and call ShowChart, and both
                // depend on the views and fields set above.
                PageLoad();

            }
            catch (System.Exception)
            {
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
        }

        protected override void OnPause()
        {
            base.OnPause();
        }

        protected override void OnDestroy()
        {
            // The timer is stopped and disposed before the chart view is released, so a late tick
            // cannot redraw into a destroyed activity.
            base.OnDestroy();
            if (timerChart.Enabled == true) timerChart.Stop();
            timerChart.Dispose();
            Unloads_DatiChart();
        }

        private void BtnSfondo_Click(object sender, EventArgs e)
        {
            SetBackgroudChart();
        }

        /// <summary>
        /// Toggles only once a chart exists. The first call after ShowChart picks AltimtFonda1 if
        /// Calcolo_DatiChart found any elevation at or below zero, and AltimtFonda2 otherwise; each
        /// later press alternates.
        /// </summary>
        private void SetBackgroudChart()
        {
            if (chart_loaded)
            {
                if (SfondoMonti)
                {
                    myChart.SetBackgroundResource(Resource.Drawable.AltimtFonda1);
                    SfondoMonti = false;
                }
                else
                {
                    myChart.SetBackgroundResource(Resource.Drawable.AltimtFonda2);
                    SfondoMonti = true;
                }
            }
        }

        /// <summary>
        /// Flips the stored unit and redraws. Calcolo_DatiChart and the coordinate labels read
        /// ModMain.MinitUnit, so the whole chart is recomputed.
        /// </summary>
        private void BtnMFunit_Click(object sender, EventArgs e)
        {
            if (!unitmetri)
            {
                unitmetri = true;
                ModMain.MinitUnit = "m";
            }
            else
            {
                unitmetri = false;
                ModMain.MinitUnit = "f";
            }
            ShowChart();
        }

        /// <summary>
        /// Steps back one page or closes the screen. A tracked track, the full overview, or a page
        /// that cannot step back all close the activity. The first page goes to the full overview,
        /// and any later page moves back by one leg.
        /// </summary>
        private void BtnIndietro_Click(object sender, EventArgs e)
        {
            if (ModMain.trueChart)
            {
                Unloads_DatiChart();
                Finish();
            }
            else
            {
                if (ModMain.inizChart == 0 && ModMain.fineChart == ModMain.ElevationNrPoints - 1)
                {
                    Unloads_DatiChart();
                    Finish();
                }
                else
                {
                    // First page 0..ElevationNrXpoint: back returns to the full range, which
                    // Avanti enters from.
                    if (ModMain.inizChart == 0 && ModMain.fineChart == ModMain.ElevationNrXpoint)
                    {
                        ModMain.inizChart = 0;
                        ModMain.fineChart = ModMain.ElevationNrPoints - 1;
                        ShowChart();
                    }
                    else if (ModMain.inizChart >= ModMain.ElevationNrXpoint)
                    {
                        ModMain.fineChart = ModMain.inizChart;
                        ModMain.inizChart = ModMain.inizChart - ModMain.ElevationNrXpoint;
                        ShowChart();
                    }
                    else
                    {
                        Unloads_DatiChart();
                        Finish();
                    }
                }
            }
        }

        /// <summary>
        /// Pages forward one leg at a time, then wraps back to the overview. Example with
        /// ElevationNrXpoint 5 and 21 points: full range, then 0..5, 5..10, 10..15, 15..20; on that
        /// last page fineChart equals 20, so the next press returns to 0..20.
        /// </summary>
        private void BtnAvanti_Click(object sender, EventArgs e)
        {
            // Leaving dual mode always restarts from the full virtual range, so the checks below
            // take the first-page branch.
            if (double_chart)
            {
                double_chart = false;
                ModMain.trueChart = false;
                ModMain.inizChart = 0;
                ModMain.fineChart = ModMain.ElevationNrPoints - 1;
            }

            if (ModMain.inizChart == 0 && ModMain.fineChart == ModMain.ElevationNrPoints - 1)
            {
                ModMain.fineChart = ModMain.ElevationNrXpoint;
                ShowChart();
            }
            else if (ModMain.fineChart < ModMain.ElevationNrPoints - 1)
            {
                ModMain.inizChart = ModMain.fineChart;
                ModMain.fineChart = ModMain.inizChart + ModMain.ElevationNrXpoint;
                ShowChart();
            }
            else
            {
                ModMain.inizChart = 0;
                ModMain.fineChart = ModMain.ElevationNrPoints - 1;
                ShowChart();
            }
        }

        /// <summary>
        /// Switches to the dual chart, with the tracked track overlaid on the route profile. It
        /// needs at least two points in both ModMain.geopoints and ModMain.geopointn.
        /// </summary>
        private void BtnDouble_Click(object sender, EventArgs e)
        {
            if (ModMain.numPoints < 2 || ModMain.numPointn < 2) return;
            
            if (ModMain.MinitNumSonar < ModMain.numTotSonar)
            {
                if (ModMain.trueChart)
                {
                    double_chart = true;
                    // When route elevations must be rebuilt, the last two route points become
                    // geopunto1/geopunto2 for the leg-length estimate. Loading then continues
                    // through the timer, and drawing happens when it finishes.
                    if (ModMain.ElevationsRoutOk || ModMain.loadMemory)
                    {
                        ModMain.geopunto2 = ModMain.geopoints[ModMain.numPoints - 1];
                        ModMain.geopunto1 = ModMain.geopoints[ModMain.numPoints - 2];
                        ModMain.ElevationsRoutOk = false;
                        ModMain.loadMemory = false;
                        GetElevationPoints();
                    }                        
                    else
                        ShowChart();
                }
                else
                {
                    double_chart = true;
                    // trueChart is false here, so LoadTruePoints returns at once. ShowChart sets
                    // trueChart temporarily and loads the tracked points itself.
                    LoadTruePoints();
                    ShowChart();
                }

                // Keeps a 400 ms timer running, so PhonePointChanged keeps refreshing the dual
                // chart. If GetGoogleElevations already started it at 100 ms, this block is
                // skipped.
                if (timerChart.Enabled == false)
                {
                    timerChart.Enabled = true;
                    timerChart.Interval = 400;
                    timerChart.Start();
                }
            }
        }

        /// <summary>
        /// Consumes whichever launch flag is set, so a second call does nothing. A virtual route
        /// either rebuilds elevations or reuses the stored ElevationPointNum. A tracked route is
        /// drawn at once and then refreshed on the timer.
        /// </summary>
        private void PageLoad()
        {
            try
            {
                if (ModMain.ChartVirtRoute)
                {
                    ModMain.ChartVirtRoute = false;
                    ModMain.trueChart = false;
                    // Reload path: elevations come back asynchronously, so ShowChart is not called
                    // here. OnTimeEvent calls it once loading ends.
                    if (ModMain.ElevationsRoutOk || ModMain.loadMemory)
                    {
                        ModMain.ElevationsRoutOk = false;
                        ModMain.loadMemory = false;
                        GetElevationPoints();
                        // Only takes effect if GetGoogleElevations did not already start the
                        // timer, for example when an exception skipped its start.
                        if (timerChart.Enabled == false)
                        {
                            timerChart.Enabled = true;
                            timerChart.Interval = 400;
                            timerChart.Start();
                        }
                    }
                    else
                    {
                        // No reload: the stored interpolated points are shown over their full
                        // index range 0..ElevationPointNum-1.
                        ModMain.ElevationNrPoints = ModMain.ElevationPointNum;
                        ModMain.inizChart = 0;
                        ModMain.fineChart = ModMain.ElevationNrPoints - 1;
                        ShowChart();
                    }
                }
                else if (ModMain.ChartTrueRoute)
                {
                    ModMain.ChartTrueRoute = false;
                    ModMain.trueChart = true;
                    // A zero value would make the leg labels in ShowChart divide by zero, so 5 is
                    // used.
                    if (ModMain.ElevationNrXpoint == 0) ModMain.ElevationNrXpoint = 5;
                    LoadTruePoints();
                    ShowChart();
                    if (timerChart.Enabled == false)
                    {
                        timerChart.Enabled = true;
                        // timMLine is in seconds, and the timer takes milliseconds.
                        timerChart.Interval = ModMain.timMLine * 1000;
                        timerChart.Start();
                    }
                }
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Copies ModMain.geopointn into ModMain.geo_punto, keeping at most 101 points, and resets
        /// the range to cover them all. Example with 250 points: step1 = 250/100 = 2, so indices
        /// 0,2,...,198 are taken and slot 100 holds point 249. The last point is always kept. Does
        /// nothing when trueChart is false.
        /// </summary>
        private void LoadTruePoints()
        {
            try
            {
                int step1 = 0;
                int step2 = 0;

                if (ModMain.trueChart)
                {
                    if (ModMain.numPointn <= 100)
                    {
                        step1 = 1;
                        // Up to 100 points are copied one to one; num_punti is the last index, not
                        // the count.
                        ModMain.num_punti = ModMain.numPointn - 1;
                        ModMain.geo_punto = new PointLocation[ModMain.num_punti + 1];
                        for (int i = 0; i <= ModMain.num_punti; i++)
                            ModMain.geo_punto[i] = ModMain.geopointn[i];
                    }
                    else
                    {
                        step2 = 100;
                        // Integer division: with 199 points step1 is 1, so the first 100 points
                        // plus the last are used.
                        step1 = ModMain.numPointn / step2;
                        ModMain.num_punti = step2;
                        ModMain.geo_punto = new PointLocation[step2 + 1];
                        for (int i = 0; i <= step2; i++)
                        {
                            if (i < step2)
                                ModMain.geo_punto[i] = ModMain.geopointn[i * step1];
                            else
                                ModMain.geo_punto[i] = ModMain.geopointn[ModMain.numPointn - 1];
                        }
                    }
                    ModMain.StepvalPoint = 1;
                    ModMain.inizChart = 0;
                    ModMain.fineChart = ModMain.num_punti;
                }
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Fills ModMain.Points_chart, the array that Calcolo_DatiChart and the coordinate labels
        /// index with inizChart..fineChart. Tracked mode copies geo_punto and makes
        /// ElevationNrPoints equal to its length. Virtual mode copies the first ElevationNrPoints
        /// interpolated points.
        /// </summary>
        private void LoadChartPoints()
        {
            try
            {
                if (ModMain.trueChart)
                {
                    ModMain.StepvalPoint = 1;
                    ModMain.TotalnrPoint = ModMain.num_punti;
                    ModMain.ElevationNrPoints = ModMain.num_punti + 1;

                    ModMain.Points_chart = new PointLocation[ModMain.num_punti + 1];
                    for (int i = 0; i <= ModMain.num_punti; i++)
                        ModMain.Points_chart[i] = ModMain.geo_punto[i];
                }
                else
                {
                    ModMain.StepvalPoint = ModMain.ElevationNrXpoint;
                    ModMain.TotalnrPoint = ModMain.ElevationNrPoints;
                    // One slot longer than the copy loop fills, so the final entry stays null and
                    // the range must stop at ElevationNrPoints-1.
                    ModMain.Points_chart = new PointLocation[ModMain.ElevationNrPoints + 1];
                    for (int i = 0; i < ModMain.ElevationNrPoints; i++)
                        ModMain.Points_chart[i] = ModMain.ElevationPointG[i];
                }
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Runs on a timer thread and handles one state per tick in priority order: loaded slice,
        /// load failure, then phone position change. Any exception is swallowed, so the timer keeps
        /// ticking.
        /// </summary>
        private void OnTimeEvent(object sender, ElapsedEventArgs e)
        {
            try
            {
                if (ModMain.ElevationsLoaded)
                {

                    // Example: endPoints 120 gives frzPoints 2. The first slice 0..50 is sent by
                    // GetGoogleElevations. Ticks then send 50..100 and 100..120 (clamped from
                    // 150). On the third tick num_loops equals frzPoints, so the branch below
                    // draws the chart.
                    if (num_loops < frzPoints)
                    {
                        inzPoints = inzPoints + 50;

                        finPoints = inzPoints + 50;
                        if (finPoints > endPoints) finPoints = endPoints;

                        ModMain.ElevationPointInd = inzPoints;
                        MultiElevations myGoogleEl = new MultiElevations();
                        myGoogleEl.getPartOfElevations(ModMain.ElevationPointG, inzPoints, finPoints);
                        num_loops++;
                    }
                    else
                    {
                        // Only the sliced path changes ElevationNrPoints; a single-call load keeps
                        // the value it had. The full range is then selected and the timer stopped
                        // before drawing.
                        if (frzPoints > 0) ModMain.ElevationNrPoints = endPoints;
                        ModMain.ElevationsLoaded = false;
                        ModMain.inizChart = 0;
                        ModMain.fineChart = ModMain.ElevationNrPoints - 1;
                        timerChart.Stop();
                        timerChart.Enabled = false;

                        // ShowChart touches views, so it has to run on the UI thread.
                        RunOnUiThread(() =>
                        {
                            ShowChart();
                        });
                    }
                }
                else if (ModMain.ElevationsLoadKo)
                {
                    // Stops polling for good; the message panel stays up until the activity
                    // closes.
                    timerChart.Stop();
                    timerChart.Enabled = false;

                    RunOnUiThread(() =>
                    {
                        BarWait.Indeterminate = false;
                        pnlMessage.Visibility = ViewStates.Visible;
                        TxtMessage.Visibility = ViewStates.Visible;
                        TxtMessage.Text = this.Resources.GetString(Resource.String.msgTrackData1);
                    });
                }
                else if (ModMain.PhonePointChanged)
                {
                    // Position updates only redraw tracked or dual charts. In route-only mode the
                    // flag is left set.
                    if (ModMain.trueChart || double_chart)
                    {
                        ModMain.PhonePointChanged = false;
                        ModMain.ElevationPosition = ModMain.geoPointP.Altitude;

                        RunOnUiThread(() =>
                        {
                            LoadTruePoints();
                            ShowChart();
                        });
                    }
                }
            }
            catch (System.Exception)
            {
            }
        }

        private static bool elevations_Ok = true;
        public static bool Elevations_Ok
        {
            get { return elevations_Ok; }
            set { elevations_Ok = value; }
        }

        /// <summary>
        /// Sets up the interpolated route and starts the elevation load. ElevationNrXpoint is the
        /// number of points per leg, and the polyline has ElevationNrXpoint*(numPoints-1)+1 points.
        /// Any failure sets ElevationsLoadKo, so the timer shows the error message.
        /// </summary>
        private void GetElevationPoints()
        {
            try
            {
                // The distance between geopunto1 and geopunto2, divided by the leg count, picks
                // the density. At 200 or below it is 5 points per leg. Otherwise, with num_punti
                // above 6, it is 5 + 20/(numPoints-1) using integer division: 5 points give 10, 21
                // points give 6, and more than 21 give 5. In the last case it is 10.
                if ((ModUtil.GeoDistance(ModMain.geopunto1, ModMain.geopunto2) / (ModMain.numPoints - 1)) <= 200)
                    ModMain.ElevationNrXpoint = 5;
                else if (ModMain.num_punti > 6)
                    ModMain.ElevationNrXpoint = 5 + 20 / (ModMain.numPoints - 1);
                else
                    ModMain.ElevationNrXpoint = 10;

                // Example: 5 route points at 10 per leg gives 10*4+1 = 41 points, with index 0 the
                // start and each leg ending at a multiple of 10.
                ModMain.ElevationPointNum = ModMain.ElevationNrXpoint * (ModMain.numPoints - 1) + 1;
                ModMain.ElevationPointG = new PointLocation[ModMain.ElevationPointNum];
                ModMain.ElevationElvnum = new double[ModMain.ElevationPointNum];

                for (int a = 0; a < ModMain.ElevationPointNum; a++) // refresh list values
                {
                    ModMain.ElevationElvnum[a] = 0;
                    ModMain.ElevationPointG[a] = null;
                }
                ModMain.ElevationsAltimt = true;

                // Replaces the array allocated above with a longer one of length
                // ElevationPointNum+2. A null result makes the next line throw and ends up in the
                // catch.
                ModMain.ElevationPointG = GetPolyLineCoordinates();

                // Spacing between the first two interpolated points, which equals one step of the
                // first leg.
                ModMain.ElevationDistance = ModUtil.GeoDistance(ModMain.ElevationPointG[0], ModMain.ElevationPointG[1]);

                // With length ElevationPointNum+2 the upper bound is ElevationPointNum+1, so the
                // end index is ElevationPointNum. For 41 points that is 41.
                GetGoogleElevations(0, (ModMain.ElevationPointG.GetUpperBound(0) - 1));
            }
            catch (System.Exception)
            {
                ModMain.ElevationsLoadKo = true;
            }
        }

        /// <summary>
        /// Interpolates along the great circle between each pair of consecutive route points, using
        /// slerp on unit vectors, and writes ElevationNrXpoint points per leg with altitude 0. Leg
        /// j fills indices (j-1)*ElevationNrXpoint+1 .. j*ElevationNrXpoint. Each leg's start comes
        /// from the previous leg, or from slot 0. Returns null on any exception.
        /// </summary>
        private PointLocation[] GetPolyLineCoordinates()
        {
            double lat = 0;
            double lon = 0;
            double la1 = 0;
            double lo1 = 0;
            double lat1 = 0;
            double lon1 = 0;
            double A = 0;
            double B = 0;
            double x = 0;
            double y = 0;

            int ind = 0;

            try
            {
                // Two slots longer than ElevationPointNum; the loops fill indices up to
                // ElevationPointNum-1, so the last two stay null.
                PointLocation[] points = new PointLocation[ModMain.ElevationPointNum + 2];

                // dimensione totale del vettore polyline +1 per punto di partenza, aggiunto
                points[0] = ModMain.geopoints[0];

                for (int j = 1; j < ModMain.numPoints; j++)
                {
                    la1 = ModMain.geopoints[j - 1].Latitude * System.Math.PI / 180d;
                    lo1 = ModMain.geopoints[j - 1].Longitude * System.Math.PI / 180d;
                    lat1 = ModMain.geopoints[j].Latitude * System.Math.PI / 180d;
                    lon1 = ModMain.geopoints[j].Longitude * System.Math.PI / 180d;

                    // Haversine central angle A between the two leg ends, in radians. If the two
                    // ends coincide, A is 0 and the weights below are 1 - B and B, giving that point.
                    A = 2d * System.Math.Asin(System.Math.Sqrt(System.Math.Pow(System.Math.Sin((la1 - lat1) / 2d), 2d) + System.Math.Cos(la1) * System.Math.Cos(lat1) * System.Math.Pow(System.Math.Sin((lo1 - lon1) / 2d), 2d)));

                    // k starts at 1 because the leg start is already written, and k reaches
                    // ElevationNrXpoint so the leg end is included.
                    for (int k = 1; k <= ModMain.ElevationNrXpoint; k++)
                    {
                        // Fraction along the leg. With 10 points per leg, k = 10 gives B = 1, so
                        // h1 = 0 and h2 = 1, which reproduces geopoints[j] exactly.
                        B = (double)k / ModMain.ElevationNrXpoint;
                        double h1 = A == 0 ? 1d - B : System.Math.Sin((1d - B) * A) / System.Math.Sin(A);
                        double h2 = A == 0 ? B : System.Math.Sin(B * A) / System.Math.Sin(A);

                        x = h1 * System.Math.Cos(la1) * System.Math.Cos(lo1) + h2 * System.Math.Cos(lat1) * System.Math.Cos(lon1);
                        y = h1 * System.Math.Cos(la1) * System.Math.Sin(lo1) + h2 * System.Math.Cos(lat1) * System.Math.Sin(lon1);

                        lat = System.Math.Atan2(h1 * System.Math.Sin(la1) + h2 * System.Math.Sin(lat1), System.Math.Sqrt(System.Math.Pow(x, 2d) + System.Math.Pow(y, 2d)));
                        lon = System.Math.Atan2(y, x);

                        // Example: 10 points per leg, j = 2, k = 3 gives index 13, the third point
                        // of the second leg.
                        ind = (j - 1) * ModMain.ElevationNrXpoint + k;
                        lat = ModUtil.Rad2deg(lat);
                        lon = ModUtil.Rad2deg(lon);

                        points[ind] = new PointLocation(lat, lon, 0);
                    }
                }
                return points;
            }
            catch (System.Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Starts the elevation load for the index range. Small ranges take one call, and larger
        /// ones are split into 50-point slices that OnTimeEvent sends on later ticks.
        /// ElevationPointInd is set to the start index before any call.
        /// </summary>
        private void GetGoogleElevations(int iniPoint, int endPoint)
        {
            int cntPunti = endPoint - iniPoint;
            MultiElevations googleEl = new MultiElevations();

            ModMain.ElevationPointInd = iniPoint;

            try
            {
                // With no slices left (frzPoints 0), the first tick that sees ElevationsLoaded
                // goes straight to drawing.
                if (cntPunti <= 50)
                {
                    googleEl.getPartOfElevations(ModMain.ElevationPointG, iniPoints, endPoint);
                    num_loops = 0;
                    frzPoints = 0;
                }
                else
                {
                    iniPoints = iniPoint;
                    inzPoints = iniPoint;
                    endPoints = endPoint;
                    // Integer division counts the extra slices. Example: a range of 120 gives 2
                    // more after the first, and a range of 100 gives 1.
                    frzPoints = cntPunti / 50;
                    finPoints = iniPoint + 50;
                    if (finPoints > endPoints) finPoints = endPoints;

                    googleEl.getPartOfElevations(ModMain.ElevationPointG, inzPoints, finPoints);
                    num_loops = 0;
                }

                // A short 100 ms poll while loading; if the timer is already running, its interval
                // is left unchanged.
                if (timerChart.Enabled == false)
                {
                    timerChart.Interval = 100;
                    timerChart.Enabled = true;
                    timerChart.Start();
                }
            }
            catch (System.Exception)
            {
            }
        }


        /// <summary>
        /// Rebuilds the whole chart for the current mode and range. It sets the labels, removes the
        /// old view, computes statistics, fills the coordinate and elevation fields, serialises the
        /// attributes and adds a new GetChart, then sets the navigation buttons. Exceptions are
        /// swallowed.
        /// </summary>
        private void ShowChart()
        {
            int numberStep = 0;
            // Empty unless dual mode fills them, so a single chart never carries a stale tracked
            // series.
            trustep = new double[0];
            truunit = new double[0];

            ModMain.depthWarn = false;
            SfondoMonti = false;
            try
            {
                if (ModMain.trueChart || double_chart)
                {
                    lblTrueD.Visibility = ViewStates.Visible;
                    lblTrueL.Visibility = ViewStates.Visible;
                    txtTrueD.Visibility = ViewStates.Visible;
                    txtTrueL.Visibility = ViewStates.Visible;
                    txtSped.Visibility = ViewStates.Visible;
                    lblSped.Visibility = ViewStates.Visible;
                    lblIniz.Text = "▲";
                    lblFine.Text = ModMain.num_punti.ToString();
                }
                else
                {
                    lblTrueD.Visibility = ViewStates.Invisible;
                    lblTrueL.Visibility = ViewStates.Invisible;
                    txtTrueD.Visibility = ViewStates.Invisible;
                    txtTrueL.Visibility = ViewStates.Invisible;
                    txtSped.Visibility = ViewStates.Invisible;
                    lblSped.Visibility = ViewStates.Invisible;
                    if (ModMain.inizChart == 0)
                        lblIniz.Text = "▲";
                    else
                    {
                        // Virtual labels show leg numbers. Example with 5 per leg: inizChart 10
                        // shows 2, and fineChart 15 shows 3.
                        numberStep = ModMain.inizChart / ModMain.ElevationNrXpoint;
                        lblIniz.Text = numberStep.ToString();
                    }

                    numberStep = ModMain.fineChart / ModMain.ElevationNrXpoint;
                    lblFine.Text = numberStep.ToString();
                }
                // Raw phone altitude; Calcolo_DatiChart converts it to display units in tracked
                // mode.
                ModMain.ElevatnPoint = ModMain.geoPointP.Altitude;

                BarWait.Indeterminate = true;
                BarWait.Visibility = ViewStates.Visible;

                // The previous view must go before a new one is added, otherwise both would stay
                // in myChart.
                Unloads_DatiChart();

                // Dual mode computes the tracked track first, with trueChart set for that pass,
                // and keeps its extremes and arrays. It then computes the full virtual route.
                // Calcolo_DatiChart overwrites the shared fields, so the copies must be taken
                // before the second pass.
                if (double_chart)
                {
                    ModMain.trueChart = true;
                    LoadTruePoints();
                    LoadChartPoints();
                    Calcolo_DatiChart();
                    double max1 = max_alt;
                    double min1 = min_alt;
                    double dst1 = distanzaTotONG;
                    trustep = valstep;
                    truunit = elvunit;

                    // Leaves trueChart false afterwards. The range, ElevationNrPoints and
                    // Points_chart now describe the full virtual route, which the labels below
                    // index.
                    ModMain.trueChart = false;
                    ModMain.ElevationNrPoints = ModMain.ElevationPointNum;
                    ModMain.inizChart = 0;
                    ModMain.fineChart = ModMain.ElevationNrPoints - 1;

                    LoadChartPoints();
                    Calcolo_DatiChart();

                    // Merges both series onto one scale: the higher maximum, the lower minimum and
                    // the longer horizontal distance.
                    max_alt = System.Math.Max(max_alt, max1);
                    min_alt = System.Math.Min(min_alt, min1);
                    distanzaTotONG = System.Math.Max(distanzaTotONG, dst1);
                }
                else
                {
                    LoadChartPoints();
                    Calcolo_DatiChart();
                }

                // Coordinates formatted with five decimals, with any comma turned into a dot so
                // the output does not depend on the locale.
                txtIniz.Text = ModUtil.DegreeConvert(ModMain.Points_chart[ModMain.inizChart].Latitude, "0.00000").Replace(",", ".") + "|" + ModUtil.DegreeConvert(ModMain.Points_chart[ModMain.inizChart].Longitude, "0.00000").Replace(",", ".");
                txtFine.Text = ModUtil.DegreeConvert(ModMain.Points_chart[ModMain.fineChart].Latitude, "0.00000").Replace(",", ".") + "|" + ModUtil.DegreeConvert(ModMain.Points_chart[ModMain.fineChart].Longitude, "0.00000").Replace(",", ".");
                altIniz.Text = this.Resources.GetString(Resource.String.lblEle) + ": " + ModUtil.UnitUnConvert(ModMain.Points_chart[ModMain.inizChart].Altitude).ToString("0.0").Replace(",", ".") + ModMain.MinitUnit.Substring(0, 1);
                altFine.Text = this.Resources.GetString(Resource.String.lblEle) + ": " + ModUtil.UnitUnConvert(ModMain.Points_chart[ModMain.fineChart].Altitude).ToString("0.0").Replace(",", ".") + ModMain.MinitUnit.Substring(0, 1);

                SetChartAttributes();

                StorageHelper myStorageHelper = new StorageHelper();
                // The chart receives the attributes as a serialised string stored in
                // ModMain.myAttrs, not the object itself.
                ModMain.myAttrs = myStorageHelper.StringSerializeClass<ChartAttrClass>(myAttributes);

                AltimeterChart = new GetChart(this, ModMain.myAttrs);
                myChart.AddView(AltimeterChart);

                // Set before SetBackgroudChart, which does nothing while chart_loaded is false.
                chart_loaded = true;
                SetBackgroudChart();

                BarWait.Indeterminate = false;
                BarWait.Visibility = ViewStates.Gone;

                // Paging is offered only for virtual or dual charts with more than two route
                // points; a single leg has nothing to page.
                BtnAvanti.Visibility = ViewStates.Gone;
                if (ModMain.trueChart == false || double_chart == true)
                {
                    if (ModMain.numPoints > 2)
                        BtnAvanti.Visibility = ViewStates.Visible;
                }

                if (ModMain.GraphicAltimeterPro)
                {
                    if (double_chart)
                        BtnDouble.Visibility = ViewStates.Gone;
                    else
                    {
                        // Dual is offered only from the first page, with both point sets present
                        // and the first tracked point within 100 of the first route point by
                        // GeoDistance.
                        if (ModMain.numPointn > 0 && ModMain.numPoints > 1 && ModMain.inizChart == 0)
                        {
                            if (ModUtil.GeoDistance(ModMain.geopointn[0], ModMain.geopoints[0]) < 100)
                                BtnDouble.Visibility = ViewStates.Visible;
                            else
                                BtnDouble.Visibility = ViewStates.Gone;
                        }
                        else
                            BtnDouble.Visibility = ViewStates.Gone;
                    }
                }
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Removes and disposes the current chart view. The chart_loaded guard makes repeated calls
        /// from ShowChart, the back button and OnDestroy do nothing after the first.
        /// </summary>
        private void Unloads_DatiChart()
        {
            try
            {
                if (chart_loaded)
                {
                    chart_loaded = false;
                    myChart.RemoveView(AltimeterChart);
                    AltimeterChart.PostInvalidate();
                    AltimeterChart.Dispose();
                }
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Computes distances, elevation extremes and slope for inizChart..fineChart over
        /// Points_chart, in display units. It writes the summary TextViews and the ModMain summary
        /// strings. Returns false if anything throws, leaving earlier outputs partly updated.
        /// </summary>
        private bool Calcolo_DatiChart()
        {
            int j = 0;
            int k = 0;

            distanzaTotONG = 0.0;
            distanzaTotRLE = 0.0;
            distanzaTotUNM = 0.0;

            try
            {
                // cntPunti counts points, not segments. Example: range 5..10 gives 6 elevations
                // and 5 segment lengths, and valstep[5] stays 0.
                int cntPunti = ModMain.fineChart - ModMain.inizChart + 1;
                valstep = new double[cntPunti];
                distanzaTotONG = 0.0;

                k = 0;
                for (j = ModMain.inizChart; j < ModMain.fineChart; j++)
                {
                    valstep[k] = ModUtil.UnitUnConvert(ModUtil.GeoDistance(ModMain.Points_chart[j], ModMain.Points_chart[j + 1]));
                    distanzaTotONG = distanzaTotONG + valstep[k];
                    k++;
                }

                // A zero or NaN total becomes 1, so the distance passed to the chart as Disttot is
                // never 0.
                if (System.Double.IsNaN(distanzaTotONG) || distanzaTotONG == 0) distanzaTotONG = 1;
                ModMain.Distanza_tot = distanzaTotONG;

                elvunit = new double[cntPunti];
                k = 0;
                for (j = ModMain.inizChart; j <= ModMain.fineChart; j++)
                {
                    elvunit[k] = ModUtil.UnitUnConvert(ModMain.Points_chart[j].Altitude);
                    // depthWarn is set if any elevation is above zero, and SfondoMonti if any is
                    // at or below zero; both can be set.
                    if (elvunit[k] > 0)
                        ModMain.depthWarn = true;
                    else
                        SfondoMonti = true;
                    k++;
                }

                // Sentinels: values beyond ±50000 display units would not register as extremes.
                max_alt = -50000;
                min_alt = 50000;

                k = 0;
                for (j = ModMain.inizChart; j <= ModMain.fineChart; j++)
                {
                    if (elvunit[k] > max_alt) max_alt = elvunit[k];
                    k++;
                }

                k = 0;
                for (j = ModMain.inizChart; j <= ModMain.fineChart; j++)
                {
                    if (elvunit[k] < min_alt) min_alt = elvunit[k];
                    k++;
                }
                maxDisl = max_alt - min_alt;

                k = 0;
                for (j = ModMain.inizChart; j < ModMain.fineChart; j++)
                {
                    // Slope length of each segment. Example: horizontal 30 and climb 40 give 50,
                    // so the RLE total is always at least the horizontal total.
                    valdist = System.Math.Sqrt(System.Math.Pow(valstep[k], 2) + System.Math.Pow(elvunit[k + 1] - elvunit[k], 2));
                    distanzaTotRLE = distanzaTotRLE + valdist;
                    k++;
                }

                // The threshold tests the horizontal total, but the value shown is the slope
                // total.
                if (distanzaTotONG >= 10000d) klm = true;
                distanzaTotUNM = distanzaTotRLE;

                // Imperial when MinitUnit matches the first letter of the yard or feet unit name.
                // Example: 12000 gives 12000/5280 = 2.27 shown as "2.27Ml"; in metric, 15234 gives
                // "15.23Km".
                if (ModMain.MinitUnit == this.Resources.GetString(Resource.String.UnitYardG).Substring(0, 1) || ModMain.MinitUnit == this.Resources.GetString(Resource.String.UnitFeetG).Substring(0, 1))
                {
                    if (klm == true)
                    {
                        distanzaTotUNM = distanzaTotRLE / 5280d;
                        ModMain.totPercorso = distanzaTotUNM.ToString("###0.00") + "Ml";
                    }
                    else
                        ModMain.totPercorso = distanzaTotRLE.ToString("###0") + ModMain.MinitUnit;
                }
                else
                {
                    if (klm == true)
                    {
                        distanzaTotUNM = distanzaTotRLE / 1000d;
                        ModMain.totPercorso = distanzaTotUNM.ToString("###0.00") + "Km";
                    }
                    else
                        ModMain.totPercorso = distanzaTotRLE.ToString("###0") + ModMain.MinitUnit;
                }

                // Tracked-only readouts: straight-line and climb distance from geoPoint0 to the
                // current position geoPointP, current elevation, and average speed.
                if (ModMain.trueChart)
                {
                    ModMain.ElevatnPoint = ModUtil.UnitUnConvert(ModMain.ElevatnPoint);

                    ModMain.dist_reale = ModUtil.GeoDistance(ModMain.geoPointP, ModMain.geoPoint0);
                    ModMain.dislivello = ModMain.geoPointP.Altitude - ModMain.geoPoint0.Altitude;
                    ModMain.ancDistance = System.Math.Sqrt(System.Math.Pow(ModMain.dist_reale, 2) + System.Math.Pow(ModMain.dislivello, 2));

                    txtTrueD.Text = ModUtil.Unit_Convert(ModMain.ancDistance, "0") + ModMain.MinitUnit;
                    txtTrueL.Text = ModMain.ElevatnPoint.ToString("###0") + ModMain.MinitUnit;
                    txtSped.Text = ModUtil.Speed_Convert(ModMain.avgSpeed, "0.00");
                }

                ModMain.totDislivello = maxDisl.ToString("###0") + ModMain.MinitUnit;
                // Elevation range divided by slope length, not the climb of a single segment.
                // Example: range 120 over 2400 gives "5.00%".
                ModMain.pendenza = ((maxDisl / distanzaTotRLE) * 100d).ToString("0.00") + "%";

                txtDist.Text = ModMain.totPercorso;
                txtDisl.Text = ModMain.totDislivello;
                txtPend.Text = ModMain.pendenza;
            }
            catch (System.Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Snapshots the state that the chart view needs into myAttributes; ShowChart serialises it
        /// straight after. It must run after Calcolo_DatiChart, whose arrays and extremes it
        /// copies.
        /// </summary>
        private void SetChartAttributes()
        {
            // A square plot sized to the shorter screen side.
            int dim = System.Math.Min(ModMain.dimWidth, ModMain.dimHeight);

            myAttributes = new ChartAttrClass()
            {
                InizChart = ModMain.inizChart,
                FineChart = ModMain.fineChart,
                XdimChart = dim,
                YdimChart = dim,
                Valstep = valstep,
                Elvunit = elvunit,
                PointChart = ModMain.ElevationPointG,
                Trustep = trustep,
                Truunit = truunit,
                Point_True = ModMain.geo_punto,
                InitUnit = ModMain.MinitUnit,
                Truechart = ModMain.trueChart,
                Dublchart = double_chart,
                TotalnrPoint = ModMain.TotalnrPoint,
                StepNrPoints = ModMain.StepvalPoint,
                ElevPoint = ModMain.ElevatnPoint,
                Disttot = distanzaTotONG,
                Max_alt = max_alt,
                Min_alt = min_alt,
                SetKlm = klm,
                UnitM = UnitM
            };
        }
    }
}
