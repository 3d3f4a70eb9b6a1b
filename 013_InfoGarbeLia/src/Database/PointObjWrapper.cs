/*
 * A point held as double-precision x and y coordinates.
 */
namespace Info.GarbeLia.Database
{
    public class PointObjWrapper : CCommonWrapper
    {
        public double x;
        public double y;
    }
}
