/*
 * A graph node holds a position and the list of edges meeting there, ordered by AngleComparer from
 * reference angle 0. RemoveEdge re-sorts after removing but AddEdge does not, so callers that add
 * edges need AnticlockwiseSortElements before relying on the order. FindLinkEdgeWithOtherNode
 * scans that list for an edge whose far end, seen from this node, reaches a given point.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;

#region Node节点结构
namespace WallCreateAndEdit.WallModule.SearchExternalLoop
{
    /// <summary>
    /// 拓扑图节点
    /// </summary>
    public class MapNode
    {
        public XYZ Position => position;//节点位置
        private XYZ position;
        public List<MapEdge> EdgeList => edges;//节点的边

        private List<MapEdge> edges = new List<MapEdge>();
        /// <summary>
        /// The copy shares rhs's edge list object, so edges added to or removed from either node
        /// show up in both.
        /// </summary>
        public MapNode(MapNode rhs)//拷贝构造函数
        {
            position = rhs.position;
            edges = rhs.edges;
        }
        /// <summary>
        /// The given list is kept, not copied, and its edges stay in their given order until a sort
        /// is called.
        /// </summary>
        public MapNode(XYZ ptPosition, List<MapEdge> edgeList)
        {
            position = ptPosition;
            edges = edgeList;
        }
        #region 功能函数
        /// <summary>
        /// 为节点添加边
        /// </summary>
        /// <param name="edge"></param>
        public void AddEdge(MapEdge edge)
        {
            edges.Add(edge);
        }
        /// <summary>
        /// 为节点移除边
        /// </summary>
        /// <param name="index"></param>
        public void RemoveEdge(int index)
        {
            // An out-of-range index is ignored and the list is not re-sorted.
            if (index >= 0 && index < edges.Count)
            {
                edges.RemoveAt(index);
                AnticlockwiseSortElements();
            }
        }
        /// <summary>
        /// 顺时针排序
        /// </summary>
        public void AnticlockwiseSortElements()
        {
            edges.Sort(new AngleComparer(position, 0));
        }
        /// <summary>
        /// 获取与当前节点有直线连接的边，返回边的索引
        /// </summary>
        public int FindLinkEdgeWithOtherNode(XYZ ptOtherNode)
        {
            //查找是否与另一个点存在重合的边
            List<int> indexList = new List<int>();//因墙的一前一后的位置问题，返回多个索引
            // Edges whose end the node cannot tell apart return null from CurEndPoint and are
            // skipped.
            for (int i=0;i<edges.Count;i++)
            {
                XYZ ptCurEnd = edges[i].CurEndPoint(position);//获取以节点为起点的边的末端点
                if (ptCurEnd != null && ptOtherNode.IsAlmostEqualTo(ptCurEnd, 0.0001))//如果末端点与弦上点重合，则视为这个两个点能用直线相连
                {
                    indexList.Add(i);
                }
            }
            if(indexList.Count < 1)//没有
            {
                return -1;
            }
            // Several edges can end at the same point; the last match in the current list order
            // wins, and -1 means no edge matched.
            return indexList[indexList.Count-1];//返回列表尾部的边索引
        }
        #endregion
    }
}
#endregion
