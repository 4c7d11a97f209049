/*
 * A dense 3D grid of TCube cells indexed Map[z][y][x], with bounds checking and a helper that
 * resolves the cell a move command leads to. The constructor fills a grid 30 wide in x, 30 in y
 * and 20 in z with rlfNone cubes, each storing its own (x, y, z).
 */
using System.Collections.Generic;

namespace GalbeVia {
    public class TMap {
        public List<List<List<TCube>>> Map;
        public int maxX;
        public int maxY;
        public int maxZ;

        public TMap() {
            maxX = 30;
            maxY = 30;
            maxZ = 20;
            Map = new List<List<List<TCube>>>();
            // Первый список определяет второй список: кол-во элементов maxZ
            // Второй список определяет третий список: кол-во элементов maxY
            // Третий список содержит клетки: кол-во элементов maxX
            //Map[z][y][x] - в этом формате оформление массива, потому как в ТМаре происходит 
            //глобальное изменение системы координат

            for (int i = 0; i < maxZ; i++) {
                Map.Add(new List<List<TCube>>());

                for (int j = 0; j < maxY; j++) {
                    Map[i].Add(new List<TCube>());
                    for (int k = 0; k < maxX; k++) {
                        // The position is built as (k, j, i), so the cube at Map[z][y][x] stores
                        // x, y, z in that order.
                        Map[i][j].Add(new TCube(new Position(k, j, i), Reliefs.rlfNone));
                    }
                }
            }
        }

        /// <summary>
        /// Each axis is valid from 0 up to, but excluding, its max. For example, x = 30 fails when
        /// maxX is 30.
        /// </summary>
        public bool CheckOut(Position CurPosition) {    // Находится ли наша позиция в массиве
            bool _CheckResult = true;
            if (CurPosition.x < 0 || CurPosition.x >= maxX ||
                CurPosition.y < 0 || CurPosition.y >= maxY ||
                CurPosition.z < 0 || CurPosition.z >= maxZ) _CheckResult = false;
            return _CheckResult;
        }

        /// <summary>
        /// No bounds check, so callers must pass CheckOut first.
        /// </summary>
        public TCube ToPositionCube(Position CurPosition) {
            return Map[CurPosition.z][CurPosition.y][CurPosition.x];
        }

        /// <summary>
        /// A non-move command leaves CurPos at the player's own position and returns that cube with
        /// true. An off-map target returns false with a fresh TCube whose object list is null.
        /// </summary>
        public bool GoPosition(Position CurPlayer, Commands CurCommand, out TCube CurCube) { //Задаем позицию, грансь проверки массива
            bool result = false;
            Position CurPos = CurPlayer;
            CurCube = new TCube();
            switch (CurCommand) {
                case Commands.cmdMoveForward: CurPos = CurPlayer.Forward(); break;
                case Commands.cmdMoveLeft: CurPos = CurPlayer.Left(); break;
                case Commands.cmdMoveRight: CurPos = CurPlayer.Right(); break;
                case Commands.cmdMoveBackward: CurPos = CurPlayer.Backward(); break;
                case Commands.cmdMoveTop: CurPos = CurPlayer.Top(); break;
                case Commands.cmdMoveBottom: CurPos = CurPlayer.Bottom(); break;
            }
            if (CheckOut(CurPos)) {
                CurCube = ToPositionCube(CurPos);
                result = true;
            }
            return result;
        }
    }
}
