/*
 * Finds closed loops in a set of plan curves and returns their curves, plus the input curves that
 * no loop uses. Curves are flattened to z = 0, wrapped as MapEdge objects and joined into MapNode
 * vertices where endpoints meet within 1e-4. ScanCloseArea walks from the bottom-left node, taking
 * the next sorted edge at each vertex until it returns to the start, then prunes the covered nodes
 * and repeats. Loops that cross one edge twice are split, corners are trimmed to edge
 * intersections, and the edges become Revit curves. Each stage changes the shared MapEdge objects
 * in place, so the stages must run in this order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using WelviVio.Revit.RevitExtension;
using WelviVio.Revit;
using HYArchMethodLibrary.Utils;

namespace WallCreateAndEdit.WallModule.SearchExternalLoop
{
    public class LoopSearcher
    {
        /// <summary>
        /// Used to get the active document whenever an arc is built, and the application whenever
        /// two edges are intersected at a corner.
        /// </summary>
        ExternalCommandData m_commandData = null;
        public LoopSearcher(ExternalCommandData commandData)
        {
            m_commandData = commandData;
        }

        /// <summary>
        /// The loops' curves come back in one flat list, so where one loop ends and the next begins
        /// is not kept. interiorCurves is appended to, never cleared, and receives the input curves
        /// used by no loop edge.
        /// </summary>
        public List<Curve> GetEdgeLoopsByEdgeList(List<Curve> curveList, ref List<Curve> interiorCurves)
        {
            List<Curve> loopCurves = new List<Curve>();
            //第一步 转换为自定义棱线数据结构
            List<MapEdge> sourceEdges = ConvertELines(curveList);

            //将棱线转换成顶点数据结果
            List<MapNode> allNodes = new List<MapNode>();
            ConvertNodes(sourceEdges, ref allNodes);

            //第四步 扫描闭合区域
            //暂存找到的所有的有效棱线环
            List<List<MapEdge>> foundLoops = new List<List<MapEdge>>();
            if (!ScanCloseArea(allNodes, ref foundLoops))
            {
                return loopCurves;
            }

            //处理重复棱线的情况
            List<List<MapEdge>> splitLoops = new List<List<MapEdge>>();
            // This step also moves the shared corner points of the loop edges in place, so the
            // curves built next end at the trimmed corners.
            RemoveDuplicateEdge(foundLoops, ref splitLoops);

            //将自定义结构转换为Curve
            List<List<Curve>> allNewOuterEdges = new List<List<Curve>>();
            ConvertMapEdgeToCurve(splitLoops, ref allNewOuterEdges);
            foreach (List<Curve> curveRing in allNewOuterEdges)
            {
                loopCurves.AddRange(curveRing);
            }


            // The match works because each edge's id is its input's position in curveList, as set
            // in ConvertELines.
            GetInteriorCurves(splitLoops, curveList, ref interiorCurves);

            return loopCurves;
        }

        /// <summary>
        /// 根据curve转换到自定义的数据结构
        /// </summary>
        /// <param name="curveList"></param>
        /// <returns></returns>
        private List<MapEdge> ConvertELines(List<Curve> curveList)
        {
            List<MapEdge> edges = new List<MapEdge>();
            // Only Arc and Line inputs become edges. Any other curve is dropped but still uses up
            // its index, so ids keep matching positions in curveList, and that curve later counts
            // as interior.
            for (int i = 0; i < curveList.Count; i++)
            {
                //判断曲线是不是圆弧
                Curve revitCurve = curveList[i];
                // End points and arc centers are projected to z = 0 so that curves at different
                // heights can share nodes.
                XYZ first = revitCurve.GetHYEndPoint(0);
                XYZ flatFirst = new XYZ(first.X, first.Y, 0);
                XYZ second = revitCurve.GetHYEndPoint(1);
                XYZ flatSecond = new XYZ(second.X, second.Y, 0);
                if (revitCurve.GetType() == typeof(Arc))
                {
                    Arc arc = revitCurve as Arc;
                    XYZ center = arc.Center;
                    XYZ flatCenter = new XYZ(center.X, center.Y, 0);
                    // The ElementId wraps the list index i, not a document element;
                    // GetInteriorCurves reads it back through IntegerValue.
                    MapEdge edge = MapEdge.NewEdge(new ElementId(i), flatFirst, flatSecond, flatCenter, arc.Normal, 0, 0);
                    edges.Add(edge);
                }
                else if (revitCurve.GetType() == typeof(Line))
                {
                    MapEdge edge = MapEdge.NewEdge(new ElementId(i), flatFirst, flatSecond, 0, 0);
                    edges.Add(edge);
                }
            }
            return edges;
        }

        /// <summary>
        /// 将棱线转换成拓扑的顶点，同时建立棱线和顶点的双向指向链接
        /// </summary>
        /// <param name="edges"></param>
        /// <param name="nodes"></param>
        private void ConvertNodes(List<MapEdge> edges, ref List<MapNode> nodes)
        {
            // The tolerant comparer makes endpoints within 1e-4 share one node, whose position is
            // the first point seen. For example, edge ends at (0, 0, 0) and (0.00002, 0, 0) become
            // one node at the origin.
            Dictionary<XYZ, MapNode> topDict = new Dictionary<XYZ, MapNode>(new XYZEquityComparer());
            foreach (MapEdge edge in edges)
            {
                XYZ point = edge.StartPoint;
                if (!topDict.ContainsKey(point))
                {
                    List<MapEdge> neighbors = new List<MapEdge>();
                    neighbors.Add(edge);
                    MapNode node = new MapNode(point, neighbors);
                    topDict.Add(point, node);

                }
                else
                {
                    topDict[point].AddEdge(edge);
                }

                point = edge.EndPoint;
                if (!topDict.ContainsKey(point))
                {
                    List<MapEdge> neighbors = new List<MapEdge>();
                    neighbors.Add(edge);
                    MapNode node = new MapNode(point, neighbors);
                    topDict.Add(point, node);

                }
                else
                {
                    topDict[point].AddEdge(edge);
                }
            }
            // Each node's edges are put in the order that AnticlockwiseSortElements gives. The
            // continuing step of FindNextNode takes the edge after the arrival edge in that order.
            foreach (KeyValuePair<XYZ, MapNode> node in topDict)
            {
                node.Value.AnticlockwiseSortElements();
                nodes.Add(node.Value);
            }
        }


        /// <summary>
        /// Splits any loop that passes along the same edge twice into the part outside the two
        /// passes and the part between them. Both passes of the edge are dropped, as is any piece
        /// with fewer than two edges. Example: [A, B, C, B, D] gives [A, D] and [C], and only [A,
        /// D] is kept. The input list is changed in place.
        /// </summary>
        private void RemoveDuplicateEdge(List<List<MapEdge>> loops, ref List<List<MapEdge>> splitLoops)
        {
            for (int i = 0; i < loops.Count; i++)
            {
                List<MapEdge> loop = loops[i];
                // The last edge is not checked, because a repeat is only searched for after
                // position h.
                for (int h = 0; h < loop.Count - 1; h++)
                {
                    MapEdge curEdge = loop[h];
                    int dupliIndex = loop.FindIndex(h + 1, e => { return e.SameAs(curEdge); });
                    if (dupliIndex >= 0 && dupliIndex != h)
                    {
                        //如果找到了重复边，就分割成为两块
                        //暂存的第一块闭合环
                        List<MapEdge> firstPart = loop.GetRange(0, h);
                        //暂存的第二块闭合环
                        List<MapEdge> secondPart = loop.GetRange(h + 1, dupliIndex - h - 1);
                        List<MapEdge> tailPart = new List<MapEdge>();
                        if (dupliIndex < loop.Count - 1)
                        {
                            tailPart = loop.GetRange(dupliIndex + 1, loop.Count - (dupliIndex + 1));
                        }
                        firstPart.AddRange(tailPart);
                        if (firstPart.Count > 1)
                        {
                            loops.Add(firstPart);
                        }
                        if (secondPart.Count > 1)
                        {
                            loops.Add(secondPart);
                        }
                        //删除当前的闭合环
                        loops.RemoveAt(i);
                        // Stepping i back re-checks the loop that shifted into this slot. The new
                        // pieces were appended at the end, so they are scanned in turn, and a loop
                        // keeps being split until no edge repeats.
                        i--;

                        break;
                    }
                }
            }

            //分割后重新计算拓扑关系
            List<MapEdge> allEdge = new List<MapEdge>();
            foreach (List<MapEdge> loop in loops)
            {
                splitLoops.Add(loop);
                allEdge.AddRange(loop);
            }

            List<MapNode> allNode = new List<MapNode>();
            // The graph is rebuilt from the split loops alone; the corner adjustment below changes
            // the points held by those edge objects, which are the same objects listed in
            // splitLoops.
            ConvertNodes(allEdge, ref allNode);
            TrimEdgesAtCorners(ref allNode);
        }


        /// <summary>
        /// For each node with at least two edges, checks each pair of neighbouring edges in sorted
        /// order, the last paired with the first. It trims the pair to their intersection unless
        /// they meet at a straight angle; three edges give the pairs (0, 1), (1, 2) and (2, 0).
        /// </summary>
        private void TrimEdgesAtCorners(ref List<MapNode> allNode)
        {
            foreach (MapNode node in allNode)
            {
                int edgeNumber = node.EdgeList.Count;
                if (edgeNumber == 1) { continue; }

                //首先按照逆时针排序
                node.AnticlockwiseSortElements();
                List<MapEdge> edges = node.EdgeList;
                for (int i = 0; i < edgeNumber; i++)
                {
                    int previousIndex = i;
                    int currentIndex = i + 1;
                    if (i == edgeNumber - 1)
                    {
                        currentIndex = 0;
                    }

                    MapEdge edge1 = edges[previousIndex];
                    MapEdge edge2 = edges[currentIndex];
                    double angle1 = 0.0;
                    double angle2 = 0.0;
                    edge1.GetAngle(node.Position, ref angle1);
                    edge2.GetAngle(node.Position, ref angle2);

                    double angleGap = Geometry.BetweenTheAngles(angle1, angle2, true);
                    // An angle gap of π means the two edges continue in a straight line, so their
                    // shared point is left as it is.
                    if (!Geometry.IsEqual(angleGap, Math.PI))
                    {
                        ModifyPointOnEdge(node.Position, ref edge1, ref edge2);
                    }
                }
            }
        }

        /// <summary>
        /// Builds a Revit curve for each edge between the points that its direction-aware accessors
        /// give relative to point, and intersects the two curves near point. It then moves both
        /// edges' ends at point to the intersection, edge1 on its negative side and edge2 on its
        /// positive side; with no intersection, nothing changes.
        /// </summary>
        private void ModifyPointOnEdge(XYZ point, ref MapEdge edge1, ref MapEdge edge2)
        {
            Curve curve1 = null;

            XYZ edge1LeftPoint = edge1.CurNegativeStartPoint(point);
            XYZ edge1RightPoint = edge1.CurNegativeEndPoint(point);
            if (edge1.IsArcEdge)
            {
                XYZ arcCenter = edge1.Center;
                XYZ arcMidPoint = Geometry.CalculatMidPoint(edge1LeftPoint, edge1RightPoint, arcCenter, XYZ.BasisZ);
                curve1 = RevitDocumentExtension.CreatHYArc(m_commandData.Application.ActiveUIDocument.Document, edge1LeftPoint, edge1RightPoint, arcMidPoint);
            }
            else
            {
                curve1 = edge1LeftPoint.HYGetBound(edge1RightPoint);
            }

            Curve curve2 = null;
            XYZ edge2LeftPoint = edge2.CurPositiveStartPoint(point);
            XYZ edge2RightPoint = edge2.CurPositiveEndPoint(point);
            if (edge2.IsArcEdge)
            {
                XYZ arcCenter = edge2.Center;
                XYZ arcMidPoint = Geometry.CalculatMidPoint(edge2LeftPoint, edge2RightPoint, arcCenter, XYZ.BasisZ);
                curve2 = RevitDocumentExtension.CreatHYArc(m_commandData.Application.ActiveUIDocument.Document, edge2LeftPoint, edge2RightPoint, arcMidPoint);
            }
            else
            {
                curve2 = edge2LeftPoint.HYGetBound(edge2RightPoint);
            }
            XYZ intersectPoint = Geometry.IntersectWithTwoCurves(curve1, curve2, point, true, true, m_commandData.Application.Application);
            if (intersectPoint == null) { return; }

            edge1.SetCurNegativeStartPoint(point, intersectPoint);
            edge2.SetCurPositiveStartPoint(point, intersectPoint);
        }

        /// <summary>
        /// 扫描找出单位闭合区域
        /// </summary>
        /// <param name="topNodes"></param>
        /// <param name="trueEdges"></param>
        /// <returns></returns>
        private bool ScanCloseArea(List<MapNode> topNodes, ref List<List<MapEdge>> trueEdges)
        {
            int curStatus = -1;
            int failureCount = 0;
            int scanStepIndex = 0;
            int maxStepIndex = topNodes.Count * 4;
            bool isBeginning = true;

            List<XYZ> pointList = new List<XYZ>();
            List<double> bulgeList = new List<double>();
            List<MapEdge> edgeList = new List<MapEdge>();

            MapNode curNode = null;
            MapNode preNode = null;
            // The scan also stops once fewer than two nodes remain, since RemoveEdgeNode shrinks
            // topNodes after each loop.
            while (topNodes.Count > 1 && (failureCount < 2 && scanStepIndex < maxStepIndex))
            {
                //如果上一步的状态是检查闭合组成功或者是设定的起点，那么重新找起点
                if (curStatus == -1 || curStatus == 1)
                {
                    // Fresh lists are made instead of clearing the old ones, because a finished
                    // edgeList is stored in trueEdges by reference.
                    pointList = new List<XYZ>();
                    bulgeList = new List<double>();
                    edgeList = new List<MapEdge>();

                    MapNode node = GetInitialNode(topNodes);
                    if (node == null)
                    {
                        return false;
                    }
                    curNode = node;
                    pointList.Add(curNode.Position);
                    scanStepIndex++;

                    preNode = null;
                    isBeginning = true;
                }

                //查找邻接点
                MapEdge connectEdge = null;
                MapNode nextNode = FindNextNode(isBeginning, preNode, curNode, topNodes, out connectEdge);
                if (nextNode != null)
                {
                    // 这里算一下下两个点之间对应的棱线的凸度
                    double prebulge = connectEdge.CurBulge(curNode.Position);
                    bulgeList.Add(prebulge);
                    edgeList.Add(connectEdge);

                    //更新数据
                    preNode = curNode;
                    isBeginning = false;
                    curNode = nextNode;
                    pointList.Add(curNode.Position);
                    scanStepIndex++;

                    // Once the walk is back at its first point, the loop is stored and the nodes
                    // it covers are pruned, so the next start comes from what remains.
                    if (IsCheckCloseArea(pointList))
                    {
                        // 这里算一下下下两个点之间对应的棱线的凸度
                        double currbulge = connectEdge.CurBulge(curNode.Position);
                        bulgeList.Add(currbulge);
                        if (pointList.Count > 1)
                        {
                            trueEdges.Add(edgeList);
                        }

                        RemoveEdgeNode(ref topNodes, pointList, bulgeList);
                        curStatus = 1;
                    }
                    else
                    {
                        curStatus = 0;
                    }

                    // Any successful step clears the failure count, so only two failures in a row
                    // stop the scan.
                    failureCount = 0;

                }
                else
                {
                    //失败
                    preNode = null;
                    isBeginning = true;
                    failureCount++;

                    //这个判断用于存储起点前失败的情况，这种情况一般都是第二个不能形成闭合区域，那么就从第一个作为照搬起点的点，进行不同的起始点作为下一个点的判断，有可能能组成新的闭合区域，这种方式可以解决部分这样的问题，但是不能完全覆盖,会形成新的问题，保留边棱线之前的多段线，其实都是不满足条件的
                    if (failureCount == 2)
                    {
                        if (pointList.Count > 1)
                        {
                            trueEdges.Add(edgeList);
                        }
                    }
                }
            }
            return true;
        }



        //查找初始点，判断的诶经确定是否是形成闭合区域的起点
        private MapNode GetInitialNode(List<MapNode> nodes)
        {
            XYZ lowest = nodes[0].Position;
            MapNode foundNode = null;
            foreach (MapNode node in nodes)
            {
                XYZ curPoint = node.Position;
                if (curPoint.IsAlmostEqualTo(lowest, 0.0001))
                {
                    foundNode = node;
                    continue;
                }
                if (ComparePointFirst(curPoint, lowest))
                {
                    lowest = curPoint;
                    foundNode = node;
                }

            }
            return foundNode;
        }

        /// <summary>
        /// 前面的点是否靠前
        /// </summary>
        /// <param name="previous"></param>
        /// <param name="next"></param>
        /// <returns></returns>
        private bool ComparePointFirst(XYZ previous, XYZ next)
        {
            if (previous.Y.IsEqual(next.Y))
            {
                if (previous.X.LessThan(next.X))
                {
                    return true;
                }
            }
            else if (previous.Y.LessThan(next.Y))
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// At a start, sorts the node's edges with AngleComparer and skips leading edges with
        /// winding -1 and an angle in (π, 3π/2], keeping the last edge if all are skipped. When
        /// continuing, it takes the edge after the one that leads back to preNode, wrapping to the
        /// first. The chosen edge is marked with the walking direction; its far-end node is
        /// returned, or null if that node is not in nodes.
        /// </summary>
        private MapNode FindNextNode(bool isBeginning, MapNode preNode, MapNode curNode, List<MapNode> nodes, out MapEdge findEdge)
        {
            //按照从开始向下顺序执行排序
            findEdge = null;
            MapNode foundNode = null;
            if (isBeginning)
            {
                //按照从之前的点到当前的点按照沟通从左到右的顺序排序，然后找到第一个满足条件
                //满足的条件得是包含当前节点，而且对应的棱线是第一个是正向 也就是上一个点是起点，包含连接关系的，在这里也就是下一个点是拓扑结构点
                List<MapEdge> edges = curNode.EdgeList;
                double angle = 3.1416926535897933;
                //排序异常 原因在于从获取的顺序下的初始顺序不对  圆弧是的改变对应的逆时针的点会存在问题，
                edges.Sort(new AngleComparer(curNode.Position, angle));
                int leftScanIndex = 0;
                int badEdgeNumber = 0;
                for (; leftScanIndex < edges.Count; leftScanIndex++)
                {
                    MapEdge edge = edges[leftScanIndex];
                    int winding = 0;
                    edge.GetWinding(curNode.Position, ref winding);
                    if (winding != -1) { break; }

                    double edgeAngle = 0;
                    edge.GetAngle(curNode.Position, ref edgeAngle);
                    // Counting stops at the first edge whose angle falls outside (π, 3π/2].
                    if (!edgeAngle.GreaterThan(Math.PI) || !edgeAngle.Lessthan_Or_Equal(3.0 * Math.PI / 2))
                    {
                        break;
                    }
                    badEdgeNumber++;
                }

                int trueScanIndex = 0;
                // Example: with three edges and two skipped, the index is 2; with all three
                // skipped, it drops back to 2, the last edge.
                if (badEdgeNumber > 0)
                {
                    trueScanIndex += badEdgeNumber;
                    if (badEdgeNumber == edges.Count)
                    {
                        trueScanIndex--;
                    }
                }
                findEdge = edges[trueScanIndex];
                // Records which way the edge is walked from this node. ConvertMapEdgeToCurve reads
                // this flag, and a later traversal of the same edge overwrites it.
                findEdge.SetIsPositiveDirection(curNode.Position);

                XYZ foundPoint = findEdge.CurEndPoint(curNode.Position);
                foundNode = FindNodeWithPoint(nodes, foundPoint);
            }
            else
            {
                // Gives -1 when no edge of curNode leads back to preNode, and the step then fails.
                int edgeIndex = curNode.FindLinkEdgeWithOtherNode(preNode.Position);
                if (edgeIndex != -1)
                {
                    edgeIndex++;
                    if (edgeIndex == curNode.EdgeList.Count)
                    {
                        edgeIndex = 0;
                    }
                    findEdge = curNode.EdgeList[edgeIndex];
                    findEdge.SetIsPositiveDirection(curNode.Position);
                    XYZ foundPoint = findEdge.CurEndPoint(curNode.Position);
                    foundNode = FindNodeWithPoint(nodes, foundPoint);
                }
            }
            return foundNode;
        }


        //根据坐标找对应的拓扑顶点
        private MapNode FindNodeWithPoint(List<MapNode> nodes, XYZ point)
        {
            foreach (MapNode node in nodes)
            {
                if (point.IsAlmostEqualTo(node.Position, 0.0001))
                {
                    return node;
                }
            }
            return null;
        }

        //检查当前连接的点是否形成闭合区域
        //中断条件1 最后一个点和第一个点重合，形成闭合区域
        /// <summary>
        /// 检查当前连接的点是否形成闭合区域
        /// </summary>
        /// <param name="curPoly"></param>
        /// <returns></returns>
        private bool IsCheckCloseArea(List<XYZ> curPoly)
        {
            if (curPoly.Count < 2)
            {
                return false;
            }
            XYZ first = curPoly[0];
            XYZ last = curPoly[curPoly.Count - 1];
            if (first.IsAlmostEqualTo(last, 0.0001))
            {
                return true;
            }
            return false;
        }


        //将已经找到的组成闭合区域的顶点和棱线以及凸度移除，
        private void RemoveEdgeNode(ref List<MapNode> topNodes, List<XYZ> pointList, List<double> bulgeList)
        {
            List<List<XYZ>> cleanPolys = new List<List<XYZ>>();
            List<List<double>> bulges = new List<List<double>>();

            List<EdgeInfo> simpleCurves = new List<EdgeInfo>();

            Geometry.ConvertToSimpleClosedPolylineAndSimpleCurve(pointList, bulgeList,
                ref cleanPolys, ref bulges, ref simpleCurves);

            List<List<XYZ>> fittingPolys = new List<List<XYZ>>();
            for (int i = 0; i < cleanPolys.Count; i++)
            {
                List<XYZ> fittingPoints = new List<XYZ>();
                // Each clean polyline and its bulges become a point polygon, using 200 mm
                // converted to feet; polylines that the helper fails on are left out of the inside
                // test.
                if (Geometry.GetFittingPolyline(cleanPolys[i], bulges[i], ref fittingPoints, Assist.AssistFunc.mmToFeet(200)))
                {
                    fittingPolys.Add(fittingPoints);
                }
            }


            //存储已经找到的顶点
            List<int> removeVertexs = new List<int>();
            List<UV> removedPoints = new List<UV>();
            for (int i = 0; i < topNodes.Count; i++)
            {
                XYZ testNodePoint = topNodes[i].Position;
                bool inside = false;
                //判断connectedge距离testNodePoint的最小距离，如果大于某个值，那么直接进入下一循坏，如果小于某个值说明可能在上面，需要比较
                for (int j = 0; j < simpleCurves.Count; j++)
                {

                    EdgeInfo curEdge = simpleCurves[j];
                    //如果是个点，那么重点进行判断，而不能靠起点和终点
                    if (curEdge.StartPoint.IsAlmostEqualTo(curEdge.EndPoint, 0.0001))
                    {
                        continue;
                    }

                    if (curEdge.IsArc)
                    {
                        //圆心计算
                        XYZ center = null;
                        Geometry.GetCenterWithBulge(curEdge.StartPoint, curEdge.EndPoint, curEdge.Bulge, ref center);
                        //圆弧上的点是否
                        if (Geometry.Is_Point_OnSegment(curEdge.StartPoint, curEdge.EndPoint, center, XYZ.BasisZ, testNodePoint, 1e-09))
                        {
                            removeVertexs.Add(i);
                            removedPoints.Add(new UV(testNodePoint.X, testNodePoint.Y));
                            inside = true;
                            break;
                        }
                    }
                    else if (Geometry.Is_Point_OnSegment(curEdge.StartPoint, curEdge.EndPoint, testNodePoint, 1e-09))
                    {
                        removeVertexs.Add(i);
                        removedPoints.Add(new UV(testNodePoint.X, testNodePoint.Y));
                        inside = true;
                        break;
                    }
                }
                if (!inside)
                {
                    for (int m = 0; m < fittingPolys.Count; m++)
                    {
                        if (Geometry.PointInPloygon(fittingPolys[m], testNodePoint, 0.0001, 0.0001) != -1)
                        {
                            removeVertexs.Add(i);
                            removedPoints.Add(new UV(testNodePoint.X, testNodePoint.Y));
                            break;
                        }
                    }

                }

            }

            List<int> removeIndexs = new List<int>();
            for (int i = 0; i < removedPoints.Count; i++)
            {
                int topNodeIndex = removeVertexs[i];
                MapNode node = topNodes[topNodeIndex];
                List<MapEdge> edgeList = node.EdgeList;
                XYZ curPoint = node.Position;
                //移除掉位于闭合区域内的顶点对应的拓扑棱线
                for (int j = 0; j < edgeList.Count;)
                {
                    XYZ searchEndPoint = edgeList[j].CurEndPoint(curPoint);
                    UV searchUVPoint = new UV(searchEndPoint.X, searchEndPoint.Y);
                    int index = removedPoints.FindIndex(m => { return m.IsAlmostEqualTo(searchUVPoint, 0.0001); });
                    if (index == -1)
                    {
                        j++;
                    }
                    else
                    {
                        MapNode nextNode = FindNodeWithPoint(topNodes, searchEndPoint);
                        if (nextNode == null)
                        {
                            j++;
                        }
                        else
                        {
                            edgeList.RemoveAt(j);
                            // The matching edge is removed from the far node too, so both ends of
                            // the link agree; that node may itself be processed later in this
                            // loop.
                            index = nextNode.FindLinkEdgeWithOtherNode(curPoint);
                            if (index != -1)
                            {
                                nextNode.RemoveEdge(index);
                            }

                        }
                    }
                }
                if (edgeList.Count == 0)
                {
                    removeIndexs.Add(topNodeIndex);
                }
                else
                {
                    node.AnticlockwiseSortElements();
                }
            }

            // removeIndexs is in ascending order, so removing from the back keeps the earlier
            // indexes valid.
            for (int i = removeIndexs.Count - 1; i >= 0; i--)
            {
                topNodes.RemoveAt(removeIndexs[i]);
            }
        }

        /// <summary>
        /// Builds one list of Revit curves per loop, in edge order. A positively walked edge runs
        /// from its positive end to its positive start with arc normal -Z; any other edge runs from
        /// its negative start to its negative end with +Z.
        /// </summary>
        private void ConvertMapEdgeToCurve(List<List<MapEdge>> input, ref List<List<Curve>> output)
        {
            foreach (List<MapEdge> edges in input)
            {
                List<Curve> curves = new List<Curve>();

                foreach (MapEdge edge in edges)
                {
                    XYZ startPoint = null;
                    XYZ endPoint = null;
                    XYZ arcNormal = XYZ.BasisZ;
                    if (edge.IsPositiveDirection)
                    {
                        startPoint = edge.PositiveEndPoint;
                        endPoint = edge.PositiveStartPoint;
                        arcNormal = -arcNormal;
                    }
                    else
                    {
                        startPoint = edge.NegativeStartPoint;
                        endPoint = edge.NegativeEndPoint;
                    }

                    Curve curve = null;
                    if (edge.IsArcEdge)
                    {
                        XYZ center = edge.Center;
                        XYZ midPoint = Geometry.CalculatMidPoint(startPoint, endPoint, center, arcNormal);
                        curve = RevitDocumentExtension.CreatHYArc(m_commandData.Application.ActiveUIDocument.Document, startPoint, endPoint, midPoint);
                    }
                    else
                    {
                        curve = startPoint.HYGetBound(endPoint);
                    }

                    curves.Add(curve);
                }
                output.Add(curves);
            }
        }

        /// <summary>
        /// Appends every input curve whose index is not the id of any loop edge. Example: five
        /// inputs whose loop edges come from indexes 0, 1 and 2 add inputs 3 and 4. Inputs that
        /// were neither lines nor arcs are always added, since no edge carries their index.
        /// </summary>
        private void GetInteriorCurves(List<List<MapEdge>> curveLoops, List<Curve> curveList, ref List<Curve> interiorCurves)
        {
            //获取闭合环中所有棱线的编号
            List<ElementId> elementIds = new List<ElementId>();
            foreach (List<MapEdge> loop in curveLoops)
            {
                foreach (MapEdge edge in loop)
                {
                    elementIds.Add(edge.ComponentId);
                }
            }
            //找到所有没有与闭合边界相交的线
            for (int i = 0; i < curveList.Count; i++)
            {
                if (elementIds.FindIndex(m => { return m.IntegerValue == i; }) < 0)
                {
                    interiorCurves.Add(curveList[i]);
                }
            }
        }
    }
}
