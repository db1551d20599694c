/*
 * Represents one centerline edge of the loop-search graph: two endpoints, a bulge that makes it an
 * arc when nonzero, and four offset points on a positive side and a negative side. The two NewEdge
 * factories build edges and derive the offset points from half widths; PositiveHalfWidth and
 * NegativeHalfWidth later recover those widths from the stored points. Most queries take a node
 * position, decide which endpoint is nearer, and answer as if the edge were walked away from that
 * node. When the node is at EndPoint they swap the ends, the sides and the bulge sign.
 * AngleComparer orders edges at a node with GetAngle, GetWinding and Radius.
 */
using Autodesk.Revit.DB;
using HYArchMethodLibrary.Utils;
using System;

#region 边的结构
namespace WallCreateAndEdit.WallModule.SearchExternalLoop
{
    public class MapEdge
    {
        public ElementId ComponentId => id;//边界仿构件ID（真实构件编号*2 + （0/1））
        private ElementId id;
        /// <summary>
        /// Set by the constructors and by SetIsPositiveDirection; true when the node last passed
        /// there was nearer StartPoint.
        /// </summary>
        public bool IsPositiveDirection => bPositiveDirection;//表示边是否是正方向
        private bool bPositiveDirection = true;

        /// <summary>
        /// Bulge is the only arc marker: a bulge equal to 0 under Geometry.IsEqual makes the edge
        /// straight. Center, Radius, CurBulge, GetAngle, GetWinding and both half widths all branch
        /// on this test.
        /// </summary>
        public bool IsArcEdge => !Geometry.IsEqual(bulge, 0);//是否是弧边
        public XYZ StartPoint => ptStart;//起点（不变，为沿墙中心线两端的端点）
        private XYZ ptStart;
        public XYZ EndPoint => ptEnd;//终点（不变，为沿墙中心线两端的端点）
        private XYZ ptEnd;
        /// <summary>
        /// The four offset points are stored in the edge's own start-to-end frame; the Cur and
        /// SetCur accessors below remap them when the edge is walked from EndPoint.
        /// </summary>
        public XYZ PositiveStartPoint => ptPositiveStart;//正方向起点（与伪构件方向一致，表示path中参与查找外边界的那条边。组件和边是一对一的关系）
        private XYZ ptPositiveStart;
        public XYZ PositiveEndPoint => ptPositiveEnd;//正方向终点
        private XYZ ptPositiveEnd;

        public XYZ NegativeStartPoint => ptNegativeStart;//负方向起点（沿墙中心线外偏窗宽的中点）
        private XYZ ptNegativeStart;
        public XYZ NegativeEndPoint => ptNegativeEnd;//负方向终点
        private XYZ ptNegativeEnd;
        public double Bulge => bulge;//弧线凸度，逆时针为正，顺时针为负
        private double bulge;//凸度（每次切割带窗墙时，保留总凸度&切分角度）

