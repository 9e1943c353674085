/*
 * Declares an internal class with no members or behaviour.
 */
namespace BellaVan.Classes
{
    class clsReport
    {
    }
}
