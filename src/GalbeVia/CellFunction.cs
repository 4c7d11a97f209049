/*
 * Heads one function's cells in ArrayCell: Capacity is the number of body cells that follow, and
 * Run resets nested cells before entering the first of them. It never jumps when popped, so after
 * its last cell the carrier stays put and a calling reference takes over.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GalbeVia
{
    public class CellFunction : NoQuantCell
    {
        public int MaxCell { get; set; }
        public int NumberFunction;
        public CellFunction(int index, int NumberFunction)
        {
            Index = index;
            this.NumberFunction = NumberFunction;
            Capacity = 0;
        }

        public override int GetIndexEndBody(ref List<Cell> ArrayCell)
        {
            return Index + Capacity;
        }

        public override bool IsJump()
        {
            return false;
        }

        public override void IncParams()
        {
            IncCapacity();
        }

        public override bool IsEndBody(int CurrentIndexCarrier)
        {
            bool flag = CurrentIndexCarrier >= Index + this.Capacity;
            PopValue = flag;
            return flag;
        }

        public override int Run(ref List<Cell> ArrayCell, bool flag = true)
        {
            for (int i = Index + 1; i <= Index + this.Capacity; i++)
            {
                if (ArrayCell[i] is NoQuantCell)
                    ((NoQuantCell)ArrayCell[i]).ResetCell();
            }
            return Index + 1;
        }

        public override bool IsCondition()
        {
            // An empty function is unwound as soon as it is entered.
            return Capacity == 0;
        }

        public override bool IsPoP()
        {
            bool Temp = PopValue;
            PopValue = false;
            return Temp;
        }
    }
}
