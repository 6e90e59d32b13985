// Project class (was missing): the axes a CommonFunction.TweenScale call scales.
namespace ValbeTia.Utils
{
    public enum Axis
    {
        X,
        Y,
        Z,
        XY,
        XYZ
    }
}
