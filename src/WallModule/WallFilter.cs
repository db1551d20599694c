using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;

namespace WallCreateAndEdit.WallModule
{
    /// <summary>
    /// This filter limits interactive picks to elements in two category ids. The element-type check
    /// excludes one named panel type.
    /// </summary>
    public class WallFilter : ISelectionFilter
    {
        public bool AllowElement(Element elem)
        {
            // Elements without a category cannot be matched by id, so they are rejected first.
            if(null == elem.Category)
            {
                return false;
            }
            if (null == elem.Category.Id)
            {
                return false;
            }
            // The type-name check runs before the category test, so the excluded type is rejected
            // even inside an allowed category. Elements without a type (rooms, levels) have no
            // type parameter and go on to the category test.
            if(elem.get_Parameter(BuiltInParameter.ELEM_TYPE_PARAM)?.AsValueString() == "系统嵌板:幕墙")
            {
                return false;
            }
            if((int)BuiltInCategory.OST_Walls == elem.Category.Id.IntegerValue || -2003500 == elem.Category.Id.IntegerValue)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Reference picks are never allowed, so only whole elements can be picked.
        /// </summary>
        public bool AllowReference(Reference reference, XYZ pos)
        {
            return false;
        }
    }
}
