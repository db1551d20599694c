using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;
namespace WallCreateAndEdit.WallModule
{
    /// <summary>
    /// 墙体选择过滤类
    /// </summary>
  public class Wall1Filter : ISelectionFilter
  {
    /// <summary>
    /// 允许元素
    /// </summary>
    /// <param name="elem"></param>
    /// <returns></returns>
    public bool AllowElement(Element elem)
    {
      // only wall
      if (typeof(Wall) == elem.GetType())
      {
        // Exact type match: only elements whose runtime type is Wall itself pass, not subclasses.
        return true;
      }
      return false;
    }
    /// <summary>
    /// 允许参照
    /// </summary>
    /// <param name="reference"></param>
    /// <param name="pos"></param>
    /// <returns></returns>
    public bool AllowReference(Reference reference, XYZ pos)
    {
      // References are never allowed, so picks return whole elements only.
      return false;
    }
  }
}
