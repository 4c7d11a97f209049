/*
 * An integer grid coordinate used as a map address. Each direction method returns a new
 * neighbouring position one step along an axis without checking bounds; TMap.CheckOut does that.
 */
namespace GalbeVia {

    public struct Position {
        public int x;
        public int y;
        public int z;
        public Position(int _x, int _y, int _z) {
            x = _x;
            y = _y;
            z = _z;
        }
        public Position(Position CurPos) {
            x = CurPos.x;
            y = CurPos.y;
            z = CurPos.z;
        }
        /// <summary>
        /// Forward and Backward move along y, Left and Right along x, and Top and Bottom along z.
        /// For example, (2,5,1).Forward() is (2,4,1).
        /// </summary>
        public Position Forward() {
            return new Position(x, y - 1, z);
        }
        public Position Left() {
            return new Position(x - 1, y, z);
        }
        public Position Backward() {
            return new Position(x, y + 1, z);
        }
        public Position Right() {
            return new Position(x + 1, y, z);
        }
        public Position Top() {
            return new Position(x, y, z + 1);
        }
        public Position Bottom() {
            return new Position(x, y, z - 1);
        }
    }

}
