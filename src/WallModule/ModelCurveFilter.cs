/*
 * Decides which elements a Revit pick operation may select: only model lines, model arcs, detail
 * lines and detail arcs, optionally narrowed to a set of line style names. An empty name list, as
 * left by the parameterless constructor, lets every element of those four types through. Otherwise
 * the element's line style name must equal one of the listed names.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;

namespace WallCreateAndEdit.WallModule
{
    /// <summary>
    /// 放置墙轮廓边筛选
    /// </summary>
    public class ModelCurveFilter : ISelectionFilter
    {
        /// <summary>
        /// Empty by default, which turns style filtering off.
        /// </summary>
        List<string> lineTypeNames = new List<string>(); 
        
        public ModelCurveFilter()
        {
        }

        public ModelCurveFilter(List<string> lineTypeName)
        {
            // The caller's list itself is kept, not a copy, so later changes to that list change
            // what the filter accepts.
            lineTypeNames = lineTypeName;
        }

        /// <summary>
        /// 限制模型线类型
        /// </summary>
        public bool AllowElement(Element elem)
        {
            // GetType is compared for exact equality, so only these four classes match and their
            // subclasses do not.
            if (elem.GetType() == typeof(ModelLine))
            {
                if (lineTypeNames.Count == 0)
                {
                    return true;
                }
                Autodesk.Revit.DB.ModelLine modelLine = elem as ModelLine;
                if (IsAllowedStyle(modelLine.LineStyle.Name))
                {
                    return true;
                }
            }
            else if (elem.GetType() == typeof(ModelArc))
            {
                if (lineTypeNames.Count == 0)
                {
                    return true;
                }
                Autodesk.Revit.DB.ModelArc modelArc = elem as ModelArc;
                if (IsAllowedStyle(modelArc.LineStyle.Name))
                {
                    return true;
                }
            }
            else if (elem.GetType() == typeof(DetailLine))
            {
                if (lineTypeNames.Count == 0)
                {
                    return true;
                }
                DetailLine detailLine = elem as DetailLine;
                if (IsAllowedStyle(detailLine.LineStyle.Name))
                {
                    return true;
                }
            }
            else if (elem.GetType() == typeof(DetailArc))
            {
                if (lineTypeNames.Count == 0)
                {
                    return true;
                }
                DetailArc detailArc = elem as DetailArc;
                if (IsAllowedStyle(detailArc.LineStyle.Name))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 线样式过滤
        /// </summary>
        private bool IsAllowedStyle(string lineStyleName)
        {
            foreach (string item in lineTypeNames)
            {
                // Names must match as whole strings, so a style named "Walls" does not match an
                // entry "Wall".
                if (lineStyleName.CompareTo(item) == 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Always false, so picks by reference such as faces, edges or points are refused and only
        /// whole elements can be chosen.
        /// </summary>
        public bool AllowReference(Autodesk.Revit.DB.Reference reference, Autodesk.Revit.DB.XYZ pos)
        {
            return false;
        }
    }
}
