/*
 * A cell that yields a command; this base yields cmdNone.
 */
namespace GalbeVia
{
    public class QuantCell : Cell
    {
        public QuantCell() { }

        public virtual Commands GetCommand()
        { return Commands.cmdNone; }
    }
}
