/*
 * One graffiti stroke: its start point, its end point and an array of points.
 */
namespace Info.GarbeLia.Database
{
    public class GraffitiLineWrapper : CCommonWrapper
    {
        public PointObjWrapper startPoint;
        public PointObjWrapper endPoint;
        public PointObjWrapper[] pointArray;
    }
}
