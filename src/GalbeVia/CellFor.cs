/*
 * Implements a counted loop over the Capacity cells after it, with BeginIterator taken from the
 * program text. Each Run, on entry and again through GetIndexEndBody at the body's end, resets
 * nested cells and counts Iterator down. A count of 3 runs the body three times and leaves with
 * Iterator 0.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GalbeVia
{
    class CellFor : NoQuantCell
    {
        public int BeginIterator;
        public int Iterator;
        public CellFor(int index, int BIterator)
        {
            Index = index;
            BeginIterator = BIterator;
            Iterator = BeginIterator;
            Capacity = -1;
        }

        public override int GetIndexEndBody(ref System.Collections.Generic.List<Cell> ArrayCell)
        {
            int Result = Index + Capacity;
            if (Iterator != 0){
                Result = Run(ref ArrayCell);}
            return Result;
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
            bool flag = CurrentIndexCarrier >= Index + this.Capacity;
            // Pops once no passes remain; with count 3 that is after the third Run has taken
            // Iterator to 0.
            PopValue = Iterator <= 0;
            return flag;
        }

        public override int Run(ref List<Cell> ArrayCell, bool flag = false)
        {
            int Result = Index;
            for (int i = Index + 1; i <= Index + this.Capacity; i++)
            {
                if (ArrayCell[i] is NoQuantCell)
                    ((NoQuantCell)ArrayCell[i]).ResetCell();
            }
            Debug.Log(Iterator);
            // An empty body is treated as count 0, so Iterator becomes -1 and IsCondition makes
            // CheckFrom unwind it at once.
            if (Capacity == 0) Iterator = 0;
            Result = Iterator != 0 ? Index + 1 : Index + this.Capacity;
            Iterator--;
            
            return Result;
        }

        public override bool IsJump()
        {
            PopValue = Iterator == -1;
            return Iterator != -1;
        }

        public override bool IsCondition()
        {
            return Iterator == -1;
        }

        public override void ResetCell()
        {
            Iterator = this.BeginIterator;
        }
    }
}
