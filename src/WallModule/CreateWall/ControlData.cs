using Autodesk.Revit.DB;

namespace WallCreateAndEdit.WallModule.CreateWall
{
    /// <summary>
    /// Holds form control values as raw text. As a struct it is copied on assignment, but the
    /// ElementId fields still share their referenced objects and are null until set.
    /// </summary>
    public struct ControlData
    {
        /// <summary> 控件值物理厚度 </summary>
        public string strWallWidth ;
        /// <summary> 控件值左侧保温厚度 </summary>
        public string strLeftKeepWarmWidth ;
        /// <summary> 控件值右侧保温厚度 </summary>
        public string strRightKeepWarmWidth ;
        /// <summary> 左侧保温层材质id </summary>
        public ElementId leftKeepWarmId ;
        /// <summary> 右侧保温层材质id </summary>
        public ElementId rightKeepWarmId ;
        /// <summary> 墙体类型 </summary>
        public ElementId wallTypeId ;
        /// <summary> 当前页码 </summary>
        public int nPageNum ;
    }
}
