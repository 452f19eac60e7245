/*
 * Contract for forcing landscape, portrait, the previous orientation, an unspecified one or a
 * given one, plus a lock flag.
 */
using System;

namespace Math.Shared.Interface
{
    public interface IScreenOrientationManager
    {
        //锁屏后不允许横竖屏切换
        bool LockScreenOrientation { set; get; }

        void ForceLandscape();
        void ForcePortrait();
        void ForcePreScreenOrientation();
        void ForceUnknownOrientation();
        void ForceOrientation(System.Object ori);
    }
}
