namespace GalbeVia
{
    public class CellСommand : QuantCell
    {
        Commands Com;
        public CellСommand(Commands _Com, int index)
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
