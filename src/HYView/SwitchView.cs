using System;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace HYView
{
    /// <summary>
    /// The kinds of view a command may work in. Elevations are named by the side they look at the
    /// model from; a layout elevation is any other elevation or a section.
    /// </summary>
    [Flags]
    public enum CmdViewType
    {
        Plan = 1,
        NorthView = 2,
        WestView = 4,
        SouthView = 8,
        EastView = 16,
        ParallelView = 32,
        LayoutElevationView = 64,
        FloorPlan3DView = Plan | ParallelView,
        DrawWall = Plan
    }

    /// <summary>
    /// Makes sure that a command runs in a view of a kind it allows.
    /// </summary>
    public static class SwitchView
    {
        /// <summary>Succeeded when the active view is of an allowed kind; otherwise the first view of
        /// the model of an allowed kind becomes active; Failed with a message when there is none.</summary>
        public static Result SetUsableView(CmdViewType viewType, ExternalCommandData cmdData)
        {
            UIDocument uiDoc = cmdData.Application.ActiveUIDocument;
            if (uiDoc.ActiveView != null && (viewType & KindOf(uiDoc.ActiveView)) != 0)
            {
                return Result.Succeeded;
            }
            View usable = new FilteredElementCollector(uiDoc.Document).OfClass(typeof(View)).Cast<View>()
                .FirstOrDefault(v => !v.IsTemplate && (viewType & KindOf(v)) != 0);
            if (usable == null)
            {
                TaskDialog.Show("提示", "模型中没有本命令可用的视图，请先创建平面视图。");
                return Result.Failed;
            }
            uiDoc.ActiveView = usable;
            return Result.Succeeded;
        }

        static CmdViewType KindOf(View view)
        {
            if (view is ViewPlan)
            {
                return CmdViewType.Plan;
            }
            if (view is View3D view3D)
            {
                return view3D.IsPerspective ? 0 : CmdViewType.ParallelView;
            }
            if (view.ViewType != ViewType.Elevation && view.ViewType != ViewType.Section)
            {
                return 0;
            }
            XYZ toViewer = view.ViewDirection;
            if (view.ViewType == ViewType.Elevation && Math.Abs(toViewer.Z) < 1e-9)
            {
                if (toViewer.IsAlmostEqualTo(XYZ.BasisY, 1e-6)) return CmdViewType.NorthView;
                if (toViewer.IsAlmostEqualTo(-XYZ.BasisY, 1e-6)) return CmdViewType.SouthView;
                if (toViewer.IsAlmostEqualTo(XYZ.BasisX, 1e-6)) return CmdViewType.EastView;
                if (toViewer.IsAlmostEqualTo(-XYZ.BasisX, 1e-6)) return CmdViewType.WestView;
            }
            return CmdViewType.LayoutElevationView;
        }
    }
}
