/*
 * Holds the shared settings for wall creation, all taken from localized resources or fixed
 * strings: display choices for wall use, material, location line and height, the names of the
 * basic, stacked and curtain wall kinds, a section fill name per material, and the node names of
 * the saved wall settings file. Every member is a public static field that any code can reassign,
 * and the initializers run in textual order when the class is first used. MMToViewData is the only
 * method and scales a millimetre string by a private factor.
 */
namespace WallCreateAndEdit.WallModule.CreateWall
{
    public class DataDefine
    {
        /// <summary>
        /// The arrays are mutable and shared, so editing an element here changes it for every other
        /// reader.
        /// </summary>
        public static string[] m_useArray = { WallCreateAndEdit.Resource.OuterWall, WallCreateAndEdit.Resource.InternalWall, WallCreateAndEdit.Resource.ParapetWall, WallCreateAndEdit.Resource.RetainingWall, WallCreateAndEdit.Resource.OuterWallWithThermalLayer, WallCreateAndEdit.Resource.CurtainWall };
        /// <summary>
        /// Same order as m_strMaterialName1 to m_strMaterialName10 and m_strMaterialFill1 to
        /// m_strMaterialFill10, so index i here corresponds to name and fill number i+1.
        /// </summary>
        public static string[] m_materialArray = { WallCreateAndEdit.Resource.Brick, WallCreateAndEdit.Resource.AeratedConcreteBlock, WallCreateAndEdit.Resource.AeratedConcrete, WallCreateAndEdit.Resource.ExtrudedForamedBoards, WallCreateAndEdit.Resource.FlyAshLimestoneHollowBrick, WallCreateAndEdit.Resource.RockwoolOrRockwoolBoard, WallCreateAndEdit.Resource.FlyAshLightsandconcreteHollowBrick, WallCreateAndEdit.Resource.ConcreteHollowBlock, WallCreateAndEdit.Resource.FlyAshConcreteHollowBrick, WallCreateAndEdit.Resource.FlyAshShalecoalcinderHollowBrick };
        public static string[] m_locationArray = { WallCreateAndEdit.Resource.WallCenterline, WallCreateAndEdit.Resource.CoreCenterline, WallCreateAndEdit.Resource.FinishFaceInterior, WallCreateAndEdit.Resource.FinishFaceExterior, WallCreateAndEdit.Resource.CoreFaceInterior, WallCreateAndEdit.Resource.CoreFaceExterior };
        public static string[] m_wallHeight = { WallCreateAndEdit.Resource.HeightToLevelAbove, WallCreateAndEdit.Resource.Height3000, WallCreateAndEdit.Resource.Height2800, WallCreateAndEdit.Resource.Height2900, WallCreateAndEdit.Resource.Height3100, WallCreateAndEdit.Resource.Height3200, WallCreateAndEdit.Resource.Height3300, WallCreateAndEdit.Resource.Height3600, WallCreateAndEdit.Resource.Height3900, WallCreateAndEdit.Resource.Height4200 };
        public static string m_wallDataFileName = WallCreateAndEdit.Resource.wallDataFileName;
        public static string m_strKeepWarmThickness = WallCreateAndEdit.Resource.NoInsulationThickness;
        public static string m_strBaseWall = WallCreateAndEdit.Resource.BasicWall;
        public static string m_strLaminatedWall = WallCreateAndEdit.Resource.StackedWall;
        public static string m_strCurtainWall = WallCreateAndEdit.Resource.CurtainWall;
        /// <summary>
        /// Numeric default height, kept apart from the string choices in m_wallHeight; nothing in
        /// this class ties the two together.
        /// </summary>
        public static double m_dDefaultWallHeight = 3000;
        public static double m_dExtendLocationCv = 0.3;
        public static string m_strDefaultWallWidth = WallCreateAndEdit.Resource.DefaultWallWidth;
        public static string m_strEmpty = "";
        /// <summary>
        /// Lower height bound kept as text, so callers must parse it before comparing it with a
        /// number.
        /// </summary>
        public static string m_strWallHeightMin = "100";
        /// <summary> 斜线填充的砖墙为承重墙 </summary>
        public static string Hatching = WallCreateAndEdit.Resource.Brick;
        public static string m_strLocationWallCenter = WallCreateAndEdit.Resource.WallCenterline;
        public static string m_strLocationCoreCenter = WallCreateAndEdit.Resource.CoreCenterline;
        public static string m_strLocationSurfaceOuter = WallCreateAndEdit.Resource.FinishFaceExterior;
        public static string m_strLocationSurfaceInner = WallCreateAndEdit.Resource.FinishFaceInterior;
        public static string m_strLocationCoreOuter = WallCreateAndEdit.Resource.CoreFaceExterior;
        public static string m_strLocationCoreInner = WallCreateAndEdit.Resource.CoreFaceInterior;
        public static string m_strMaterialName1 = WallCreateAndEdit.Resource.Brick;
        public static string m_strMaterialName2 = WallCreateAndEdit.Resource.AeratedConcreteBlock;
        public static string m_strMaterialName3 = WallCreateAndEdit.Resource.AeratedConcrete;
        public static string m_strMaterialName4 = WallCreateAndEdit.Resource.ExtrudedForamedBoards;
        public static string m_strMaterialName5 = WallCreateAndEdit.Resource.FlyAshLimestoneHollowBrick;
        public static string m_strMaterialName6 = WallCreateAndEdit.Resource.RockwoolOrRockwoolBoard;
        public static string m_strMaterialName7 = WallCreateAndEdit.Resource.FlyAshLightsandconcreteHollowBrick;
        public static string m_strMaterialName8 = WallCreateAndEdit.Resource.ConcreteHollowBlock;
        public static string m_strMaterialName9 = WallCreateAndEdit.Resource.FlyAshConcreteHollowBrick;
        public static string m_strMaterialName10 = WallCreateAndEdit.Resource.FlyAshShalecoalcinderHollowBrick;
        /// <summary> 各材料的截面填充图案名称 </summary>
        public static string m_strMaterialFill1 = "砌体-砖";
        public static string m_strMaterialFill2 = "砌体-加气混凝土砌块";
        public static string m_strMaterialFill3 = "砌体-加气混凝土";
        public static string m_strMaterialFill4 = "隔热层-挤塑板";
        /// <summary>
        /// Entries 5, 7, 9 and 10 hold the same pattern name, so those four materials share one
        /// section fill.
        /// </summary>
        public static string m_strMaterialFill5 = "砌体-空心砖";
        public static string m_strMaterialFill6 = "隔热层-岩棉";
        public static string m_strMaterialFill7 = "砌体-空心砖";
        public static string m_strMaterialFill8 = "砌体-混凝土砌块";
        public static string m_strMaterialFill9 = "砌体-空心砖";
        public static string m_strMaterialFill10 = "砌体-空心砖";
        /// <summary> 配置文件的节点名及其值属性 </summary>
        public static string m_strNodeWallHeight = "WallHeight";
        public static string m_strNodeWallHeightSecond = "WallHeightSecond";
        public static string m_strNodeLeftKeepWarmWidth = "LeftKeepWarmWidth";
        public static string m_strNodeWallWidth = "WallWidth";
        public static string m_strNodeRightKeepWarmWidth = "RightKeepWarmWidth";
        public static string m_strNodeLeftKeepWarmId = "LeftKeepWarmId";
        public static string m_strNodeRightKeepWarmId = "RightKeepWarmId";
        public static string m_strNodePageNum = "PageNum";
        public static string m_strNodeWallTypeId = "WallTypeId";
        public static string m_strNodeWallOffset = "WallOffset";
        public static string m_strNodeWallOffsetSecond = "WallOffsetSecond";
        public static string m_strNodeCreateArcWall = "CreateArcWall";
        public static string m_strValueAttribute = "value";
        /// <summary>
        /// Private factor used only by MMToViewData.
        /// </summary>
        private static double m_MMUnitToViewData = 0.005;
        /// <summary>
        /// 12 × 25.4 = 304.8, the number of millimetres in one foot.
        /// </summary>
        public static double m_dUnit = 12 * 25.4; 
        /// <summary>
        /// Parses with double.Parse under the current culture and multiplies by m_MMUnitToViewData,
        /// e.g. "240" gives 240 × 0.005 = 1.2; null or non-numeric text throws instead of returning
        /// a value.
        /// </summary>
        public static double MMToViewData(string inputStr)
        {
            return (double.Parse(inputStr)) * m_MMUnitToViewData;
        }
    }
}
