/*
 * Implements an if/else block held in the cells that follow it: TrueOffset true-branch cells, then
 * ElseOffset else cells, both counted through IncParams while Initial parses. Run evaluates the
 * condition with LogPoliz and sends the carrier to the chosen branch, and IsEndBody tells
 * CheckFrom when that branch has been passed.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GalbeVia
{
    public class CellConditionElse : NoQuantCell
    {
        #region attributes
        /// <summary>
        /// These start at -1 and 0 because the cell's own IncParams takes TrueOffset to 0;
        /// "[c'5,6'7]" ends with TrueOffset 2, ElseOffset 1 and Capacity 3.
        /// </summary>
        int TrueOffset;
        int ElseOffset;
        int id_parent;
        bool Detector;
        bool TrueOrFalse;
        /// <summary>
        /// True until Initial meets the quote that starts the else branch; afterwards IncParams
        /// counts else cells.
        /// </summary>
        bool DetectAdd;
        string STR;
        #endregion

        #region constructor
        public CellConditionElse(string str, int index, int Id_parent = 0)
        {
            STR = str;
            Index = index;
            Capacity = -1;
            TrueOffset = -1;
            ElseOffset = 0;
            this.id_parent = Id_parent;
            Detector = false;
            DetectAdd = true;
        }
        #endregion

        #region methods
        public void SetDetectAdd()
        {
            PopValue = false;
            DetectAdd = false;
        }

        void IncTrueOffsety()
        {
            TrueOffset++;
        }

        void IncElseOffset()
        {
            ElseOffset++;
        }

        public override int GetIndexEndBody(ref List<Cell> ArrayCell)
        {
            return Index + this.Capacity;
        }
        public override bool IsCondition()
        {
            // True when the chosen branch has no cells: a false test with no else part, or an
            // empty taken branch.
            return DetectAdd && !Detector || (Detector ? TrueOffset : ElseOffset) == 0;
        }

        public override bool IsEndBody(int CurrentIndexCarrier)
        {
            bool flag = false;
            if (TrueOrFalse && !DetectAdd)
            {
                // With an else branch, the true path ends at its last cell, Index + TrueOffset.
                flag = CurrentIndexCarrier >= Index + TrueOffset;
            }
            else
            {
                flag = CurrentIndexCarrier >= Index + TrueOffset + ElseOffset;
            }

            PopValue = flag;
            return flag;
        }

        public override bool IsJump()
        {
            return true;
        }

        public override int Run(ref List<Cell> ArrayCell, bool flag = true)
        {
            int Result = Index;
            
            Detector = LogPoliz.Calculate(STR) == 0 ? false : true;
            // First else cell, e.g. 13 for a condition at 10 with TrueOffset 2.
            int R1 = Index + TrueOffset + 1;

            if (DetectAdd)
                R1 = Index + TrueOffset;
            
            Result = Detector ? Index + 1 : R1;
            // Empty chosen branch: land on the block's last cell so CheckFrom pops it at once.
            if (IsCondition()) Result = Index + this.Capacity;
            TrueOrFalse = Detector;
            return Result;
        }

        public override void IncParams()
        {
            IncCapacity();
            if (DetectAdd)
                IncTrueOffsety();
            else
                IncElseOffset();
        }

        public override bool IsPoP()
        {
            bool Temp = PopValue;
            PopValue = false;
            return Temp;
        }
        #endregion
    }
}
