using Autodesk.Revit.DB;
using WallCreateAndEdit.WallModule.EditWall;

namespace WallCreateAndEdit.WallModule.EditWall
{
	/// <summary>
	/// 计算墙偏移后的附属构件修改的数据
	/// </summary>
	public class ParasiticElementData
	{
		/// <summary>
		/// 附属构件
		/// </summary>
		private Element parasiticElement;
		/// <summary>
		/// 移动的方向
		/// </summary>
		private XYZ offsetDirection;
		/// <summary>
		/// 查询内部构件
		/// </summary>
		public Element TheElement
		{
			get { return parasiticElement; }
		}
		/// <summary>
		/// 查询附属构件的偏移方向
		/// </summary>
		public XYZ Offset
		{
			get { return offsetDirection; }
		}
		/// <summary>
		/// 拷贝构造函数
		/// </summary>
		/// <param name="rhs"></param>
		public ParasiticElementData(ParasiticElementData rhs)
		{
			// Copies references only, so both objects share the same Element and XYZ.
			parasiticElement = rhs.parasiticElement;
			offsetDirection = rhs.offsetDirection;
		}
		/// <summary>
		/// 构造函数,给出墙内部构件和偏移方向
		/// </summary>
		/// <param name="element"></param>
		/// <param name="offset"></param>
		public ParasiticElementData(Element element, XYZ offset)
		{
			// The offset is stored as given.
			parasiticElement = element;
			offsetDirection = offset;
		}
	}
}
