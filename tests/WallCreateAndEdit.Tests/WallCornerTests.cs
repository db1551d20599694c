/*
 * Runs the wall corner command on a five-wall model, either chamfering two walls or filleting them
 * with an arc. The dialog's last settings are written to a temp file first. Picks are given as
 * "id@x,y" points and then "esc". Location curves and height parameters are read back in
 * millimetres, both for the trimmed walls and for the new corner wall. The tests expect that wall
 * to get id 105, the next id after the model's elements. Refusals are caught through message-box
 * answers.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using WallCreateAndEdit.WallModule;
using WelviVio.Controls;
using Xunit;

namespace WallCreateAndEdit.Tests
{
    public class WallCornerTests
    {
        /// <summary>
        /// Wall 100 ends at 6000,0, where 101 starts. 102 and 103 cross at 14000,2000. 104 is
        /// parallel to 100.
        /// </summary>
        const string Model = @"
level 1 1F 0
level 2 2F 3600
walltype 10 外墙-240 basic Finish1:20 Structure:200 Finish2:20
wall 100 type=10 base=1 top=2 topoffset=-100 line 0,0 6000,0
wall 101 type=10 base=1 top=2 line 6000,0 6000,5000
wall 102 type=10 base=1 baseoffset=150 height=2800 line 10000,2000 16000,2000
wall 103 type=10 base=1 height=3000 line 14000,-1000 14000,6000
wall 104 type=10 base=1 top=2 line 0,3000 4000,3000
view 20 plan level=1 active
";

        /// <summary>The dialog's last settings (chamfer?, dist1, dist2, radius in mm), which it opens with.</summary>
        static void LastSettings(string chamfer, string dist1, string dist2, string radius) =>
            File.WriteAllLines(Path.GetTempPath() + @"\WallCornerSet.txt", new[] { chamfer, dist1, dist2, radius });

        /// <summary>
        /// Rounds to one decimal and formats with the invariant culture, so values print as "-100"
        /// or "1500" on any locale.
        /// </summary>
        static string Mm(double feet) => System.Math.Round(feet * 304.8, 1).ToString(System.Globalization.CultureInfo.InvariantCulture);

        static string Curve(Wall w)
        {
            Curve c = ((LocationCurve)w.Location).Curve;
            XYZ a = c.GetEndPoint(0), b = c.GetEndPoint(1);
            // Arc or line, followed by both plan end points in mm, start first.
            return (c is Arc ? "arc " : "line ") + $"{Mm(a.X)},{Mm(a.Y)} {Mm(b.X)},{Mm(b.Y)}";
        }

        static Wall NewWall(TestHost host) => host.Get<Wall>(105);

        [Fact]
        public void Chamfer_CutsBothWallsAndJoinsThemWithALineWallLikeTheFirst()
        {
            // Chamfer, with 1000 taken from the first picked wall and 2000 from the second.
            LastSettings("True", "1000", "2000", "1000");
            using (var host = new TestHost(Model))
            {
                // Each pick point also marks the side of its wall that is kept.
                Result result = host.Run(new CmdWallCornerSet(), "100@1000,0", "101@6000,3000", "esc");

                Assert.Equal(Result.Succeeded, result);
                // The corner is at 6000,0, so wall 100 loses 1000 (6000-1000=5000) and wall 101
                // loses 2000 from its start.
                Assert.Equal("line 0,0 5000,0", Curve(host.Get<Wall>(100)));
                Assert.Equal("line 6000,2000 6000,5000", Curve(host.Get<Wall>(101)));
                Wall wall = NewWall(host);
                Assert.Equal("line 5000,0 6000,2000", Curve(wall));
                // Height type 2 means the top is tied to level 2, and the -100 top offset below is
                // taken from wall 100.
                Assert.Equal(2, wall.get_Parameter(BuiltInParameter.WALL_HEIGHT_TYPE).AsElementId().IntegerValue);
                Assert.Equal("-100", Mm(wall.get_Parameter(BuiltInParameter.WALL_TOP_OFFSET).AsDouble()));
                var joins = new[] { 0, 1 }.Select(end => string.Join(",", ((LocationCurve)wall.Location).get_ElementsAtJoin(end).Cast<Element>().Select(e => e.Id.IntegerValue)));
                // Each end of the new wall lists itself and then the wall it meets: 100 at end 0
                // and 101 at end 1.
                Assert.Equal(new[] { "105,100", "105,101" }, joins);
                // Once "esc" ends the picks, no corner dialog is left open.
                Assert.Empty(System.Windows.Forms.Application.OpenForms.OfType<DlgResetCorner>());
            }
        }

        [Fact]
        public void Chamfer_ADistanceSavedAsNoNumberFallsBackToTheDefault()
        {
            // "abc" cannot be read as a number for the first distance.
            LastSettings("True", "abc", "1000", "1000");
            using (var host = new TestHost(Model))
            {
                Result result = host.Run(new CmdWallCornerSet(), "100@1000,0", "101@6000,3000", "esc");

                Assert.Equal(Result.Succeeded, result);
                // The cut at 5000 shows the first distance came out as 1000, while the second is
                // the 1000 that was saved.
                Assert.Equal("line 5000,0 6000,1000", Curve(NewWall(host)));
            }
        }

        [Fact]
        public void Fillet_CutsCrossingWallsAtTheTangentPointsOnThePickedSides()
        {
            // Fillet with a radius of 1500; the two distances are not used here.
            LastSettings("False", "1000", "1000", "1500");
            using (var host = new TestHost(Model))
            {
                // 102 is picked west of the crossing (14000,2000) and 103 north of it, so those
                // arms are kept.
                Result result = host.Run(new CmdWallCornerSet(), "102@11000,2000", "103@14000,5000", "esc");

                Assert.Equal(Result.Succeeded, result);
                // The tangent points lie one radius from the crossing: 14000-1500=12500 on 102 and
                // 2000+1500=3500 on 103.
                Assert.Equal("line 10000,2000 12500,2000", Curve(host.Get<Wall>(102)));
                Assert.Equal("line 14000,3500 14000,6000", Curve(host.Get<Wall>(103)));
                Wall wall = NewWall(host);
                Arc arc = (Arc)((LocationCurve)wall.Location).Curve;
                Assert.Equal("arc 12500,2000 14000,3500", Curve(wall));
                // The centre sits one radius off both walls, at (12500,3500).
                Assert.Equal("12500,3500 1500", $"{Mm(arc.Center.X)},{Mm(arc.Center.Y)} {Mm(arc.Radius)}");
                // The arc wall copies 102: it is unconnected (no height type) and keeps its 150
                // base offset and 2800 height.
                Assert.Equal(ElementId.InvalidElementId, wall.get_Parameter(BuiltInParameter.WALL_HEIGHT_TYPE).AsElementId());
                Assert.Equal("150 2800", Mm(wall.get_Parameter(BuiltInParameter.WALL_BASE_OFFSET).AsDouble()) + " " + Mm(wall.get_Parameter(BuiltInParameter.WALL_USER_HEIGHT_PARAM).AsDouble()));
            }
        }

        [Fact]
        public void Refusals_AValueUnder100mmAndParallelOrSameWalls()
        {
            var messages = new List<string>();
            // A first distance of 50 is below the 100 mm limit.
            LastSettings("True", "50", "1000", "1000");
            using (var host = new TestHost(Model))
            {
                host.Answer<HYMessageBox>(box => { messages.Add(box.Message); TestHost.Click(box, "buttonOK"); });
                // The refusal does not turn into a failed result. No wall 105 appears, and 100
                // keeps its full length.
                Assert.Equal(Result.Succeeded, host.Run(new CmdWallCornerSet(), "100@1000,0", "101@6000,3000", "esc"));
                Assert.Null(host.Doc.GetElement(new ElementId(105)));
                Assert.Equal("line 0,0 6000,0", Curve(host.Get<Wall>(100)));
            }
            LastSettings("True", "1000", "1000", "1000");
            using (var host = new TestHost(Model))
            {
                host.Answer<HYMessageBox>(box => { messages.Add(box.Message); TestHost.Click(box, "buttonOK"); });
                host.Answer<HYMessageBox>(box => { messages.Add(box.Message); TestHost.Click(box, "buttonOK"); });
                // 104 is parallel to the first pick, and 100 a second time is the same wall, so
                // each is refused. Then 101 completes a chamfer with 1000 on both sides.
                Assert.Equal(Result.Succeeded, host.Run(new CmdWallCornerSet(), "100@1000,0", "104@1000,3000", "100@2000,0", "101@6000,3000", "esc"));
                Assert.Equal("line 5000,0 6000,1000", Curve(NewWall(host)));
            }
            // The list gathers messages from both hosts: one distance refusal and then two pick
            // refusals.
            Assert.Equal(new[] { "距离不能小于100mm", "请选择平面上非独立的两条相交的墙", "请选择平面上非独立的两条相交的墙" }, messages);
        }
    }
}
