/*
 * Base of every program cell; Index is its ArrayCell position.
 */
namespace GalbeVia
{
    public class Cell
    {
        protected int Index;
    }
}
