/*
 * Tests the commands that make walls from grids and from drawn lines, their dialogs, and the
 * curve-splitting and loop-finding helpers behind them. The commands read picks from Console
 * input. GatedReader holds every read until a dialog answer opens the gate, so picks only arrive
 * once the modeless dialog has been set. Run deletes the remembered-settings files before each
 * command, so every run starts from the dialog defaults. Curves are compared as sorted millimetre
 * text, so neither curve direction nor wall order affects an assert.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using WallCreateAndEdit.WallModule;
using WallCreateAndEdit.WallModule.SearchExternalLoop;
using WelviVio.Controls;
using Xunit;

namespace WallCreateAndEdit.Tests
{
    public class WallFromCurvesTests
    {
        const string Levels = @"
level 1 1F 0
level 2 2F 3600
level 3 3F 7200
walltype 10 外墙-240 basic Finish1:20 Structure:200 Finish2:20
walltype 11 内墙-200 basic Structure:200
view 20 plan level=1 active
";

        // A 3x3 layout of grids 6000 apart.
        const string Grids = @"
grid 30 1 line 0,-1000 0,13000
grid 31 2 line 6000,-1000 6000,13000
grid 32 3 line 12000,-1000 12000,13000
grid 33 A line -1000,0 13000,0
grid 34 B line -1000,6000 13000,6000
grid 35 C line -1000,12000 13000,12000
";

        /// <summary>Picks that wait until the modeless dialog has been set, then come one a line.</summary>
        sealed class GatedReader : StringReader
        {
            readonly ManualResetEventSlim gate;
            public GatedReader(ManualResetEventSlim gate, string text) : base(text) { this.gate = gate; }
            /// <summary>
            /// Each read waits up to 10 seconds for the gate and then reads anyway. A
            /// ManualResetEventSlim stays set once set, so after the first release the later lines
            /// pass at once.
            /// </summary>
            public override string ReadLine() { gate.Wait(10000); return base.ReadLine(); }
        }

        static Result Run(TestHost host, IExternalCommand command, ManualResetEventSlim gate, params string[] picks)
        {
            // File.Delete does nothing when a file is missing, so these deletes also work on a
            // clean machine.
            File.Delete(Path.GetTempPath() + "\\墙生成.configs");
            File.Delete(Path.GetTempPath() + "基墙拾取记忆文件.txt");
            // The picks are joined with newlines plus a trailing one, so the last pick reads as a
            // whole line before input runs out.
            Console.SetIn(new GatedReader(gate, string.Join("\n", picks) + "\n"));
            // The message goes by ref into host.Message, so any text the command reports is left
            // on the host.
            return command.Execute(new ExternalCommandData(host.UiApp), ref host.Message, new ElementSet());
        }

        static XYZ P(double x, double y) => new XYZ(x / 304.8, y / 304.8, 0);
        static Curve L(double x1, double y1, double x2, double y2) => Line.CreateBound(P(x1, y1), P(x2, y2));
        /// <summary>
        /// Rounds to whole mm, so 5999.9999 and 6000 print alike.
        /// </summary>
        static string Mm(XYZ p) => Math.Round(p.X * 304.8) + "," + Math.Round(p.Y * 304.8);
        /// <summary>A curve as its ends in mm, the lower end first, so either direction reads the same.</summary>
        static string Text(Curve c) => string.Join(" ", new[] { Mm(c.GetEndPoint(0)), Mm(c.GetEndPoint(1)) }.OrderBy(s => s, StringComparer.Ordinal)) + (c is Arc ? " arc" : "");
        /// <summary>
        /// The list is also sorted ordinally, so every expected array is written in that order; for
        /// example, "0,12000 ..." comes before "12000,...".
        /// </summary>
        static string[] Texts(IEnumerable<Curve> curves) => curves.Select(Text).OrderBy(s => s, StringComparer.Ordinal).ToArray();
        static List<Wall> Walls(TestHost host) => new FilteredElementCollector(host.Doc).OfClass(typeof(Wall)).Cast<Wall>().ToList();
        static Curve CurveOf(Wall w) => ((LocationCurve)w.Location).Curve;

        /// <summary>
        /// These are the eight 6000-long segments of the 12000 square, cut at each grid crossing
        /// and listed in ordinal order.
        /// </summary>
        static readonly string[] Perimeter = { "0,0 0,6000", "0,0 6000,0", "0,12000 0,6000", "0,12000 6000,12000", "12000,0 12000,6000", "12000,0 6000,0", "12000,12000 12000,6000", "12000,12000 6000,12000" };

        [Fact]
        public void WallCreateByAxis_WallsTheOuterLoopPerLevelAndTheInnerGrids()
        {
            var gate = new ManualResetEventSlim();
            using (var host = new TestHost(Levels + Grids + @"
wall 100 type=11 base=1 height=3000 line 6000,6000 6000,12000
"))
            {
                // Outer walls run up to 3F, inner walls are 3000 high, and cbxBreak asks for walls
                // to be split at crossings.
                host.Answer<DlgAxisToWall>(f =>
                {
                    TestHost.Control<ComboBox>(f, "cmbOutWallType").SelectedItem = "外墙-240";
                    TestHost.Control<ComboBox>(f, "cmbOutLevel").SelectedItem = "3F";
                    TestHost.Control<ComboBox>(f, "cmbInWallType").SelectedItem = "内墙-200";
                    TestHost.Control<TextBox>(f, "txtInWallHeight").Text = "3000";
                    f.cbxBreak.Checked = true;
                    // The outer "复制" button (named btnNewOutWall) copies the outer type.
                    TestHost.Click(f, "btnNewOutWall");
                });
                host.Answer<EditWallThicknessForm>(f =>
                {
                    TestHost.Control<TextBox>(f, "textBoxTypeName").Text = "外墙-300";
                    TestHost.Click(f, "buttonOK");
                    // The gate opens through BeginInvoke, which queues it on the form's message
                    // loop so the picks come after this handler has returned.
                    f.BeginInvoke(new Action(gate.Set));
                });
                // All six grids are picked along with wall 100.
                Result result = Run(host, new CmdWallCreateByAxis(), gate, "30 31 32 33 34 35 100", "esc");

                Assert.Equal(Result.Succeeded, result);
                List<Wall> outer = Walls(host).Where(w => w.WallType.Name == "外墙-300").ToList();
                // Outer walls reach 3F, so each perimeter segment gets a wall on 1F and another on
                // 2F.
                List<Wall> lower = outer.Where(w => w.LevelId.IntegerValue == 1).ToList(), upper = outer.Where(w => w.LevelId.IntegerValue == 2).ToList();
                Assert.Equal(Perimeter, Texts(lower.Select(CurveOf)));
                Assert.Equal(Perimeter, Texts(upper.Select(CurveOf)));
                Assert.All(lower, w => Assert.Equal(2, w.get_Parameter(BuiltInParameter.WALL_HEIGHT_TYPE).AsElementId().IntegerValue));
                // Lower walls stop at level 2 and upper walls at level 3.
                Assert.All(upper, w => Assert.Equal(3, w.get_Parameter(BuiltInParameter.WALL_HEIGHT_TYPE).AsElementId().IntegerValue));
                // Each lower wall is joined to the upper wall with the same plan curve.
                Assert.All(lower, w => Assert.True(JoinGeometryUtils.AreElementsJoined(host.Doc, w, upper.Single(u => Text(CurveOf(u)) == Text(CurveOf(w))))));
                // The inner piece along wall 100 overlaps it and is dropped.
                List<Wall> inner = Walls(host).Where(w => w.WallType.Name == "内墙-200" && w.Id.IntegerValue != 100).ToList();
                // Three of the four inner segments from the centre at 6000,6000 become walls; the
                // one along wall 100 is missing.
                Assert.Equal(new[] { "0,6000 6000,6000", "12000,6000 6000,6000", "6000,0 6000,6000" }, Texts(inner.Select(CurveOf)));
                // All inner walls take the 3000 typed into the dialog.
                Assert.All(inner, w => Assert.Equal(3000.0, Math.Round(w.get_Parameter(BuiltInParameter.WALL_USER_HEIGHT_PARAM).AsDouble() * 304.8, 6)));
            }
        }

        [Fact]
        public void WallCreateByCurves_PickButtonTicksAStyleAndLinesOfItBecomeWalls()
        {
            var gate = new ManualResetEventSlim();
            using (var host = new TestHost(Levels + @"
linestyle 40 墙线
linestyle 41 隔墙线
modelline 50 style=墙线 line 0,0 8000,0
modelline 51 style=墙线 line 8000,0 8000,6000
modelline 52 style=墙线 arc 8000,6000 0,6000 4000,10000
detailline 53 style=墙线 line 4000,-1000 4000,3000
detailline 54 style=隔墙线 line 0,6000 0,0
"))
            {
                CheckedListBox styles = null;
                host.Answer<DlgCurvesToWall>(f =>
                {
                    // The list box is kept so its items can be checked after the command returns.
                    styles = TestHost.Control<CheckedListBox>(f, "listBoxLayerStyle");
                    TestHost.Control<TextBox>(f, "txbWallThickOffset").Text = "0";
                    TestHost.Click(f, "btnPick");
                    f.BeginInvoke(new Action(gate.Set));
                });
                // The first pick is the style line, the second pick is all five lines, and "esc"
                // ends the command.
                Result result = Run(host, new CmdWallCreateByCurves(), gate, "50", "50 51 52 53 54", "esc");

                Assert.Equal(Result.Succeeded, result);
                Assert.Equal(new[] { "墙线", "隔墙线" }, styles.Items.Cast<string>());
                Assert.Equal(new[] { "墙线" }, styles.CheckedItems.Cast<string>());
                // Line 50 is split where line 53 crosses it; the ends of 53 are kept.
                List<Wall> walls = Walls(host);
                Assert.Equal(new[] { "0,0 4000,0", "0,6000 8000,6000 arc", "4000,-1000 4000,0", "4000,0 4000,3000", "4000,0 8000,0", "8000,0 8000,6000" }, Texts(walls.Select(CurveOf)));
                // No height was typed, yet every wall comes out 3000 mm high.
                Assert.All(walls, w => Assert.Equal(3000.0, Math.Round(w.get_Parameter(BuiltInParameter.WALL_USER_HEIGHT_PARAM).AsDouble() * 304.8, 6)));
            }
        }

        [Fact]
        public void WallCreateByAxis_AHeightTooLongIsRefusedAndAFamilyWithoutTypesMakesNoWalls()
        {
            var gate = new ManualResetEventSlim();
            var messages = new List<string>();
            Exception typed = null;
            using (var host = new TestHost(Levels + Grids))
            {
                // Typed once the timer's answer has returned, so that the timer answers the message too.
                host.Answer<DlgAxisToWall>(f => f.BeginInvoke(new Action(() =>
                {
                    // The inner family box is named cmbInCurveType; the model has no stacked types.
                    TestHost.Control<ComboBox>(f, "cmbInCurveType").SelectedItem = "叠层墙";
                    // Record.Exception captures anything thrown while typing an eleven-digit
                    // height, so the test can assert it is null afterwards.
                    typed = Record.Exception(() => TestHost.Control<TextBox>(f, "txtOutWallHeight").Text = "12345678901");
                    // The gate opens inside the same queued action, so the picks start only after
                    // the height has been typed.
                    gate.Set();
                })));
                host.Answer<HYMessageBox>(box => { messages.Add(box.Message); TestHost.Click(box, "buttonOK"); });
                Result result = Run(host, new CmdWallCreateByAxis(), gate, "30 31 32 33 34 35", "esc");

                Assert.Null(typed);
                // The only message refuses the typed height.
                Assert.Equal(new[] { "请输入正确的墙高度值!" }, messages);
                Assert.Equal(Result.Succeeded, result);
                List<Wall> walls = Walls(host);
                Assert.Equal(Perimeter, Texts(walls.Select(CurveOf)));
                // With the height refused, the walls are 8000 tall, and only perimeter walls exist
                // because the inner family has no types.
                Assert.All(walls, w => Assert.Equal(8000.0, Math.Round(w.get_Parameter(BuiltInParameter.WALL_USER_HEIGHT_PARAM).AsDouble() * 304.8, 6)));
            }
        }

        [Fact]
        public void DlgCurvesToWall_StartsAtAnOffsetEveryTypeTakesAndClosesWithAModeWithoutTypes()
        {
            using (var host = new TestHost(Levels))
            {
                // Without the memory file, the dialog opens on its defaults.
                File.Delete(Path.GetTempPath() + "基墙拾取记忆文件.txt");
                var messages = new List<string>();
                // An answer stands by, so that a message on opening is counted instead of blocking.
                host.Answer<HYMessageBox>(box => { messages.Add(box.Message); TestHost.Click(box, "buttonOK"); });
                var dialog = new DlgCurvesToWall(new ExternalCommandData(host.UiApp));
                var data = new WallData();
                dialog.GetWallData(ref data);
                // Building the dialog and reading its data raise no message.
                Assert.Empty(messages);
                // An outer offset of 0 is the start value.
                Assert.Equal(0.0, data.OutOffset);

                // A mode without types (no stacked types here) leaves the type box empty.
                dialog.Show();
                // Index 1 picks the mode that has no wall types in this model.
                TestHost.Control<ComboBox>(dialog, "cbxMode").SelectedIndex = 1;
                dialog.GetWallData(ref data);
                Assert.Null(data.OutType);
                dialog.Close();
                // Closing the dialog writes the memory file again, and its second line is left
                // empty because no type was selected.
                Assert.Equal("", File.ReadAllLines(Path.GetTempPath() + "基墙拾取记忆文件.txt")[1]);
            }
        }

        [Fact]
        public void LoopSearch_TakesTheOuterLoopAndLeavesTheRestInside()
        {
            using (var host = new TestHost(Levels))
            {
                // A 3x3 grid layout with an arc bulging below its first bay.
                var grids = new List<Curve> { L(0, -1000, 0, 13000), L(6000, -1000, 6000, 13000), L(12000, -1000, 12000, 13000),
                    L(-1000, 0, 13000, 0), L(-1000, 6000, 13000, 6000), L(-1000, 12000, 13000, 12000), Arc.Create(P(0, 0), P(6000, 0), P(3000, -2000)) };
                // Each curve is split at its crossings with all the others; false drops the pieces
                // beyond the outermost crossing.
                var pieces = grids.SelectMany(c => WallCreatorByCurve.FormatCurve(c, grids, host.Doc, false)).ToList();
                var inner = new List<Curve>();
                // The outer loop is returned, and the leftover edges are filled into inner by ref.
                List<Curve> outer = new LoopSearcher(new ExternalCommandData(host.UiApp)).GetEdgeLoopsByEdgeList(pieces, ref inner);

                // The arc takes the place of the first bay's straight bottom edge in the outer
                // loop.
                Assert.Equal(Perimeter.Where(s => s != "0,0 6000,0").Concat(new[] { "0,0 6000,0 arc" }).OrderBy(s => s, StringComparer.Ordinal), Texts(outer));
                // The straight edge the arc bypasses lands in inner, beside the four edges that
                // meet at the centre.
                Assert.Equal(new[] { "0,0 6000,0", "0,6000 6000,6000", "12000,6000 6000,6000", "6000,0 6000,6000", "6000,12000 6000,6000" }, Texts(inner));
            }
        }

        [Fact]
        public void MapNode_RemoveEdge_RemovesTheFirstEdgeToo()
        {
            XYZ o = P(0, 0);
            var node = new MapNode(o, new List<MapEdge> { MapEdge.NewEdge(new ElementId(0), o, P(1000, 0), 0, 0), MapEdge.NewEdge(new ElementId(1), o, P(0, 1000), 0, 0) });
            // Index 0 is the edge to 1000,0, so after removal only the edge with component id 1
            // remains.
            node.RemoveEdge(0);
            Assert.Equal(new[] { 1 }, node.EdgeList.Select(e => e.ComponentId.IntegerValue));
        }

        [Fact]
        public void FormatCurve_SplitsAtCrossingsAndDropsOrKeepsTheEnds()
        {
            using (var host = new TestHost(Levels))
            {
                Curve line = L(-1000, 0, 13000, 0);
                var lines = new List<Curve> { line, L(0, -1000, 0, 1000), L(6000, -1000, 6000, 1000), L(12000, -1000, 12000, 1000) };
                // With false, only the pieces between crossings remain: 0 to 6000 and 6000 to
                // 12000.
                Assert.Equal(new[] { "0,0 6000,0", "12000,0 6000,0" }, Texts(WallCreatorByCurve.FormatCurve(line, lines, host.Doc, false)));
                // With true, the end pieces from -1000 to 0 and from 12000 to 13000 are kept as
                // well.
                Assert.Equal(new[] { "-1000,0 0,0", "0,0 6000,0", "12000,0 13000,0", "12000,0 6000,0" }, Texts(WallCreatorByCurve.FormatCurve(line, lines, host.Doc, true)));

                Arc arc = Arc.Create(P(0, 0), P(6000, 0), P(3000, -2000));
                // The vertical at x=3000 meets the arc at its lowest point, 3000,-2000, so the arc
                // splits there into two arcs.
                var arcs = WallCreatorByCurve.FormatCurve(arc, new List<Curve> { arc, L(3000, -3000, 3000, 1000) }, host.Doc, true).Cast<Arc>().ToList();
                Assert.Equal(new[] { "0,0 3000,-2000 arc", "3000,-2000 6000,0 arc" }, Texts(arcs));
                // Both halves keep the original centre and still bulge below the axis, since their
                // midpoints have Y < 0.
                Assert.All(arcs, a => Assert.True(a.Center.IsAlmostEqualTo(arc.Center) && a.Evaluate(0.5, true).Y < 0));
            }
        }
    }
}
