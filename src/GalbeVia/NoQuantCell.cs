/*
 * Base for cells that hold a body of following cells or redirect the carrier. Capacity counts body
 * cells, and PopValue is set by IsEndBody or IsJump and, in most cells, read and cleared by IsPoP.
 */
using System.Collections.Generic;
namespace GalbeVia
{
    public abstract class NoQuantCell : Cell
    {
        protected int Capacity;
        public bool Active;
        protected bool PopValue;

        protected NoQuantCell(){}
        public abstract int Run(ref List<Cell> ArrayCell, bool flag = true);
        public abstract int GetIndexEndBody(ref List<Cell> ArrayCell);
        public abstract bool IsJump();
        public abstract bool IsPoP();
        public abstract bool IsEndBody(int CurrentIndexCarrier); 
        public abstract void IncParams();

        
        protected void IncCapacity()
        {
            Capacity++;
        }

        public virtual bool IsCondition()
        {
            return false;
        }

        public virtual void ResetCell()
        {
        }
    }
}
