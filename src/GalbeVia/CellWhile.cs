/*
 * Implements a while loop over the Capacity cells after it. Run, on entry and again through
 * GetIndexEndBody at the body's end, resets nested cells and evaluates the LogPoliz condition to
 * pick the first body cell or the last cell.
 */
using System.Collections.Generic;
using UnityEngine;
namespace GalbeVia
{
    public class CellWhile : NoQuantCell
    {
        public string PolizSTR;
        public bool Detector;
       
        public CellWhile(int index, string STR)
        {
            Index = index;
            PolizSTR = STR;
            Capacity = -1;
            Detector = false;
        }
        public override int GetIndexEndBody(ref List<Cell> ArrayCell)
        {
            int index = Index + Capacity;
            if (Detector)
            {
                index = Run(ref ArrayCell);
            }
            return index;
        }

        public override bool IsPoP()
        {
            bool Temp = PopValue;
            PopValue = false;
            return Temp;
        }
        public override void IncParams()
        {
            IncCapacity();
        }

        public override bool IsEndBody(int CurrentIndexCarrier)
        {
            bool flag = CurrentIndexCarrier >= Index + Capacity;
            // The loop is popped at its end only after a failed test; a passing one makes
            // CheckFrom jump back instead.
            PopValue = !Detector;
            return flag;
        }

        public override int Run(ref List<Cell> ArrayCell, bool flag = true)
        {
            int index = Index;
            for (int i = Index + 1; i <= Index + Capacity; i++)
            {
                if (ArrayCell[i] is NoQuantCell)
                    ((NoQuantCell)ArrayCell[i]).ResetCell();
            }
            // An empty body counts as a failed test, so the loop is skipped.
            Detector = LogPoliz.Calculate(PolizSTR) == 0 || Capacity == 0 ? false : true;
            index = Detector ? Index + 1 : Index + Capacity;
            return index;
        }

        public override bool IsJump()
        {
            PopValue = !Detector;
            return Detector;
        }

        public override bool IsCondition()
        {
            return !Detector;
        }
    }
}
