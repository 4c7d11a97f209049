/*
 * Calls a function by jumping to its CellFunction, whose index RefIndex holds once Initial has
 * resolved it. On top of the stack it is always popped and puts the carrier back on itself, so the
 * enclosing block resumes after the call.
 */
using System.Collections.Generic;

namespace GalbeVia
{
    public class CellRefFunction : NoQuantCell
    {
        public int RefIndex { get; set; }


        public CellRefFunction(int index, int RIndex = 0)
        {
            Index = index;
            RefIndex = RIndex;
        }
        public override bool IsJump()
        {
            return true;
        }
        public override int GetIndexEndBody(ref List<Cell> ArrayCell)
        {
            return Index;
        }

        public override bool IsEndBody(int CurrentIndexCarrier)
        {
            return true;
        }

        public override int Run(ref List<Cell> ArrayCell, bool flag = true)
        {
            return RefIndex;
        }

        public override void IncParams()
        {
            
        }

        public override bool IsPoP()
        {
            return true;
        }
    }
}
