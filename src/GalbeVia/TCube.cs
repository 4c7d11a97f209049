/*
 * One map cell, holding its relief, material, direction, its own position and the names of the
 * objects standing on it; objects themselves are looked up by name elsewhere.
 */
using System.Collections.Generic;

namespace GalbeVia {

    public class TCube {
        public Reliefs CurrentRelief;
        // Массив наименований обьектов на данной клетке
        public List<string> MasNamebject;
        public Position CurPosition;
        public Materials CurMaterial;
        public Directions CurDir;

        /// <summary>
        /// Leaves MasNamebject null, so AddObject and DelObject fail on a cube made this way.
        /// TMap.GoPosition returns such a cube when the target is off the map.
        /// </summary>
        public TCube() {
        }

        public TCube(Position CurP, Reliefs CurR, Materials CurM = Materials.matAtomic) {
            CurDir = Directions.dirNull;
            CurPosition = CurP;
            CurrentRelief = CurR;
            CurMaterial = CurM;
            MasNamebject = new List<string>();
        }

        public void AddObject(string NameObject) {
            MasNamebject.Add(NameObject);
        }

        /// <summary>
        /// Removes only the first matching name; AddObject accepts duplicates.
        /// </summary>
        public void DelObject(string NameObject) {
            MasNamebject.Remove(NameObject);
        }
    }

}
