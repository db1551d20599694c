namespace WallCreateAndEdit.WallModule.EditWall
{
    /// <summary>
    /// 墙体定位线类型
    /// </summary>
    public enum WallRefLineType
    {
        /// <summary>
        /// The explicit values match the order of LocationCv. Changing any of them breaks integer
        /// conversions between the two enums.
        /// </summary>
        WRT_WallCenterline         = 0,   // 基准墙中心线
        WRT_CoreCenterline         = 1,   // 结构层中心线
        WRT_FinishFaceExterior     = 2,   // 表面层 外部
        WRT_FinishFaceInterior     = 3,   // 表面层 内部
        WRT_CoreExterior           = 4,   // 核心层 外部
        WRT_CoreInterior           = 5,   // 核心层 内部
    }
}
