/*
 * Selection filter that accepts only walls whose location curve is a straight line and whose
 * type's family name lacks a given text; it refuses every reference, so picking works on whole
 * elements only.
 */
using System;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;

namespace WallCreateAndEdit.WallAlignsBeamAndFloor.Managers
{
    public class SelectWallFilter : ISelectionFilter
    {
        public bool AllowElement(Element elem)
        {
            if (elem is Wall)
            {
                var wall = elem as Wall;
                // The family-name test runs before the shape test.
                if (wall.WallType.FamilyName.Contains(SlidingDoorModifyUnutils.DecodeRU("÷nÖhýgédæëäâèõóu×å8§<­<7ñ¡°xî]ü0Yy°<æÝÐóçý"))) return false;
                if ((wall.Location as LocationCurve).Curve is Line == false) return false;
                return true;
            }

            return false;
        }

        public bool AllowReference(Reference reference, XYZ position)
        {
            return false;
        }
    }
}
