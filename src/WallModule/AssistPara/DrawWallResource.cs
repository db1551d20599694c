namespace WallCreateAndEdit.WallModule.AssistPara
{
    /// <summary>
    /// Prompts and names of the wall drawing command. The function texts are the purposes of the form's
    /// list that map to Revit's wall functions; the others map to exterior.
    /// </summary>
    public static class DrawWallResource
    {
        public static string WallJig0001 => "请确定墙体的点：";
        public static string WallJig0002 => "绘制墙体";
        public static string WallJig0003 => "创建墙体";
        public static string WallArc0001 => "请确定弧线中点或输入半径值：";
        public static string WallForFunction1 => "外墙";
        public static string WallForFunction2 => "内墙";
        public static string WallForFunction3 => "挡土墙";
        public static string WallForFunction4 => "基础墙";
        public static string WallForFunction5 => "檐底板";
        public static string WallForFunction6 => "防护墙";
    }
}
