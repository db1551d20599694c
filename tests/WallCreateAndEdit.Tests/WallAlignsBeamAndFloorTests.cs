/*
 * Runs the wall-aligns command against a small model that TestHost builds from text, and reads
 * back top and base offsets in millimetres. A queued answer ticks the up, down, floor and beam
 * boxes of AlignsSetForm and clicks set. The wall ids are then fed in as picks. Each test checks
 * which walls reached the underside or top of a floor or beam, which stayed put, and what Result
 * came back. The last two tests build an AlignsManager the way the command does and call its
 * private steps by name through reflection, so those names must keep matching the manager's
 * methods.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using WallCreateAndEdit.WallAlignsBeamAndFloor;
using WallCreateAndEdit.WallAlignsBeamAndFloor.Forms;
using WallCreateAndEdit.WallAlignsBeamAndFloor.Managers;
using WelviVio.Controls;
using Xunit;

namespace WallCreateAndEdit.Tests
{
    public class WallAlignsBeamAndFloorTests
    {
        // 100 reaches into the 2F floor (150 thick), 101 into the beam (500 deep), 102 meets nothing but
        // wall 104 at its end, 103 stops 350 below the floor, 105 reaches into floor 201 and beam 301 below it.
        const string Model = @"
level 1 1F 0
level 2 2F 3000
walltype 10 墙-200 basic Structure:200
floortype 30 楼板-150 Structure:150
family 40 混凝土-矩形梁 category=StructuralFraming
symbol 41 200x500 family=40 p.b=200 p.h=500
wall 100 type=10 base=1 top=2 line 0,0 4000,0
wall 101 type=10 base=1 top=2 line 6000,0 6000,4000
wall 102 type=10 base=1 top=2 line 0,6000 4000,6000
wall 103 type=10 base=1 top=2 topoffset=-500 line 0,300 4000,300
wall 104 type=10 base=1 top=2 line 4000,6000 4000,8000
wall 105 type=10 base=1 top=2 line 8500,0 12000,0
floor 200 type=30 level=2 outline -500,-500 4500,-500 4500,500 -500,500
floor 201 type=30 level=2 outline 8000,-500 12500,-500 12500,500 8000,500
beam 300 type=41 level=2 p.梁系统=0 p.c=0 p.c2=0 line 6000,-500 6000,4500
beam 301 type=41 level=2 start=-150 end=-150 p.梁系统=0 p.c=0 p.c2=0 line 10000,-500 10000,500
view 20 plan level=1 active
";

        /// <summary>
        /// Turns Revit's internal feet into millimetres rounded to 3 places, so float noise
        /// compares equal to round figures: 0.4921259842 ft × 304.8 gives 150.0.
        /// </summary>
        static double Mm(double feet) => System.Math.Round(feet * 304.8, 3);

        /// <summary>
        /// The inverse of Mm: each coordinate is given in mm and divided by 304.8 to get feet.
        /// </summary>
        static XYZ P(double x, double y, double z) => new XYZ(x / 304.8, y / 304.8, z / 304.8);

        /// <summary>
        /// The argument order is up, down, floor, beam, and every call below passes the ticks in
        /// that order.
        /// </summary>
        static void Check(Form f, bool up, bool down, bool floor, bool beam)
        {
            TestHost.Control<CheckBox>(f, "chkAlignsUp").Checked = up;
            TestHost.Control<CheckBox>(f, "chkAlignsDown").Checked = down;
            TestHost.Control<CheckBox>(f, "chkAlignsFloor").Checked = floor;
            TestHost.Control<CheckBox>(f, "chkAlignsBeam").Checked = beam;
        }

        /// <summary>
        /// 0 means the top sits on its top level; -150 means the top was lowered to 2850, the
        /// underside of a 150-thick floor at 2F (3000).
        /// </summary>
        static double TopOffset(TestHost host, int id) => Mm(host.Get<Wall>(id).get_Parameter(BuiltInParameter.WALL_TOP_OFFSET).AsDouble());

        /// <summary>
        /// Both ends (0 and 1) must allow joins, so a wall whose join was switched off at either
        /// end makes this false.
        /// </summary>
        static bool EndsJoinable(TestHost host, int id) =>
            WallUtils.IsWallJoinAllowedAtEnd(host.Get<Wall>(id), 0) && WallUtils.IsWallJoinAllowedAtEnd(host.Get<Wall>(id), 1);

        /// <summary>A manager for the model, as the command makes it, and a way to call its private steps.</summary>
        static AlignsManager Manager(TestHost host) =>
            new AlignsManager(new ExternalCommandData(host.UiApp), new AlignsSetForm(new ExternalCommandData(host.UiApp)));

        /// <summary>
        /// Finds a non-public instance method by name only, so an overloaded name makes GetMethod
        /// throw AmbiguousMatchException, and an unknown name makes Invoke fail on null.
        /// </summary>
        static object Call(AlignsManager m, string name, params object[] args) =>
            typeof(AlignsManager).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(m, args);

        [Fact]
        public void Aligns_PutsWallTopsOnTheFloorAndTheBeam_LeavesTheLoneWall_KeepsTheSettings()
        {
            using (var host = new TestHost(Model))
            {
                // The answer is queued before Run and fires when the command opens its dialog: up,
                // floor and beam are ticked, down is not.
                host.Answer<AlignsSetForm>(f => { Check(f, true, false, true, true); TestHost.Click(f, "m_setBtn"); });
                Result result = host.Run(new CmdWallAlignsBeamAndFloor(), "100 101 102 103 105");

                Assert.Equal(Result.Succeeded, result);
                // 100 drops to the 2F floor underside (-150), 101 to the beam's underside
                // (3000-500, so -500), and 102 stays at 0. 103 rises from -500 to -150. 105 takes
                // -150 from floor 201 rather than a lower stop from beam 301.
                Assert.Equal(new[] { -150.0, -500.0, 0.0, -150.0, -150.0 }, new[] { 100, 101, 102, 103, 105 }.Select(id => TopOffset(host, id)));
                // Down was not ticked, so the bases keep their 0 offset.
                Assert.Equal(new[] { 0.0, 0.0 }, new[] { 100, 105 }.Select(id => Mm(host.Get<Wall>(id).get_Parameter(BuiltInParameter.WALL_BASE_OFFSET).AsDouble())));
                Assert.All(new[] { 100, 101, 102, 103, 105 }, id => Assert.True(EndsJoinable(host, id)));
                // End 1 of 102 (4000,6000) is where 104 starts, so the join to 104 survives the
                // command.
                Assert.Equal(new[] { 104 }, ((LocationCurve)host.Get<Wall>(102).Location).get_ElementsAtJoin(1).Cast<Element>().Select(e => e.Id.IntegerValue).Where(i => i != 102));
                // The model had six walls, so none was created or deleted.
                Assert.Equal(6, new FilteredElementCollector(host.Doc).OfClass(typeof(Wall)).GetElementCount());
                // A fresh form opens with the ticks from the run, which shows the choices are kept
                // between runs.
                using (var form = new AlignsSetForm(new ExternalCommandData(host.UiApp)))
                    Assert.Equal(new[] { true, false, true, true }, new[] { "chkAlignsUp", "chkAlignsDown", "chkAlignsFloor", "chkAlignsBeam" }
                        .Select(n => TestHost.Control<CheckBox>(form, n).Checked));
            }
        }

        [Fact]
        public void Aligns_PutsWallBasesOnTheFloorBelow_KeepsTheirTops()
        {
            // 100 (top on 2F) and 101 (unconnected) stand 100 deep in the 1F floor; 102 stops 200 above it, where
            // the lookups find nothing (hidden names): it stays, and the command fails.
            const string model = @"
level 1 1F 0
level 2 2F 3000
walltype 10 墙-200 basic Structure:200
floortype 30 楼板-150 Structure:150
wall 100 type=10 base=1 baseoffset=-100 top=2 topoffset=-500 line 0,0 4000,0
wall 101 type=10 base=1 baseoffset=-100 height=2500 line 0,300 4000,300
wall 102 type=10 base=1 baseoffset=200 top=2 line 0,-300 4000,-300
floor 200 type=30 level=1 outline -500,-500 4500,-500 4500,500 -500,500
view 20 plan level=1 active
";
            using (var host = new TestHost(model))
            {
                // Only down and floor are ticked, so tops must not move.
                host.Answer<AlignsSetForm>(f => { Check(f, false, true, true, false); TestHost.Click(f, "m_setBtn"); });
                Result result = host.Run(new CmdWallAlignsBeamAndFloor(), "100 101 102");

                // The overall result is Failed because of 102, yet the asserts below show 100 and
                // 101 were still aligned.
                Assert.Equal(Result.Failed, result);
                // The bases of 100 and 101 rise from -100 to 0, the top of the 1F floor at level
                // 1, while 102 keeps its 200.
                Assert.Equal(new[] { 0.0, 0.0, 200.0 }, new[] { 100, 101, 102 }.Select(id => Mm(host.Get<Wall>(id).get_Parameter(BuiltInParameter.WALL_BASE_OFFSET).AsDouble())));
                // Only the base moved, so 100's top keeps its -500.
                Assert.Equal(-500.0, TopOffset(host, 100));
                // 101 is unconnected, so its height shrinks from 2500 to 2400 as its base rises by
                // 100: -100 + 2500 = 0 + 2400, which keeps the top at 2400.
                Assert.Equal(2400.0, Mm(host.Get<Wall>(101).get_Parameter(BuiltInParameter.WALL_USER_HEIGHT_PARAM).AsDouble()));
                Assert.All(new[] { 100, 101, 102 }, id => Assert.True(EndsJoinable(host, id)));
            }
        }

        [Fact]
        public void Aligns_TakesTheHighestAndLowestFloorInTheWall_TheNearestAbove_NoneBesideItsAxis()
        {
            // 100 reaches from the 1F floor into the 2F floor; 101 stops 300 below 2F, under floors
            // on 4F, 2F and 3F (in that order) and a 3F roof beside its axis; 102 reaches into a 2F floor
            // that covers only its side.
            const string model = @"
level 1 1F 0
level 2 2F 3000
level 3 3F 6000
level 4 4F 9000
walltype 10 墙-200 basic Structure:200
floortype 30 楼板-150 Structure:150
rooftype 31 屋顶-150 Structure:150
wall 100 type=10 base=1 baseoffset=-100 top=2 line 0,0 4000,0
wall 101 type=10 base=1 top=2 topoffset=-300 line 0,2000 4000,2000
wall 102 type=10 base=1 top=2 line 0,6000 4000,6000
floor 200 type=30 level=1 outline -500,-500 4500,-500 4500,500 -500,500
floor 201 type=30 level=2 outline -500,-500 4500,-500 4500,500 -500,500
floor 202 type=30 level=4 outline -500,1500 4500,1500 4500,2500 -500,2500
floor 203 type=30 level=2 outline -500,1500 4500,1500 4500,2500 -500,2500
floor 204 type=30 level=3 outline -500,1500 4500,1500 4500,2500 -500,2500
floor 205 type=30 level=2 outline -500,6050 4500,6050 4500,6500 -500,6500
roof 206 type=31 level=3 outline -500,2050 4500,2050 4500,2500 -500,2500
view 20 plan level=1 active
";
            using (var host = new TestHost(model))
            {
                // Up, down and floor are ticked, with no beam.
                host.Answer<AlignsSetForm>(f => { Check(f, true, true, true, false); TestHost.Click(f, "m_setBtn"); });
                Result result = host.Run(new CmdWallAlignsBeamAndFloor(), "100 101 102");

                Assert.Equal(Result.Succeeded, result);
                // 100's top goes to the 2F underside (-150). 101 rises from -300 to -150, using
                // the nearest floor above rather than 3F or 4F, and ignoring roof 206, whose
                // outline starts at y=2050 beside the axis at y=2000. 102 keeps 0 because floor
                // 205 starts at y=6050, beside its axis at y=6000.
                Assert.Equal(new[] { -150.0, -150.0, 0.0 }, new[] { 100, 101, 102 }.Select(id => TopOffset(host, id)));
                // The base of 100 rises from -100 to 0, the top of the 1F floor, in the same run
                // that lowered its top.
                Assert.Equal(0.0, Mm(host.Get<Wall>(100).get_Parameter(BuiltInParameter.WALL_BASE_OFFSET).AsDouble()));
            }
        }

        [Fact]
        public void Aligns_RollsBackAWallItCannotAlign_GoesOnWithTheNext_AndFails()
        {
            // 102 reaches into the 2F floor and stands 200 above the 1F floor, whose lookups find
            // nothing (hidden names), 106 is stacked (no geometry of its own), 100 reaches into the 2F floor.
            const string model = @"
level 1 1F 0
level 2 2F 3000
walltype 10 墙-200 basic Structure:200
walltype 11 叠层墙 stacked 10:1200 10
floortype 30 楼板-150 Structure:150
wall 100 type=10 base=1 top=2 line 0,0 4000,0
wall 102 type=10 base=1 baseoffset=200 top=2 line 0,2000 4000,2000
wall 106 type=11 base=1 top=2 line 0,6000 4000,6000
floor 200 type=30 level=2 outline -500,-500 4500,-500 4500,2500 -500,2500
floor 201 type=30 level=1 outline -500,1500 4500,1500 4500,2500 -500,2500
view 20 plan level=1 active
";
            using (var host = new TestHost(model))
            {
                // Up, down and floor are ticked; the pick order puts the two failing walls before
                // 100.
                host.Answer<AlignsSetForm>(f => { Check(f, true, true, true, false); TestHost.Click(f, "m_setBtn"); });
                Result result = host.Run(new CmdWallAlignsBeamAndFloor(), "102 106 100");

                Assert.Equal(Result.Failed, result);
                // 102's top stays at 0 although it reaches into the 2F floor, and 100, picked
                // last, still gets -150. This shows the failures earlier in the order did not stop
                // the loop.
                Assert.Equal(new[] { 0.0, -150.0 }, new[] { 102, 100 }.Select(id => TopOffset(host, id)));
                // 102's base offset is unchanged at 200 after its run is undone.
                Assert.Equal(200.0, Mm(host.Get<Wall>(102).get_Parameter(BuiltInParameter.WALL_BASE_OFFSET).AsDouble()));
            }
        }

        [Fact]
        public void AlignsSetForm_RefusesWithoutContentTargetOrSide()
        {
            using (var host = new TestHost(Model))
            {
                var messages = new List<string>();
                // The three tick sets are: nothing, up only (no floor or beam), and floor only (no
                // up or down).
                foreach (bool[] c in new[] { new[] { false, false, false, false }, new[] { true, false, false, false }, new[] { false, false, true, false } })
                {
                    // Each pass queues a dialog answer and then a message-box answer, so after
                    // each refusal the dialog is shown again and answered with the next set.
                    host.Answer<AlignsSetForm>(f => { Check(f, c[0], c[1], c[2], c[3]); TestHost.Click(f, "m_setBtn"); });
                    host.Answer<HYMessageBox>(box => { messages.Add(box.Message); TestHost.Click(box, "buttonOK"); });
                }
                // The fourth showing of the dialog is cancelled, which ends the command.
                host.Answer<AlignsSetForm>(f => TestHost.Click(f, "m_cancelBtn"));
                host.Run(new CmdWallAlignsBeamAndFloor());

                // The messages arrive in the order of the sets: nothing ticked, then no floor or
                // beam, then no up or down.
                Assert.Equal(new[] { "请勾选需要做的内容！", "请勾选与梁和楼板中至少一项做对齐", "请勾选与顶或底做对齐" }, messages);
                // After the cancel, wall 100 is untouched.
                Assert.Equal(0.0, TopOffset(host, 100));
            }
        }

        [Fact]
        public void WallFace_IsItsCentrePlane_AndMeetsTheFloorAtItsTopAndUnderside()
        {
            using (var host = new TestHost(Model))
            {
                AlignsManager m = Manager(host);
                var wall = host.Get<Wall>(100);
                // Its return value is discarded; here it runs before the face lookup, in the same
                // order the manager uses.
                Call(m, "GetWallInvolvedInformation", wall);
                // The face comes from the wall's largest solid, with 1 as the last argument. Its
                // normal is ±Y, square to wall 100's axis along X.
                var face = (PlanarFace)Call(m, "GetNormalPlanarFace", wall, Call(m, "GetWallMaxSolid", wall), 1);
                Assert.True(face.FaceNormal.IsAlmostEqualTo(XYZ.BasisY) || face.FaceNormal.IsAlmostEqualTo(-XYZ.BasisY));
                // The origin lies at Y=0, on the wall's centre line, not on its faces at ±100.
                Assert.Equal(0.0, Mm(face.Origin.Y));

                // Slots 2 to 4 are out parameters; Invoke writes them back into this array after
                // the call.
                var points = new object[] { host.Get<Floor>(200), face, null, null, null };
                typeof(AlignsManager).GetMethod("FindTopAndBottomPointofElement", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(m, points);
                // For floor 200 at 2F, the points are its top at 3000, its underside at
                // 3000-150=2850, and the middle at (3000+2850)/2=2925.
                Assert.Equal(new[] { 3000.0, 2850.0, 2925.0 }, points.Skip(2).Select(p => Mm(((XYZ)p).Z)));
            }
        }

        [Fact]
        public void CurveRules_ChainTrimAndKeepTheLevelLine()
        {
            using (var host = new TestHost(Model))
            {
                AlignsManager m = Manager(host);
                // a runs along the bottom from 0 to 1000, b rises at x=1000 to z=500, and c runs
                // across the top at z=500.
                Curve a = Line.CreateBound(P(0, 0, 0), P(1000, 0, 0)), b = Line.CreateBound(P(1000, 0, 0), P(1000, 0, 500));
                Curve c = Line.CreateBound(P(0, 0, 500), P(1000, 0, 500));
                // The chain grows from its end, reversing a curve that meets it backwards and dropping a duplicate.
                var chain = (List<Curve>)Call(m, "ConnectCurves", new List<Curve> { a }, new List<Curve> { a.CreateReversed(), c, b });
                // a's reversed copy is dropped. b follows a's end at 1000,0, and c is reversed so
                // that it starts at b's end, 1000,500.
                Assert.Equal(new[] { "0,0>1000,0", "1000,0>1000,500", "1000,500>0,500" },
                    chain.Select(x => $"{Mm(x.GetEndPoint(0).X)},{Mm(x.GetEndPoint(0).Z)}>{Mm(x.GetEndPoint(1).X)},{Mm(x.GetEndPoint(1).Z)}"));

                // Neighbours that cross are cut at the crossing; neighbours that fall short are stretched to meet.
                var lines = new List<Curve> { Line.CreateBound(P(0, 0, 0), P(1200, 0, 0)), Line.CreateBound(P(1000, 0, -200), P(1000, 0, 500)),
                    Line.CreateBound(P(1000, 0, 300), P(0, 0, 300)) };
                // The list is passed in an object array so that the method's ref result can be
                // read back from args[0].
                object[] args = { lines };
                Call(m, "TrimCurvesAtIntersections", args);
                lines = (List<Curve>)args[0];
                Assert.Equal(new[] { 1000.0, 300.0 }, new[] { Mm(lines[0].GetEndPoint(1).X), Mm(lines[1].GetEndPoint(1).Z) });

                // Of a level and a sloped line over the same stretch, the level one stays.
                var level = Line.CreateBound(P(0, 0, 2850), P(4000, 0, 2850));
                // The arguments are the candidate lines, a long base line, the floor, and the two
                // end points at 2850.
                args = new object[] { new List<Curve> { Line.CreateBound(P(0, 0, 2850), P(4000, 0, 2900)), level },
                    Line.CreateBound(P(0, 0, 0), P(9000, 0, 0)), host.Get<Floor>(200), P(0, 0, 2850), P(4000, 0, 2850) };
                Call(m, "TrimIntersectLines", args);
                // The sloped line, rising from 2850 to 2900, is removed from the list in place.
                Assert.Equal(new Curve[] { level }, (List<Curve>)args[0]);

                // A line through the centre point that shares an end with another is cut back to the centre.
                args = new object[] { P(2000, 0, 0), new List<Curve> { Line.CreateBound(P(0, 0, 0), P(4000, 0, 0)), Line.CreateBound(P(4000, 0, 0), P(4000, 0, 1000)) },
                    P(0, 0, 0), P(4000, 0, 0), null };
                // The centre is at x=2000. The first line (0 to 4000) shares its end at 4000 with
                // the vertical, and the last slot is an out parameter.
                Call(m, "GetItemHeightPoint", args);
                // The list in args[1] is changed in place: the first line now runs 2000, from the
                // start to the centre.
                Assert.Equal(2000.0, Mm(((List<Curve>)args[1])[0].Length));

                // Points level across the wall direction, or at the same place, sort as equal either way round.
                var order = new PointOnDirectionComparer(XYZ.BasisX);
                // Ordering is along X only. Points differing only in Y give 0 both ways, and so
                // does the same point twice. (0,0) against (500,100) gives -1 because 0 < 500.
                Assert.Equal(new[] { 0, 0, 0, -1 }, new[] { order.Compare(P(0, 0, 0), P(0, 100, 0)), order.Compare(P(0, 100, 0), P(0, 0, 0)),
                    order.Compare(P(500, 0, 0), P(500, 0, 0)), order.Compare(P(0, 0, 0), P(500, 100, 0)) });
            }
        }
    }
}
