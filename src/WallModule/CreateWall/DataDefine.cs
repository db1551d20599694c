namespace WallCreateAndEdit.WallModule.CreateWall
{
    public class DataDefine
    {
        /// <summary>
        /// These arrays are shown in drop-down lists, so code that maps the selected index to a
        /// meaning depends on this order.
        /// </summary>
        public static string[] m_useArray = { WallCreateAndEdit.Resource.OuterWall, WallCreateAndEdit.Resource.InternalWall, WallCreateAndEdit.Resource.ParapetWall, WallCreateAndEdit.Resource.RetainingWall, WallCreateAndEdit.Resource.OuterWallWithThermalLayer, WallCreateAndEdit.Resource.CurtainWall };
        public static string[] m_materialArray = { WallCreateAndEdit.Resource.Brick, WallCreateAndEdit.Resource.AeratedConcreteBlock, WallCreateAndEdit.Resource.AeratedConcrete, WallCreateAndEdit.Resource.ExtrudedForamedBoards, WallCreateAndEdit.Resource.FlyAshLimestoneHollowBrick, WallCreateAndEdit.Resource.RockwoolOrRockwoolBoard, WallCreateAndEdit.Resource.FlyAshLightsandconcreteHollowBrick, WallCreateAndEdit.Resource.ConcreteHollowBlock, WallCreateAndEdit.Resource.FlyAshConcreteHollowBrick, WallCreateAndEdit.Resource.FlyAshShalecoalcinderHollowBrick };
        public static string[] m_locationArray = { WallCreateAndEdit.Resource.InWallCenter, WallCreateAndEdit.Resource.OutOfWallCenter, WallCreateAndEdit.Resource.TheInsideOfTheWallMask, WallCreateAndEdit.Resource.WallsTheOutsideMask, WallCreateAndEdit.Resource.LongestLineFSNeiBu, WallCreateAndEdit.Resource.LongestLineFSWaiBu };
        public static string[] m_wallHeight = { WallCreateAndEdit.Resource.CustomHeight, WallCreateAndEdit.Resource.TopOfTheBoard, WallCreateAndEdit.Resource.EtaTopOffset, WallCreateAndEdit.Resource.Es1Top, WallCreateAndEdit.Resource.Es2Top, WallCreateAndEdit.Resource.Es3Top, WallCreateAndEdit.Resource.Es4Top, WallCreateAndEdit.Resource.Es5Top, WallCreateAndEdit.Resource.Es6Top, WallCreateAndEdit.Resource.Es7Top };
        public static string m_wallDataFileName = WallCreateAndEdit.Resource.wallDataFileName;
        public static string m_strKeepWarmThickness = WallCreateAndEdit.Resource.AIR_GAP_QH_HOUSNAME;
        public static string m_strBaseWall = WallCreateAndEdit.Resource.BASE_FSHOUS_NAME;
        public static string m_strLaminatedWall = WallCreateAndEdit.Resource.BASE_MXQ_QHOUS_NAME;
        public static string m_strCurtainWall = WallCreateAndEdit.Resource.YSNA48916;
        /// <summary>
        /// In millimetres.
        /// </summary>
        public static double m_dDefaultWallHeight = 3000;
        public static double m_dExtendLocationCv = 0.3;
        public static string m_strDefaultWallWidth = WallCreateAndEdit.Resource.G200;
        /// <summary>
        /// One millimetre corresponds to 0.005 view units, so "200" gives 1.0.
        /// </summary>
        private static double m_MMUnitToViewData = 0.005;
        /// <summary>
        /// Millimetres per foot: 12 × 25.4 = 304.8.
        /// </summary>
        public static double m_dUnit = 12 * 25.4; 
        public static double MMToViewData(string inputStr)
        {
            // double.Parse uses the current culture and throws on empty or non-numeric text.
            return (double.Parse(inputStr)) * m_MMUnitToViewData;
        }
    }
}
