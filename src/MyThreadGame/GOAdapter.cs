/*
 * Base component for scene objects: it holds a basic and a current colour, both grey by default,
 * and a virtual GResetLevel that does nothing unless a subclass overrides it.
 */
using UnityEngine;
using GalbeVia;

namespace MyThreadGame
{
public class GOAdapter : MonoBehaviour
{
        public Color BasicColor = Color.grey;
        public Color CurrentColor = Color.grey;

        public virtual void GResetLevel(Position pos = new Position(), Directions dir = Directions.dirNull)
        {
		}
	}
}
