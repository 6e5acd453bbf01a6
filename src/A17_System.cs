/*
 * Shared static grade, version and page values, each starting at -1.
 */
using UnityEngine;

public static class A17_System //漢字教室的資料傳送系統，讓回到上一頁時回到原先的版本、年級、課程
{
    public static int tempGrade = -1;
    public static int tempType = -1;
    public static int tempPage = -1;
}
