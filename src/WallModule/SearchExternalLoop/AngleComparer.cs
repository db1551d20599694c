/*
 * Orders the edges that meet at one node, for use with List.Sort. Each edge's direction, seen from
 * ptCurNode, comes from MapEdge.GetAngle and is passed through Geometry.BetweenTheAngles with
 * referenceStartAngle before comparing. Edges that leave at the same angle are then told apart by
 * winding, and after that by radius.
 */
using Autodesk.Revit.DB;
using HYArchMethodLibrary.Utils;
using System.Collections;
using System.Collections.Generic;

#region 比较器：将所有边，以某边的节点开始自动排序为顺时针
namespace WallCreateAndEdit.WallModule.SearchExternalLoop
{
    /// <summary>
    /// 比较器：边的排序
    /// </summary>
    public class AngleComparer : IComparer<MapEdge>
    {
        #region 当前节点
        public AngleComparer(XYZ ptCurNode, double referenceStartAngle)
        {
            this.ptCurNode = ptCurNode;
            this.referenceStartAngle = referenceStartAngle;
        }
        private XYZ ptCurNode;
        private double referenceStartAngle;
        #endregion
        public int Compare(MapEdge lhv, MapEdge rhv)
        {
            // If GetAngle cannot tell which end of an edge the node is at, it returns false and
            // leaves the raw angle at 0 before rebasing.
            double dAngleL = 0, dAngleR = 0;
            //获取角度
            lhv.GetAngle(ptCurNode, ref dAngleL);
            dAngleL = Geometry.BetweenTheAngles(referenceStartAngle, dAngleL, true);
            rhv.GetAngle(ptCurNode, ref dAngleR);
            dAngleR = Geometry.BetweenTheAngles(referenceStartAngle, dAngleR, true);

            if (Geometry.IsEqual(dAngleL, dAngleR))
            {//当两个角度相等时
                int nLinkLWinding = 0, nLinkRWinding = 0;
                //获取旋转方向，视方向下，以初始角度为0进行顺时针x轴旋转时，-1代表顺时针，1代表逆时针，0代表直线
                //-1边时角度越小，1边时角度越大
                lhv.GetWinding(ptCurNode, ref nLinkLWinding);
                rhv.GetWinding(ptCurNode, ref nLinkRWinding);
                if (nLinkLWinding == nLinkRWinding)
                {//相同则以弧度进行判断
                    // When both windings are -1, the larger radius goes first; when both are 0 or
                    // both are 1, the smaller radius goes first. Two straight edges both report
                    // Radius as double.MaxValue, so neither is smaller and lhv gets 1.
                    if (nLinkLWinding == -1)
                    {//当为-1时，半径越大越靠前
                        if (lhv.Radius > rhv.Radius) return -1;
                    }
                    else
                    {
                        if (lhv.Radius < rhv.Radius) return -1;
                    }
                }
                else
                {
                    // Different windings sort -1 before 0 before 1. For example, at the same angle
                    // a straight edge (winding 0) comes before an arc with winding 1.
                    if (nLinkLWinding < nLinkRWinding) return -1;//-1小，0中，1大
                }
            }
            else//如果两个角度不相等
            {
                if (dAngleL < dAngleR) return -1;
            }
            // Every path that finds no reason to put lhv first ends here, so Compare never returns
            // 0, even for two identical edges.
            return 1;

        }
    }
}
#endregion