        /// <summary>
        /// 公差距离
        /// </summary>
        public double PositiveHalfWidth
        {
            get//正方向距离，可以认为是外平面墙体厚度的一半
            {
                double halfWidth = 0;
                if (IsArcEdge)//弧线
                {
                    XYZ arcCenter = null;
                    Geometry.GetCenterWithBulge(ptStart, ptEnd, bulge, ref arcCenter);

                    halfWidth = ptPositiveStart.DistanceTo(arcCenter) - Radius;
                }
                else
                {
                    XYZ footPoint = Geometry.CalculateFootPoint(ptStart, ptEnd, ptPositiveStart);
                    halfWidth = footPoint.DistanceTo(ptPositiveStart);
                }
                return halfWidth;
            }
        }
        /// <summary>
        /// Inner-side counterpart of PositiveHalfWidth. For an arc it is Radius minus the center
        /// distance of ptNegativeStart, so radius 5 with negaHalfWidth 0.2 gives 5 − 4.8 = 0.2. For
        /// a line it is the perpendicular distance of ptNegativeStart.
        /// </summary>
        public double NegativeHalfWidth
        {
            get//获取负距离
            {
                double halfWidth = 0;
                if (IsArcEdge)//弧线
                {
                    XYZ arcCenter = null;
                    Geometry.GetCenterWithBulge(ptStart, ptEnd, bulge, ref arcCenter);

                    halfWidth = Radius - ptNegativeStart.DistanceTo(arcCenter);
                }
                else
                {
                    XYZ footPoint = Geometry.CalculateFootPoint(ptStart, ptEnd, ptNegativeStart);
                    halfWidth = footPoint.DistanceTo(ptNegativeStart);
                }
                return halfWidth;
            }
        }
        /// <summary>
        /// Returns null for a straight edge, so callers need to check IsArcEdge or null before
        /// using the result.
        /// </summary>
        public XYZ Center
        {
            get//获取中心点
            {
                if(Geometry.IsEqual(bulge, 0)) return null;

                XYZ center = null;
                Geometry.GetCenterWithBulge(ptStart, ptEnd, bulge, ref center);
                return center;
            }
        }

