using Autodesk.Revit.DB;
using System.Collections.Generic;

namespace WallCreateAndEdit.WallModule.CreateWall
{
    /// <summary>
    /// Members run in the same order as WallRefLineType (0 to 5), so an int cast maps one to the
    /// other. Reordering either enum breaks that mapping.
    /// </summary>
    public enum LocationCv
    {
        /// <summary> 基准墙中心线高度 </summary>
        WallCenter,
        /// <summary> 结构层中心高度 </summary>
        CoreCenter,              
        /// <summary> 表面层外部高度 </summary>
        SurfaceLayerOuter,       
        /// <summary> 表面层内部高度 </summary>
        SurfaceLayerInner,       
        /// <summary> 核心层外部高度 </summary>
        CoreLayerOuter,          
        /// <summary> 核心层内部高度 </summary>
        CoreLayerInner,          
    }
    
    /// <summary>
    /// Copying this struct copies only the references to direction and wallCurve, so both copies
    /// share the same XYZ and Curve objects. An unset location means WallCenter.
    /// </summary>
    public struct UseData
    {
        /// <summary> 偏移量 为墙高偏 </summary>
        public double dOffsetVal ;
        /// <summary> 墙体类型 </summary>
        public ElementId wallTypeId ;
        /// <summary> 左侧保温厚度 </summary>
        public string strLeftKeepWarmWidth ;
        /// <summary> 右侧保温厚度 </summary>
        public string strRightKeepWarmWidth ;
        /// <summary> 左侧保温材质Id </summary>
        public ElementId leftKeepWarmId ;
        /// <summary> 右侧保温材质Id </summary>
        public ElementId rightKeepWarmId ;
        /// <summary> 物理厚度 </summary>
        public string strWallWidth ;
        /// <summary> 用途 </summary>
        public string strPurpose ;
        /// <summary> 材质名称 </summary>
        public KeyValuePair<string ,string> strMaterial2FillName ;
        /// <summary> 定位线 </summary>
        public LocationCv location ;
        /// <summary> 墙体高度 </summary>
        public string strWallHeight ;
        /// <summary> 墙体偏移量 </summary>
        public string strWallOffset ;
        /// <summary> 方向向量 </summary>
        public XYZ direction ;
        /// <summary> 墙体曲线 </summary>
        public Curve wallCurve ;
        /// <summary> 是否创建弧形墙体 </summary>
        public bool createArcWall ;
    }   
}
