/*
 * Holds one Commands value, given with its Index at construction; GetCommand returns that stored
 * value.
 */
namespace GalbeVia
{
    public class CellCommand : QuantCell
    {
        Commands Com;
        public CellCommand(Commands _Com, int index)
        {
            Index = index;
            Com = _Com;
        }
        public override Commands GetCommand()
        {
            return Com;
        }
    }
}