        /// <summary>
        /// A straight edge reports double.MaxValue instead of a radius, so two straight edges
        /// compared in AngleComparer have equal radii.
        /// </summary>
        public double Radius
        {
            get//获取半径
            {
                if (Geometry.IsEqual(bulge, 0)) return double.MaxValue;

                double radius = 0;
                Geometry.GetRadiusWithBulge(ptStart, ptEnd, bulge, ref radius);
                return radius;
            }
        }
        #region 复制构造函数
        /// <summary>
        /// Copies rhs field by field; the XYZ fields are assigned by reference. The direction flag
        /// ends up equal to rhs's, because the earlier assignment of true is overwritten.
        /// </summary>
        public MapEdge(MapEdge rhs)/*构造函数*/
        {
            bPositiveDirection = true;//方向

            id = rhs.id;//组件id
            ptStart = rhs.ptStart;//边的起点
            ptEnd = rhs.ptEnd;//边的终点
            bulge = rhs.bulge;//弧线凸度（每次切割带窗墙时，保留总凸度&切分角度）
            ptPositiveStart = rhs.ptPositiveStart;//公差起点（外墙皮）
            ptPositiveEnd = rhs.ptPositiveEnd;//公差终点
            ptNegativeStart = rhs.ptNegativeStart;//负公差起点（沿墙中心线外偏窗宽的中点）
            ptNegativeEnd = rhs.ptNegativeEnd;//负公差终点
            bPositiveDirection = rhs.bPositiveDirection;//方向
        }
        #endregion
        #region 相等比较操作
        /// <summary>
        /// 判断边和另一边是否相同
        /// 边的ID相同不可能为相同
        /// 边的参考点与当前边的参考点相同，负偏移点与负偏移点相同，正偏移点与正偏移点相同
        /// </summary>
        /// <param name="rhs"></param>
        /// <returns></returns>
        public bool SameAs(MapEdge rhs)
        {
            // Equal ComponentId integers rule out a match before any geometry is checked.
            if (ComponentId.IntegerValue.CompareTo(rhs.ComponentId.IntegerValue) == 0) return false;//组件id编号相同，必然不为相同的边
            // A forward match needs the same endpoints within 0.0001 and an equal bulge. A
            // reversed match needs swapped endpoints and a negated bulge, because walking an arc
            // the other way flips its bulge sign. Example: A→B with bulge 0.5 matches B→A with
            // bulge −0.5. The offset points play no part in the result.
            if (
                (StartPoint.IsAlmostEqualTo(rhs.StartPoint, 0.0001) && EndPoint.IsAlmostEqualTo(rhs.EndPoint, 0.0001)) &&
                (Geometry.IsEqual(Bulge, rhs.Bulge)))
            {
                return true;
            }
            else if (
                (StartPoint.IsAlmostEqualTo(rhs.EndPoint, 0.0001) && EndPoint.IsAlmostEqualTo(rhs.StartPoint, 0.0001)) &&
                (Geometry.IsEqual(-Bulge, rhs.Bulge)))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion
        #region 属性接口方法
        #region 获取当前节点对应的边的属性值 
        /// <summary>
        /// Says which endpoint a query position stands at; unknown means it is equally far from
        /// both.
        /// </summary>
        enum Type : int
        {
            start_point = 0,
            end_point,
            unknown
        }
        /// <summary>
        /// 获取空间关系，从节点开始
        /// </summary>
        /// <param name="ptCurNodePos"></param>
        /// <returns></returns>
        private Type GetSpatialRelation(XYZ ptCurNodePos)
        {
            // Picks the nearer endpoint with Geometry.LessThan and GreaterThan, so the query point
            // need not lie exactly on an endpoint. A point equally far from both ends, such as the
            // midpoint of a straight edge, yields unknown. In that case every method below returns
            // null, false or 0, or leaves the fields as they are.
            double disToS = ptStart.DistanceTo(ptCurNodePos);//获取当前点到起点的距离
            double disToE = ptEnd.DistanceTo(ptCurNodePos);//获取当前点到终点的距离

            if (Geometry.LessThan(disToS, disToE))//到起点负偏移点的距离近
            {
                return Type.start_point;
            }
            else if (Geometry.GreaterThan(disToS, disToE))//到终点偏移点的距离近
            {
                return Type.end_point;
            }
            else
            {
                return Type.unknown;//无法分辨
            }
        }
        /// <summary>
        /// 获取输出当前节点为起点视角，此时对应边的夹角
        /// </summary>
        /// <param name="ptCurNodePos"></param>
        /// <param name="curAngle"></param>
        /// <returns></returns>
        public bool GetAngle(XYZ ptCurNodePos, ref double curAngle)
        {
            // Gives the edge's leaving direction at the node. For a straight edge it is the angle
            // of the vector from the node's endpoint to the other endpoint. For an arc it is the
            // angle of the radius from the center to the node's endpoint, turned a quarter turn
            // toward the tangent. The turn's sign reverses between the two ends and between the
            // two bulge signs, and the result goes through Geometry.formatAngle. On an unknown end
            // it returns false and leaves curAngle untouched.
            switch (GetSpatialRelation(ptCurNodePos))
            {
                case Type.start_point:  //当前节点为起点
                    {
                        if (!IsArcEdge)
                        {
                            curAngle = Geometry.getAngle(ptStart, ptEnd);
                        }
                        else
                        {
                            if (Geometry.LessThan(bulge, 0))//逆时针为负，顺时针为正
                            {
                                XYZ arcCenter = new XYZ(0, 0, 0);
                                Geometry.GetCenterWithBulge(ptStart, ptEnd, bulge, ref arcCenter);
                                curAngle = Geometry.getAngle(arcCenter, ptStart); //原来的角度
                                curAngle = Geometry.formatAngle(curAngle - Math.PI / 2);//负方向角度需转90度
                            }
                            else
                            {
                                XYZ arcCenter = new XYZ(0, 0, 0);
                                Geometry.GetCenterWithBulge(ptStart, ptEnd, bulge, ref arcCenter);

                                curAngle = Geometry.getAngle(arcCenter, ptStart);
                                curAngle = Geometry.formatAngle(curAngle + Math.PI / 2);//负方向角度需转90度
                            }
                        }
                        return true;
                    }
                    break;
                case Type.end_point: //当前节点为终点
                    {
                        if (!IsArcEdge)
                        {
                            curAngle = Geometry.getAngle(ptEnd, ptStart);
                        }
                        else
                        {
                            if (Geometry.LessThan(bulge, 0))//逆时针为负，顺时针为正
                            {
                                XYZ arcCenter = new XYZ(0, 0, 0);
                                Geometry.GetCenterWithBulge(ptStart, ptEnd, bulge, ref arcCenter);

                                curAngle = Geometry.getAngle(arcCenter, ptEnd); //原来的角度
                                curAngle = Geometry.formatAngle(curAngle + Math.PI / 2);//负方向角度需转90度
                            }
                            else
                            {
                                XYZ arcCenter = new XYZ(0, 0, 0);
                                Geometry.GetCenterWithBulge(ptStart, ptEnd, bulge, ref arcCenter);

                                curAngle = Geometry.getAngle(arcCenter, ptEnd);
                                curAngle = Geometry.formatAngle(curAngle - Math.PI / 2);//负方向角度需转90度
                            }
                        }
                        return true;
                    }
                    break;
                default: break;
            }
            return false;
        }
        /// <summary>
        /// 获取输出当前节点为起点视角，此时对应边的旋转方向
        /// </summary>
        /// <param name="ptCurNodePos"></param>
        /// <param name="winding"></param>
        /// <returns></returns>
        public bool GetWinding(XYZ ptCurNodePos, ref int winding)
        {
            // From StartPoint, a positive bulge gives 1, a straight edge 0 and a negative bulge
            // -1. From EndPoint these signs flip, which matches CurBulge negating the bulge there.
            // Example: an arc with bulge 0.5 has winding 1 from StartPoint and -1 from EndPoint.
            switch (GetSpatialRelation(ptCurNodePos))
            {
                case Type.start_point://当前节点为起点
                    {
                        winding = 1;
                        if (!IsArcEdge)
                        {
                            winding = 0;
                        }
                        if (Geometry.LessThan(bulge, 0))//逆时针为负，顺时针为正
                        {
                            winding = -1;
                        }
                        return true;
                    }
                    break;
                case Type.end_point://当前节点为终点
                    {
                        winding = -1;
                        if (!IsArcEdge)
                        {
                            winding = 0;
                        }
                        if (Geometry.LessThan(bulge, 0))//逆时针为负，顺时针为正
                        {
                            winding = 1;
                        }
                        return true;
                    }
                    break;
                default:
                    break;
            }
            return false;
        }
        /// <summary>
        /// Records which way the edge is being walked: a node nearer StartPoint means forward. An
        /// unknown end leaves the flag as it was.
        /// </summary>
        public void SetIsPositiveDirection(XYZ ptCurNodePos)
        {
            switch (GetSpatialRelation(ptCurNodePos))
            {
                case Type.start_point://当前节点为起点
                    {
                        bPositiveDirection = true;
                    }
                    break;
                case Type.end_point://当前节点为终点
                    {
                        bPositiveDirection = false;
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// CurStartPoint and CurEndPoint return the endpoints oriented away from the node. For
        /// example, a node at EndPoint gets EndPoint as start and StartPoint as end. Both return
        /// null for an unknown end.
        /// </summary>
        public XYZ CurStartPoint(XYZ ptCurNodePos)
        {
            switch (GetSpatialRelation(ptCurNodePos))
            {
                case Type.start_point://当前节点为起点
                    {
                        return ptStart;
                    }
                    break;
                case Type.end_point://当前节点为终点
                    {
                        return ptEnd;
                    }
                    break;
                default:
                    break;
            }
            return null;
        }
        public XYZ CurEndPoint(XYZ ptCurNodePos)
        {
            switch (GetSpatialRelation(ptCurNodePos))
            {
                case Type.start_point://当前节点为起点
                    {
                        return ptEnd;
                    }
                    break;
                case Type.end_point://当前节点为终点
                    {
                        return ptStart;
                    }
                    break;
                default:
                    break;
            }
            return null;
        }
        /// <summary>
        /// Returns the bulge as seen when walking from the node: unchanged from StartPoint, negated
        /// from EndPoint, and 0 for a straight edge or an unknown end.
        /// </summary>
        public double CurBulge(XYZ ptCurNodePos)
        {
            double curBulge = 0;
            if (!IsArcEdge) return curBulge;
            switch (GetSpatialRelation(ptCurNodePos))
            {
                case Type.start_point://当前节点为起点
                    {
                        curBulge = bulge;
                    }
                    break;
                case Type.end_point://当前节点为终点
                    {
                        curBulge = -bulge;
                    }
                    break;
                default:
                    break;
            }
            return curBulge;
        }
        /// <summary>
        /// From EndPoint the walk is reversed, so the stored ends and sides both swap: the positive
        /// start seen from there is the stored negative end. All eight Cur and SetCur accessors use
        /// the same mapping, so a SetCur call followed by the matching Cur call from the same node
        /// reads back the new point.
        /// </summary>
        public XYZ CurPositiveStartPoint(XYZ ptCurNodePos)
        {
            switch (GetSpatialRelation(ptCurNodePos))
            {
                case Type.start_point://当前节点为起点
                    {
                        return ptPositiveStart;
                    }
                    break;
                case Type.end_point://当前节点为终点
                    {
                        return ptNegativeEnd;
                    }
                    break;
                default:
                    break;
            }
            return null;
        }
        /// <summary>
        /// Reversed walk: the positive end seen from EndPoint is the stored negative start.
        /// </summary>
        public XYZ CurPositiveEndPoint(XYZ ptCurNodePos)
        {
            switch (GetSpatialRelation(ptCurNodePos))
            {
                case Type.start_point://当前节点为起点
                    {
                        return ptPositiveEnd;
                    }
                    break;
                case Type.end_point://当前节点为终点
                    {
                        return ptNegativeStart;
                    }
                    break;
                default:
                    break;
            }
            return null;
        }
        /// <summary>
        /// Writes into the field that CurPositiveStartPoint reads for the same node, so from
        /// StartPoint it also changes what PositiveHalfWidth reports. Returns false and writes
        /// nothing for an unknown end.
        /// </summary>
        public bool SetCurPositiveStartPoint(XYZ ptCurNodePos, XYZ ptNewPos)
        {
            switch (GetSpatialRelation(ptCurNodePos))
            {
                case Type.start_point://当前节点为起点
                    {
                        ptPositiveStart = ptNewPos;
                        return true;
                    }
                    break;
                case Type.end_point://当前节点为终点
                    {
                        ptNegativeEnd = ptNewPos;
                        return true;
                    }
                    break;
                default:
                    break;
            }
            return false;
        }
        /// <summary>
        /// Counterpart of CurPositiveEndPoint. From EndPoint it overwrites ptNegativeStart, which
        /// also changes what NegativeHalfWidth reports.
        /// </summary>
        public bool SetCurPositiveEndPoint(XYZ ptCurNodePos, XYZ ptNewPos)
        {
            switch (GetSpatialRelation(ptCurNodePos))
            {
                case Type.start_point://当前节点为起点
                    {
                        ptPositiveEnd = ptNewPos;
                        return true;
                    }
                    break;
                case Type.end_point://当前节点为终点
                    {
                        ptNegativeStart = ptNewPos;
                        return true;
                    }
                    break;
                default:
                    break;
            }
            return false;
        }
        /// <summary>
        /// Uses the same swap as CurPositiveEndPoint, read the other way: from EndPoint the
        /// negative start is the stored positive end.
        /// </summary>
        public XYZ CurNegativeStartPoint(XYZ ptCurNodePos)
        {
            switch (GetSpatialRelation(ptCurNodePos))
            {
                case Type.start_point://当前节点为起点
                    {
                        return ptNegativeStart;
                    }
                    break;
                case Type.end_point://当前节点为终点
                    {
                        return ptPositiveEnd;
                    }
                    break;
                default:
                    break;
            }
            return null;
        }
        /// <summary>
        /// From EndPoint the negative end is the stored positive start.
        /// </summary>
        public XYZ CurNegativeEndPoint(XYZ ptCurNodePos)
        {
            switch (GetSpatialRelation(ptCurNodePos))
            {
                case Type.start_point://当前节点为起点
                    {
                        return ptNegativeEnd;
                    }
                    break;
                case Type.end_point://当前节点为终点
                    {
                        return ptPositiveStart;
                    }
                    break;
                default:
                    break;
            }
            return null;
        }
        /// <summary>
        /// From EndPoint this overwrites ptPositiveEnd. From StartPoint it overwrites
        /// ptNegativeStart and so changes NegativeHalfWidth.
        /// </summary>
        public bool SetCurNegativeStartPoint(XYZ ptCurNodePos, XYZ ptNewPos)
        {
            switch (GetSpatialRelation(ptCurNodePos))
            {
                case Type.start_point://当前节点为起点
                    {
                        ptNegativeStart = ptNewPos;
                        return true;
                    }
                    break;
                case Type.end_point://当前节点为终点
                    {
                        ptPositiveEnd = ptNewPos;
                        return true;
                    }
                    break;
                default:
                    break;
            }
            return false;
        }
        /// <summary>
        /// From EndPoint this overwrites ptPositiveStart, which PositiveHalfWidth reads.
        /// </summary>
        public bool SetCurNegativeEndPoint(XYZ ptCurNodePos, XYZ ptNewPos)
        {
            switch (GetSpatialRelation(ptCurNodePos))
            {
                case Type.start_point://当前节点为起点
                    {
                        ptNegativeEnd = ptNewPos;
                        return true;
                    }
                    break;
                case Type.end_point://当前节点为终点
                    {
                        ptPositiveStart = ptNewPos;
                        return true;
                    }
                    break;
                default:
                    break;
            }
            return false;
        }
        #endregion
        #endregion

        #region 构造函数
        /// <summary>
        /// 构造边
        /// </summary>
        /// <param name="componentId">组件ID</param>
        /// <param name="ptStart">直线起点/弧线起点</param>
        /// <param name="ptEnd">直线终点/弧线终点</param>
        /// <param name="bulge">弧线的凸度</param>
        /// <param name="ptPositiveStart">带有正公差的起点，若没有公差，则不能确定是起点还是终点</param>
        /// <param name="ptPositiveEnd">带有正公差的终点</param>
        /// <param name="ptNegativeStart">偏移公差后的起点</param>
        /// <param name="ptNegativeEnd">偏移公差后的终点</param>
        /// <param name="positiveDirection">正方向否</param>
        public MapEdge(ElementId componentId, XYZ ptStart, XYZ ptEnd, double bulge, XYZ ptPositiveStart, XYZ ptPositiveEnd, XYZ ptNegativeStart, XYZ ptNegativeEnd, bool positiveDirection)
        {
            // Stores every argument as given, with no check that the offset points agree with the
            // endpoints or bulge; the half widths and Cur accessors read them back exactly as
            // stored.
            bPositiveDirection = true;//方向
            //数据
            id = componentId;//组件id
            this.ptStart = ptStart;//边的起点
            this.ptEnd = ptEnd;//边的终点
            this.bulge = bulge;//弧线凸度（每次切割带窗墙时，保留总凸度&切分角度）
            this.ptPositiveStart = ptPositiveStart;//公差起点
            this.ptPositiveEnd = ptPositiveEnd;//公差终点
            this.ptNegativeStart = ptNegativeStart;//负公差起点
            this.ptNegativeEnd = ptNegativeEnd;//负公差终点
            //方向
            bPositiveDirection = positiveDirection;
        }
        #endregion

        #region 静态创建边
        /// <summary>
        /// 静态边创建直线边
        /// </summary>
        /// <param name="id"></param>
        /// <param name="ptStart"></param>
        /// <param name="ptEnd"></param>
        /// <param name="posiHalfWidth"></param>
        /// <param name="negaHalfWidth"></param>
        /// <returns></returns>
        public static MapEdge NewEdge(ElementId id, XYZ ptStart, XYZ ptEnd, double posiHalfWidth, double negaHalfWidth)
        {
            // The side vector is the travel direction rotated by -π/2 about Z. Positive offsets go
            // along it by posiHalfWidth and negative ones the opposite way by negaHalfWidth.
            // Example: with 0.1 and 0.2 the two offset lines lie 0.1 and 0.2 from the centerline
            // on opposite sides, which the half-width properties read back. The edge is built with
            // bulge 0, so it counts as straight.
            XYZ dirPosi = (ptEnd - ptStart).Normalize();//正向量
            XYZ dirPosiSide = Geometry.RotateTo(dirPosi, -Math.PI / 2, XYZ.BasisZ);//正旋转90

            XYZ dirNega = dirPosiSide.Negate();//负向量
            dirPosiSide *= posiHalfWidth;
            dirNega *= negaHalfWidth;

            XYZ offsetPositiveStart = ptStart + dirPosiSide;
            XYZ offsetPositiveEnd = ptEnd + dirPosiSide;
            XYZ offsetNegativeStart = ptStart + dirNega;
            XYZ offsetNegativeEnd = ptEnd + dirNega;

            return new MapEdge(id, ptStart, ptEnd, 0, offsetPositiveStart, offsetPositiveEnd, offsetNegativeStart, offsetNegativeEnd, true);
        }
        /// <summary>
        /// 静态边创建弧线边
        /// </summary>
        /// <param name="id"></param>
        /// <param name="ptStart"></param>
        /// <param name="ptEnd"></param>
        /// <param name="ptCenter"></param>
        /// <param name="normal"></param>
        /// <param name="posiHalfWidth"></param>
        /// <param name="negaHalfWidth"></param>
        /// <returns></returns>
        public static MapEdge NewEdge(ElementId id, XYZ ptStart, XYZ ptEnd, XYZ ptCenter, XYZ normal, double posiHalfWidth, double negaHalfWidth)
        {
            // Any normal not within 0.0001 of +Z (for example -Z) swaps the endpoints before the
            // bulge is computed, so each arc edge is stored relative to +Z.
            if (!normal.IsAlmostEqualTo(XYZ.BasisZ, 0.0001))//起点和终点的顺序需要反转
            {
                XYZ temp = ptStart;
                ptStart = ptEnd;
                ptEnd = temp;
            }
            double bulge;
            bulge = Geometry.GetBulge(ptStart, ptEnd, ptCenter, true);

            // The radius is taken from the start point. Offset points lie on each end's radial
            // direction: outward at radius + posiHalfWidth for the positive side, and inward at
            // radius − negaHalfWidth for the negative side. Example: radius 5 with 0.1 and 0.2
            // puts positive points 5.1 and negative points 4.8 from the center.
            double radius = ptCenter.DistanceTo(ptStart);//外轮廓半径
            XYZ diposiStart = (ptStart - ptCenter).Normalize() * (radius + posiHalfWidth);
            XYZ diposiEnd = (ptEnd - ptCenter).Normalize() * (radius + posiHalfWidth);
            XYZ dinegaStart = (ptStart - ptCenter).Normalize() * (radius - negaHalfWidth);
            XYZ dinegaEnd = (ptEnd - ptCenter).Normalize() * (radius - negaHalfWidth);

            XYZ offsetPositiveStart = ptCenter + diposiStart;
            XYZ offsetPositiveEnd = ptCenter + diposiEnd;
            XYZ offsetNegativeStart = ptCenter + dinegaStart;
            XYZ offsetNegativeEnd = ptCenter + dinegaEnd;

            return new MapEdge(id, ptStart, ptEnd, bulge, offsetPositiveStart, offsetPositiveEnd, offsetNegativeStart, offsetNegativeEnd, true);
        }
        #endregion
    }
}
#endregion
