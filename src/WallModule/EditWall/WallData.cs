/*
 * Holds the two face edges and centre line of one wall with its element id, plus two flags
 * recording whether its positive or its negative side has been found. IsOutWall turns the flags
 * into an orientation, GetOrientation turns them into a unit vector across the wall, and Linked
 * tests whether two walls share a centre-line end point.
 */
using Autodesk.Revit.DB;
using HYArchMethodLibrary.Utils;

namespace WallCreateAndEdit.WallModule.EditWall
{
    public class WallData
    {
        /// <summary>
        /// Values combine as bits: OWO_Two_Sided (3) is OWO_Positive (1) together with OWO_Negative
        /// (2).
        /// </summary>
        public enum OutWallOrientations : uint
        {
            OWO_None = 0,
            OWO_Positive = 1,
            OWO_Negative = 2,
            OWO_Two_Sided = 3,
        }

        private EdgeInfo m_positiveLine;
        private EdgeInfo m_negativeLine;
        private EdgeInfo m_centerLine;
        private ElementId m_id;
        private bool m_findedPositive;
        private bool m_findedNegative;

        public EdgeInfo PositiveLine
        {
            get
            {
                return m_positiveLine;
            }
        }

        public EdgeInfo NegativeLine
        {
            get
            {
                return m_negativeLine;
            }
        }

        public EdgeInfo CenterLine
        {
            get
            {
                return m_centerLine;
            }
        }

        public ElementId Id
        {
            get
            {
                return m_id;
            }
        }

        public bool FindedPositive
        {
            get
            {
                return m_findedPositive;
            }
            // The setter ignores false, so once a side is marked found it stays marked for the
            // life of the object.
            set
            {
                if (value)
                {
                    m_findedPositive = value;
                }
            }
        }

        public bool FindedNegative
        {
            get
            {
                return m_findedNegative;
            }
            set
            {
                if (value)
                {
                    m_findedNegative = value;
                }
            }
        }

        /// <summary>
        /// Takes the three edges and the id from rhs but not the found flags, so both flags of the
        /// new object start false.
        /// </summary>
        public WallData(WallData rhs)
        {
            m_positiveLine = rhs.m_positiveLine;
            m_negativeLine = rhs.m_negativeLine;
            m_centerLine = rhs.m_centerLine;
            m_id = rhs.m_id;
        }

        public WallData(EdgeInfo positiveLine, EdgeInfo negativeLine, EdgeInfo centerLine, ElementId id)
        {
            m_positiveLine = positiveLine;
            m_negativeLine = negativeLine;
            m_centerLine = centerLine;
            m_id = id;
        }

        /// <summary>
        /// Returns true only when exactly one side was found, and reports which one; both sides
        /// give OWO_Two_Sided and neither gives OWO_None, each with false.
        /// </summary>
        public bool IsOutWall(ref OutWallOrientations orientations)
        {
            if (m_findedNegative && m_findedPositive)
            {
                orientations = OutWallOrientations.OWO_Two_Sided;
                return false;
            }
            if (m_findedPositive)
            {
                orientations = OutWallOrientations.OWO_Positive;
                return true;
            }
            if (m_findedNegative)
            {
                orientations = OutWallOrientations.OWO_Negative;
                return true;
            }
            orientations = OutWallOrientations.OWO_None;
            return false;
        }

        /// <summary>
        /// True when either end of this centre line matches either end of the other wall's centre
        /// line within XYZ.IsAlmostEqualTo tolerance.
        /// </summary>
        public bool Linked(WallData wallData)
        {
            if (CenterLine.StartPoint.IsAlmostEqualTo(wallData.CenterLine.StartPoint))
            {
                return true;
            }
            if (CenterLine.StartPoint.IsAlmostEqualTo(wallData.CenterLine.EndPoint))
            {
                return true;
            }
            if (CenterLine.EndPoint.IsAlmostEqualTo(wallData.CenterLine.StartPoint))
            {
                return true;
            }
            if (CenterLine.EndPoint.IsAlmostEqualTo(wallData.CenterLine.EndPoint))
            {
                return true;
            }
            return false;
        }

	public bool GetOrientation(bool isOutWall,ref XYZ orientation)
	{
		OutWallOrientations outWallOrientations=OutWallOrientations.OWO_None;
		// With isOutWall set, walls found on both sides or on neither side are rejected before any
		// geometry is read.
		if(isOutWall&&!IsOutWall(ref outWallOrientations))
		{
			return false;
		}
		if(m_positiveLine.IsArc)
		{
			// The bulge sign picks +Z or -Z as the axis, and both edge midpoints are measured
			// about the circle centre derived from the positive edge.
			XYZ arcAxisDir=XYZ.BasisZ;
			if(Geometry.LessThan(m_positiveLine.Bulge,0))
				arcAxisDir =-arcAxisDir;
			XYZ circlaCenter=null;
			Geometry.GetCenterWithBulge(m_positiveLine.StartPoint,m_positiveLine.EndPoint,m_positiveLine.Bulge,ref circlaCenter);
			XYZ posCenter=Geometry.CalculatMidPoint(m_positiveLine.StartPoint,m_positiveLine.EndPoint,circlaCenter,arcAxisDir);
			XYZ negCenter=Geometry.CalculatMidPoint(m_negativeLine.StartPoint,m_negativeLine.EndPoint,circlaCenter,arcAxisDir);
			// The vector runs from the found side toward the other side.
			if(m_findedPositive)
			{
				orientation = (negCenter-posCenter).Normalize ();
			}
			else if(m_findedNegative)
			{
				orientation = (posCenter-negCenter).Normalize ();
			}
		}
		else
		{
			// Straight walls use start points: positive start (0,0,0) and negative start
			// (0,200,0), with the positive side found, give (0,1,0).
			if(m_findedPositive)
			{
				orientation=(m_negativeLine.StartPoint-m_positiveLine.StartPoint).Normalize();
			}
			else if(m_findedNegative)
			{
				orientation=(m_positiveLine.StartPoint-m_negativeLine.StartPoint).Normalize();
			}
		}
		// If neither flag is set, orientation keeps the value passed in and true is still
		// returned.
		return true;
	}
    }
}
