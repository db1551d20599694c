/*
 * Runs the outer and inner wall edit commands through TestHost against one small plan and checks
 * what each leaves in the model. Each test first queues answers for the command's dialogs with
 * host.Answer. It then runs the command with host.Run, sometimes with a pick string of element
 * ids, and checks wall types, flip state, location lines and hosted doors. Several tests rewrite
 * the model text first to reverse or bend one wall. The last test calls WallSearchManager directly
 * to check how outer and inner walls are told apart.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.UI;
using WallCreateAndEdit.WallModule;
using WallCreateAndEdit.WallModule.EditWall;
using WallData = WallCreateAndEdit.WallModule.EditWall.WallData;
using Xunit;

namespace WallCreateAndEdit.Tests
{
    public class OuterWallTests
    {
        // A ring of outer walls drawn clockwise (exterior outward) except 103, which faces inward; an
        // inner wall across it with a door, and a wall outside that no room touches.
        const string Model = @"
level 1 1F 0
level 2 2F 3600
walltype 10 外墙-240 basic Finish1:20 Structure:200 Finish2:20
walltype 11 外墙-300 basic Finish1:30 Structure:240 Finish2:30
walltype 12 内墙-200 basic Finish1:20 Structure:180
family 40 门 category=Doors
symbol 41 M0921 family=40
wall 100 type=10 base=1 top=2 p.外墙定位线偏移=0 line 0,0 0,6000
wall 101 type=10 base=1 top=2 p.外墙定位线偏移=0 line 0,6000 9000,6000
wall 102 type=10 base=1 top=2 p.外墙定位线偏移=0 line 9000,6000 9000,0
wall 103 type=10 base=1 top=2 p.外墙定位线偏移=0 line 0,0 9000,0
wall 104 type=12 base=1 top=2 p.内墙定位线偏移=0 line 4500,0 4500,6000
wall 105 type=12 base=1 top=2 p.内墙定位线偏移=0 line 12000,0 12000,3000
door 300 type=41 host=101 at 3000,6000
door 301 type=41 host=104 at 4500,3000
room 200 level=1 at 2000,3000
view 20 plan level=1 active
";

        /// <summary>
        /// Feet to millimetres, rounded to three places.
        /// </summary>
        static double Mm(double feet) => System.Math.Round(feet * 304.8, 3);

        /// <summary>
        /// Gives "x,y x,y" for the start and end points in millimetres.
        /// </summary>
        static string Text(Curve c) => $"{Mm(c.GetEndPoint(0).X)},{Mm(c.GetEndPoint(0).Y)} {Mm(c.GetEndPoint(1).X)},{Mm(c.GetEndPoint(1).Y)}";

        /// <summary>
        /// The value follows the Revit WallLocationLine order: 0 wall centreline, 2 finish face
        /// exterior, 4 core exterior.
        /// </summary>
        static int LocLine(Wall w) => w.get_Parameter(BuiltInParameter.WALL_KEY_REF_PARAM).AsInteger();

        [Fact]
        public void OutWallsFlipFacing_FlipsTheOuterWallThatFacesInward()
        {
            using (var host = new TestHost(Model))
            {
                host.Answer<ViewResultsForm>(f => TestHost.Click(f, "btnOK"));
                Result result = host.Run(new CmdOutWallsFlipFacing());

                Assert.Equal(Result.Succeeded, result);
                // Only 103 is flipped. Afterwards it faces -Y, out of the ring, which lies at Y ≥
                // 0.
                Assert.Equal(new[] { 103 }, new FilteredElementCollector(host.Doc).OfClass(typeof(Wall)).Cast<Wall>().Where(w => w.Flipped).Select(w => w.Id.IntegerValue));
                Assert.True(host.Get<Wall>(103).Orientation.IsAlmostEqualTo(-XYZ.BasisY));
                // The location line stays at the centreline, so flipping leaves the wall where it
                // was.
                Assert.Equal(0, LocLine(host.Get<Wall>(103)));
            }
        }

        [Fact]
        public void OutWallsChangeType_GivesThePickedOuterWallsTheChosenType()
        {
            using (var host = new TestHost(Model))
            {
                host.Answer<ChangeOutWallTypeForm>(f =>
                {
                    // In this model index 1 gives type 11, and with checkBoxSelectWall checked the
                    // picks decide which walls change.
                    TestHost.Control<ComboBox>(f, "comboBoxWallType").SelectedIndex = 1;
                    TestHost.Control<CheckBox>(f, "checkBoxSelectWall").Checked = true;
                    TestHost.Click(f, "buttonOK");
                });
                host.Answer<ViewResultsForm>(f => TestHost.Click(f, "btnOK"));
                // The picks are two outer walls, inner wall 104 and wall 105, which no room
                // touches.
                Result result = host.Run(new CmdOutWallsChangeType(), "100 101 104 105");

                Assert.Equal(Result.Succeeded, result);
                // Only the picked outer walls 100 and 101 change. 102 and 103 were not picked, and
                // 104 and 105 keep type 12 even though they were picked.
                Assert.Equal(new[] { 11, 11, 10, 10, 12, 12 }, new[] { 100, 101, 102, 103, 104, 105 }.Select(id => host.Get<Wall>(id).WallType.Id.IntegerValue));
            }
        }

        [Fact]
        public void OutWallsChangeType_RefusesAPickedInPlaceWall()
        {
            // 106: an in-place wall, a family instance of the walls category.
            using (var host = new TestHost(Model + "family 46 内建墙 category=Walls\nsymbol 47 内建墙 family=46\nbeam 106 type=47 level=1 line 0,-2000 9000,-2000\n"))
            {
                host.Answer<ChangeOutWallTypeForm>(f =>
                {
                    TestHost.Control<ComboBox>(f, "comboBoxWallType").SelectedIndex = 1;
                    TestHost.Control<CheckBox>(f, "checkBoxSelectWall").Checked = true;
                    TestHost.Click(f, "buttonOK");
                });
                host.Answer<ViewResultsForm>(f => TestHost.Click(f, "btnOK"));

                // 106 is picked first, so refusing it must not stop the command from changing 100
                // after it.
                Assert.Equal(Result.Succeeded, host.Run(new CmdOutWallsChangeType(), "106 100"));
                // 101 was not picked and keeps type 10.
                Assert.Equal(new[] { 11, 10 }, new[] { 100, 101 }.Select(id => host.Get<Wall>(id).WallType.Id.IntegerValue));
            }
        }

        [Fact]
        public void OutWallsChangeType_WithoutAType_Fails()
        {
            using (var host = new TestHost(Model))
            {
                host.Answer<ChangeOutWallTypeForm>(f =>
                {
                    // An index of -1 leaves no type selected.
                    TestHost.Control<ComboBox>(f, "comboBoxWallType").SelectedIndex = -1;
                    TestHost.Click(f, "buttonOK");
                });
                Result result = host.Run(new CmdOutWallsChangeType());

                Assert.NotEqual(Result.Succeeded, result);
                // The failure text goes to host.Message, and wall 100 keeps its type.
                Assert.Equal("未选择墙类型", host.Message);
                Assert.Equal(10, host.Get<Wall>(100).WallType.Id.IntegerValue);
            }
        }

        [Fact]
        public void OutWallsOffset_RebuildsTheOuterWallsOnTheChosenLineWithTheirDoors()
        {
            // 103 drawn the right way round, so that every outer wall faces outward.
            using (var host = new TestHost(Model.Replace("line 0,0 9000,0", "line 9000,0 0,0")))
            {
                host.Answer<OutWallOffsetForm>(f =>
                {
                    // The enum value is used directly as the list index, so the list order has to
                    // follow WallRefLineType.
                    TestHost.Control<ComboBox>(f, "refLineComboBox").SelectedIndex = (int)WallRefLineType.WRT_FinishFaceExterior;
                    TestHost.Control<RadioButton>(f, "linkedOffsetRadioButton").Checked = true;
                    TestHost.Click(f, "buttonOK");
                });
                host.Answer<ViewResultsForm>(f => TestHost.Click(f, "btnOK"));
                Result result = host.Run(new CmdOutWallsOffset());

                Assert.Equal(Result.Succeeded, result);
                List<Wall> outer = new FilteredElementCollector(host.Doc).OfClass(typeof(Wall)).Cast<Wall>().Where(w => w.WallType.Id.IntegerValue == 10).ToList();
                Assert.Equal(4, outer.Count);
                Assert.All(outer, w => Assert.True(w.Id.IntegerValue > 301 && LocLine(w) == 2));
                // Each wall stays where it was: its exterior face is now its location line.
                Assert.Equal(new[] { "0,0 0,6000", "0,6000 9000,6000", "9000,6000 9000,0", "9000,0 0,0" }, outer.Select(w => Text(w.CenterCurve)));
                // Type 10 is 240 thick, so its exterior face lies 120 from the centre. Along x = 0
                // the outside is -X, so the location curve reads -120.
                Assert.Equal("-120,0 -120,6000", Text(((LocationCurve)outer[0].Location).Curve));
                // Besides door 301 on the inner wall, exactly one family instance must remain: the
                // door from wall 101, now on the new wall at its old point.
                FamilyInstance door = new FilteredElementCollector(host.Doc).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().Single(f => f.Id.IntegerValue != 301);
                Assert.Equal(outer[1].Id, door.Host.Id);
                Assert.Equal("3000,6000", $"{Mm(door.point.X)},{Mm(door.point.Y)}");
                // The inner wall 104 keeps its centreline.
                Assert.Equal(0, LocLine(host.Get<Wall>(104)));
            }
        }

        /// <summary>
        /// Queues the answers for one offset run: exterior finish face, linked offset and OK, then
        /// OK on the results form.
        /// </summary>
        static void OffsetToExteriorFace(TestHost host)
        {
            host.Answer<OutWallOffsetForm>(f =>
            {
                TestHost.Control<ComboBox>(f, "refLineComboBox").SelectedIndex = (int)WallRefLineType.WRT_FinishFaceExterior;
                TestHost.Control<RadioButton>(f, "linkedOffsetRadioButton").Checked = true;
                TestHost.Click(f, "buttonOK");
            });
            host.Answer<ViewResultsForm>(f => TestHost.Click(f, "btnOK"));
        }

        [Fact]
        public void OutWallsOffset_PutsAFaceBasedInstanceOnTheNewWall()
        {
            // Instance 303 sits at -120,3000, on the exterior face of wall 100, 120 out from its
            // centre at x = 0.
            using (var host = new TestHost(Model.Replace("line 0,0 9000,0", "line 9000,0 0,0")
                + "family 44 标牌 category=GenericModel hosting=5\nsymbol 45 A family=44\nwindow 303 type=45 host=100 sill=1000 at -120,3000\n"))
            {
                OffsetToExteriorFace(host);
                Assert.Equal(Result.Succeeded, host.Run(new CmdOutWallsOffset()));

                FamilyInstance sign = new FilteredElementCollector(host.Doc).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().Single(f => f.Symbol.Id.IntegerValue == 45);
                Assert.Equal(2, LocLine(host.Get<Wall>(sign.Host.Id.IntegerValue)));
                Assert.Equal("-120,3000", $"{Mm(sign.point.X)},{Mm(sign.point.Y)}");
            }
        }

        [Fact]
        public void OutWallsOffset_WhenAHostedElementCannotBeRebuilt_ChangesNothing()
        {
            // A face-based instance on an arc wall: the arc has no planar face to take it.
            using (var host = new TestHost(Model.Replace("line 0,0 9000,0", "line 9000,0 0,0").Replace("line 0,6000 9000,6000", "arc 0,6000 9000,6000 4500,7500")
                + "family 44 标牌 category=GenericModel hosting=5\nsymbol 45 A family=44\nwindow 303 type=45 host=101 sill=1000 at 2366.4,7315.2\n"))
            {
                OffsetToExteriorFace(host);
                Result result = host.Run(new CmdOutWallsOffset());

                Assert.NotEqual(Result.Succeeded, result);
                Assert.Equal(101, host.Get<FamilyInstance>(303).Host.Id.IntegerValue);
                // No outer wall was rebuilt, even the straight ones, so one element that cannot
                // move keeps the whole run from taking effect.
                Assert.All(new[] { 100, 101, 102, 103 }, id => Assert.Equal(0, LocLine(host.Get<Wall>(id))));
            }
        }

        [Fact]
        public void OffsetInternalWall_MovesTheInnerWallSoThatTheChosenLineLiesOnItsLocationLine()
        {
            using (var host = new TestHost(Model))
            {
                host.Answer<OffsetInternalWallForm>(f =>
                {
                    // Core exterior is value 4 in WallLocationLine.
                    TestHost.Control<ComboBox>(f, "refLineComboBox").SelectedIndex = (int)WallRefLineType.WRT_CoreExterior;
                    TestHost.Click(f, "buttonOK");
                });
                host.Answer<ViewResultsForm>(f => TestHost.Click(f, "btnOK"));
                Result result = host.Run(new CmdOffsetInternalWall());

                Assert.Equal(Result.Succeeded, result);
                Wall inner = host.Get<Wall>(104);
                // The location line becomes 4, while the location curve stays at x = 4500.
                Assert.Equal(4, LocLine(inner));
                Assert.Equal("4500,0 4500,6000", Text(((LocationCurve)inner.Location).Curve));
                // Its core's exterior face (80 from its centre, on its -X side) is now on that line; the door went along.
                Assert.Equal("4580,0 4580,6000", Text(inner.CenterCurve));
                Assert.Equal(4580, Mm(host.Get<FamilyInstance>(301).point.X));
                // 105 touches no room and 101 is an outer wall, so neither moves.
                Assert.Equal(0, LocLine(host.Get<Wall>(105)));
                Assert.Equal(0, LocLine(host.Get<Wall>(101)));
            }
        }

        [Fact]
        public void OuterAndInnerWallCommands_LeaveNoWarningHandlerBehind()
        {
            using (var host = new TestHost(Model))
            {
                // Each of the three commands is cancelled at its first dialog.
                host.Answer<ChangeOutWallTypeForm>(f => TestHost.Click(f, "buttonCancel"));
                host.Run(new CmdOutWallsChangeType());
                host.Answer<OutWallOffsetForm>(f => TestHost.Click(f, "buttonCancel"));
                host.Run(new CmdOutWallsOffset());
                host.Answer<OffsetInternalWallForm>(f => TestHost.Click(f, "buttonCancel"));
                host.Run(new CmdOffsetInternalWall());

                // A warning of later, unrelated work reaches a handler added after the commands.
                var seen = new List<string>();
                // The handler is added only now, after all three commands have run.
                host.UiApp.Application.FailuresProcessing += (s, e) => seen.AddRange(e.GetFailuresAccessor().GetFailureMessages().Select(m => m.GetDescriptionText()));
                using (var t = new Transaction(host.Doc, "later"))
                {
                    t.Start();
                    // A failure with a fresh id is posted inside its own transaction and is
                    // processed when the transaction commits.
                    host.Doc.PostFailure(new FailureMessage(new FailureDefinitionId(Guid.NewGuid())) { Description = "警告墙" });
                    t.Commit();
                }
                // The handler sees exactly the one posted description and nothing else.
                Assert.Equal(new[] { "警告墙" }, seen);
            }
        }

        [Fact]
        public void Search_TellsOuterFromInnerWallsAndFindsTheOutwardSide()
        {
            using (var host = new TestHost(Model))
            {
                var cmdData = new ExternalCommandData(host.UiApp);
                var outer = new List<WallData>();
                var inner = new List<WallData>();
                // True asks for outer walls and false for inner walls, each through a fresh
                // manager.
                new WallSearchManager(cmdData).Search(true, ref outer);
                new WallSearchManager(cmdData).Search(false, ref inner);

                Assert.Equal(new[] { 100, 101, 102, 103 }, outer.Select(w => w.Id.IntegerValue));
                // 105 stands where no room touches it: neither outer nor inner.
                Assert.Equal(new[] { 104 }, inner.Select(w => w.Id.IntegerValue));
                // Outward whichever way the wall faces (103 faces inward).
                XYZ out101 = null, out103 = null;
                // Both calls must return true before the directions are compared. outer[1] and
                // outer[3] are 101 and 103, in the order asserted above.
                Assert.True(outer[1].GetOrientation(true, ref out101) && outer[3].GetOrientation(true, ref out103));
                Assert.True(out101.IsAlmostEqualTo(XYZ.BasisY) && out103.IsAlmostEqualTo(-XYZ.BasisY));
                // The rooms that the search made are gone again; the model's room stays.
                Assert.Equal(new[] { 200 }, new FilteredElementCollector(host.Doc).OfClass(typeof(Room)).Select(r => r.Id.IntegerValue));
            }
        }
    }
}
