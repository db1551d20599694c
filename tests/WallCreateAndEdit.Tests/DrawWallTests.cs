/*
 * Drives the wall-drawing command end to end against a TestHost model and checks the walls and
 * wall types it leaves. Draw installs a Script as Console.In and runs DrawWallCmd. Each string in
 * a script answers one console read as a pick. Each Action<DrawWallForm> in it runs against the
 * single open DrawWallForm before the next string is handed out, so form settings can change
 * between picks. Page0 and Page1 fill in the form's two tabs, and Shape turns each wall's location
 * curve into millimetre text so a whole run is compared in one assertion. The two WallTypeManager
 * tests call that class directly to check type names and layer order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using HYArchMethodLibrary.Utils;
using HYArchMethodLibrary.Utils.SelectMaterial;
using WallCreateAndEdit.WallModule.CreateWall;
using WelviVio.Controls;
using Xunit;

namespace WallCreateAndEdit.Tests
{
    public class DrawWallTests
    {
        /// <summary>
        /// Defines two levels 3600 apart, materials 5 and 6, wall types 10 and 11, and an active
        /// plan on level 1. The tests look these ids up directly, such as type 11 and level 2.
        /// </summary>
        const string Model = @"
level 1 1F 0
level 2 2F 3600
material 5 混凝土
material 6 保温层
walltype 10 外墙-240 basic function=exterior Finish1:20:6 Structure:200:5 Finish2:20:6
walltype 11 内墙-200 basic function=interior Structure:200:5
view 20 plan level=1 active
";

        /// <summary>Console lines for the picks; an action runs on the form while the next pick waits.</summary>
        sealed class Script : TextReader
        {
            /// <summary>
            /// Holds strings and actions in the order given; any other kind of item would fail the
            /// cast to string in ReadLine.
            /// </summary>
            readonly Queue<object> items;
            /// <summary>
            /// Created in the constructor, so Invoke already has a handle to run on.
            /// </summary>
            readonly Control ui = new Control();

            public Script(params object[] items)
            {
                this.items = new Queue<object>(items);
                ui.CreateControl();
            }

            /// <summary>
            /// Runs every action at the head of the queue first, then hands out the next string.
            /// Once the queue is empty it returns null, as a TextReader does at the end of its
            /// input.
            /// </summary>
            public override string ReadLine()
            {
                while (items.Count > 0 && items.Peek() is Action<DrawWallForm> action)
                {
                    items.Dequeue();
                    // Single throws unless exactly one DrawWallForm is open, so an action placed
                    // where the form is closed fails the test.
                    ui.Invoke(new Action(() => action(Application.OpenForms.OfType<DrawWallForm>().Single())));
                }
                return items.Count > 0 ? (string)items.Dequeue() : null;
            }
        }

        /// <summary>
        /// Console.SetIn replaces the reader for every later console read, so each run has to start
        /// with its own script.
        /// </summary>
        static Result Draw(TestHost host, params object[] script)
        {
            Console.SetIn(new Script(script));
            return ((IExternalCommand)new DrawWallCmd()).Execute(new ExternalCommandData(host.UiApp), ref host.Message, new ElementSet());
        }

        static T C<T>(Form f, string name) where T : Control => TestHost.Control<T>(f, name);

        /// <summary>
        /// True clicks btnArcWall and false clicks btnArchWall, both on toolStripWallShape. The
        /// results below show true switching the following picks to an arc and false keeping
        /// straight segments.
        /// </summary>
        static void Arc(Form f, bool arc) => C<ToolStrip>(f, "toolStripWallShape").Items[arc ? "btnArcWall" : "btnArchWall"].PerformClick();

        /// <summary>Page 0: 50 mm + 200 mm brick + 30 mm, outer wall, wall centre, height up to the level above.</summary>
        static readonly Action<DrawWallForm> Page0 = f =>
        {
            // An empty height text sets no fixed height; the first test expects these walls to
            // reach level 2 with a top offset of 0.
            C<TabControl>(f, "tabWall").SelectedIndex = 0;
            C<NumericUpDown>(f, "numLeftKeepWarmWidth").Value = 50;
            C<NumericUpDown>(f, "numWallWidth").Value = 200;
            C<NumericUpDown>(f, "numRightKeepWarmWidth").Value = 30;
            C<ComboBox>(f, "cmbPurpose").SelectedIndex = 0;
            C<ComboBox>(f, "cmbMaterial").SelectedIndex = 0;
            C<ComboBox>(f, "cmbLocation").SelectedIndex = 0;
            C<ComboBox>(f, "cmbWallHeight").Text = "";
            C<TextBox>(f, "txtWallOffset").Text = "0";
            Arc(f, false);
        };

        /// <summary>Page 1: the type 内墙-200, wall centre, 3000 mm high, 100 mm base offset.</summary>
        static readonly Action<DrawWallForm> Page1 = f =>
        {
            TabControl tab = C<TabControl>(f, "tabWall");
            tab.SelectedIndex = 1;
            TreeView tree = C<TreeView>(f, "treeWallTypes");
            // Find with true searches every depth of the tree, and Single fails unless exactly one
            // node has the key "11".
            tree.SelectedNode = tree.Nodes.Find("11", true).Single();
            C<ComboBox>(f, "cmbPurpose").SelectedIndex = 1;
            C<ComboBox>(f, "cmbMaterial").SelectedIndex = 1;
            C<ComboBox>(f, "cmbLocationSecond").SelectedIndex = 0;
            C<ComboBox>(f, "cmbWallHeightSecond").Text = "3000";
            C<TextBox>(f, "txtWallOffsetSecond").Text = "100";
            Arc(f, false);
        };

        /// <summary>
        /// The tests compare this list position by position against the order of drawing.
        /// </summary>
        static List<Wall> Walls(TestHost host) => new FilteredElementCollector(host.Doc).OfClass(typeof(Wall)).Cast<Wall>().ToList();

        /// <summary>
        /// Converts feet to whole millimetres at 304.8 mm per foot; for example, an X of 19.685039
        /// ft gives 6000.
        /// </summary>
        static string Mm(XYZ p) => Math.Round(p.X * 304.8) + "," + Math.Round(p.Y * 304.8);

        /// <summary>
        /// Gives "line start end" for a straight wall and "arc start end mid" for an arc, where mid
        /// is the point at normalized parameter 0.5. The arc from 6000,4000 to 0,4000 with centre
        /// 3000,4000 gives 3000,7000 as that middle point.
        /// </summary>
        static string Shape(Wall w)
        {
            Curve c = ((LocationCurve)w.Location).Curve;
            return (c is Autodesk.Revit.DB.Arc ? "arc " : "line ") + Mm(c.GetEndPoint(0)) + " " + Mm(c.GetEndPoint(1))
                + (c is Autodesk.Revit.DB.Arc ? " " + Mm(c.Evaluate(0.5, true)) : "");
        }

        /// <summary>
        /// Keeps six places rather than whole millimetres, so a small drift in an offset still
        /// fails the equality check.
        /// </summary>
        static double Mm(Parameter p) => Math.Round(p.AsDouble() * 304.8, 6);

        /// <summary>
        /// Fetches a string by number from Extra; the tests only splice these strings into expected
        /// type names.
        /// </summary>
        static string Key(int key) => Extra.GetString(key);

        [Fact]
        public void DrawWall_Page0ThenPage1_ChainsOfTwoLinesAndAnArc()
        {
            using (var host = new TestHost(Model))
            {
                // After this runs, the next two picks make an arc: first its end point, then a
                // point on it.
                Action<DrawWallForm> toArc = f => Arc(f, true);
                // Each chain ends with esc, and the final esc after the second chain ends the
                // command itself.
                Result result = Draw(host,
                    Page0, "0,0", "6000,0", "6000,4000", toArc, "0,4000", "3000,7000", "esc",
                    Page1, "0,-2000", "6000,-2000", "6000,-5000", toArc, "0,-5000", "3000,-8000", "esc", "esc");

                Assert.Equal(Result.Succeeded, result);
                Assert.Empty(Application.OpenForms.OfType<DrawWallForm>());
                // No curve elements remain in the model after the run, so the command leaves no
                // lines behind.
                Assert.Empty(new FilteredElementCollector(host.Doc).OfClass(typeof(CurveElement)));
                List<Wall> walls = Walls(host);
                Assert.Equal(new[] { "line 0,0 6000,0", "line 6000,0 6000,4000", "arc 6000,4000 0,4000 3000,7000",
                    "line 0,-2000 6000,-2000", "line 6000,-2000 6000,-5000", "arc 6000,-5000 0,-5000 3000,-8000" }, walls.Select(Shape));

                // Builds the expected name from the purpose 外墙, the widths 50, 200 and 30 set by
                // Page0, and the fill name 砖, joined by the Key strings.
                string name = "外墙" + Key(1390) + "50" + Key(8514) + "200" + Key(8514) + "30" + Key(1390) + "砖";
                foreach (Wall w in walls.Take(3))
                {
                    Assert.Equal(name, w.WallType.Name);
                    // The height type holds the id of level 2, so each wall's top is bound to the
                    // level above.
                    Assert.Equal(2, w.get_Parameter(BuiltInParameter.WALL_HEIGHT_TYPE).AsElementId().IntegerValue);
                    Assert.Equal(0, Mm(w.get_Parameter(BuiltInParameter.WALL_TOP_OFFSET)));
                    Assert.Equal(0, Mm(w.get_Parameter(BuiltInParameter.WALL_BASE_OFFSET)));
                    // Page 0 walls carry structural usage 1, while page 1 walls below carry 0.
                    Assert.Equal(1, w.get_Parameter(BuiltInParameter.WALL_STRUCTURAL_USAGE_PARAM).AsInteger());
                }
                // The type made for page 0 has the exterior function of the first purpose entry.
                Assert.Equal(WallFunction.Exterior, walls[0].WallType.Function);
                foreach (Wall w in walls.Skip(3))
                {
                    Assert.Equal(11, w.WallType.Id.IntegerValue);
                    Assert.Equal(2, w.get_Parameter(BuiltInParameter.WALL_HEIGHT_TYPE).AsElementId().IntegerValue);
                    // Gives -600: the 3000 mm height typed on page 1 minus the 3600 mm elevation
                    // of level 2. The 100 mm base offset is checked on its own on the next line.
                    Assert.Equal(-600, Mm(w.get_Parameter(BuiltInParameter.WALL_TOP_OFFSET)));
                    Assert.Equal(100, Mm(w.get_Parameter(BuiltInParameter.WALL_BASE_OFFSET)));
                    Assert.Equal(0, w.get_Parameter(BuiltInParameter.WALL_STRUCTURAL_USAGE_PARAM).AsInteger());
                }
                // Page 1 reuses type 11 as it is, and that type keeps its interior function.
                Assert.Equal(WallFunction.Interior, host.Get<WallType>(11).Function);
            }
        }

        [Fact]
        public void DrawWall_MergesTouchingSegmentsThatGoOnTheSameWay()
        {
            using (var host = new TestHost(Model))
            {
                Action<DrawWallForm> toArc = f => Arc(f, true);
                // The picks -1000,0, 2000,0 and 5000,0 run on in one direction and merge into one
                // line. Both arcs lie on the circle of radius 5000 round the origin (3000,4000 and
                // -3000,4000 are each 5000 away), so they merge as well. The second chain goes to
                // 3000 and back to 1000, reversing, so it stays two walls.
                Draw(host, Page1, "-1000,0", "2000,0", "5000,0", toArc, "3000,4000", "4000,3000", "-3000,4000", "0,5000",
                    "esc", Page1, "0,-1000", "3000,-1000", "1000,-1000", "esc", "esc");

                // The merged arc sweeps from 0° to about 126.87°, so its middle lies at about
                // 63.43°: 5000·cos and 5000·sin of that give 2236,4472.
                Assert.Equal(new[] { "line -1000,0 5000,0", "arc 5000,0 -3000,4000 2236,4472",
                    "line 0,-1000 3000,-1000", "line 3000,-1000 1000,-1000" }, Walls(host).Select(Shape));
            }
        }

        [Fact]
        public void DrawWall_ACurtainWallTypeWithoutThickness_DrawsItsWalls()
        {
            // Appends curtain type 13, whose width is 0.
            using (var host = new TestHost(Model + "walltype 13 幕墙-1 curtain width=0\n"))
            {
                Action<DrawWallForm> curtain = f =>
                {
                    TreeView tree = C<TreeView>(f, "treeWallTypes");
                    tree.SelectedNode = tree.Nodes.Find("13", true).Single();
                };
                Action<DrawWallForm> toArc = f => Arc(f, true);
                // The curtain action runs after Page1, so its tree selection replaces the type 11
                // that Page1 chose.
                Draw(host, Page1, curtain, "0,0", "6000,0", toArc, "0,0", "3000,3000", "esc", "esc");

                Assert.Equal(new[] { "line 0,0 6000,0", "arc 6000,0 0,0 3000,3000" }, Walls(host).Select(Shape));
                Assert.All(Walls(host), w => Assert.Equal(13, w.WallType.Id.IntegerValue));
            }
        }

        [Fact]
        public void WallTypeManager_NamesTheTypeAndLaysInsulationRoundTheCore()
        {
            using (var host = new TestHost(Model))
            {
                var types = new FilteredElementCollector(host.Doc).OfClass(typeof(WallType)).Cast<WallType>().ToList();
                var manager = new WallTypeManager(host.Doc, types, new ExternalCommandData(host.UiApp));
                // Material 6 is 保温层. The invalid right id leaves the right insulation without a
                // material, which shows as -1 in the layer check below.
                var data = new UseData
                {
                    strPurpose = "内墙", strLeftKeepWarmWidth = "40", strWallWidth = "180", strRightKeepWarmWidth = "60",
                    leftKeepWarmId = new ElementId(6), rightKeepWarmId = ElementId.InvalidElementId,
                    strMaterial2FillName = new KeyValuePair<string, string>("砖", "砌体-砖")
                };
                manager.SetUseData(data);
                WallType type = manager.CreateNewWallType();

                Assert.Equal("内墙" + Key(1390) + "40" + Key(8514) + "180" + Key(8514) + "60" + Key(1390) + "砖", type.Name);
                CompoundStructure cs = type.GetCompoundStructure();
                ElementId brick = new FilteredElementCollector(host.Doc).OfClass(typeof(Material)).Single(m => m.Name == "砖").Id;
                // Layers run left insulation, core, right insulation, with widths in millimetres.
                // The one structure layer is the core, so both the first and last core index are
                // 1.
                Assert.Equal(new[] { "Insulation 40 6", "Structure 180 " + brick, "Insulation 60 -1" },
                    cs.GetLayers().Select(l => l.Function + " " + Math.Round(l.Width * 304.8, 6) + " " + l.MaterialId));
                Assert.Equal(1, cs.GetFirstCoreLayerIndex());
                Assert.Equal(1, cs.GetLastCoreLayerIndex());
                // Type 10 still measures 240, its 20 + 200 + 20 layers, so making the new type
                // leaves existing types as they were.
                Assert.Equal(240.0, Math.Round(host.Get<WallType>(10).Width * 304.8, 6));

                // The same name with the same insulation gives the type back; other insulation rewrites it.
                Assert.Same(type, manager.CreateNewWallType());
                data.leftKeepWarmId = new ElementId(5);
                manager.SetUseData(data);
                Assert.Same(type, manager.CreateNewWallType());
                // Layer 0 is the left insulation and now carries material 5.
                Assert.Equal(5, type.GetCompoundStructure().GetLayers()[0].MaterialId.IntegerValue);
                // Three types means 10, 11 and the one made above, so the second and third calls
                // added none.
                Assert.Equal(3, new FilteredElementCollector(host.Doc).OfClass(typeof(WallType)).GetElementCount());
            }
        }

        [Fact]
        public void WallTypeManager_InsulationOnOneSideIsTheShell()
        {
            using (var host = new TestHost(Model))
            {
                var types = new FilteredElementCollector(host.Doc).OfClass(typeof(WallType)).Cast<WallType>().ToList();
                var manager = new WallTypeManager(host.Doc, types, new ExternalCommandData(host.UiApp));
                // Key(1282) is the width text that stands for no insulation.
                foreach (var (left, right, core) in new[] { ("40", Key(1282), 1), (Key(1282), "60", 0) })
                {
                    manager.SetUseData(new UseData
                    {
                        strPurpose = "内墙", strLeftKeepWarmWidth = left, strWallWidth = "180", strRightKeepWarmWidth = right,
                        leftKeepWarmId = new ElementId(6), rightKeepWarmId = new ElementId(6),
                        strMaterial2FillName = new KeyValuePair<string, string>("砖", "砌体-砖")
                    });
                    // Neither width is empty, so the one empty side drops out and leaves two
                    // layers.
                    CompoundStructure cs = manager.CreateNewWallType().GetCompoundStructure();
                    Assert.Equal(2, cs.LayerCount);
                    // With insulation only on the left, the layers are insulation then core, so
                    // the core is index 1. With insulation only on the right, the core comes first
                    // at index 0.
                    Assert.Equal(core, cs.GetFirstCoreLayerIndex());
                    Assert.Equal(core, cs.GetLastCoreLayerIndex());
                }
            }
        }

        [Fact]
        public void DrawWall_AChainWhoseWallsCannotBeMade_IsReported()
        {
            using (var host = new TestHost(Model))
            {
                var messages = new List<string>();
                // Queues two answers, one for each failed chain's message box. Each answer records
                // the text and clicks OK.
                for (int i = 0; i < 2; i++)
                    host.Answer<HYMessageBox>(box => { messages.Add(box.Message); TestHost.Click(box, "buttonOK"); });
                // The unit suffix here and the lone minus sign below are texts that are not plain
                // numbers.
                Action<DrawWallForm> pastedHeight = f => C<ComboBox>(f, "cmbWallHeightSecond").Text = "3000mm";
                Action<DrawWallForm> halfTypedOffset = f => C<TextBox>(f, "txtWallOffsetSecond").Text = "-";
                // The first chain uses Page1 as it is. The second runs under pastedHeight. The
                // third runs under halfTypedOffset after Page1 has restored the height, so each
                // failure has a single cause.
                Draw(host, Page1, "0,-2000", "6000,-2000", "esc", pastedHeight, "0,0", "6000,0", "6000,4000", "esc",
                    Page1, halfTypedOffset, "0,2000", "6000,2000", "esc", "esc");

                // Each failed chain is reported; the chain drawn before them stays.
                Assert.Equal(2, messages.Count);
                Assert.Equal(new[] { "line 0,-2000 6000,-2000" }, Walls(host).Select(Shape));
            }
        }

        [Fact]
        public void DrawWall_AMaterialPickedAfterACancelGoesToItsOwnSide()
        {
            using (var host = new TestHost(Model))
            {
                // The first MaterialSelectForm shown is cancelled and the second picks 保温层. The
                // asserted -1 then 6 shows the cancel went to the left button and the pick to the
                // right.
                host.Answer<MaterialSelectForm>(f => TestHost.Click(f, "buttonCancel"));
                host.Answer<MaterialSelectForm>(f => { f.List.SelectedIndex = f.List.Items.IndexOf("保温层"); TestHost.Click(f, "buttonOK"); });
                Action<DrawWallForm> materials = f =>
                {
                    C<Button>(f, "btnLeftMaterial").PerformClick();
                    C<Button>(f, "btnRightMaterial").PerformClick();
                };
                Draw(host, Page0, materials, "0,0", "6000,0", "esc", "esc");

                // Insulation layers in left-to-right order: the left has no material (-1) and the
                // right has 保温层, id 6.
                Assert.Equal(new[] { -1, 6 }, Walls(host).Single().WallType.GetCompoundStructure().GetLayers()
                    .Where(l => l.Function == MaterialFunctionAssignment.Insulation).Select(l => l.MaterialId.IntegerValue));
            }
        }

        [Fact]
        public void DrawWall_ANewHeightIsRememberedAcrossRuns()
        {
            using (var host = new TestHost(Model))
            {
                Action<DrawWallForm> newHeight = f =>
                {
                    ComboBox height = C<ComboBox>(f, "cmbWallHeight");
                    height.Text = "3500";
                    // OnMouseLeave is protected on Control, so reflection is needed to reach it;
                    // raising it is how the test gets the typed height taken up.
                    typeof(Control).GetMethod("OnMouseLeave", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(height, new object[] { EventArgs.Empty });
                };
                var heights = new List<string>();
                Draw(host, Page0, newHeight, "esc");
                // A run that only escapes sits between setting the height and reading it back, so
                // the height has to outlast a run that changed nothing.
                Draw(host, "esc");
                // The cast gives the lambda a delegate type; otherwise it could not be passed in
                // the params object array.
                Draw(host, (Action<DrawWallForm>)(f => heights.AddRange(C<ComboBox>(f, "cmbWallHeight").Items.Cast<string>())), "esc");

                Assert.Contains("3500", heights);
            }
        }

        [Fact]
        public void DrawWall_EscAtTheFirstPointAfterAFailedSegment_EndsTheCommand()
        {
            using (var host = new TestHost(Model))
            {
                var messages = new List<string>();
                host.Answer<HYMessageBox>(box => { messages.Add(box.Message); TestHost.Click(box, "buttonOK"); });
                // With zero left insulation, creating the wall type fails; that failure gives the
                // single message asserted below.
                Action<DrawWallForm> noInsulation = f => C<NumericUpDown>(f, "numLeftKeepWarmWidth").Value = 0;
                // Page1 runs once the failed segment is over, and the esc that follows at the next
                // first point ends the command.
                Result result = Draw(host, Page0, noInsulation, "0,0", "6000,0", Page1, "esc", "0,5000", "esc", "esc");

                Assert.Equal(Result.Succeeded, result);
                Assert.Equal(new[] { "创建墙类型失败！" }, messages);
                Assert.Empty(Walls(host));
                Assert.Empty(Application.OpenForms.OfType<DrawWallForm>());
            }
        }
    }
}
