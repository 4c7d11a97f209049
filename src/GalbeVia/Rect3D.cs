/*
 * An axis-aligned box given by a low corner (x, y, z) and sizes (xh, yh, zh). WinRectCheck treats
 * each axis as the half-open range from x to x + xh.
 */
namespace GalbeVia {

    public struct Rect3D {
        public int x;
        public int xh;
        public int y;
        public int yh;
        public int z;
        public int zh;

        public Rect3D(int _x, int _xh, int _y, int _yh, int _z, int _zh) {
            x = _x;
            xh = _xh;
            y = _y;
            yh = _yh;
            z = _z;
            zh = _zh;
        }
    }
}
