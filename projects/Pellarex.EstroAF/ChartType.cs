/*
 * Lists the chart kinds in groups. The basic 2D kinds come first, then the stacked and
 * full-stacked variants, then step line, the radar and polar kinds, and last the 3D kinds. Each
 * member has an explicit number, and the values run from 0 to 31 with no gaps. So a member's value
 * does not depend on its place in the declaration.
 */
namespace Pellarex.EstroAF
{
    public enum ChartType
    {
        Pie = 0,
        Donut = 1,
        Area = 2,
        SplineArea = 3,
        Bar = 4,
        Column = 5,
        Line = 6,
        Spline = 7,
        StackedArea = 8,
        StackedSplineArea = 9,
        StackedBar = 10,
        StackedColumn = 11,
        StackedLine = 12,
        FullStackedSplineArea = 13,
        FullStackedArea = 14,
        FullStackedBar = 15,
        FullStackedColumn = 16,
        FullStackedLine = 17,
        StepLine = 18,
        RadarArea = 19,
        RadarLine = 20,
        RadarPoint = 21,
        PolarArea = 22,
        PolarLine = 23,
        PolarPoint = 24,
        Pie3D = 25,
        Donut3D = 26,
        Area3D = 27,
        Bar3D = 28,
        Manhattan3D = 29,
        StackedArea3D = 30,
        FullStackedArea3D = 31
    }
}
