using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;

namespace WallCreateAndEdit.WallModule.EditWall
{
    /// <summary>
    /// Selection filter that lets the user pick only walls whose type kind is Basic; linked
    /// references are never accepted.
    /// </summary>
    public class WallFilter : ISelectionFilter
    {
		public WallFilter() : base()
		{
		}

		public bool AllowElement(Element elem)
		{
			bool result;
			if (elem.Category == null)
			{
				result = false;
			}
			else
			{
				if (null == elem.Category.Id)
				{
					result = false;
				}
				else
				{
					// The category id is compared with OST_Walls; an element of that category
					// that is not a Wall (an in-place wall) is refused.
					if ((int)BuiltInCategory.OST_Walls == elem.Category.Id.IntegerValue)
					{
						if (!(elem is Wall wall) || wall.WallType.Kind != WallKind.Basic)
						{
							result = false;
						}
						else
						{
							result = true;
						}
					}
					else
					{
						result = false;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Returning false means references inside linked files or faces can never be picked.
		/// </summary>
		public bool AllowReference(Reference reference, XYZ pos)
		{
			return false;
		}
	}
}
