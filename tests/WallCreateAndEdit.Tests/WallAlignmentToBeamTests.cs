/*
 * Runs CmdWallAlignmentToBeam on picked walls and checks how each wall's top moves and what it
 * gets joined to. Floor 200 on level 2 covers walls 100 and 103, beam 300 runs above wall 101,
 * beam 301 runs along wall 104, and nothing lies above wall 102. CutBy lists the elements that cut
 * a wall in its joins, and Mm reads lengths in millimetres.
 */
using System;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using WallCreateAndEdit.WallModule.WallAlignmentToBeam;
using WelviVio.Controls;
using Xunit;

namespace WallCreateAndEdit.Tests
{
    public class WallAlignmentToBeamTests
    {
        const string Model = @"
level 1 1F 0
level 2 2F 3600
walltype 10 墙-200 basic Structure:200
floortype 30 楼板-120 Structure:120
family 40 混凝土-矩形梁 category=StructuralFraming
symbol 41 200x500 family=40 p.b=200 p.h=500
wall 100 type=10 base=1 top=2 topoffset=-300 line 0,0 4000,0
wall 101 type=10 base=1 baseoffset=300 height=2700 line 6000,0 6000,4000
wall 102 type=10 base=1 height=3000 line 0,3000 4000,3000
wall 103 type=10 base=1 top=2 topoffset=-300 attached=1 line 0,1000 4000,1000
wall 104 type=10 base=1 top=2 topoffset=-500 line 8000,0 12000,0
floor 200 type=30 level=2 outline -500,-500 4500,-500 4500,1500 -500,1500
beam 300 type=41 level=2 line 6000,-500 6000,4500
beam 301 type=41 level=2 start=0 end=600 line 7500,0 12500,0
view 20 plan level=1 underlay=2 active
";

        /// <summary>
        /// Reads a length parameter in millimetres, kept to six places.
        /// </summary>
        static double Mm(Element e, BuiltInParameter p) => Math.Round(e.get_Parameter(p).AsDouble() * 304.8, 6);

        static int[] CutBy(TestHost host, int id)
        {
            Wall wall = host.Get<Wall>(id);
            // Keeps only the joined elements that cut the wall, returned as integer ids.
            return JoinGeometryUtils.GetJoinedElements(host.Doc, wall)
                .Where(j => JoinGeometryUtils.IsCuttingElementInJoin(host.Doc, host.Doc.GetElement(j), wall)).Select(j => j.IntegerValue).ToArray();
        }

        [Fact]
        public void AlignmentToBeam_RaisesWallTopsToTheFloorAndBeamAboveAndJoinsThem()
        {
            using (var host = new TestHost(Model))
            {
                // Wall 103 is left out here; the last test covers it.
                Result result = host.Run(new CmdWallAlignmentToBeam(), "100 101 102 104");

                Assert.Equal(Result.Succeeded, result);
                // Wall 100's top offset goes from -300 to 0, so its top reaches level 2, where the
                // floor lies.
                Assert.Equal(0, Mm(host.Get<Wall>(100), BuiltInParameter.WALL_TOP_OFFSET));
                // 101 starts 300 up and was 2700 high; the new height of 3300 puts its top at 300
                // + 3300 = 3600, the elevation of level 2.
                Assert.Equal(3300, Mm(host.Get<Wall>(101), BuiltInParameter.WALL_USER_HEIGHT_PARAM));
                // 102 at y = 3000 lies outside the floor outline, which spans y -500 to 1500, and
                // under no beam, so it keeps its height and joins nothing.
                Assert.Equal(3000, Mm(host.Get<Wall>(102), BuiltInParameter.WALL_USER_HEIGHT_PARAM));
                // Wall 104 under beam 301 keeps its -500 offset.
                Assert.Equal(-500, Mm(host.Get<Wall>(104), BuiltInParameter.WALL_TOP_OFFSET));
                Assert.Equal(new[] { 200 }, CutBy(host, 100));
                Assert.Equal(new[] { 300 }, CutBy(host, 101));
                Assert.Empty(JoinGeometryUtils.GetJoinedElements(host.Doc, host.Get<Wall>(102)));
                // The plan's underlay still points at level 2 after the run.
                Assert.Equal(2, host.Get<View>(20).get_Parameter(BuiltInParameter.VIEW_UNDERLAY_BOTTOM_ID).AsElementId().IntegerValue);
            }
        }

        [Fact]
        public void AlignmentToBeam_RefusesAPickedRoomAndAlignsThePickedWall()
        {
            using (var host = new TestHost(Model + "room 400 level=1 at 2000,2000\n"))
            {
                // Room 400 is picked first and refused, yet the command still succeeds and aligns
                // wall 101 after it.
                Assert.Equal(Result.Succeeded, host.Run(new CmdWallAlignmentToBeam(), "400 101"));
                Assert.Equal(3300, Mm(host.Get<Wall>(101), BuiltInParameter.WALL_USER_HEIGHT_PARAM));
            }
        }

        [Fact]
        public void AlignmentToBeam_SkipsAWallWithAttachedComponentsAndSaysSo()
        {
            using (var host = new TestHost(Model))
            {
                string message = null;
                host.Answer<HYMessageBox>(box => { message = box.Message; TestHost.Click(box, "buttonOK"); });
                Result result = host.Run(new CmdWallAlignmentToBeam(), "103 101");

                Assert.Equal(Result.Succeeded, result);
                // The message counts one skipped element.
                Assert.Equal("已忽略1个始终定位到墙顶的图元!", message);
                // 103 keeps its offset and joins nothing, while 101, picked after it, is still
                // aligned.
                Assert.Equal(-300, Mm(host.Get<Wall>(103), BuiltInParameter.WALL_TOP_OFFSET));
                Assert.Empty(JoinGeometryUtils.GetJoinedElements(host.Doc, host.Get<Wall>(103)));
                Assert.Equal(3300, Mm(host.Get<Wall>(101), BuiltInParameter.WALL_USER_HEIGHT_PARAM));
            }
        }
    }
}
