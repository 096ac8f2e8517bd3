/*
 * Declares an empty BRBase subclass that adds no members of its own.
 */
namespace Mellelix.BRGeneral
{
    public class BRSchedule : BRBase
    {
    }
}
