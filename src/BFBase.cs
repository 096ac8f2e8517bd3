/*
 * Holds an empty base class, with no state, that BFCommon derives from.
 */
namespace Mellelix.BFImplementation
{
    public class BFBase
    {
        public BFBase()
        {
        }
    }
}
