/*
 * Implements a do-while loop over the Capacity cells after it. The first Run enters the body
 * without using the test result; later runs, made through GetIndexEndBody when CheckFrom reaches
 * the body's end, evaluate the LogPoliz condition to repeat or finish.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
namespace GalbeVia
{
    public class CellDoWhile : NoQuantCell
    {
        string PolizSTR;
        bool Detector;
        /// <summary>
        /// ResetCell sets this again, so after an enclosing block's Run the body once more runs
        /// before any test.
        /// </summary>
        bool FirstIter;

        public CellDoWhile(int index, string STR)
        {
            FirstIter = true;
            Index = index;
            PolizSTR = STR;
            Capacity = -1;
            Detector = false;
        }
        public override int GetIndexEndBody(ref List<Cell> ArrayCell)
        {
  
            int result = Index + Capacity;
            if (Detector)
            {
                result = Run(ref ArrayCell);
            }
            return result;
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
            // PopValue says whether the last test failed, so CheckFrom pops the loop at its end
            // only after a false test.
            PopValue = !Detector;
            return flag;
        }

        public override int Run(ref List<Cell> ArrayCell, bool flag = true)
        {
            
             int result = Index;
            for (int i = Index + 1; i <= Index + Capacity; i++)
            {
                if (ArrayCell[i] is NoQuantCell)
                    ((NoQuantCell)ArrayCell[i]).ResetCell();
            }
           
            Detector = LogPoliz.Calculate(PolizSTR) == 0 ? false : true;
            if (!FirstIter)
                result = Detector ? Index + 1 : Index + Capacity;
            else
            {
                FirstIter = false;
                // On the first pass only an empty body skips the loop: Run returns the cell's own
                // index, and IsCondition reports it.
                Detector = Capacity != 0;
                result = Detector ? Index + 1 : Index;
            }

            return result;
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

        public override void ResetCell()
        {
            FirstIter = true;
        }
    }
}
