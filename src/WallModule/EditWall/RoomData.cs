using Autodesk.Revit.DB;
using HYArchMethodLibrary.Utils;
using System.Collections.Generic;

namespace WallCreateAndEdit.WallModule.EditWall
{
	/// <summary>
	/// Holds the wall-backed edges of one room boundary loop, each paired with the id of its wall.
	/// </summary>
	public class RoomData
	{
		/// <summary>
		/// 构成房间的不规则边界的成员实体
		/// </summary>
		public class BoundingSegment
		{
			/// <summary>
			/// 筛选出来的边界拓扑环的某一边对象
			/// </summary>
			private HYArchMethodLibrary.Utils.EdgeInfo edgeCurve;
			/// <summary>
			/// 对应的墙图元的ID
			/// </summary>
			private ElementId wallElementId;
			/// <summary>
			/// 构成房间的边
			/// </summary>
			public HYArchMethodLibrary.Utils.EdgeInfo Curve
			{
				get { return edgeCurve; }
			}
			/// <summary>
			/// 对应的墙图元ID
			/// </summary>
			public ElementId WallId
			{
				get { return wallElementId; }
			}
			/// <summary>
			/// 拷贝构造函数
			/// </summary>
			/// <param name="rhs"></param>
			public BoundingSegment(BoundingSegment rhs)
			{
				// Shares the same EdgeInfo and ElementId objects as the source.
				edgeCurve = rhs.edgeCurve;
				wallElementId = rhs.wallElementId;
			}
			/// <summary>
			/// 构造函数
			/// </summary>
			/// <param name="curve">构成房间的边</param>
			/// <param name="wallId">对应的墙图元的ID</param>
			public BoundingSegment(HYArchMethodLibrary.Utils.EdgeInfo curve, ElementId wallId)
			{
				edgeCurve = curve;
				wallElementId = wallId;
			}
		}

		/// <summary>
		/// 成员房间的数据对象
		/// </summary>
		private List<RoomData.BoundingSegment> wallSegments;
		/// <summary>
		/// 获取房屋的成员对象
		/// </summary>
		public List<RoomData.BoundingSegment> WallSegmentList
		{
			get { return wallSegments; }
		}
		/// <summary>
		/// 拷贝构造函数
		/// </summary>
		/// <param name="rhs"></param>
		public RoomData(RoomData rhs)
		{
			// A new list is made so that adding or removing segments does not change the source
			// room's list. The segment objects themselves stay shared.
			wallSegments = new List<RoomData.BoundingSegment>();
			wallSegments.Clear();
			wallSegments.AddRange(rhs.WallSegmentList);
		}
		/// <summary>
		/// 构造函数，给出墙边界对象
		/// </summary>
		/// <param name="wallSegmentList"></param>
		public RoomData(List<RoomData.BoundingSegment> wallSegmentList)
		{
			// The caller's list is copied, so later changes to it do not reach this room. A null
			// list makes AddRange throw.
			wallSegments = new List<RoomData.BoundingSegment>();
			wallSegments.Clear();
			wallSegments.AddRange(wallSegmentList);
		}
	}
}
