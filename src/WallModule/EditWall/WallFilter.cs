using System.Runtime.CompilerServices;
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

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool AllowElement(Element elem)
		{
			bool result;
			bool flag = elem.Category == null;
			if (flag)
			{
				result = false;
			}
			else
			{
				bool flag2 = null == elem.Category.Id;
				if (flag2)
				{
					result = false;
				}
				else
				{
					// Category id -2000011 is compared as a raw integer; an element of that category
					// that is not a Wall (an in-place wall) is refused.
					bool flag3 = -2000011 == elem.Category.Id.IntegerValue;
					if (flag3)
					{
						bool flag4 = !(elem is Wall wall) || wall.WallType.Kind != WallKind.Basic;
						if (flag4)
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
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool AllowReference(Reference reference, XYZ pos)
		{
			return false;
		}
	}
}
