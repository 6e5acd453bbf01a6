/*
 * Asset of named course groups, each an ordered list of course codes, copied into MainData.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 課程群組資料檔，DemoRegister 登入時複製到 MainData.data_groups。
/// 群組代號例如 "p2103"(p+科目+版本+學期)、"A33a"、"A44b"。
/// </summary>
public class BuildData_CourseGroup : ScriptableObject
{
    [Serializable]
    public class CourseGroup
    {
        public string ID;                                   //群組代號
        /// <summary>
        /// MainData.GetCourseGroup hands out this list itself, so edits made there change it.
        /// </summary>
        public List<string> courses = new List<string>();   //依順序的課程代號
    }

    public List<CourseGroup> data_groups = new List<CourseGroup>();
}
