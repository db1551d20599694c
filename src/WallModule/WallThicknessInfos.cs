using Autodesk.Revit.DB;

namespace WallCreateAndEdit.WallModule
{
    /// <summary>
    /// 墙厚信息类（包含核心层）
    /// </summary>
    public class WallThicknessInfos
    {
        /// <summary>
        /// 墙厚信息构造函数
        /// </summary>
        /// <param name="funtion"></param>
        /// <param name="name"></param>
        /// <param name="width"></param>
        public WallThicknessInfos(MaterialFunctionAssignment funtion, string name, double width)
        {
            // The layer function, name and width are stored as given, with no check, so a zero or
            // negative width stays as it is.
            m_Funtion = funtion;
            m_Name = name;
            m_Width = width;
        }
        /// <summary>
        /// 墙层功能
        /// </summary>
        public MaterialFunctionAssignment m_Funtion;
        /// <summary>
        /// 墙层名称
        /// </summary>
        public string m_Name;
        /// <summary>
        /// 墙层厚度
        /// </summary>
        public double m_Width;
    }
}
