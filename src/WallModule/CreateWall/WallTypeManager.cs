/*
 * Produces a basic wall type whose layers match the settings held in a UseData: an optional
 * insulation layer on either side of a structure layer, with widths given as millimetre strings.
 * CreateNewWallType first builds a type name from those settings with GetProTypeName and searches
 * the document's wall types for it, reusing a match whose insulation materials agree. Otherwise,
 * inside one transaction, it either rewrites the same-named type or duplicates a candidate from
 * the list given to the constructor, finding the structure material by name through
 * GetFillMaterialId. SetUseData must be called before CreateNewWallType.
 */
using System;
using System.Collections.Generic;

using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using HYArchMethodLibrary.Utils;

namespace WallCreateAndEdit.WallModule.CreateWall
{
    public class WallTypeManager
    {
        //数据源
        public UseData m_useData;

        private ExternalCommandData m_commandData;
        private Document m_doc;
        /// <summary>
        /// Candidate types to copy from. They are tried in list order, and the first Basic type
        /// with a valid compound structure is duplicated.
        /// </summary>
        private List<WallType> m_wallTypeList;

        public WallTypeManager(Document inputDoc, List<WallType> lstInputWallTypes, ExternalCommandData commandData)
        {
            m_wallTypeList = new List<WallType>();
            m_commandData = commandData;
            m_doc = inputDoc;
            m_wallTypeList = lstInputWallTypes;
        }
        public void SetUseData(UseData inputData)
        {
            m_useData = inputData;
        }
        /// <summary>
        /// Returns an existing or newly prepared type, or null when anything inside the try throws.
        /// One example is a width string that double.Parse rejects. In that case the transaction is
        /// rolled back, so no half-built type or duplicated material remains.
        /// </summary>
        public WallType CreateNewWallType()
        {
            WallType retWallType = null;
            List<WallType> lstAllWallType = GetAllWallTypeFromDoc();
            string strProTypeName = GetProTypeName();
            foreach (WallType tmpWallType in lstAllWallType)
            {
                if (tmpWallType.Name == strProTypeName)
                {
                    // IsInsulationMismatched returns true on a mismatch, so a same-named type whose
                    // insulation differs is kept and rewritten below, while a matching one is
                    // returned unchanged with no transaction opened.
                    if (IsInsulationMismatched(tmpWallType))
                        retWallType = tmpWallType;
                    else
                        return tmpWallType;
                    break;
                }
            }

            IDictionary<int, CompoundStructureError> dicLayerErrors = null;
            IDictionary<int, int> dicMergeLayerMap = null;

            //开始创建族类
            Transaction tr = new Transaction(m_doc, Extra.GetString(8472));
            // Started outside the try, so a failure to start reaches the caller instead of
            // producing a null result.
            tr.Start();
            try
            {
                //创建拷贝的族类
                if (retWallType == null)
                {
                    // If no type in the list qualifies, retWallType stays null. The later call on
                    // it then throws, and the catch turns that into a rollback and a null result.
                    foreach (WallType tmpWallType in m_wallTypeList)
                    {
                        //基本墙
                        if (tmpWallType.Kind != WallKind.Basic)
                            continue;

                        if (tmpWallType.GetCompoundStructure() == null)
                            continue;

                        if (!tmpWallType.GetCompoundStructure().IsValid(m_doc, out dicLayerErrors, out dicMergeLayerMap))
                            continue;

                        retWallType = tmpWallType.Duplicate(strProTypeName) as WallType;
                        break;
                    }
                }

                //调整族类各层宽度数据
                List<CompoundStructureLayer> lstClayer = new List<CompoundStructureLayer>();

                //左侧保温层
                if (m_useData.strLeftKeepWarmWidth != Extra.GetString(1282))
                {
                    // Reached only when the left width differs from the string returned by
                    // Extra.GetString(1282), which marks that side as having no insulation.
                    // GetProTypeName makes the same test, so the name and the layers stay in step.
                    // Layers are added in the order left insulation, structure, right insulation.
                    CompoundStructureLayer clayer0 = new CompoundStructureLayer(Common.MMToFeet(double.Parse(m_useData.strLeftKeepWarmWidth)),
                         MaterialFunctionAssignment.Insulation, m_useData.leftKeepWarmId);
                    lstClayer.Add(clayer0);
                }

                //墙体材料元素
                CompoundStructureLayer clayer1 = new CompoundStructureLayer(Common.MMToFeet(double.Parse(m_useData.strWallWidth)),
                        MaterialFunctionAssignment.Structure, GetFillMaterialId());
                lstClayer.Add(clayer1);

                //右侧保温层
                if (m_useData.strRightKeepWarmWidth != Extra.GetString(1282))
                {
                    CompoundStructureLayer clayer2 = null;
                    clayer2 = new CompoundStructureLayer(Common.MMToFeet(double.Parse(m_useData.strRightKeepWarmWidth)),
                     MaterialFunctionAssignment.Insulation, m_useData.rightKeepWarmId);
                    lstClayer.Add(clayer2);
                }

                CompoundStructure compoundStructure;
                //兼容2015
                if (lstClayer.Count == 1 && 2015 == Convert.ToInt32(m_commandData.Application.Application.VersionNumber))
                {
                    // Taken only when the structure layer is the sole layer and the host
                    // VersionNumber parses to 2015. Every other case copies the type's structure
                    // and replaces its layers. A VersionNumber that is not numeric throws and is
                    // rolled back.
                    compoundStructure = CompoundStructure.CreateSingleLayerCompoundStructure(MaterialFunctionAssignment.Structure,
                        Common.MMToFeet(double.Parse(m_useData.strWallWidth)), GetFillMaterialId());
                }
                else
                {
                    // SetLayers replaces every layer of the copied structure, so none of the
                    // source type's layers survive. The shell counts are then set again below to
                    // fit the new list.
                    compoundStructure = retWallType.GetCompoundStructure();
                    compoundStructure.SetLayers(lstClayer);
                }

                int lengthOfLayers = lstClayer.Count;
                int layerIndex = 0;
                int firstStructure = -1;
                int lastStructureIndex = -1;

                // Finds the first and last Structure layers. The list built above holds exactly
                // one structure layer, so both indices end up at its position: 0 without left
                // insulation, 1 with it.
                for (; layerIndex < lengthOfLayers; ++layerIndex)
                {
                    if (lstClayer[layerIndex].Function == MaterialFunctionAssignment.Structure)
                    {
                        if (firstStructure == -1)
                        {
                            firstStructure = layerIndex;
                        }
                        lastStructureIndex = layerIndex;
                    }
                }
                if (firstStructure == -1)
                {
                    compoundStructure.SetNumberOfShellLayers(ShellLayerType.Exterior, 0);
                    compoundStructure.SetNumberOfShellLayers(ShellLayerType.Interior, 0);
                }
                else if (lengthOfLayers == 2)
                {
                    // Two layers means insulation on one side only. With the wall second, index 1
                    // gives exterior 1 and interior 0; with the wall first, index 0 gives exterior
                    // 0 and interior 1, so the insulation is always the shell.
                    if (lstClayer[1].Function == MaterialFunctionAssignment.Structure)
                    {
                        compoundStructure.SetNumberOfShellLayers(ShellLayerType.Interior, firstStructure - 1);
                        compoundStructure.SetNumberOfShellLayers(ShellLayerType.Exterior, lstClayer.Count - firstStructure);
                    }
                    else
                    {
                        compoundStructure.SetNumberOfShellLayers(ShellLayerType.Interior, lstClayer.Count - firstStructure - 1);
                        compoundStructure.SetNumberOfShellLayers(ShellLayerType.Exterior, firstStructure);
                    }
                }
                else
                {
                    // For one or three layers, the layers before the structure become exterior
                    // shells and those after it become interior shells. Three layers with the
                    // structure at index 1 give 1 and 1; a single layer gives 0 and 0.
                    if (firstStructure == lastStructureIndex)
                    {
                        compoundStructure.SetNumberOfShellLayers(ShellLayerType.Exterior, firstStructure);
                        compoundStructure.SetNumberOfShellLayers(ShellLayerType.Interior, lstClayer.Count - firstStructure - 1);
                    }
                }

                // A same-named type found earlier is modified in place here, so existing walls of
                // that type take the new structure as well.
                retWallType.SetCompoundStructure(compoundStructure);
                tr.Commit();
                return retWallType;
            }
            catch (Exception)
            {
                tr.RollBack();
                return null;
            }
        }

        /// <summary>
        /// 判断族类保温层材料的跟当前选择是否不匹配
        /// </summary>
        /// <param name="wallType"></param>
        private bool IsInsulationMismatched(WallType wallType)
        {
            // Only insulation layers are checked, and only by position: index 0 is compared with
            // the left material, and index 1 or 2 with the right one. For insulation, structure,
            // insulation, indices 0 and 2 are compared; for structure, insulation, only index 1.
            // Widths and the structure material are not compared, and a type with no insulation
            // layer returns false.
            IList<CompoundStructureLayer> cStructLayers = wallType.GetCompoundStructure().GetLayers();
            for (int i = 0; i < cStructLayers.Count; i++)
            {
                if (cStructLayers[i].Function == MaterialFunctionAssignment.Insulation)
                {
                    if (i == 0 && cStructLayers[i].MaterialId != m_useData.leftKeepWarmId)
                    {
                        return true;
                    }

                    if (i == 1 && cStructLayers[i].MaterialId != m_useData.rightKeepWarmId)
                    {
                        return true;
                    }

                    if (i == 2 && cStructLayers[i].MaterialId != m_useData.rightKeepWarmId)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        ///  获取材料ID，获取墙体材料ID
        /// </summary>
        private ElementId GetFillMaterialId()
        {
            // The first material whose Name equals the fill name's Key is used.
            List<Material> lstMaterial = Common.GetAllMaterial(m_doc);
            ElementId materialId = null;
            foreach (Material tmpMaterial in lstMaterial)
            {
                if (m_useData.strMaterial2FillName.Key == tmpMaterial.Name)
                {
                    materialId = tmpMaterial.Id;
                    break;
                }
            }
            if (null == materialId)
            {
                // With no match, the first material from Common.GetAllMaterial is copied under the
                // fill name and its cut pattern is cleared. This edits the document, so it relies
                // on the transaction open in CreateNewWallType. An empty material list throws here
                // and is rolled back there.
                Material newMaterial = lstMaterial[0].Duplicate(m_useData.strMaterial2FillName.Key);
                Assist.RevitVersionFuncs.SetCutPatternId(ref newMaterial, ElementId.InvalidElementId);
                materialId = newMaterial.Id;
            }

            return materialId;
        }        

        /// <summary>
        /// 将用户输入转换为族类名
        /// </summary>
        /// <returns></returns>
        private string GetProTypeName()
        {
            // The name serves as the lookup key in CreateNewWallType, so equal settings reuse the
            // same type. Extra.GetString(1390) surrounds the width group and Extra.GetString(8514)
            // goes between widths. With left 50, wall 200 and right 30, the name is purpose,
            // separator, 50, joiner, 200, joiner, 30, separator, material name.
            string strProTypeName = string.Empty;

            if (m_useData.strLeftKeepWarmWidth != Extra.GetString(1282) && m_useData.strRightKeepWarmWidth != Extra.GetString(1282))
            {
                //左保温+右保温
                strProTypeName = m_useData.strPurpose + Extra.GetString(1390) + m_useData.strLeftKeepWarmWidth + Extra.GetString(8514) + m_useData.strWallWidth + Extra.GetString(8514) + m_useData.strRightKeepWarmWidth + Extra.GetString(1390) + m_useData.strMaterial2FillName.Key;
            }
            else if (m_useData.strLeftKeepWarmWidth != Extra.GetString(1282))
            {
                //左保温+墙体
                strProTypeName = m_useData.strPurpose + Extra.GetString(1390) + m_useData.strLeftKeepWarmWidth + Extra.GetString(8514) + m_useData.strWallWidth + Extra.GetString(1390) + m_useData.strMaterial2FillName.Key;
            }
            else if (m_useData.strRightKeepWarmWidth != Extra.GetString(1282))
            {
                //墙体 + 右保温
                strProTypeName = m_useData.strPurpose + Extra.GetString(1390) + m_useData.strWallWidth + Extra.GetString(8514) + m_useData.strRightKeepWarmWidth + Extra.GetString(1390) + m_useData.strMaterial2FillName.Key;
            }
            else
            {
                // Neither side has insulation, so only the purpose, the wall width and the
                // material name go into the name.
                strProTypeName = m_useData.strPurpose + Extra.GetString(1390) + m_useData.strWallWidth + Extra.GetString(1390) + m_useData.strMaterial2FillName.Key;
            }
            return strProTypeName;
        }

        /// <summary>
        /// 获取文档中所有族类
        /// </summary>
        /// <returns></returns>
        private List<WallType> GetAllWallTypeFromDoc()
        {
            List<WallType> lstAllWallType = new List<WallType>();

            // get wall types
            FilteredElementCollector wallTypeCollector = new FilteredElementCollector(m_doc);
            // OfClass already limits the results to WallType, so the as-cast check only guards the
            // conversion.
            foreach (Element tempElem in wallTypeCollector.OfClass(typeof(WallType)).ToElements())
            {
                WallType wallType = tempElem as WallType;
                if (wallType != null)
                {
                    lstAllWallType.Add(wallType);
                }
            }

            return lstAllWallType;
        }
    }
}
